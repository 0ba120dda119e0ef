// Prefabs that several scenes load from Resources: the loading screen, the rate-us pop-ups, the
// coach who speaks in the levels' dialogs and the skill-point pop-up that ends each level.
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// Only Bar is public; the Training scene reuses it for its score bar.
	/// </summary>
	static class SharedPrefabs
	{
		[Prefab("Loading")]
		static GameObject Loading()
		{
			RectTransform root = Kit.UI("Loading", null);
			root.gameObject.AddComponent<Canvas>();
			// The scale is read from Screen.height once, when the prefab is built; on a
			// 1136-pixel-high screen it comes to 11.36 / 1136 = 0.01.
			root.localScale = Vector3.one * (2 * 5.68f / Screen.height);
			Loading loading = root.gameObject.AddComponent<Loading>();
			// A CanvasGroup on the root sets alpha and raycast blocking for everything beneath it,
			// the spinner and stars included.
			loading.canvasGroup = root.gameObject.AddComponent<CanvasGroup>();
			Kit.UI("Spinner", root).gameObject.AddComponent<LoadingRotateBySelf>();
			RectTransform stars = Kit.UI("Stars", root, 0, -200);
			// The five stars sit at x = -100, -50, 0, 50 and 100, centred on the Stars node.
			for (int i = 0; i < 5; i++) Kit.UI("Star" + i, stars, -100 + 50 * i, 0);
			stars.gameObject.AddComponent<LoadingAout>();
			return root.gameObject;
		}

		[Prefab("RateUsPopUp")]
		static GameObject RateUs()
		{
			RectTransform root = Kit.UI("RateUsPopUp", null);
			RateUsPopUp popUp = root.gameObject.AddComponent<RateUsPopUp>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			// The close button and the later button call different handlers, OnClickClose and
			// OnClickClose2.
			Kit.Button("BtnRate", popUp.container, 0, -100, popUp.OnClickRateUs);
			Kit.Button("BtnClose", popUp.container, 200, 200, popUp.OnClickClose);
			Kit.Button("BtnLater", popUp.container, 0, -200, popUp.OnClickClose2);
			return root.gameObject;
		}

		[Prefab("RateUsPopUp2")]
		static GameObject RateUs2()
		{
			RectTransform root = Kit.UI("RateUsPopUp2", null);
			RateUsPopUp2 popUp = root.gameObject.AddComponent<RateUsPopUp2>();
			popUp.mask = Kit.Mask(root);
			popUp.container = Kit.UI("Container", root);
			// Unlike RateUsPopUp, this one has no later button, and its buttons carry a 2 suffix.
			Kit.Button("BtnRate2", popUp.container, 0, -100, popUp.OnClickRateUs);
			Kit.Button("BtnClose2", popUp.container, 200, 200, popUp.OnClickClose);
			return root.gameObject;
		}

		[Prefab("Coach")]
		static GameObject Coach()
		{
			// The coach is a plain GameObject with no RectTransform, so it is placed in world
			// space rather than on a Canvas.
			GameObject coach = Kit.Go("Coach");
			coach.AddComponent<Armature>();
			coach.AddComponent<Animator>();
			return coach;
		}

		[Prefab("RoleJf")]
		static GameObject RoleJf()
		{
			RectTransform root = Kit.UI("RoleJf", null);
			RoleJfController jf = root.gameObject.AddComponent<RoleJfController>();
			jf.maskImg = Kit.Mask(root);
			jf.container = Kit.UI("Container", root);
			jf.styleTxt = Kit.UI("StyleTxt", jf.container).gameObject.AddComponent<Text>();
			jf.FitnessTxt = Kit.UI("FitnessTxt", jf.container).gameObject.AddComponent<Text>();
			jf.FloorTxt = Kit.UI("FloorTxt", jf.container).gameObject.AddComponent<Text>();
			// Each level label sparkles when its skill levels up.
			foreach (Text t in new[] { jf.styleTxt, jf.FitnessTxt, jf.FloorTxt }) t.gameObject.AddComponent<ParticleSystem>();
			// The bars are built in the same order as the three labels above.
			jf.styleBar = Bar("StyleBar", jf.container);
			jf.fitnessBar = Bar("FitnessBar", jf.container);
			jf.floorBar = Bar("FloorBar", jf.container);
			// Bg is added after the labels and bars, and uGUI draws later siblings on top.
			jf.bgImgSpr = Kit.UI("Bg", jf.container).gameObject.AddComponent<Image>();
			Kit.Button("BtnJfClose", jf.container, 0, -300, jf.OnClickClose);
			return root.gameObject;
		}

		/// <summary>A progress bar with its fill image.</summary>
		public static ProgressBar Bar(string name, Transform parent)
		{
			ProgressBar bar = Kit.UI(name, parent).gameObject.AddComponent<ProgressBar>();
			// The bar is returned unplaced; Training moves it to (0, 480) afterwards.
			return Kit.Fill(bar);
		}
	}
}
