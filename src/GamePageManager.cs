/*
 * Abstract page that ties loading, ads, unlock events and voice playback together. Start
 * subscribes to ad events, makes itself the static current page and starts preloading. When
 * preloading ends, PreLoadComplete registers the unlock listeners, calls the subclass Init, places
 * the bottom anchor and removes the loading screen, after which OnLoadingRemoved runs. OnDestroy
 * removes the subscriptions made in Start and PreLoadComplete.
 */
using UnityEngine;
public abstract class GamePageManager  : BasePageManager
{
	public static  GamePageManager gamePageInstance = null;
	public RectTransform bottomAnchor;
	
	protected abstract void Init ();
	protected abstract void OnLoadingRemoved ();

	protected virtual void Start()
	{
		PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
		PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemoveHandler;

		gamePageInstance = this;
		StartPreLoad ();
	}


	#region 广告
	void OnAdsShowHandler(AdType at)
	{
		if(at == AdType.interstitial)
		{
			// An interstitial freezes game time until OnAdsRemoveHandler sets it back to 1.
			Time.timeScale = 0;
		}else if(at == AdType.banner)
		{
			if(bottomAnchor)
			{
				// A shown banner lifts the anchor 100 units, from -580 to -480, to make room for
				// it.
				bottomAnchor.anchoredPosition = new Vector2(-145, -480);
			}
		}
	}
	void OnAdsRemoveHandler(AdType at)
	{
		if(at == AdType.interstitial)
		{
			Time.timeScale = 1;
		}else if(at == AdType.banner)
		{
			if(bottomAnchor)
			{
				bottomAnchor.anchoredPosition = new Vector2(-145, -580);
			}
		}
	}
	#endregion
	protected override void PreLoadComplete(ResManager.Asset[] assetArray)
	{
		base.PreLoadComplete (assetArray);
		Messenger.AddListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
		Messenger.AddListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
		Messenger.AddListener(GameManager.EVENT_UNLOCK_CARACTERS, OnUnlockCaracters);
		Init ();
		if(bottomAnchor)
		{
			// Players whose ads were removed by purchase get the lower -580 position; others keep
			// room for a banner.
			if(PluginManager.Instance.IsAdRemovedByIAP)
			{
				bottomAnchor.anchoredPosition = new Vector2(-145, -580);
			}else{
				bottomAnchor.anchoredPosition = new Vector2(-145, -480);
			}
		}

		RemoveLoading ();
	}
	protected void RemoveLoading ()
	{
		if (Loading.current) {
			// If the loading progress has finished the screen is removed now; otherwise removal
			// waits for its OnLoadEnd event.
			if (Loading.current.loadingProgressIsEnd)
				Loading.current.Remove ();
			else
				Loading.current.OnLoadEnd += delegate(Loading loading) {
					Loading.current.Remove ();
				};
			Loading.current.OnRemoved += delegate(Loading loading) {
				OnLoadingRemoved ();
			};
		} else {
			// Without a loading screen the subclass hook runs at once.
			OnLoadingRemoved();
		}
	}
	protected virtual void OnUnlockContents()
	{
		
	}
	protected virtual void OnUnlockLevels()
	{
		
	}
	protected virtual void OnUnlockCaracters()
	{
		
	}


