/*
 * Sets up and animates the home scene. PreLoad fills the background, the logo and the girl
 * armature's cloth meshes and shoe frames from streaming-asset textures, then reads whether the
 * story is unlocked. StartUp walks the girl in, and after 10 and 12 seconds brings in the logo,
 * the play button and the HomeUI buttons. A tap on the logo replays a squash and the title voice.
 * The play button works once and loads Map when the story is unlocked, or Comic otherwise.
 */
using System;
using Bones2D;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class HomeView : CommonViewManager
{
	public Transform moreGameTrans;
	public Transform logoTrans;
	public SpriteRenderer bgSr;
	public SpriteRenderer logoSr;
	public Transform playBtnTrans;

	public Armature girlArm;
	public SpriteMesh bodyMesh;
	public SpriteMesh blackBodyMesh;
	public SpriteMesh dressMesh;
	public SpriteMesh assMesh;
	public SpriteMesh ArmLMesh;
	public SpriteMesh ArmRMesh;
	public SpriteMesh ForeArmLMesh;
	public SpriteMesh ForeArmRMesh;
	public SpriteMesh neckMesh;
	public SpriteMesh LegRMesh;
	public SpriteMesh LegLMesh;

	public SpriteFrame ShoesLFrame;
	public SpriteFrame ShoesRFrame;
	public SpriteFrame ShoesHLFrame;
	public SpriteFrame ShoesHRFrame;
	public SpriteFrame ShoesQLFrame;
	public SpriteFrame ShoesQRFrame;

	public ParticleSystem ps;
	public Transform c19GirlTrans;
	/// <summary>
	/// Cleared by the first accepted play tap or by NextComic; after that, play-button taps are
	/// ignored.
	/// </summary>
	private bool m_isPlay = true;
	public override void PreLoad()
	{
		bgSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_HomeBg.png",ResManager.AssetPath.StreamingAssets).sprite;
		logoSr.sprite = ResManager.Instance.GetAsset("C19_Bg/C19_Logo.png",ResManager.AssetPath.StreamingAssets).sprite;

		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_HC/cloth_7.png", girlArm, bodyMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_BC/back_cloth_7.png", girlArm, blackBodyMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_NeckLace/necklace_7.png", girlArm, neckMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_HPants/q_7.png", girlArm, dressMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_BPants/pants_h_7.png", girlArm, assMesh.name);
		// The same stocking texture goes on four foreleg slots, which are addressed by name rather
		// than by a mesh field.
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png", girlArm, "foreleg_dl");
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png", girlArm, "foreleg_dr");
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png", girlArm, "back_foreleg_dr");
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_FLegL/stockings_legl_7.png", girlArm, "back_foreleg_dl");

		// Each shoe texture feeds two sprite frames through the callback, one per foot, across
		// three shoe sets.
		LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_6.png", 
		tt=>girlArm.ChangeSpriteFrame(ShoesLFrame, tt));
		LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_6.png", 
		tt=>girlArm.ChangeSpriteFrame(ShoesRFrame, tt));

		LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_2/shoe_h_6.png", 
		tt=>girlArm.ChangeSpriteFrame(ShoesHLFrame, tt));
		LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_2/shoe_h_6.png", 
		tt=>girlArm.ChangeSpriteFrame(ShoesHRFrame, tt));


		LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_6.png", 
		tt=>girlArm.ChangeSpriteFrame(ShoesQLFrame, tt));
		LoadOrReplaceTex("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_6.png", 
		tt=>girlArm.ChangeSpriteFrame(ShoesQRFrame, tt));

		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ArmL/cloth_arm_l_7.png", girlArm, ArmLMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ArmR/cloth_arm_r_7.png", girlArm, ArmRMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_7.png", girlArm, ForeArmLMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_ForeArmL/forearm_l_7.png", girlArm, ForeArmRMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_7.png", girlArm, LegLMesh.name);
		LoadTexture2DReplaceCloth("C19_DressUp/C19_Cloth/C19_LegL/stockings_legl_7.png", girlArm, LegRMesh.name);

		// Only a stored "story" value of exactly 1 unlocks the story; a missing or any other value
		// counts as locked.
		GameManager.Instance.unlockStory = 1 == PlayerPrefs.GetInt("story", 0);
	}

	public override void StartUp()
	{
		c19GirlTrans.DOKill();
		c19GirlTrans.DOLocalMove(new Vector3(-2, -1.5f,0), 5).OnComplete(() =>
		{
			// A negative x scale mirrors the girl for the second leg of the walk, and the end of
			// that leg restores a plain 0.5 scale.
			c19GirlTrans.localScale = new Vector3(-0.5f, 0.5f,0.5f);
			c19GirlTrans.DOLocalMove(new Vector3(-0.27f, -3.75f,0), 2).OnComplete(() =>
			{
				c19GirlTrans.localScale = Vector3.one * 0.5f;
			});
		});
		// At 10 seconds the title voice is stopped and replayed so it restarts rather than
		// layering, and the logo settles at y 3.76 before bobbing to 3.9 and back endlessly.
		AfterTime(10, () =>
		{
			logoTrans.DOKill();
			AudioManager.Instance.StopSoundEffect("VO/ctw0017title");
			AudioManager.Instance.PlaySoundEffect("VO/ctw0017title");
			logoTrans.DOLocalMove(new Vector3(0, 3.76f,0), 2).OnComplete(() =>
			{
				logoTrans.DOKill();
				logoTrans.localPosition = new Vector3(0, 3.76f,0);
				logoTrans.DOLocalMove(new Vector3(0, 3.9f, 0), 2).SetLoops(-1, LoopType.Yoyo);
			});
		});

		// At 12 seconds the play button grows to full size in one second, then pulses between 1
		// and 0.95 every 1.5 seconds, and the HomeUI buttons slide in.
		AfterTime(12, () =>
		{
			playBtnTrans.DOKill();
			playBtnTrans.DOScale(Vector3.one, 1).OnComplete(() =>
			{
				playBtnTrans.DOKill();
				playBtnTrans.localScale = Vector3.one;
				playBtnTrans.DOScale(Vector3.one * 0.95f, 1.5f).SetLoops(-1, LoopType.Yoyo);
			});
			HomeController.Instance.uiController.ShowOtherButtons();
		});
	}

	void OnClick(SpriteLayerInputManager.TouchEvent evt)
	{
		float sc = 1;
		switch (evt.pointerOnObject.name)
		{
			case "LogoSpr":
				AudioManager.Instance.PlaySoundEffect("UI/button_common");
				// The collider stays off until the squash finishes, so taps during its 0.5 seconds
				// of tweens (0.15 + 0.2 + 0.15) are not registered.
				evt.pointerOnObject.GetComponent<Collider2D>().enabled = false;
				var logoPs = evt.pointerOnObject.GetComponentInChildren<ParticleSystem>();
				if (logoPs) logoPs.Play();
				 sc = 1f;
				Sequence sq = DOTween.Sequence();
				// With sc at 1, the logo goes to 1.05 by 0.95, then to 0.95 by 1.05, then back to
				// 1 by 1.
				sq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(sc+0.05f,sc-0.05f, 1f), 0.15f));
				sq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(sc-0.05f,sc+0.05f, 1f), 0.2f));
				sq.Append(evt.pointerOnObject.transform.DOScale(new Vector3(sc, sc, 1f), 0.15f));
				sq.Play();
				sq.OnComplete(() =>
				{
					AudioManager.Instance.StopSoundEffect("VO/ctw0017title");
					AudioManager.Instance.PlaySoundEffect("VO/ctw0017title");
					evt.pointerOnObject.GetComponent<Collider2D>().enabled = true;
				});
				AudioManager.Instance.PlayMusic("VO/title");
				break;
			// Acts only while m_isPlay is true; this squash uses a wider 0.1 offset, and the scene
			// change waits for it to finish.
			case "BtnObj":
				if (m_isPlay)
				{
					m_isPlay = false;
					AudioManager.Instance.PlaySoundEffect("UI/button_common");
					ps.Play();
					sc = 1;
					var targetTrans = evt.pointerOnObject.transform;
					sq = DOTween.Sequence();
					sq.Append(targetTrans.DOScale(new Vector3(sc+0.1f,sc - 0.1f, 1f), 0.2f));
					sq.Append(targetTrans.DOScale(new Vector3(sc-0.1f,sc + 0.1f, 1f), 0.2f));
					sq.Append(targetTrans.DOScale(new Vector3(sc, sc, 1f), 0.15f));
					sq.Play();
					sq.OnComplete(() =>
					{
						if (GameManager.Instance.unlockStory)
						{
							NextScene("Map", 1.5f);
						}
						else
						{
							NextScene("Comic", 1.5f);
						}
					});
				}
				break;
		}
	}

	/// <summary>
	/// Spawns the Loading prefab from Resources and hands it the target scene and delay; that
	/// object carries out the actual scene change.
	/// </summary>
	void NextScene(string sceneName,float time)
	{
		var prefab = Resources.Load<Loading>("Loading");
		var loading1 = GameObject.Instantiate(prefab);
		loading1.nextScene = sceneName;
		loading1.delay = time;
	}

	/// <summary>
	/// Jumps straight to the comic and clears m_isPlay, so the play button stops responding
	/// afterwards.
	/// </summary>
	public void NextComic()
	{
		AudioManager.Instance.PlaySoundEffect("UI/button_common");
		m_isPlay = false;
		NextScene("Comic",1.5f);
	}
	
}
