/*
 * Holds game-wide state for other classes: a lazily created single instance, a lazily created
 * share plugin, the event names passed to Messenger, and flags for clothing, story unlock and
 * input. ResetAll is the only member here that writes to PlayerPrefs.
 */
using UnityEngine;
using cross_platform_api_ext;
public class GameManager  
{
	public float saveValue;
	private static GameManager m_Instance;
	public static GameManager Instance 
	{
		// Created on first access and then reused; it is a plain object, not a component, so it
		// belongs to no scene.
		get {
			if(m_Instance ==null)
			{
				m_Instance = new GameManager();
			}
			return m_Instance;
		}
	}

	//分享平台
	private ShareControllerScript m_sharePlugin;
	public ShareControllerScript sharePlugin {
		get {
			// Built once and bound to the name "Video" before its first use; later reads return
			// the same instance.
			if(m_sharePlugin == null)
			{
				m_sharePlugin = new ShareControllerScript();
				m_sharePlugin.SetGameObjectNameForShare("Video");
			}
			return m_sharePlugin;
		}
	}

	//事件定义
	public const string EVENT_UNLOCK_CONTENT = "EVENT_UNLOCK_CONTENT";
	/// <summary>
	/// Each string equals its constant's name, and Messenger matches dispatchers and listeners by
	/// that string, so both sides should use these constants.
	/// </summary>
	public const string EVENT_UNLOCK_LEVEL = "EVENT_UNLOCK_LEVEL";
	public const string EVENT_UNLOCK_CARACTERS = "EVENT_UNLOCK_CARACTERS"; 
	public const string EVENT_UIEVENT_SET_PROGRESS = "EVENT_UIEVENT_SET_PROGRESS"; 	
	public const string EVENT_UIEVENT_GIVE_PROGRESS = "EVENT_UIEVENT_GIVE_PROGRESS";
	public const string EVENT_UIEVENT_PAINTER_PROGRESS = "EVENT_UIEVENT_PAINTER_PROGRESS";
	public const string EVENT_UIEVENT_BEGIN_PROGRESS = "EVENT_UIEVENT_BEGIN_PROGRESS";	
	public const string EVENT_UIEVENT_END_PROGRESS = "EVENT_UIEVENT_END_PROGRESS";
	public const string EVENT_UIEVENT_OVER_PROGRESS = "EVENT_UIEVENT_OVER_PROGRESS";
	public const string EVENT_POPUP = "EVENT_POPUP";
	public const string CAMERA_ABOUT = "CAMERA_ABOUT";
	public const string CAMERA_START = "CAMERA_START";
	public const string CAMERA_END = "CAMERA_END";
	public const string BEACH_WIPE_ABOUT = "BEACH_WIPE_ABOUT";
	public const string UPDATE_ROLEINFO = "UPDATE_ROLEINFO";
	public const string UPDATE_ROLEIMG = "UPDATE_ROLEIMG";
	public const string UPDATE_COUNTRY = "UPDATE_COUNTRY";
	public const string UPDATE_NAME = "UPDATE_NAME";
	public const string LV_FINISH = "LV_FINISH";
	public const string LAST_LV_FINISH = "LAST_LV_FINISH";
	public const string MAP_WINDOW_OPEN = "MAP_WINDOW_OPEN";
	public const string MAP_WINDOW_CLOSE = "MAP_WINDOW_CLOSE";
	public const string MAP_RANKING_AFTER = "MAP_RANKING_AFTER";
	public const string SAVE_LOADING = "SAVE_LOADING";


	public GameObject savedBoy;
	public bool isChangeCloth = false;
	public bool isUiChangeCloth = false;
	public bool unlockStory = false;
	public bool canClick = true;
	public bool canDrag = true;

	public int clickS = 1;



	#region 恢复初始参数
	public void ResetAll(){
		// Only the rate prompt key is reset; the in-memory fields above keep their values.
		PlayerPrefs.SetInt ("rateUs", 0);
	}
	#endregion


}
