// The Match (competition) scene as the player builds it: the controller with its backdrop and
// podium art; the view with the panning scene (hall: background, floor and bridge decorations),
// the award hall (podium, the medal to drag, hidden until the award), the girl (armature,
// animator, the body collider "jpBc2d" the medal is dropped on, her medal "myGold", the two
// trails), the judges, the white cover, the skill particles and the capture camera; and on the
// Canvas the UI: the coach's dialog template, the routine editor (six slots "Skill_0".."Skill_5",
// the play button, the twelve moves "Action_1".."Action_12", the last four locked), the right
// menus (floor, bridge; cheer and trail for the performance) with their bars (a reset button,
// then items "<kind>_<id>"), the finish button with its glow, the 3-2-1-Go and the time bar.
// It loads the prefabs "awardGirl1".."awardGirl4" (the rivals on the podium, here) and the shared
// Coach, RoleJf, VideoTape, SceneLocked and Loading.
using System;
using System.Collections.Generic;
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class MatchScene
	{
		[Scene("Match")]
		static void Build()
		{
			Kit.Camera();
			Transform canvas = Kit.Canvas();

			MatchController controller = Kit.Go<MatchController>("MatchController");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_MatchBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
				new ResManager.Asset("C19_Match/C19_Award/ljt.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			MatchView view = Kit.Go<MatchView>("MatchView");
			view.oldSr = Art("none");
			// The hall pans left and right with the moves; the girl follows it on her own.
			view.sceneTrans = Kit.Go("Scene", view.transform).transform;
			view.ob1 = Kit.Go("Hall", view.sceneTrans);
			view.bgSr = Kit.Sprite("Bg", view.ob1.transform, 0, 0);
			view.floorSr = Kit.Sprite("Floor", view.ob1.transform, 0, -3.5f);
			view.bridgeSr = Kit.Sprite("Bridge", view.ob1.transform, 0, 1.5f);
			view.floorSr.sprite = view.bridgeSr.sprite = view.oldSr;

			view.ob2 = Kit.Go("AwardHall", view.transform);
			view.bjtSr = Kit.Sprite("Podium", view.ob2.transform, 0, -3);
			view.jpSr = Kit.Sprite("Medal", view.ob2.transform, 0, 3.5f, 1, 1);
			view.jpSr.transform.localScale = Vector3.one * 0.6f;
			view.jpSr.gameObject.AddComponent<SpriteDrag>().enabled = false;
			view.jpSr.GetComponent<BoxCollider2D>().enabled = false;
			view.ob2.SetActive(false);
			view.awardRoot = Kit.Go("AwardRoot", view.transform).transform;

			// The girl walks in from the right to (0, -3).
			view.girlTrans = Kit.Go("C19Girl", view.transform, 8, -3).transform;
			view.girlTrans.localScale = Vector3.one * 0.55f;
			view.girlArm = Kit.Go<Armature>("GirlArm", view.girlTrans);
			view.girlArm.gameObject.AddComponent<Animator>();
			Transform slots = Kit.Go("slots", view.girlArm.transform).transform;
			Transform body = Kit.Go("body", slots, 0, 2.5f).transform;
			Kit.Go<SpriteMesh>("body_0", body);
			Kit.Go("jpBc2d", body).AddComponent<BoxCollider2D>().size = new Vector2(2, 3);
			view.jpColliderBc2d = body.Find("jpBc2d").GetComponent<BoxCollider2D>();
			view.jpTrans = Kit.Go<SpriteFrame>("myGold", body, 0, 1).transform;
			view.jpTrans.gameObject.SetActive(false);
			view.slSr = Kit.Sprite("ShoeL", view.girlArm.transform, -0.4f, 0);
			view.srSr = Kit.Sprite("ShoeR", view.girlArm.transform, 0.4f, 0);
			view.srf = Kit.Sprite("ShoeF", view.girlArm.transform, 0, 0);

			view.wSr = Kit.Sprite("White", view.transform, 0, 0);
			view.wSr.gameObject.SetActive(false);
			view.pdObj = Kit.Go("Judges", view.transform, 0, -4);
			view.pdObj.SetActive(false);
			view.pzPs = Kit.Go<ParticleSystem>("PaperPs", view.transform, 0, 4);
			view.finishPs = Kit.Go<ParticleSystem>("FinishPs", view.transform);
			view.skillParList = new List<ParticleSystem>();
			for (int i = 1; i <= 6; i++) view.skillParList.Add(Kit.Go<ParticleSystem>("SkillPs" + i, view.transform));
			// The camera the performance is filmed through (not the main one).
			view.Camera2d = Kit.Go<Camera>("Camera2d", view.transform);
			Kit.Fill(view);

			MatchUi ui = Kit.Go<MatchUi>("MatchUi", canvas);
			ui.gameObject.AddComponent<RectTransform>();
			ui.showObj = Kit.DialogTemplate(ui.transform, 0, -2000).gameObject;
			ui.showObj.SetActive(false);
			ui.hideObj1 = Kit.Hidden("HideObj1", ui.transform, -300, 500);
			ui.hideObj2 = Kit.Hidden("HideObj2", ui.transform, -180, 500);
			ui.tr1 = Trail("Trail1", view.girlArm.transform, -1);
			ui.tr2 = Trail("Trail2", view.girlArm.transform, 1);

			// The routine editor rises from below the screen: the six slots, the play button and
			// the strip of moves that scrolls under the two arrows.
			ui.bottomDanceRTrans = Kit.UI("DanceEditor", Kit.UI("BottomEdge", ui.transform, 0, -Screen.height / 2), 0, -700);
			ui.topDanceRTrans = Kit.UI("TopDance", ui.transform, 0, -935);
			ui.editorBtnList = new List<Button>();
			RectTransform[] slotIcons = new RectTransform[6];
			for (int i = 0; i < 6; i++)
			{
				Button slot = Kit.Button("Skill_" + i, ui.bottomDanceRTrans, -300 + 100 * i, 150);
				slot.image.sprite = view.oldSr;
				Host.AddPersistentListener(slot.onClick, () => view.SubEditorANimation(slot.gameObject));
				ui.editorBtnList.Add(slot);
				slotIcons[i] = (RectTransform)slot.transform;
			}
			ui.skillIcon1 = slotIcons[0]; ui.skillIcon2 = slotIcons[1]; ui.skillIcon3 = slotIcons[2];
			ui.skillIcon4 = slotIcons[3]; ui.skillIcon5 = slotIcons[4]; ui.skillIcon6 = slotIcons[5];
			ui.canClickSpr = Art("play_on");
			ui.notCanClickSpr = Art("play_off");
			Button play = Kit.Button("PlayBtn", ui.bottomDanceRTrans, 320, 150, view.PlayPreEditorAnimator);
			play.image.sprite = ui.notCanClickSpr;
			play.enabled = false;
			ui.EditorPlayBtn = (RectTransform)play.transform;
			ui.leftArrow = Kit.UI("LeftArrow", ui.bottomDanceRTrans, -360, 0).gameObject.AddComponent<Image>();
			ui.rightArrow = Kit.UI("RightArrow", ui.bottomDanceRTrans, 360, 0).gameObject.AddComponent<Image>();
			ui.bottomRectTrans = Kit.UI("Moves", ui.bottomDanceRTrans, 0, 0);
			ui.skillIconsList = new List<Sprite>();
			ui.animatorList = new List<ToolIconButton>();
			for (int i = 1; i <= 12; i++)
			{
				ui.skillIconsList.Add(Art("C19_Skill/skill_" + i));
				Button move = Kit.Button("Action_" + i, ui.bottomRectTrans, -710 + 60 * i, 0, null, 55);
				Image moveIcon = Kit.UI("Icon", move.transform).gameObject.AddComponent<Image>();
				moveIcon.rectTransform.sizeDelta = new Vector2(55, 55);
				moveIcon.sprite = ui.skillIconsList[i - 1];
				Host.AddPersistentListener(move.onClick, () => view.EditorAnimation(move.gameObject));
				ui.editorBtnList.Add(move);
				// The last four moves are locked until all content is bought.
				ToolIconButton icon = move.gameObject.AddComponent<ToolIconButton>();
				if (i > 8) icon.lockObj = Kit.UI("Lock", move.transform).gameObject;
				ui.animatorList.Add(icon);
			}

			// The right-side menus: floor and bridge before the performance, cheer and trail in it.
			Kit.Menus(ui);
			Kit.Button("BtnBack", ui.secSelectTrans, 0, 450, ui.BackFirSelectByMatch);
			ui.barAboutBg = new List<GameObject>();
			ui.sbtn1 = Category("BtnFloor", ui, 0, ui.OnFloorColorSelect, out ui.colorDoneObj);
			ui.sbtn2 = Category("BtnBridge", ui, 1, ui.OnFloorShadeSelect, out ui.styleDoneObj);
			ui.sbtn4 = Category("BtnCheer", ui, 0, ui.OnZSSelect, out _);
			ui.sbtn5 = Category("BtnTrail", ui, 1, ui.OnTXSelect, out _);
			ui.sbtn4.SetActive(false);
			ui.sbtn5.SetActive(false);
			ui.floorColorIcons = Bar("FloorIcons", ui, "Floor", 6, view.OnFloorClick, view.OnFloorResetClick);
			ui.floorShadeIcons = Bar("BridgeIcons", ui, "Bridge", 4, view.OnBridgeClick, view.OnBridgeResetClick);
			ui.txIcons = Bar("TrailIcons", ui, "Tx", 4, ui.OnTxClick, ui.SetTrActive);
			ui.zsIcons = Kit.UI("CheerIcons", ui.transform, 2000, 2000);
			Kit.Button("BtnHuanhu", ui.zsIcons, 0, 0, view.OnHhClick);
			Kit.Button("BtnGuzhang", ui.zsIcons, 0, -140, view.OnGzClick);
			ui.zsIcons.gameObject.SetActive(false);
			ui.barAboutIndex = new List<RectTransform> { ui.floorColorIcons, ui.floorShadeIcons, ui.zsIcons, ui.txIcons };

			RectTransform finish = Kit.UI("Finish", Kit.UI("RightEdge", ui.transform, 384, -300), 0, 0);
			Kit.UI("glow", finish).gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0);
			ui.buttonFinish = Kit.Button("BtnFinish", finish, 0, 0, ui.OnClickFinish);
			ui.buttonFinish.enabled = false;
			ui.doneArrow = Kit.Hidden("DoneArrow", finish, -100, 0);

			// The 3-2-1-Go in the middle, and the time bar that drops in from the top.
			ui.timeTrans = Kit.UI("Time", ui.transform, 0, 100);
			ui.timeTrans.localScale = Vector3.one * 0.5f;
			ui.timeOut3Sr = Art("time_3");
			ui.timeOut2Sr = Art("time_2");
			ui.timeOut1Sr = Art("time_1");
			ui.timeOutGoSr = Art("time_go");
			ui.timeOutXXSr = Art("time_xx");
			Kit.UI("TimeSr", ui.timeTrans).gameObject.AddComponent<Image>().sprite = ui.timeOutXXSr;
			ui.barRectTrans = (RectTransform)SharedPrefabs.Bar("TimeBar", Kit.UI("TopEdge", ui.transform, 0, Screen.height / 2)).transform;
			ui.barRectTrans.anchoredPosition = new Vector2(0, 175);
			Kit.Fill(ui);

			controller.view = view;
			controller.ui = ui;

			Watch.Add("girl", view.girlTrans);
			Watch.Add("scene", view.sceneTrans);
			Watch.Add("editor", ui.bottomDanceRTrans);
			Watch.Add("first menu", ui.firSelectTrans);
			Watch.Add("second menu", ui.secSelectTrans);
			Watch.Add("finish", finish);
			Watch.Add("medal", view.jpSr.transform);
		}

		/// <summary>A rival on the podium: her armature (with the medal frame "myjp_1") and animator.</summary>
		[Prefab("awardGirl1"), Prefab("awardGirl2"), Prefab("awardGirl3"), Prefab("awardGirl4")]
		static GameObject AwardGirl()
		{
			GameObject girl = Kit.Go("awardGirl");
			girl.AddComponent<Armature>();
			girl.AddComponent<Animator>();
			Kit.Go<SpriteFrame>("myjp_1", Kit.Go("slots", girl.transform).transform, 0, 2);
			return girl;
		}

		static TrailRenderer Trail(string name, Transform parent, float x)
		{
			TrailRenderer tr = Kit.Go<TrailRenderer>(name, parent, x, 2);
			tr.gameObject.SetActive(false);
			return tr;
		}

		/// <summary>A first-menu button with its selected background and its tick (hidden until done).</summary>
		static GameObject Category(string name, MatchUi ui, int index, Action onClick, out GameObject done)
		{
			Button b = Kit.Button(name, ui.firstContent, 0, 300 - 140 * index, onClick);
			ui.barAboutBg.Add(Kit.Hidden("Selected", b.transform, 0, 0));
			done = Kit.Hidden("Done", b.transform, 40, -40);
			return b.gameObject;
		}

		/// <summary>A second-menu bar, parked off screen: its reset button, then items "kind_1".."kind_count", the last locked.</summary>
		static RectTransform Bar(string name, MatchUi ui, string kind, int count, Action<GameObject> onItem, Action onReset)
		{
			RectTransform bar = Kit.UI(name, ui.transform, 2000, 2000);
			Kit.Button("Reset" + name, bar, 0, 380, onReset);
			for (int i = 1; i <= count; i++)
			{
				GameObject item = Kit.Button(kind + "_" + i, bar, 0, 380 - 110 * i).gameObject;
				Host.AddPersistentListener(item.GetComponent<Button>().onClick, () => onItem(item));
				ToolIconButton icon = item.AddComponent<ToolIconButton>();
				if (i == count) icon.lockObj = Kit.UI("Lock", item.transform).gameObject;
			}
			bar.gameObject.SetActive(false);
			return bar;
		}

		static Sprite Art(string name)
		{
			return Resources.Load<Sprite>("C19_Match/" + name);
		}
	}
}
