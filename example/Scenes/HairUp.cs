// The HairUp (salon) scene as the player builds it. The view: the girl seen from behind (Ob1: the
// body that slides up, its armatures, hair mirrors, curled-hair locks with their colliders
// hair1Bc2d..hair5Bc2d, the rebonding root) and from the front (Ob2: the girl armature, her hair and
// colour layers); the trigger colliders the tools are dropped on (ShampooBc2d .. HairDyeBc2d); the
// tool panels pz1Tool (shampoo, sprinkler), pz2Tool (blower, five curlers), pz3Tool (rebonding,
// the tray the curlers come back to) under Pz, and the style tools (hair style, highlights, dye)
// under Tools; each tool sits on a slot with its particle burst and its tick (RightSpr); locked
// tools are grey. On the Canvas the UI: the coach's dialog template, the top progress bar, the
// second-menu panel with its back button, the style, highlight and dye bars (a reset button, items
// item_1..item_N), the star bar and the finish button. Camera and input manager.
using System;
using System.Collections.Generic;
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class HairUpScene
	{
		static readonly Color Locked = new Color(0.5f, 0.5f, 0.5f, 1);
		/// <summary>Where the hair is, world units: the tools are dropped here.</summary>
		static readonly Vector2 Head = new Vector2(0.2f, 1.2f);

		[Scene("HairUp")]
		static void Build()
		{
			Kit.Camera();
			Transform canvas = Kit.Canvas();
			PopUps.TopBar(canvas);

			HairUpController controller = Kit.Go<HairUpController>("HairUpController");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_HairBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			HairUpView view = Kit.Go<HairUpView>("HairUpView");
			view.bgSr = Kit.Sprite("Bg", view.transform, 0, 0);
			view.bubbleSpr = Sprite.Create(new Texture2D(2, 2) { name = "bubble" }, new Rect(0, 0, 2, 2), Vector2.one * 0.5f);
			view.oldHairSpr = Sprite.Create(new Texture2D(2, 2) { name = "old_hair" }, new Rect(0, 0, 2, 2), Vector2.one * 0.5f);

			// From behind: the body slides up to (0, -1.05) when the coach has spoken.
			view.ob1 = Kit.Go("Ob1", view.transform);
			Transform body = Kit.Go("Body", view.ob1.transform, 0, -8).transform;
			view.backGirlArm = Kit.Go<Armature>("BackGirl", body);
			view.backGirlArm.gameObject.AddComponent<Animator>();
			view.blackGirlArm = Kit.Go<Armature>("BlackGirl", body);
			view.blackGirlArm.gameObject.AddComponent<Animator>();
			view.hairMirrorList = new List<Transform> { Kit.Go("HairMirrorL", body).transform, Kit.Go("HairMirrorR", body).transform };
			view.waterSr = Kit.Sprite("Water", view.ob1.transform, Head.x, Head.y);
			view.waterSr.color = new Color(1, 1, 1, 0);
			view.windLObj = Hidden(Kit.Go("WindL", view.ob1.transform, -1.5f, Head.y));
			view.windRObj = Hidden(Kit.Go("WindR", view.ob1.transform, 1.5f, Head.y));
			view.gzObj = Hidden(Kit.Sprite("Gz", view.ob1.transform, Head.x, Head.y).gameObject);
			view.rebondingRootTrans = Hidden(Kit.Go("RebondingRoot", view.ob1.transform, Head.x, Head.y)).transform;
			view.hairjuanSprList = new List<MeshRenderer>();
			view.saveTrans = Kit.Go("Save", view.ob1.transform).transform;
			// The five curled locks, each with the collider a tap on it takes the curler out by; the
			// colliders wake up one at a time once the hair is straightened.
			Vector3[] locks = { new Vector3(-1.15f, 1.46f), new Vector3(-0.7f, 1.78f), new Vector3(-0.15f, 1.98f), new Vector3(0.4f, 1.75f), new Vector3(1f, 1.6f) };
			view.hairBc2dList = new List<Collider2D>();
			for (int i = 0; i < 5; i++)
			{
				MeshRenderer juan = Kit.Go<MeshRenderer>("Juan" + (i + 1), body);
				Hidden(Kit.Go("h", juan.transform));
				view.hairjuanSprList.Add(juan);
				Transform curl = Kit.Go("Curl" + (i + 1), view.ob1.transform, locks[i].x, locks[i].y).transform;
				SpriteRenderer hair = Kit.Sprite("hair" + (i + 1) + "Bc2d", curl, 0, 0, 0.4f, 0.3f);
				hair.sortingOrder = 40;
				hair.GetComponent<BoxCollider2D>().enabled = false;
				view.hairBc2dList.Add(hair.GetComponent<BoxCollider2D>());
			}

			// From the front, once the washing is done.
			view.ob2 = Hidden(Kit.Go("Ob2", view.transform));
			view.girlArm = Kit.Go<Armature>("GirlArm", view.ob2.transform, 0, -1);
			view.girlArm.gameObject.AddComponent<Animator>();
			view.myHairSr = Kit.Sprite("MyHair", view.ob2.transform, Head.x, Head.y);
			view.hc1 = Kit.Sprite("Hc1", view.ob2.transform, Head.x, Head.y);
			view.hc2 = Kit.Sprite("Hc2", view.ob2.transform, Head.x, Head.y);
			view.hc3 = Kit.Sprite("Hc3", view.ob2.transform, Head.x, Head.y);
			view.hairColorSpr = Kit.Sprite("HairColor", view.ob2.transform, Head.x, Head.y);
			view.wSr = Hidden(Kit.Sprite("White", view.transform, 0, 0).gameObject).GetComponent<SpriteRenderer>();

			// What the tools are dropped on: the washing ones on the hair from behind (the dryer
			// reaches from further off), the style ones on the hair from the front.
			view.triggerBc2dList = new List<Collider2D>
			{
				Trigger("ShampooBc2d", view.ob1.transform, 3, 2.4f),
				Trigger("SprinklerBc2d", view.ob1.transform, 3, 2.4f),
				Trigger("BlowerBc2d", view.ob1.transform, 6, 5),
				Trigger("HairCurlerBc2d", view.ob1.transform, 3, 2.4f),
				Trigger("RebondingBc2d", view.ob1.transform, 3, 2.4f),
				Trigger("HeadStyleBc2d", view.ob2.transform, 3, 2.4f),
				Trigger("HighLightsBc2d", view.ob2.transform, 3, 2.4f),
				Trigger("HairDyeBc2d", view.ob2.transform, 3, 2.4f),
			};

			// The washing tools fly in from below, one panel after another (Pz moves 8 to the right each time).
			view.pzTrans = Kit.Go("Pz", view.transform, 0, -8).transform;
			Transform pz1 = Kit.Go("pz1Tool", view.pzTrans).transform;
			Transform pz2 = Kit.Go("pz2Tool", view.pzTrans, -8, 0).transform;
			Transform pz3 = Kit.Go("pz3Tool", view.pzTrans, -16, 0).transform;
			SpriteRenderer shampoo = Tool("ShampooTool", "Shampoo", pz1, -1, -2.55f, false);
			SpriteRenderer sprinkler = Tool("SprinklerTool", "Sprinkler", pz1, 1.7f, -2.3f, true);
			Hidden(Kit.Go("lineObj", sprinkler.transform));
			Kit.Go<ParticleSystem>("ps", sprinkler.transform);
			SpriteRenderer blower = Tool("BlowerTool", "Blower", pz2, -1, -2.55f, true);
			Kit.Go("BlowerTriggerPos", blower.transform, 0, 0.6f);
			Transform curlers = Slot("HaircurlerTool", pz2, 1.2f, -2.3f);
			Transform[] cur = new Transform[5];
			for (int i = 0; i < 5; i++)
			{
				SpriteRenderer c = Kit.Sprite("Curler" + (i + 1), curlers, -0.8f + 0.4f * i, 0, 0.3f, 0.6f);
				c.color = Locked;
				c.GetComponent<BoxCollider2D>().enabled = false;
				c.gameObject.AddComponent<SpriteDrag>().enabled = false;
				cur[i] = c.transform;
			}
			Tick(curlers).color = Locked;
			SpriteRenderer rebonding = Tool("RebondingTool", "Rebonding", pz3, 0.35f, -2.3f, true);
			Tick(Slot("HaircurlerTool", pz3, 1.7f, -2.3f));
			view.hairCur1Trans = cur[0];
			view.hairCur2Trans = cur[1];
			view.hairCur3Trans = cur[2];
			view.hairCur4Trans = cur[3];
			view.hairCur5Trans = cur[4];

			// The shampoo lays bubbles at four points of the hair; the sprinkler rinses them.
			SpriteAddBubbleTool bubbles = shampoo.gameObject.AddComponent<SpriteAddBubbleTool>();
			bubbles.bubbleContainer = Kit.Go("Bubbles", view.ob1.transform).transform;
			bubbles.bubblePrefab = Kit.Sprite("Bubble", view.transform, 0, -20).transform;
			bubbles.checkData = Kit.Go<ScribbleCheckData>("BubbleZone", view.ob1.transform);
			bubbles.checkData.checkPoints = new List<Vector2> { Head + new Vector2(-0.5f, -0.4f), Head + new Vector2(0.5f, -0.4f), Head + new Vector2(-0.5f, 0.4f), Head + new Vector2(0.5f, 0.4f) };
			GameObject shampooObj = shampoo.gameObject;
			Host.AddPersistentListener(bubbles.onBubblesChange, () => view.OnAddBubblesChange(shampooObj));
			sprinkler.gameObject.AddComponent<SpriteRemoveBubbleTool>();

			// The style tools fly in from below once the girl turns round.
			view.toolsTrans = Kit.Go("Tools", view.transform, 0.63f, -9).transform;
			SpriteRenderer style = Tool("HairstyleTool", "Hairstyle", view.toolsTrans, -1.6f, 1.3f, true);
			SpriteRenderer highlights = Tool("HighlightsTool", "Highlights", view.toolsTrans, 0, 1.3f, true);
			SpriteRenderer dye = Tool("HairDyeTool", "HairDye", view.toolsTrans, 1.6f, 1.3f, true);

			view.useToolsTransList = new List<Transform> { shampoo.transform, sprinkler.transform, blower.transform, cur[0], rebonding.transform, style.transform, highlights.transform, dye.transform };
			view.finger = Hidden(Kit.Go("Finger", view.transform)).transform;
			view.arrow = Hidden(Kit.Go("Arrow", view.transform)).transform;
			Kit.Fill(view);

			HairUpUi ui = Kit.Go<HairUpUi>("HairUpUi", canvas);
			ui.gameObject.AddComponent<RectTransform>();
			ui.showObj = Kit.DialogTemplate(ui.transform, 0, -2000).gameObject;
			ui.hideObj1 = Hidden(Kit.UI("HideObj1", ui.transform, -300, 500).gameObject);
			ui.hideObj2 = Hidden(Kit.UI("HideObj2", ui.transform, -180, 500).gameObject);
			ui.hideObj3 = Hidden(Kit.UI("HideObj3", ui.transform, -60, 500).gameObject);

			// The progress bar at the top, shown while a tool works.
			ui.AnchorTop = Kit.UI("AnchorTop", ui.transform, 0, 500);
			Kit.UI("ShowPos", ui.AnchorTop);
			Kit.UI("HidePos", ui.AnchorTop, 0, 200);
			RectTransform progress = Kit.UI("Progress", ui.AnchorTop, 0, 200);
			Kit.UI("Bar", progress);
			progress.gameObject.SetActive(false);

			// The right-side menus: the second one holds the bar of the style step at work.
			Kit.Menus(ui);
			Kit.Button("BtnBack", ui.secSelectTrans, 0, 450, ui.BackFirSelectByHairUp);
			ui.hicons = Bar("HairStyleIcons", ui, 6, view.OnHeadStyleClick, view.OnHeadStyleResetClick, 4);
			ui.hcicons = Bar("HighLightsIcons", ui, 8, view.OnHighLightsClick, view.OnHighLightsResetClick, 1);
			ui.ticons = Bar("HairDyeIcons", ui, 8, view.OnHairDyeClick, view.OnHairDyeResetClick, 1);
			ui.hairColorImgList = Icons(ui.ticons);
			ui.hairSmallColorImgList = Icons(ui.hcicons);
			ui.HeadStyleDoneObj = style.transform.parent.Find("RightSpr").gameObject;
			ui.HighLightsDoneObj = highlights.transform.parent.Find("RightSpr").gameObject;
			ui.HairDyeDoneObj = dye.transform.parent.Find("RightSpr").gameObject;

			// The star bar: stars fly from fromObj into toObj and fill the bar by 10 each.
			RectTransform stars = Kit.UI("StarProgress", ui.transform, 0, -150);
			ui.bar = SharedPrefabs.Bar("Bar", stars);
			Kit.UI("cur", Kit.UI("txt", ui.bar.transform)).gameObject.AddComponent<Text>().text = "0";
			ui.toObj = Kit.UI("BarStar", stars, -200, 0).gameObject;
			ui.fromObj = Kit.UI("StarFrom", ui.transform, 250, 0).gameObject;
			ui.fromObj.AddComponent<ParticleSystem>();
			ui.starCloneObj = Kit.UI("Star", ui.transform, 0, -2000).gameObject;
			ui.starCloneObj.AddComponent<Image>();

			// The finish button sits on a panel at the right edge that slides in (to -120) with its glow.
			RectTransform finish = Kit.UI("Finish", Kit.UI("RightEdge", ui.transform, 384, -300), 0, 0);
			Kit.UI("glow", finish).gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0);
			ui.buttonFinish = Kit.Button("BtnFinish", finish, 0, 0, ui.OnClickFinish);
			ui.buttonFinish.enabled = false;
			ui.doneArrow = Hidden(Kit.UI("DoneArrow", finish, -100, 0).gameObject);
			Kit.Fill(ui);

			controller.ui = ui;
			controller.view = view;

			Watch.Add("girl", body);
			Watch.Add("washing tools", view.pzTrans);
			Watch.Add("style tools", view.toolsTrans);
			Watch.Add("second menu", ui.secSelectTrans);
			Watch.Add("finish", finish);
		}

		static T Hidden<T>(T g) where T : class
		{
			(g as GameObject).SetActive(false);
			return g;
		}

		static Collider2D Trigger(string name, Transform parent, float w, float h)
		{
			BoxCollider2D c = Kit.Go<BoxCollider2D>(name, parent, Head.x, Head.y);
			c.size = new Vector2(w, h);
			return c;
		}

		/// <summary>A tool's slot: the particles of its unlock bounce, at the tool's home.</summary>
		static Transform Slot(string name, Transform panel, float x, float y)
		{
			Transform slot = Kit.Go(name, panel, x, y).transform;
			slot.localScale = Vector3.one * 0.5f;
			slot.gameObject.AddComponent<ParticleSystem>();
			return slot;
		}

		/// <summary>The tick a slot shows once its step is done.</summary>
		static SpriteRenderer Tick(Transform slot)
		{
			SpriteRenderer tick = Kit.Sprite("RightSpr", slot, 0.6f, -0.6f);
			tick.gameObject.SetActive(false);
			Watch.Add(slot.parent.name + "/" + slot.name + " tick", tick.transform);
			return tick;
		}

		/// <summary>A draggable tool on its slot, grey while locked.</summary>
		static SpriteRenderer Tool(string slotName, string name, Transform panel, float x, float y, bool locked)
		{
			Transform slot = Slot(slotName, panel, x, y);
			SpriteRenderer tool = Kit.Sprite(name, slot, 0, 0, 1.2f, 1.2f);
			tool.gameObject.AddComponent<SpriteDrag>();
			if (locked) tool.color = Locked;
			Tick(slot);
			return tool;
		}

		/// <summary>A second-menu bar, parked off screen: its reset button, then items item_1..item_count (from iconFrom on with a colour Icon).</summary>
		static RectTransform Bar(string name, HairUpUi ui, int count, Action<GameObject> onItem, Action onReset, int iconFrom)
		{
			RectTransform bar = Kit.UI(name, ui.transform, 2000, 2000);
			Kit.Button("Reset", bar, 0, 380, onReset);
			for (int i = 1; i <= count; i++)
			{
				GameObject item = Kit.Button("item_" + i, bar, 0, 380 - 100 * i).gameObject;
				Host.AddPersistentListener(item.GetComponent<Button>().onClick, () => onItem(item));
				item.AddComponent<ToolIconButton>();
				if (i >= iconFrom) Kit.UI("Icon", item.transform).gameObject.AddComponent<Image>();
			}
			bar.gameObject.SetActive(false);
			return bar;
		}

		static List<Image> Icons(RectTransform bar)
		{
			var list = new List<Image>();
			foreach (Transform item in bar)
				if (item.Find("Icon") != null) list.Add(item.Find("Icon").GetComponent<Image>());
			return list;
		}
	}
}
