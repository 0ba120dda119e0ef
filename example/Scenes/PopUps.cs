// The pop-ups the game's code opens from Resources (confirm, yes-only confirm, text tip, picture
// tip, back to home or map, level select, the camera's photo) and the level scenes' top bar
// (home, map and camera buttons), which each level's builder puts on its Canvas.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class PopUps
	{
		/// <summary>The level scenes' top bar: home, map and camera buttons wired to CommUIButtonController.</summary>
		public static CommUIButtonController TopBar(Transform canvas)
		{
			RectTransform bar = Kit.UI("TopBar", canvas, 0, 500);
			CommUIButtonController ctrl = bar.gameObject.AddComponent<CommUIButtonController>();
			Kit.Button("BtnHome", bar, -320, 0, ctrl.OnClickHomeButton);
			Kit.Button("BtnMap", bar, -200, 0, ctrl.OnClickMapButton);
			Kit.Button("BtnCamera", bar, 320, 0, ctrl.OnClickCameraButton);
			return ctrl;
		}

		[Prefab("ConfirmPopUp")]
		static GameObject Confirm()
		{
			RectTransform root = Kit.UI("ConfirmPopUp", null);
			ConfirmPopUpController popUp = root.gameObject.AddComponent<ConfirmPopUpController>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			popUp.txtInfo = Kit.UI("TxtInfo", popUp.container, 0, 80).gameObject.AddComponent<Text>();
			Kit.Button("BtnYes", popUp.container, -120, -120, popUp.OnClickYES);
			Kit.Button("BtnNo", popUp.container, 120, -120, popUp.OnClickNO);
			return root.gameObject;
		}

		[Prefab("ConfirmPopUpByYes")]
		static GameObject ConfirmByYes()
		{
			RectTransform root = Kit.UI("ConfirmPopUpByYes", null);
			ConfirmPopUpByYesController popUp = root.gameObject.AddComponent<ConfirmPopUpByYesController>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			popUp.txtInfo = Kit.UI("TxtInfo", popUp.container, 0, 80).gameObject.AddComponent<Text>();
			Kit.Button("BtnYes", popUp.container, 0, -120, popUp.OnClickYES);
			return root.gameObject;
		}

		[Prefab("GameTipAlertPop")]
		static GameObject Tip()
		{
			RectTransform root = Kit.UI("GameTipAlertPop", null);
			GameTipAlertPopController popUp = root.gameObject.AddComponent<GameTipAlertPopController>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			popUp.word = Kit.UI("Word", popUp.container, 0, 80).gameObject.AddComponent<Text>();
			Kit.Button("BtnOk", popUp.container, 0, -120, popUp.OnClickClose);
			return root.gameObject;
		}

		[Prefab("GameTipAlertPopByPic")]
		static GameObject PictureTip()
		{
			RectTransform root = Kit.UI("GameTipAlertPopByPic", null);
			SmallGameTip popUp = root.gameObject.AddComponent<SmallGameTip>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			Kit.Button("BtnOk", popUp.container, 0, -120, popUp.OnClickClose);
			return root.gameObject;
		}

		[Prefab("BackMapAlertPop")]
		static GameObject BackMap()
		{
			RectTransform root = Kit.UI("BackMapAlertPop", null);
			BackMapAlertPopController popUp = root.gameObject.AddComponent<BackMapAlertPopController>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			popUp.Word1 = Kit.UI("Word1", popUp.container, 0, 80).gameObject;
			popUp.Word2 = Kit.UI("Word2", popUp.container, 0, 80).gameObject;
			Kit.Button("BtnYes", popUp.container, -120, -120, popUp.OnClickYES);
			Kit.Button("BtnNo", popUp.container, 120, -120, popUp.OnClickNO);
			return root.gameObject;
		}

		/// <summary>Four level cards L0..L3 (each an Image to flip away), the hidden boy and girl that take a card's place, and a close button.</summary>
		[Prefab("LevelSelectPopup")]
		static GameObject LevelSelect()
		{
			RectTransform root = Kit.UI("LevelSelectPopup", null);
			LevelSelectPopup popUp = root.gameObject.AddComponent<LevelSelectPopup>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			Action<LevelSelectPopup>[] select = { Lv0, Lv1, Lv2, Lv3 };
			for (int i = 0; i < select.Length; i++)
			{
				Action click = (Action)Delegate.CreateDelegate(typeof(Action), popUp, select[i].Method);
				Button card = Kit.Button("L" + i, popUp.container, i % 2 == 0 ? -150 : 150, i < 2 ? 150 : -150, click);
				Kit.UI("Image", card.transform).gameObject.AddComponent<Image>();
			}
			popUp.boy = Character("Boy", popUp.container);
			popUp.girl = Character("Girl", popUp.container);
			Kit.Button("BtnClose", popUp.container, 250, 350, popUp.OnClickClose);
			return root.gameObject;
		}

		// The cards' inspector wiring passes the level as the click's argument.
		static void Lv0(LevelSelectPopup p) { p.OnSelectLv(0); }
		static void Lv1(LevelSelectPopup p) { p.OnSelectLv(1); }
		static void Lv2(LevelSelectPopup p) { p.OnSelectLv(2); }
		static void Lv3(LevelSelectPopup p) { p.OnSelectLv(3); }

		static GameObject Character(string name, Transform parent)
		{
			GameObject g = Kit.Go(name, parent);
			g.AddComponent<Animator>().enabled = false;
			g.SetActive(false);
			return g;
		}

		/// <summary>The camera's photo pop-up: its own canvas (rendered by the main camera, which Show gives it), a mask, and the panel with the photo and its buttons.</summary>
		[Prefab("TakePhoto")]
		static GameObject Photo()
		{
			RectTransform root = Kit.UI("TakePhoto", null);
			root.sizeDelta = new Vector2(Screen.width, Screen.height);
			root.localScale = Vector3.one * (2 * 5.68f / Screen.height);
			root.gameObject.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
			root.gameObject.AddComponent<TakePhoto>();
			Kit.Mask(root);
			RectTransform popUp = Kit.UI("PopUp", root);
			Kit.UI("Photo", popUp, 0, 60).gameObject.AddComponent<RawImage>();
			Kit.Button("Confirm", popUp, 0, -360);
			Kit.Button("Close", popUp, 300, 420);
			return root.gameObject;
		}
	}
}
