// The Comic (story intro) scene as the player builds it: controller with its skip button, the view
// with the background, the girl and coach armatures and their animators, the shoe sprites, the
// tap hint finger, the mask, the dialog template and the full-screen show button, camera and input
// manager.
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class ComicScene
	{
		[Scene("Comic")]
		static void Build()
		{
			Kit.Camera();
			Transform canvas = Kit.Canvas();
			GameObject mask = Kit.UI("Mask", canvas).gameObject;

			ComicManager controller = Kit.Go<ComicManager>("ComicManager");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_TrainingBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			ComicView view = Kit.Go<ComicView>("ComicView");
			view.bgSr = Kit.Sprite("Bg", view.transform, 0, 0);

			view.girlObj = Kit.Go("C19Girl", view.transform, -6, -3.2f);
			view.girlArm = Kit.Go<Armature>("GirlArm", view.girlObj.transform);
			view.girlAnimator = view.girlArm.gameObject.AddComponent<Animator>();
			view.sdl = Kit.Sprite("sdl", view.girlArm.transform, -0.4f, -2.6f);
			view.sdr = Kit.Sprite("sdr", view.girlArm.transform, 0.4f, -2.6f);

			view.coachObj = Kit.Go("Coach", view.transform, 2, -3.2f);
			view.coachObj.AddComponent<Armature>();
			view.coachAnimator = view.coachObj.AddComponent<Animator>();

			view.finger = Kit.Go("Finger", view.transform).transform;
			view.finger.gameObject.SetActive(false);

			// The dialog template the view clones for each speaker; its bubble starts closed.
			RectTransform dialogs = Kit.UI("Dialogs", canvas, 0, 200);
			RectTransform template = Kit.DialogTemplate(dialogs);
			view.showObj = template.gameObject;

			Button show = Kit.Button("BtnShow", canvas, 0, 0, view.NoSeeShow);
			((RectTransform)show.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
			show.gameObject.SetActive(false);
			view.showBtn = show.gameObject;

			Button skip = Kit.Button("BtnSkip", canvas, 300, 500, view.OnClickSkip);
			controller.skipBtn = skip;
			view.skipBtnObj = skip.gameObject;
			view.maskObj = mask;

			controller.view = view;

			Watch.Add("girl", view.girlObj.transform);
			Watch.Add("skip button", skip.transform);
			Watch.Add("show button", show.transform);
			Watch.Add("finger", view.finger);
		}
	}
}
