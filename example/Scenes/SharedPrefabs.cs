// Prefabs that several scenes load from Resources: the loading screen and the rate-us pop-ups.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class SharedPrefabs
	{
		[Prefab("Loading")]
		static GameObject Loading()
		{
			RectTransform root = Kit.UI("Loading", null, Screen.width / 2f, Screen.height / 2f);
			root.gameObject.AddComponent<Canvas>();
			Loading loading = root.gameObject.AddComponent<Loading>();
			loading.canvasGroup = root.gameObject.AddComponent<CanvasGroup>();
			Kit.UI("Spinner", root).gameObject.AddComponent<LoadingRotateBySelf>();
			RectTransform stars = Kit.UI("Stars", root, 0, -200);
			for (int i = 0; i < 5; i++) Kit.UI("Star" + i, stars, -100 + 50 * i, 0);
			stars.gameObject.AddComponent<LoadingAout>();
			return root.gameObject;
		}

		[Prefab("RateUsPopUp")]
		static GameObject RateUs()
		{
			RectTransform root = Kit.UI("RateUsPopUp", null);
			RateUsPopUp popUp = root.gameObject.AddComponent<RateUsPopUp>();
			popUp.mask = Kit.UI("Mask", root).gameObject.AddComponent<Image>();
			popUp.container = Kit.UI("Container", root);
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
			popUp.mask = Kit.UI("Mask", root).gameObject.AddComponent<Image>();
			popUp.container = Kit.UI("Container", root);
			Kit.Button("BtnRate2", popUp.container, 0, -100, popUp.OnClickRateUs);
			Kit.Button("BtnClose2", popUp.container, 200, 200, popUp.OnClickClose);
			return root.gameObject;
		}
	}
}