	#region Sound
	//随机语音配置 
	private int m_soundIndex = -1;
	public string[] sounds = new string[]{"common 1","common 2","common 3","common 4","common 5","common 6","common 7","common 8","common 9"};
	protected int randCount = 3;
	/// <summary>
	/// The counter cycles from 0 to randCount-1 and a clip plays only when it wraps to 0. Starting
	/// at 3 with randCount 3, the first call plays, the next two stay silent and the fourth plays
	/// again.
	/// </summary>
	private int m_randCount = 3;
	private AudioSource m_soundAudio = null;
	private  AudioSource soundAudio
	{
		get {
			if(!m_soundAudio)
			{
				m_soundAudio = gameObject.AddComponent<AudioSource>();		
				m_soundAudio.loop = false;
				m_soundAudio.playOnAwake = false;
			}
			return m_soundAudio;
		}
	}
	public void PlayRandomSound()
	{
		m_randCount ++;
		if(m_randCount >=randCount)
		{
			m_randCount=0;
		}
		if(m_randCount == 0)
		{
			int index = -1;
			// Redraws until the index differs from the one last played, so no clip repeats back to
			// back.
			while(true)
			{
				index = Random.Range(0,sounds.Length);
				if(m_soundIndex!=index)
				{
					m_soundIndex= index;
					break;
				}
			}
			AudioClip clip = Resources.Load<AudioClip>("Voices/"+sounds[m_soundIndex]);
			soundAudio.PlayOneShot(clip,1);		
		}
	}
	//立马播放一个随机音效（快速）
	public void PlayRandomSoundImmediately()
	{
		// Plays every time but still advances the shared counter, bringing the next
		// PlayRandomSound playback closer; a counter that has gone past randCount is reset to 0
		// there by the >= test.
		m_randCount ++;
		int index = -1;
		while(true)
		{
			index = Random.Range(0,sounds.Length);
			if(m_soundIndex!=index)
			{
				m_soundIndex= index;
				break;
			}
		}
		AudioClip clip = Resources.Load<AudioClip>("Voices/"+sounds[m_soundIndex]);
		soundAudio.PlayOneShot(clip,1);		
	}
	public void PlayAudio(string path,bool addRandomCount = true)
	{
		if(addRandomCount)
		{
			// Counts toward the same cycle as PlayRandomSound unless told not to.
			m_randCount ++; 
		}
		AudioClip clip = Resources.Load<AudioClip>(path);
		soundAudio.PlayOneShot(clip,1);	
	}

	public void StopSound()
	{
		soundAudio.Stop();
	}

	#endregion

	#region SoundEffect
	//随机音效
	private int m_soundEffectIndex = -1;
	protected string[] soundEffects = new string[]{"1 - Amazing","2 - Fantastic","3 - Looks Cute","4 - Perfect","5 - wow"};
	protected int randEffectCount = 3;
	private int m_randEffectCount = 3;
	/// <summary>
	/// A separate source from the voice one, so an effect and a voice can overlap and StopSound
	/// leaves effects playing.
	/// </summary>
	private AudioSource m_soundEffectAudio = null;
	private  AudioSource soundEffectAudio
	{
		get {
			if(!m_soundEffectAudio)
			{
				m_soundEffectAudio = gameObject.AddComponent<AudioSource>();		
				m_soundEffectAudio.loop = false;
				m_soundEffectAudio.playOnAwake = false;
			}
			return m_soundEffectAudio;
		}
	}
	public void PlayRandomSoundEffect()
	{
		m_randEffectCount ++;
		if(m_randEffectCount >=randEffectCount)
		{
			m_randEffectCount=0;
		}
		if(m_randEffectCount == 0)
		{
			int index = -1;
			while(true)
			{
				index = Random.Range(0,soundEffects.Length);
				if(m_soundEffectIndex!=index)
				{
					m_soundEffectIndex= index;
					break;
				}
			}
			AudioClip clip = Resources.Load<AudioClip>("VO/dress/"+soundEffects[m_soundEffectIndex]);
			soundEffectAudio.PlayOneShot(clip,1);		
		}
	}
	
	#endregion
		
	public void ShowSceneLock(string sceneId,System.Action onLockRemoved)
	{
		// A locked scene gets the SceneLocked prefab under the Canvas-tagged object, placed first
		// so later siblings draw over it; the callback is handed to that overlay instead of being
		// called here.
		if(!UnlockManager.instance.GetMapSceneUnlockStatus(sceneId))
		{
			Transform pTR = Resources.Load<Transform>("SceneLocked");
			Transform trans = Instantiate<Transform>(pTR);
			ScenLockedController sc = trans.GetComponent<ScenLockedController>();
			sc.unlockId = sceneId;
			sc.removed = onLockRemoved;
			Transform father = GameObject.FindWithTag("Canvas").transform;
			trans.SetParent(father);
			trans.SetAsFirstSibling();
			trans.localScale = Vector3.one;
			trans.localPosition = Vector3.zero;	
		}else{
			// Already unlocked, so the callback runs immediately.
			if(onLockRemoved != null)
				onLockRemoved();
		}
	}
		
	protected override void OnDestroy ()
	{
		Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CONTENT, OnUnlockContents);
		Messenger.RemoveListener(GameManager.EVENT_UNLOCK_LEVEL, OnUnlockLevels);
		Messenger.RemoveListener(GameManager.EVENT_UNLOCK_CARACTERS, OnUnlockCaracters);
		PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemoveHandler;
		base.OnDestroy ();
	}
}
