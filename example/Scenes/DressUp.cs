// The DressUp scene as the player builds it: controller, the view with the background and the girl
// armature (the slots and frames the code changes), and on the Canvas the UI: the coach's dialog
// template, the first menu with a button per category (and its tick), the second-menu panel with
// its back button, the five item bars (buttons named "<kind>_<id>", a reset button first, the last
// two locked), the star bar, and the finish button with its glow; camera and input manager.
using System;
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class DressUpScene
	{
		static readonly string[] Meshes =
		{
			"body_0", "back_body", "arm_l", "arm_r", "forearm_l", "forearm_dr", "dress_0", "back_ass", "necklace_09",
			"leg_dr", "leg_dl", "back_foreleg_dr", "back_foreleg_dl", "foreleg_dl", "foreleg_dr",
			"eyelash", "eyeline", "eye_shadow", "brow", "blusher_03", "mouth_u", "mouth_d", "pupils",
			"head2_hair1", "head3_hair1", "head1_hair2", "head2_hair21", "head4_hair1", "head4_hair21",
		};
		static readonly string[] Frames = { "head3_hair11", "head2_hair2", "head4_hair12", "head4_hair2" };

		[Scene("DressUp")]
		static void Build()
		{
			Kit.Camera();
			Transform canvas = Kit.Canvas();
			PopUps.TopBar(canvas);

			DressUpController controller = Kit.Go<DressUpController>("DressUpController");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_DressUpBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			DressUpView view = Kit.Go<DressUpView>("DressUpView");
			view.bgSr = Kit.Sprite("Bg", view.transform, 0, 0);
			view.girlTrans = Kit.Go("C19Girl", view.transform, 6, -3.91f).transform;
			view.girlArm = Kit.Go<Armature>("GirlArm", view.girlTrans);
			view.girlArm.gameObject.AddComponent<Animator>();
			Transform slots = Kit.Go("slots", view.girlArm.transform).transform;
			foreach (string s in Meshes) Kit.Go<SpriteMesh>(s, slots);
			foreach (string s in Frames) Kit.Go<SpriteFrame>(s, slots);
			view.ShoesLFrame = Kit.Go<SpriteFrame>("shoe_ql_05", slots);
			view.ShoesRFrame = Kit.Go<SpriteFrame>("shoe_qr_05", slots);
			view.ShoesHLFrame = Kit.Go<SpriteFrame>("shoe_hl_05", slots);
			view.ShoesHRFrame = Kit.Go<SpriteFrame>("shoe_hr_05", slots);
			view.ShoesQLFrame = Kit.Go<SpriteFrame>("fool_ql_05", slots);
			view.ShoesQRFrame = Kit.Go<SpriteFrame>("fool_qr_05", slots);
			view.myHairSr = Kit.Sprite("MyHair", view.girlArm.transform, 0, 2);
			view.xxx = new Texture2D(2, 2) { name = "xxx" };
			Kit.Fill(view);

			DressUpUi ui = Kit.Go<DressUpUi>("DressUpUi", canvas);
			ui.gameObject.AddComponent<RectTransform>();

			// The coach's dialog template, cloned by CloneShowDialog; the bubble starts closed.
			RectTransform template = Kit.DialogTemplate(ui.transform, 0, -2000);
			ui.showObj = template.gameObject;

			// The side buttons the coach hides while he speaks.
			ui.hideObj1 = Kit.Hidden("HideObj1", ui.transform, -300, 500);
			ui.hideObj2 = Kit.Hidden("HideObj2", ui.transform, -180, 500);
			ui.hideObj3 = Kit.Hidden("HideObj3", ui.transform, -60, 500);

			// The right-side menus slide out from behind the screen's right part.
			Kit.Menus(ui);
			Kit.Button("BtnBack", ui.secSelectTrans, 0, 450, ui.BackFirSelectByDressUp);

			ui.clothIcons = Bar("ClothIcons", ui, "cloth", 14, view.OnClothClick, view.OnResetClothClick);
			ui.dressIcons = Bar("DressIcons", ui, "dress", 14, view.OnDressClick, view.OnResetDressClick);
			ui.shoesIcons = Bar("ShoesIcons", ui, "shoes", 10, view.OnShoesClick, view.OnResetShoesClick);
			ui.sportCoatIcons = Bar("SportCoatIcons", ui, "socking", 14, view.OnSockingClick, view.OnResetSockingClick);
			ui.headIcons = Bar("HeadIcons", ui, "necklace", 10, view.OnNeckLaceClick, view.OnResetNeckLaceClick);
			ui.barAboutIndex = new System.Collections.Generic.List<RectTransform> { ui.clothIcons, ui.dressIcons, ui.shoesIcons, ui.sportCoatIcons, ui.headIcons };
			ui.barAboutBg = new System.Collections.Generic.List<GameObject>();

			ui.clothDoneObj = Category("BtnCloth", ui, 0, ui.OnClothSelect);
			ui.dressDoneObj = Category("BtnDress", ui, 1, ui.OnDressSelect);
			ui.shoesDoneObj = Category("BtnShoes", ui, 2, ui.OnShoesSelect);
			ui.sportCoatDoneObj = Category("BtnSportCoat", ui, 3, ui.OnSportCoatSelect);
			ui.headDoneObj = Category("BtnHead", ui, 4, ui.OnHeadSelect);

			// The star bar at the top: stars fly from fromObj into toObj, the star by the bar.
			RectTransform top = Kit.UI("Top", ui.transform, 0, 480);
			ui.bar = SharedPrefabs.Bar("Bar", top);
			Kit.UI("cur", Kit.UI("txt", ui.bar.transform)).gameObject.AddComponent<Text>().text = "0";
			ui.toStarRTrans = Kit.UI("BarStar", top, -200, 0);
			ui.toObj = ui.toStarRTrans.gameObject;
			ui.fromObj = Kit.UI("StarFrom", ui.transform, 250, 0).gameObject;
			ui.fromObj.AddComponent<ParticleSystem>();
			RectTransform star = Kit.UI("Star", ui.transform, 0, -2000);
			star.gameObject.AddComponent<Image>();
			ui.starCloneObj = star.gameObject;

			// The finish button sits on a panel at the right edge that slides in (to -120) with its glow.
			RectTransform finish = Kit.UI("Finish", Kit.UI("RightEdge", ui.transform, 384, -300), 0, 0);
			Kit.UI("glow", finish).gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0);
			ui.buttonFinish = Kit.Button("BtnFinish", finish, 0, 0, ui.OnClickFinish);
			ui.buttonFinish.enabled = false;
			ui.doneArrow = Kit.Hidden("DoneArrow", finish, -100, 0);
			Kit.Fill(ui);

			controller.ui = ui;
			controller.view = view;

			Watch.Add("girl", view.girlTrans);
			Watch.Add("first menu", ui.firSelectTrans);
			Watch.Add("second menu", ui.secSelectTrans);
			Watch.Add("finish", finish);
		}

		/// <summary>A first-menu button with its selected background and its tick (hidden until the category is done).</summary>
		static GameObject Category(string name, DressUpUi ui, int index, Action onClick)
		{
			Button b = Kit.Button(name, ui.firstContent, 0, 300 - 140 * index, onClick);
			ui.barAboutBg.Add(Kit.Hidden("Selected", b.transform, 0, 0));
			return Kit.Hidden("Done", b.transform, 40, -40);
		}

		/// <summary>A second-menu bar, parked off screen: its reset button, then count item buttons "kind_1".."kind_count".</summary>
		static RectTransform Bar(string name, DressUpUi ui, string kind, int count, Action<GameObject> onItem, Action onReset)
		{
			RectTransform bar = Kit.UI(name, ui.transform, 2000, 2000);
			Kit.Button("Reset" + name, bar, 0, 380, onReset, 60);
			for (int i = 1; i <= count; i++)
			{
				GameObject item = Kit.Button(kind + "_" + i, bar, 0, 380 - 65 * i, null, 60).gameObject;
				Host.AddPersistentListener(item.GetComponent<Button>().onClick, () => onItem(item));
				// The last two items of each bar are locked until all content is bought.
				ToolIconButton icon = item.AddComponent<ToolIconButton>();
				if (i > count - 2) icon.lockObj = Kit.UI("Lock", item.transform).gameObject;
			}
			bar.gameObject.SetActive(false);
			return bar;
		}
	}
}
