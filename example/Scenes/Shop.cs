// The shop and scene-lock prefabs as the player builds them: the shop pop-up (IapPopUp), the small
// offer over a locked scene (MiniIapPopup, the same component), the lock over a scene (SceneLocked)
// and the layer over a pending purchase (BlockLayer).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class ShopPrefabs
	{
		/// <summary>The shop: every product button, restore and close on a panel that slides in.</summary>
		[Prefab("IapPopUp")]
		static GameObject Shop()
		{
			IapPopUp popUp = PopUp("IapPopUp");
			popUp.btnFullVersion = Kit.Button("BtnFullVersion", popUp.container, 0, 250, popUp.OnClickGetFullVersion);
			popUp.btnAllLevel = Kit.Button("BtnAllLevel", popUp.container, 0, 110, popUp.OnClickGetAllLevel);
			popUp.btnAllContent = Kit.Button("BtnAllContent", popUp.container, 0, -30, popUp.OnClickGetAllContent);
			popUp.btnNoAds = Kit.Button("BtnNoAds", popUp.container, 0, -170, popUp.OnClickGetNoAds);
			popUp.btnRestore = Kit.Button("BtnRestore", popUp.container, -150, -320, popUp.OnClickRestore);
			popUp.btnClose = Kit.Button("BtnClose", popUp.container, 280, 420, popUp.OnClickClose);
			return popUp.gameObject;
		}

		/// <summary>The offer over a locked scene: watch a video, buy all levels or the full version, or go to the shop.</summary>
		[Prefab("MiniIapPopup")]
		static GameObject MiniShop()
		{
			IapPopUp popUp = PopUp("MiniIapPopup");
			Kit.Button("BtnVideo", popUp.container, 0, 150, popUp.OnClickVideo);
			popUp.btnFullVersion = Kit.Button("BtnFullVersion", popUp.container, 0, 20, popUp.OnClickGetFullVersion);
			popUp.btnAllLevel = Kit.Button("BtnAllLevel", popUp.container, 0, -110, popUp.OnClickGetAllLevel);
			popUp.btnAllContent = Kit.Button("BtnAllContent", popUp.container, 0, -110, popUp.OnClickGetAllContent);
			Kit.Button("BtnStore", popUp.container, 0, -240, popUp.OnClickStore);
			popUp.btnClose = Kit.Button("BtnClose", popUp.container, 230, 260, popUp.OnClickClose);
			return popUp.gameObject;
		}

		static IapPopUp PopUp(string name)
		{
			RectTransform root = Kit.UI(name, null);
			root.gameObject.AddComponent<Canvas>();
			IapPopUp popUp = root.gameObject.AddComponent<IapPopUp>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			Kit.UI("Bg", popUp.container).gameObject.AddComponent<Image>();
			return popUp;
		}

		/// <summary>The lock over a scene: a dark mask and the lock button that brings the offer back.</summary>
		[Prefab("SceneLocked")]
		static GameObject SceneLocked()
		{
			RectTransform root = Kit.UI("SceneLocked", null);
			ScenLockedController lockCtrl = root.gameObject.AddComponent<ScenLockedController>();
			lockCtrl.mask = Kit.Mask(root);
			lockCtrl.lockBtn = Kit.Button("BtnLock", root, 0, 300, lockCtrl.OnClickLock).transform;
			return root.gameObject;
		}

		/// <summary>A screen-wide layer with a spinner, on its own canvas above the others, placed as Loading is.</summary>
		[Prefab("BlockLayer")]
		static GameObject BlockLayer()
		{
			RectTransform root = Kit.UI("BlockLayer", null);
			root.gameObject.AddComponent<Canvas>().sortingOrder = 100;
			root.localScale = Vector3.one * (2 * 5.68f / Screen.height);
			root.sizeDelta = new Vector2(Screen.width, Screen.height);
			root.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0.3f);
			root.gameObject.AddComponent<global::BlockLayer>();
			Kit.UI("Spinner", root).gameObject.AddComponent<LoadingRotateBySelf>();
			return root.gameObject;
		}
	}
}
