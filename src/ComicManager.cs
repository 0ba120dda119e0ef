/*
 * Preloads the comic view with its skip button hidden and disabled; once loading is removed, it
 * resets the ads pref and starts the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicManager : GamePageManager
{
	public ComicView view;
	public Button skipBtn;
	
	protected override void Init()
	{
		skipBtn.enabled = false;
		this.skipBtn.transform.localScale = Vector3.zero;
		view.PreLoad();
	}

	protected override void OnLoadingRemoved()
	{
		PlayerPrefs.SetInt("MyAds",0);
		ModuleManager.Instance.EnterModule("dailycare1.0_core_story_intro");
		view.StartUp();
	}
}
