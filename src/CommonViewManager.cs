/*
 * Gives scene views shared helpers for loading textures from streaming assets, tweening a hint
 * finger and arrow with DOTween, enabling and disabling draggable tools, and dressing the girl
 * armature from values kept on MainRole. The finger helpers all drive the one finger transform and
 * kill its tween before starting another. All coroutines run on this component, so any
 * StopAllCoroutines call here also cancels pending texture loads and AfterTime delays. Drag
 * helpers subscribe to SpriteDrag events, and the lock helpers switch a tool's BoxCollider2D and
 * SpriteDrag together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bones2D;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Subclasses override PreLoad and StartUp; the base versions do nothing.
/// </summary>
public class CommonViewManager : MonoBehaviour
{
	/// <summary>
	/// Hint finger driven by every Finger* method and hidden when any tool wired through DragLister
	/// starts a drag.
	/// </summary>
	public Transform finger;

	/// <summary>
	/// Bouncing arrow driven by SetArrowMove and hidden at the end of any drag wired through
	/// DragLister.
	/// </summary>
	public Transform arrow;

	public SpriteRenderer bgSr;

	public Armature girlArm;

	public SpriteRenderer myHairSr;

	public ParticleSystem finishPs;

	/// <summary>
	/// Counts RandomPlayAnimatorByGirl calls between voice lines; ResetSoundCount sets it back to
	/// zero.
	/// </summary>
	private int m_soundCount;

	public Transform awardRoot;

	/// <summary>
	/// Hue and saturation are written from MainRole in PreLoadByHairUp; because this is a material
	/// asset, every renderer using it changes with it.
	/// </summary>
	public Material hairMt;

	public Material hairColorMt;

	/// <summary>
	/// hc1 to hc3 take the hair color textures in PreLoadByHairUp; any that is unassigned is
	/// skipped.
	/// </summary>
	public SpriteRenderer hc1;

	public SpriteRenderer hc2;

	public SpriteRenderer hc3;

	// The running finger loop of FingerPToPByMore or FingerPToPByOneMore, so hiding stops it.
	private Coroutine m_fingerLoop;

	public virtual void PreLoad()
	{
	}

	public virtual void StartUp()
	{
	}

	public void ToolFly(Transform toolTrans, Vector3 targetPos, Action call = null)
	{
		// Killing first keeps an earlier flight tween from fighting this one over the position.
		toolTrans.DOKill();
		toolTrans.DOLocalMove(targetPos, 1f).OnComplete(delegate
		{
			if (call != null)
			{
				call();
			}
		});
	}

	/// <summary>
	/// Cross-fades through an opaque white sprite and blocks clicks for the two seconds the fades
	/// take: one second in, swap, one second out.
	/// </summary>
	public void BgChangeAni(GameObject oldBgObj, GameObject newBgObj, SpriteRenderer whiteBg, Action call = null)
	{
		GameManager.Instance.canClick = false;
		// Alpha is forced to zero so the fade always starts from transparent, whatever state an
		// earlier call left.
		whiteBg.color = new Color(1f, 1f, 1f, 0f);
		whiteBg.DOFade(1f, 1f).OnComplete(delegate
		{
			// The swap happens while the white sprite fully covers the screen, so the change
			// itself is never seen.
			oldBgObj.SetActive(false);
			newBgObj.SetActive(true);
			whiteBg.DOFade(0f, 1f).OnComplete(delegate
			{
				// Clicks come back only after the second fade, just before the caller's callback
				// runs.
				GameManager.Instance.canClick = true;
				if (call != null)
				{
					call();
				}
			});
		});
	}

	public void LoadOrReplaceTex(string url, SpriteRenderer sr, Action<Texture2D> callBack = null)
	{
		StartCoroutine(LoadTextureAndReplace(url, sr, callBack));
	}

	/// <summary>
	/// Loads a file below the streaming assets path and, if the renderer still exists, puts it in
	/// as a full-size sprite; the callback gets the texture, or null on a load error.
	/// </summary>
	private IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, Action<Texture2D> callBack)
	{
		WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;
		if (www.isDone)
		{
			if (www.error == null || www.error.Length == 0)
			{
				// textureNonReadable yields a texture whose pixels can't be read back on the CPU,
				// which saves the memory copy.
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				if ((bool)sr)
				{
					// Pivot is the centre at 100 pixels per unit, so a 512 by 256 texture becomes
					// a sprite 5.12 by 2.56 units large.
					sr.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.one * 0.5f, 100f);
				}
				// The texture takes the relative url as its name, which is how callers can tell
				// loaded textures apart.
				texture.name = url;
				if (callBack != null)
				{
					callBack(texture);
				}
			}
			else if (callBack != null)
			{
				// On an error the callback still runs, with null, so callers must handle a missing
				// texture.
				callBack(null);
			}
		}
		// The request is disposed in both branches once the callback has run.
		www.Dispose();
	}

	public void LoadOrReplaceTex(string url, Action<Texture2D> callBack = null)
	{
		StartCoroutine(LoadTextureAndReplace(url, callBack));
	}

	/// <summary>
	/// Same load as the sprite overload, but the texture goes only to the callback.
	/// </summary>
	private IEnumerator LoadTextureAndReplace(string url, Action<Texture2D> callBack)
	{
		WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;
		if (www.isDone)
		{
			if (www.error == null || www.error.Length == 0)
			{
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				texture.name = url;
				if (callBack != null)
				{
					callBack(texture);
				}
			}
			else if (callBack != null)
			{
				callBack(null);
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// Frees a runtime-created sprite and its texture at once; atlas-packed sprites are left alone
	/// since their texture is shared.
	/// </summary>
	public void DestorySprite(SpriteRenderer sr)
	{
		if ((bool)sr.sprite && (bool)sr.sprite.texture && !sr.sprite.packed)
		{
			// The texture goes first while the sprite still points to it; the false argument
			// refuses to destroy project assets.
			UnityEngine.Object.DestroyImmediate(sr.sprite.texture, false);
			UnityEngine.Object.DestroyImmediate(sr.sprite, false);
			sr.sprite = null;
		}
	}

	/// <summary>
	/// Runs the callback once after the given seconds; a StopAllCoroutines on this component in the
	/// meantime cancels it.
	/// </summary>
	public void AfterTime(float time, Action call = null)
	{
		StartCoroutine(DelayTimeBegin(time, call));
	}

	private IEnumerator DelayTimeBegin(float time, Action callBack)
	{
		yield return new WaitForSeconds(time);
		if (callBack != null)
		{
			callBack();
		}
	}

	/// <summary>
	/// With isDarg true every sprite is made draggable; with false all but onlyOne are locked and
	/// onlyOne is left as it was. Each sprite must carry both SpriteDrag and BoxCollider2D.
	/// </summary>
	public void SetDragEable(List<SpriteRenderer> sprList, SpriteRenderer onlyOne, bool isDarg)
	{
		foreach (SpriteRenderer spr in sprList)
		{
			if (isDarg)
			{
				spr.gameObject.GetComponent<SpriteDrag>().enabled = isDarg;
				spr.gameObject.GetComponent<BoxCollider2D>().enabled = isDarg;
			}
			else if (spr != onlyOne)
			{
				spr.gameObject.GetComponent<SpriteDrag>().enabled = isDarg;
				spr.gameObject.GetComponent<BoxCollider2D>().enabled = isDarg;
			}
		}
	}

	/// <summary>
	/// Loads the same way as the callback-only LoadOrReplaceTex overload.
	/// </summary>
	public void LoadTex(string url, Action<Texture2D> callBack = null)
	{
		StartCoroutine(LoadTexture(url, callBack));
	}

	private IEnumerator LoadTexture(string url, Action<Texture2D> callBack)
	{
		WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;
		if (www.isDone)
		{
			if (www.error == null || www.error.Length == 0)
			{
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Clamp;
				texture.name = url;
				if (callBack != null)
				{
					callBack(texture);
				}
			}
			else if (callBack != null)
			{
				callBack(null);
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// Shows the finger sliding from fromPos to toPos; passing isShow false only stops and hides
	/// it, ignoring the positions.
	/// </summary>
	public void FingerPToPByOne(Vector3 fromPos, Vector3 toPos, bool isShow = true)
	{
		if (!isShow)
		{
			finger.DOKill();
			finger.gameObject.SetActive(false);
			return;
		}
		finger.localPosition = fromPos;
		finger.gameObject.SetActive(true);
		finger.DOKill();
		// Endless loops use DOTween's restart mode, so every two seconds the finger jumps back to
		// fromPos and slides again.
		finger.DOLocalMove(toPos, 2f).SetLoops(-1);
	}

	/// <summary>
	/// Shows the finger over one random pair of positions after another until called with isShow
	/// false.
	/// </summary>
	public void FingerPToPByMore(List<Vector3> fromPosList, List<Vector3> toPosList, bool isShow)
	{
		if (isShow)
		{
			m_fingerLoop = StartCoroutine(FingerMore(fromPosList, toPosList));
			return;
		}
		// The loop is stopped by the handle it was started with; a new iterator object would not
		// be found, and the loop would show the finger again after its wait.
		if (m_fingerLoop != null)
			StopCoroutine(m_fingerLoop);
		finger.DOKill();
		finger.gameObject.SetActive(false);
	}

	private IEnumerator FingerMore(List<Vector3> fromPosList, List<Vector3> toPosList)
	{
		yield return new WaitForSeconds(0.1f);
		// Int Random.Range excludes the upper bound, so with three entries the index is 0, 1 or 2;
		// the same index picks from both lists, which pairs them up.
		int randomID = UnityEngine.Random.Range(0, fromPosList.Count);
		if (!(finger != null) || fromPosList == null || fromPosList.Count <= 0 || randomID < 0 || randomID >= fromPosList.Count)
		{
			yield break;
		}
		finger.localPosition = fromPosList[randomID];
		finger.gameObject.SetActive(true);
		finger.DOKill();
		// If toPosList has no entry for the chosen index the finger stays shown where it is and
		// the loop ends.
		if (toPosList == null || toPosList.Count <= 0 || randomID < 0 || randomID >= toPosList.Count)
		{
			yield break;
		}
		// Each cycle takes about 2.1 seconds: 0.1 wait, 2 seconds sliding, then it hides and picks
		// a new pair.
		finger.DOLocalMove(toPosList[randomID], 2f).OnComplete(delegate
		{
			finger.gameObject.SetActive(false);
			// The handle is replaced with the new coroutine so the hide branch stops the one that
			// is actually waiting.
			m_fingerLoop = StartCoroutine(FingerMore(fromPosList, toPosList));
		});
	}

	/// <summary>
	/// Pulses the finger between full and 0.8 scale at one spot, half a second each way; hiding
	/// restores scale 1 for the next use.
	/// </summary>
	public void FingerScaleByOne(Vector3 from, bool isShow)
	{
		if (isShow)
		{
			finger.localPosition = from;
			finger.localScale = Vector3.one;
			finger.gameObject.SetActive(true);
			finger.DOKill();
			finger.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			finger.DOKill();
			finger.gameObject.SetActive(false);
			finger.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Keeps no coroutine handle, so both branches rely on StopAllCoroutines, which also cancels
	/// every other coroutine on this component.
	/// </summary>
	public void FingerScaleByMore(List<Vector3> fromPosList, bool isShow)
	{
		if (isShow)
		{
			StopAllCoroutines();
			StartCoroutine(FingerScaleMore(fromPosList));
			return;
		}
		StopAllCoroutines();
		finger.DOKill();
		finger.gameObject.SetActive(false);
		finger.localScale = Vector3.one;
	}

	private IEnumerator FingerScaleMore(List<Vector3> fromPosList)
	{
		yield return new WaitForSeconds(0.1f);
		int randomID = UnityEngine.Random.Range(0, fromPosList.Count);
		finger.localPosition = fromPosList[randomID];
		finger.gameObject.SetActive(true);
		finger.DOKill();
		finger.localScale = Vector3.one;
		// A cycle is 0.1 wait, 1 second shrinking to 0.8, 1 second growing back, then hide and a
		// new random spot.
		finger.DOScale(Vector3.one * 0.8f, 1f).OnComplete(delegate
		{
			finger.DOScale(Vector3.one, 1f).OnComplete(delegate
			{
				finger.gameObject.SetActive(false);
				StartCoroutine(FingerScaleMore(fromPosList));
			});
		});
	}

	/// <summary>
	/// Like FingerPToPByMore but every start point slides to the one toPos; starting stops all
	/// coroutines on this component first.
	/// </summary>
	public void FingerPToPByOneMore(List<Vector3> fromPosList, Vector3 toPos, bool isShow = false)
	{
		if (isShow)
		{
			StopAllCoroutines();
			m_fingerLoop = StartCoroutine(FingerByOneMore(fromPosList, toPos));
			return;
		}
		if (m_fingerLoop != null)
			StopCoroutine(m_fingerLoop);
		finger.DOKill();
		finger.gameObject.SetActive(false);
	}

	private IEnumerator FingerByOneMore(List<Vector3> fromPosList, Vector3 toPos)
	{
		yield return new WaitForSeconds(0.1f);
		int randomID = UnityEngine.Random.Range(0, fromPosList.Count);
		finger.localPosition = fromPosList[randomID];
		finger.gameObject.SetActive(true);
		finger.DOKill();
		// The loop restarts itself from the completion callback and keeps m_fingerLoop current so
		// hiding can stop it.
		finger.DOLocalMove(toPos, 2f).OnComplete(delegate
		{
			finger.gameObject.SetActive(false);
			m_fingerLoop = StartCoroutine(FingerByOneMore(fromPosList, toPos));
		});
	}

	/// <summary>
	/// The arrow is placed at from even when hiding; shown, it turns to rotatePos and bounces
	/// between from and to every half second.
	/// </summary>
	public void SetArrowMove(Vector3 rotatePos, Vector3 from, Vector3 to, bool isMoveShow = true)
	{
		arrow.localPosition = from;
		if (isMoveShow)
		{
			arrow.localEulerAngles = rotatePos;
			arrow.gameObject.SetActive(true);
			arrow.DOKill();
			arrow.DOLocalMove(to, 0.5f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			arrow.DOKill();
			arrow.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Same bounce as SetArrowMove, applied to any transform the caller passes.
	/// </summary>
	public void SetArrowMoveByTrans(Transform targetTrans, Vector3 rotatePos, Vector3 from, Vector3 to, bool isMoveShow = true)
	{
		targetTrans.localPosition = from;
		if (isMoveShow)
		{
			targetTrans.localEulerAngles = rotatePos;
			targetTrans.gameObject.SetActive(true);
			targetTrans.DOKill();
			targetTrans.DOLocalMove(to, 0.5f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			targetTrans.DOKill();
			targetTrans.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Disables the collider and SpriteDrag on each listed tool; null entries and missing
	/// components are skipped.
	/// </summary>
	public void LockTools(List<Transform> targetTransList)
	{
		if (targetTransList == null || targetTransList.Count <= 0)
		{
			return;
		}
		foreach (Transform item in targetTransList)
		{
			if (item != null)
			{
				BoxCollider2D component = item.GetComponent<BoxCollider2D>();
				if (component != null)
				{
					component.enabled = false;
				}
				SpriteDrag component2 = item.GetComponent<SpriteDrag>();
				if (component2 != null)
				{
					component2.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Reverse of LockTools with the same skipping of nulls and missing components.
	/// </summary>
	public void UnLockTools(List<Transform> targetTransList)
	{
		if (targetTransList == null || targetTransList.Count <= 0)
		{
			return;
		}
		foreach (Transform item in targetTransList)
		{
			if (item != null)
			{
				BoxCollider2D component = item.GetComponent<BoxCollider2D>();
				if (component != null)
				{
					component.enabled = true;
				}
				SpriteDrag component2 = item.GetComponent<SpriteDrag>();
				if (component2 != null)
				{
					component2.enabled = true;
				}
			}
		}
	}

	public void UnLockToolsOnlyOne(Transform targetTrans)
	{
		if (!(targetTrans == null))
		{
			BoxCollider2D component = targetTrans.GetComponent<BoxCollider2D>();
			if (component != null)
			{
				component.enabled = true;
			}
			SpriteDrag component2 = targetTrans.GetComponent<SpriteDrag>();
			if (component2 != null)
			{
				component2.enabled = true;
			}
		}
	}

	/// <summary>
	/// Locks every listed tool but targetTrans; when targetTrans is null nothing is locked at all.
	/// </summary>
	public void LockToolsExcptOne(List<Transform> targetTransList, Transform targetTrans)
	{
		if (targetTrans == null || targetTransList == null || targetTransList.Count <= 0)
		{
			return;
		}
		foreach (Transform item in targetTransList)
		{
			if (!(item == null) && item != targetTrans)
			{
				BoxCollider2D component = item.GetComponent<BoxCollider2D>();
				if (component != null)
				{
					component.enabled = false;
				}
				SpriteDrag component2 = item.GetComponent<SpriteDrag>();
				if (component2 != null)
				{
					component2.enabled = false;
				}
			}
		}
	}

	public void LockToolsOnlyOne(Transform targetTrans)
	{
		if (!(targetTrans == null))
		{
			BoxCollider2D component = targetTrans.GetComponent<BoxCollider2D>();
			if (component != null)
			{
				component.enabled = false;
			}
			SpriteDrag component2 = targetTrans.GetComponent<SpriteDrag>();
			if (component2 != null)
			{
				component2.enabled = false;
			}
		}
	}

	/// <summary>
	/// Wires a tool's drag events: cb1 on pick up, cb2 when it tweens back, cb3 on each drag step.
	/// Handlers are added with +=, so calling this twice on one tool adds a second set.
	/// </summary>
	public void DragLister(Transform targetTrans, Action cb1 = null, Action cb2 = null, Action cb3 = null)
	{
		if (targetTrans == null)
		{
			return;
		}
		SpriteDrag sd = targetTrans.GetComponent<SpriteDrag>();
		if (sd == null)
		{
			return;
		}
		SpriteRenderer sr = targetTrans.GetComponent<SpriteRenderer>();
		sd.OnBeginDragAction += delegate
		{
			if (finger != null)
			{
				// Picking up a tool stops all coroutines on this component, ending any finger loop
				// as well as pending loads and delays.
				StopAllCoroutines();
				finger.DOKill();
				finger.gameObject.SetActive(false);
			}
			AudioManager.Instance.PlaySoundEffect("Tools/comm_pick");
			if (cb1 != null)
			{
				cb1();
			}
			if (sr != null)
			{
				// The tool is drawn three orders higher while held; only the tween-back event
				// lowers it again.
				sr.sortingOrder += 3;
			}
		};
		sd.OnTweenBackAction += delegate
		{
			if (cb2 != null)
			{
				cb2();
			}
			if (sr != null)
			{
				sr.sortingOrder -= 3;
			}
		};
		sd.OnEndDragAction += delegate
		{
			// On release the tool's rotation is reset and the arrow hint is hidden.
			targetTrans.localEulerAngles = Vector3.zero;
			if (arrow != null)
			{
				arrow.DOKill();
				arrow.gameObject.SetActive(false);
			}
			AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
		};
		sd.OnDragAction += delegate
		{
			if (cb3 != null)
			{
				cb3();
			}
		};
	}

	/// <summary>
	/// Calls cb with the dragged tool's transform on each drag step; nothing is added when the tool
	/// has no SpriteDrag.
	/// </summary>
	public void ToolAddListener(Transform targetTrans, Action<Transform> cb)
	{
		if (!(targetTrans != null))
		{
			return;
		}
		SpriteDrag component = targetTrans.GetComponent<SpriteDrag>();
		if (component != null)
		{
			component.OnDragAction += delegate(SpriteDrag obj)
			{
				if (cb != null)
				{
					cb(obj.transform);
				}
			};
		}
	}

	/// <summary>
	/// Sets trigger true and selectTrans to trans when any 2D collider named colliderName lies on a
	/// ray starting at trans and pointing away from colliderTrans; otherwise false and null.
	/// </summary>
	public void ToolDoListener(Transform trans, Transform colliderTrans, string colliderName, ref bool trigger, ref Transform selectTrans)
	{
		Vector3 direction = trans.position - colliderTrans.transform.position;
		// With no distance given the ray is unlimited, and any number of hits is returned.
		RaycastHit2D[] array = Physics2D.RaycastAll(trans.position, direction);
		int num = 0;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].collider.name.Equals(colliderName))
			{
				num = 1;
				break;
			}
		}
		trigger = ((num == 1) ? true : false);
		selectTrans = ((num == 1) ? trans : null);
	}

	/// <summary>
	/// Unlike ToolDoListener it reports colliderTrans, not trans, on a hit, and once selectTrans
	/// holds a value every later call gives false and leaves it unchanged.
	/// </summary>
	public void ToolDoListerByOnly(Transform trans, Transform colliderTrans, string colliderName, ref bool trigger, ref Transform selectTrans)
	{
		// A null colliderTrans gives false but leaves selectTrans as it was.
		if (colliderTrans == null)
		{
			trigger = false;
			return;
		}
		Vector3 direction = trans.position - colliderTrans.transform.position;
		RaycastHit2D[] array = Physics2D.RaycastAll(trans.position, direction);
		if (selectTrans != null)
		{
			trigger = false;
			return;
		}
		int num = 0;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].collider.name.Equals(colliderName))
			{
				num = 1;
				break;
			}
		}
		trigger = ((num == 1) ? true : false);
		selectTrans = ((num == 1) ? colliderTrans : null);
	}

	/// <summary>
	/// Plays the place sound and strips dragging from the tool for good.
	/// </summary>
	public void RemoveSdAndBc2d(Transform trans)
	{
		AudioManager.Instance.PlaySoundEffect("Tools/comm_place");
		SpriteDrag component = trans.GetComponent<SpriteDrag>();
		if (component != null)
		{
			// Destroy takes effect only at the end of the frame, so the components are disabled
			// first to stop them at once.
			component.enabled = false;
			UnityEngine.Object.Destroy(component);
		}
		BoxCollider2D component2 = trans.GetComponent<BoxCollider2D>();
		if (component2 != null)
		{
			component2.enabled = false;
			UnityEngine.Object.Destroy(component2);
		}
	}

	/// <summary>
	/// Makes the listed tools exclusive: picking one up locks the rest, and a tween back unlocks
	/// them all.
	/// </summary>
	public void LocalBySameList(List<Transform> targetTransList)
	{
		if (targetTransList == null || targetTransList.Count <= 0)
		{
			return;
		}
		foreach (Transform targetTrans in targetTransList)
		{
			// Each delegate keeps its own loop tool, so the tool that is picked up stays unlocked.
			DragLister(targetTrans, delegate
			{
				LockToolsExcptOne(targetTransList, targetTrans);
			}, delegate
			{
				UnLockTools(targetTransList);
			});
		}
	}

	/// <summary>
	/// Wires only targetTrrans: on pick up cb1 runs and then the rest of the list is locked; cb2
	/// and cb3 are passed straight on.
	/// </summary>
	public void LocalByDifOne(List<Transform> targetTransList, Transform targetTrrans, Action cb1 = null, Action cb2 = null, Action cb3 = null)
	{
		if (targetTransList != null && targetTransList.Count > 0)
		{
			DragLister(targetTrrans, delegate
			{
				if (cb1 != null)
				{
					cb1();
				}
				LockToolsExcptOne(targetTransList, targetTrrans);
			}, cb2, cb3);
		}
	}

	/// <summary>
	/// Loads a streaming-assets texture through ResManager and swaps it into the named armature
	/// slot as a mesh sprite; cb runs only when an asset comes back.
	/// </summary>
	public void LoadTexture2DReplaceCloth(string urlPath, Armature armature, string changeName, Action cb = null)
	{
		ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets, false), delegate(ResManager.Asset t)
		{
			if (t != null)
			{
				armature.ChangeSpriteMesh(changeName, t.texture);
				if (cb != null)
				{
					cb();
				}
			}
		});
	}

	/// <summary>
	/// Same load as LoadTexture2DReplaceCloth, but the texture goes in through ChangeSpriteFrame.
	/// </summary>
	public void LoadT2DReplaceFrame(string urlPath, Armature armature, string changeName, Action cb = null)
	{
		ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.Texture2D, ResManager.AssetPath.StreamingAssets, false), delegate(ResManager.Asset t)
		{
			if (t != null)
			{
				armature.ChangeSpriteFrame(changeName, t.texture);
				if (cb != null)
				{
					cb();
				}
			}
		});
	}

	/// <summary>
	/// Puts the saved outfit on the girl armature when MainRole exists and isChangeDressUp is set;
	/// each load is separate and asynchronous, so the order they finish in is not fixed.
	/// </summary>
	public void PreLoadByCloth()
	{
		MainRole instance = MainRole.Instance;
		if (instance == null || !instance.isChangeDressUp)
		{
			return;
		}
		if (!string.IsNullOrEmpty(instance.clothPath))
		{
			LoadTexture2DReplaceCloth(instance.clothPath, girlArm, "body_0");
		}
		if (!string.IsNullOrEmpty(instance.bClothPath))
		{
			LoadTexture2DReplaceCloth(instance.bClothPath, girlArm, "back_body");
		}
		if (!string.IsNullOrEmpty(instance.armLPath))
		{
			LoadTexture2DReplaceCloth(instance.armLPath, girlArm, "arm_l");
		}
		if (!string.IsNullOrEmpty(instance.armRPath))
		{
			LoadTexture2DReplaceCloth(instance.armRPath, girlArm, "arm_r");
		}
		if (!string.IsNullOrEmpty(instance.forearmLPath))
		{
			LoadTexture2DReplaceCloth(instance.forearmLPath, girlArm, "forearm_l");
		}
		if (!string.IsNullOrEmpty(instance.forearmRPath))
		{
			LoadTexture2DReplaceCloth(instance.forearmRPath, girlArm, "forearm_dr");
		}
		if (!string.IsNullOrEmpty(instance.dressPath))
		{
			LoadTexture2DReplaceCloth(instance.dressPath, girlArm, "dress_0");
		}
		if (!string.IsNullOrEmpty(instance.assPath))
		{
			LoadTexture2DReplaceCloth(instance.assPath, girlArm, "back_ass");
		}
		if (!string.IsNullOrEmpty(instance.neckLacePath))
		{
			// The necklace slot is shown only when a necklace path is set and hidden otherwise.
			if (girlArm.transform.Find("slots/necklace_09") != null)
			{
				girlArm.transform.Find("slots/necklace_09").gameObject.SetActive(true);
			}
			LoadTexture2DReplaceCloth(instance.neckLacePath, girlArm, "necklace_09");
		}
		else if (girlArm.transform.Find("slots/necklace_09") != null)
		{
			girlArm.transform.Find("slots/necklace_09").gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(instance.sockingPath))
		{
			// One stocking texture serves both legs, and the fore stocking texture all four
			// foreleg slots.
			LoadTexture2DReplaceCloth(instance.sockingPath, girlArm, "leg_dr");
			LoadTexture2DReplaceCloth(instance.sockingPath, girlArm, "leg_dl");
		}
		if (!string.IsNullOrEmpty(instance.foreSockingPath))
		{
			LoadTexture2DReplaceCloth(instance.foreSockingPath, girlArm, "back_foreleg_dr");
			LoadTexture2DReplaceCloth(instance.foreSockingPath, girlArm, "back_foreleg_dl");
			LoadTexture2DReplaceCloth(instance.foreSockingPath, girlArm, "foreleg_dl");
			LoadTexture2DReplaceCloth(instance.foreSockingPath, girlArm, "foreleg_dr");
		}
		if (!string.IsNullOrEmpty(instance.shoesState1Path))
		{
			LoadT2DReplaceFrame(instance.shoesState1Path, girlArm, "shoe_ql_05");
			LoadT2DReplaceFrame(instance.shoesState1Path, girlArm, "shoe_qr_05");
		}
		if (!string.IsNullOrEmpty(instance.shoesState2Path))
		{
			LoadT2DReplaceFrame(instance.shoesState2Path, girlArm, "shoe_hl_05");
			LoadT2DReplaceFrame(instance.shoesState2Path, girlArm, "shoe_hr_05");
		}
		if (!string.IsNullOrEmpty(instance.shoesState3Path))
		{
			LoadT2DReplaceFrame(instance.shoesState3Path, girlArm, "fool_ql_05");
			// The fool_ql_05 frame is loaded now and requested a second time 0.1 seconds later
			// through AfterTime.
			AfterTime(0.1f, delegate
			{
				LoadT2DReplaceFrame(instance.shoesState3Path, girlArm, "fool_ql_05");
			});
			LoadT2DReplaceFrame(instance.shoesState3Path, girlArm, "fool_qr_05");
		}
	}

	/// <summary>
	/// Puts saved makeup textures already held in memory straight into their slots; only the
	/// blusher fallback and the pupils are loaded from streaming assets.
	/// </summary>
	public void PreLoadByMakeUp()
	{
		MainRole instance = MainRole.Instance;
		if (instance.eyeLashTex != null)
		{
			girlArm.ChangeSpriteMesh("eyelash", instance.eyeLashTex);
		}
		if (instance.eyeLineTex != null)
		{
			girlArm.ChangeSpriteMesh("eyeline", instance.eyeLineTex);
		}
		if (instance.eyeShadowTex != null)
		{
			girlArm.ChangeSpriteMesh("eye_shadow", instance.eyeShadowTex);
		}
		if (instance.browTex != null)
		{
			girlArm.ChangeSpriteMesh("brow", instance.browTex);
		}
		if (instance.blusherTex != null)
		{
			girlArm.ChangeSpriteMesh("blusher_03", instance.blusherTex);
		}
		else
		{
			// With no saved blusher, the blusher slot gets the fixed texture at this path.
			LoadTexture2DReplaceCloth("C19_HairUp/C19_HairColor/C19_HairColor1/xxxx.png", girlArm, "blusher_03");
		}
		if (instance.lipstickUTex != null)
		{
			girlArm.ChangeSpriteMesh("mouth_u", instance.lipstickUTex);
		}
		if (instance.lipstickDTex != null)
		{
			girlArm.ChangeSpriteMesh("mouth_d", instance.lipstickDTex);
		}
		// With no saved eye path, the pupils get the fixed default texture.
		if (string.IsNullOrEmpty(instance.eyePath))
		{
			string urlPath = "Eye/puplls_17.png";
			LoadTexture2DReplaceCloth(urlPath, girlArm, "pupils");
		}
		else
		{
			LoadTexture2DReplaceCloth(instance.eyePath, girlArm, "pupils");
		}
	}

	/// <summary>
	/// Puts the saved hairstyle parts, hair hue and saturation, and hair color layers on the
	/// armature and on the optional sprite renderers.
	/// </summary>
	public void PreLoadByHairUp()
	{
		MainRole instance = MainRole.Instance;
		if (!string.IsNullOrEmpty(instance.headStyle1Path) && myHairSr != null)
		{
			LoadOrReplaceTex(instance.headStyle1Path, myHairSr);
		}
		if (!string.IsNullOrEmpty(instance.headStyle2Path))
		{
			LoadTexture2DReplaceCloth(instance.headStyle2Path, girlArm, "head2_hair1");
		}
		if (!string.IsNullOrEmpty(instance.headStyle3Path))
		{
			LoadTexture2DReplaceCloth(instance.headStyle3Path, girlArm, "head3_hair1");
			LoadT2DReplaceFrame(instance.headStyle3Path, girlArm, "head3_hair11");
		}
		if (!string.IsNullOrEmpty(instance.headStyle12Path))
		{
			LoadTexture2DReplaceCloth(instance.headStyle12Path, girlArm, "head1_hair2");
		}
		if (!string.IsNullOrEmpty(instance.headStyle22Path))
		{
			LoadT2DReplaceFrame(instance.headStyle22Path, girlArm, "head2_hair2");
			LoadTexture2DReplaceCloth(instance.headStyle22Path, girlArm, "head2_hair21");
		}
		if (!string.IsNullOrEmpty(instance.headStyle41Path))
		{
			LoadTexture2DReplaceCloth(instance.headStyle41Path, girlArm, "head4_hair1");
			LoadT2DReplaceFrame(instance.headStyle41Path, girlArm, "head4_hair12");
		}
		if (!string.IsNullOrEmpty(instance.headStyle42Path))
		{
			LoadT2DReplaceFrame(instance.headStyle42Path, girlArm, "head4_hair2");
			LoadTexture2DReplaceCloth(instance.headStyle42Path, girlArm, "head4_hair21");
		}
		if (null != hairMt)
		{
			// These shader properties come from the hue and saturation values kept on MainRole.
			hairMt.SetFloat("_Hue", instance.headH);
			hairMt.SetFloat("_Saturation", instance.headS);
		}
		if (!string.IsNullOrEmpty(instance.headColorPath1) && hc1 != null)
		{
			LoadOrReplaceTex(instance.headColorPath1, hc1);
		}
		if (!string.IsNullOrEmpty(instance.headColorPath2) && hc2 != null)
		{
			LoadOrReplaceTex(instance.headColorPath2, hc2);
		}
		if (!string.IsNullOrEmpty(instance.headColorPath3) && hc3 != null)
		{
			LoadOrReplaceTex(instance.headColorPath3, hc3);
		}
	}

	/// <summary>
	/// Plays the finish particles and sound, then after 3 seconds stops one sound effect and
	/// creates a Loading object that goes to the Map scene after a one-second delay.
	/// </summary>
	public void PlayFinishPs()
	{
		finishPs.Play();
		AudioManager.Instance.PlaySoundEffect("Add/theStarsFlash");
		AfterTime(3f, delegate
		{
			AudioManager.Instance.StopSoundEffect("Add/huanhu");
			Loading loading = UnityEngine.Object.Instantiate(Resources.Load<Loading>("Loading"));
			loading.nextScene = "Map";
			loading.delay = 1f;
		});
	}

	public void RandomPlayAnimatorByGirl()
	{
		// Int Random.Range gives 1, 2 or 3, which selects one of three breath animation states.
		int num = UnityEngine.Random.Range(1, 4);
		girlArm.GetComponent<Animator>().Play("0017_girl_lv2_breath_" + num);
		// From zero, calls 1 to 3 raise the count to 3 and the fourth plays a random voice line
		// from 1 to 7; the reset then increments to 1, so later lines come on every third call.
		if (m_soundCount >= 3)
		{
			int num2 = UnityEngine.Random.Range(1, 8);
			AudioManager.Instance.PlaySoundEffect("VO/common/click" + num2);
			m_soundCount = 0;
		}
		m_soundCount++;
	}

	public void ResetSoundCount()
	{
		m_soundCount = 0;
	}
}
