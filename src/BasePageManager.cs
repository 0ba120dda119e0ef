/*
 * Preloads the listed assets, then starts background music in the completion step that subclasses
 * extend; every ResManager asset is disposed when the page is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BasePageManager : MonoBehaviour {
	public AudioClip bgMusic;
	public ResManager.Asset[] preLoadTextures;
	public virtual void StartPreLoad()
	{
		if(preLoadTextures != null && preLoadTextures.Length>0){
			ResManager.Instance.LoadGroup(preLoadTextures,PreLoadComplete);
		}else{
			PreLoadComplete(preLoadTextures);
		}
	}
	public void AddPreloadAssets(List<ResManager.Asset> assets)
	{
		assets.AddRange(preLoadTextures);
		preLoadTextures = assets.ToArray();
	}
	protected virtual void PreLoadComplete(ResManager.Asset[] assetArray)
	{
		if(bgMusic)
		{
			AudioManager.Instance.PlayBgMusic(bgMusic,true);
		}
	}
	protected virtual void OnDestroy()
	{
		ResManager.Instance.DisposeAll();
	}


	//**************数据保存
	void OnApplicationQuit()
	{
		// Ticks are 100 ns units, so multiplying by 1e-7 gives seconds and dividing by 60 gives
		// whole minutes since DateTime.MinValue.
		int time = (int)(System.DateTime.Now.Ticks * 0.0000001 / 60.0);
		PlayerPrefs.SetInt("emotionTime",time);
		PlayerPrefs.Save ();
	}
}
