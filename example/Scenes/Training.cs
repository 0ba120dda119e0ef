// The Training (timing mini-game) scene as the player builds it: the controller with its backdrop,
// the view with the girl (armature, animator, the necklace slot) and the objects it hides, and on
// the Canvas the UI: the coach's dialog template, the difficulty window (DifficultBtn_1..3), the
// tip window with its CloseBtn, the countdown (TimeSr), the blue button and the red pair (btn1,
// btn2), the red light, the score bar with its star target, camera and input manager. The
// ConfirmPopUp, RoleJf, Coach and Loading prefabs it opens are registered by PopUps.cs and
// SharedPrefabs.cs.
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class TrainingScene
	{
		[Scene("Training")]
		static void Build()
		{
			Kit.Camera();
			Transform canvas = Kit.Canvas();

			TrainingController controller = Kit.Go<TrainingController>("TrainingController");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_TrainingBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			TrainingView view = Kit.Go<TrainingView>("TrainingView");
			view.bgSr = Kit.Sprite("Bg", view.transform, 0, 0);
			// The girl stands off to the right; the view walks her parent to (0, -3.38).
			Transform girl = Kit.Go("C19Girl", view.transform, 6, -3.38f).transform;
			view.girlArm = Kit.Go<Armature>("GirlArm", girl);
			Animator girlAnimator = view.girlArm.gameObject.AddComponent<Animator>();
			Transform slots = Kit.Go("slots", view.girlArm.transform).transform;
			Kit.Go<SpriteMesh>("necklace_09", Kit.Go("necklace_09", slots).transform);
			view.finishPs = Kit.Go<ParticleSystem>("FinishPs", view.transform);
			Kit.Fill(view);

			TrainingUi ui = Kit.Go<TrainingUi>("TrainingUi", canvas);
			ui.gameObject.AddComponent<RectTransform>();
			ui.girlAnimator = girlAnimator;
			ui.showObj = Kit.DialogTemplate(ui.transform).gameObject;
			ui.showObj.SetActive(false);

			// Shown when the coach has spoken: the score bar, the countdown and the buttons.
			ui.hideObj1 = Kit.Hidden("BarGroup", ui.transform);
			ui.hideObj2 = Kit.Hidden("TimeGroup", ui.transform);
			ui.hideObj3 = Kit.Hidden("BtnGroup", ui.transform);

			ui.bar = SharedPrefabs.Bar("Bar", ui.hideObj1.transform);
			ui.bar.transform.localPosition = new Vector3(0, 480, 0);
			Kit.UI("cur", Kit.UI("txt", ui.bar.transform)).gameObject.AddComponent<Text>().text = "0";
			ui.toObj = ui.hideObj1;
			ui.toStarRTrans = Kit.UI("StarTarget", ui.hideObj1.transform, -200, 480);
			// The star the hits fly into the bar; a template that is never shown itself.
			ui.starCloneObj = Kit.UI("Star", ui.transform, 0, -2000).gameObject;
			ui.starCloneObj.AddComponent<Image>();

			ui.timeTrans = Kit.UI("Time", ui.hideObj2.transform, 0, 100);
			ui.timeTrans.localScale = Vector3.one * 0.5f;
			Kit.UI("TimeSr", ui.timeTrans).gameObject.AddComponent<Image>();
			ui.timeOut3Sr = Art("time_3");
			ui.timeOut2Sr = Art("time_2");
			ui.timeOut1Sr = Art("time_1");
			ui.timeOutGoSr = Art("time_go");
			ui.timeOutXXSr = Art("time_xx");
			ui.blueSpr = Art("btn_blue");
			ui.redSpr = Art("btn_red");
			ui.missSpr = Art("btn_miss");
			ui.sd1sr = Art("light_1");
			ui.sd2sr = Art("light_2");
			ui.sd3sr = Art("light_3");
			ui.lightImg = Kit.UI("RedLight", ui.hideObj2.transform, 0, 400).gameObject.AddComponent<Image>();
			ui.lightImg.gameObject.SetActive(false);

			ui.blueBtn = Kit.UI("BlueBtn", ui.hideObj3.transform);
			TimingButton("btn", ui.blueBtn, 0, 0, ui.OnBlueBtnClick);
			ui.blueBtn.gameObject.SetActive(false);
			ui.redBtn = Kit.UI("RedBtn", ui.hideObj3.transform);
			ui.red1Btn = TimingButton("btn1", ui.redBtn, -120, 0, null);
			ui.red2Btn = TimingButton("btn2", ui.redBtn, 120, 0, null);
			Host.AddPersistentListener(ui.red1Btn.GetComponent<Button>().onClick, () => ui.OnRedBtnClick(ui.red1Btn));
			Host.AddPersistentListener(ui.red2Btn.GetComponent<Button>().onClick, () => ui.OnRedBtnClick(ui.red2Btn));
			ui.redBtn.gameObject.SetActive(false);

			// The windows open by scaling up from nothing.
			ui.difficultObj = Kit.UI("DifficultWindow", ui.transform).gameObject;
			ui.difficultObj.transform.localScale = Vector3.zero;
			for (int i = 1; i <= 3; i++)
			{
				Button b = Kit.Button("DifficultBtn_" + i, ui.difficultObj.transform, 0, 200 - 150 * i);
				Host.AddPersistentListener(b.onClick, () => ui.DifWindowCloseByTraining(b.gameObject));
			}
			ui.tipObj = Kit.UI("TipWindow", ui.transform).gameObject;
			ui.tipObj.transform.localScale = Vector3.zero;
			Kit.Button("CloseBtn", ui.tipObj.transform, 200, 200, ui.TipWindowCloseByTraining);
			Kit.Fill(ui);

			controller.view = view;
			controller.ui = ui;

			Watch.Add("girl", girl);
			Watch.Add("difficulty window", ui.difficultObj.transform);
			Watch.Add("tip window", ui.tipObj.transform);
			Watch.Add("blue button", ui.blueBtn.Find("btn"));
			Watch.Add("red button", ui.redBtn);
		}

		/// <summary>A timing button: its image, burst, the shrinking ring (btnOut); off until the game arms it.</summary>
		static RectTransform TimingButton(string name, Transform parent, float x, float y, System.Action onClick)
		{
			Button b = Kit.Button(name, parent, x, y, onClick);
			b.enabled = false;
			b.gameObject.AddComponent<ParticleSystem>();
			((RectTransform)b.transform).sizeDelta = new Vector2(100, 100);
			Kit.UI("btnOut", b.transform).localScale = Vector3.zero;
			return (RectTransform)b.transform;
		}

		static Sprite Art(string name)
		{
			return Resources.Load<Sprite>("C19_Training/" + name);
		}
	}
}
