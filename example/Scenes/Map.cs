// The Map scene as the player builds it: controller, the view with the background, the girl whose
// portrait the profile shows, the three pages that pan under a swipe with the five locations on them
// (2D colliders and armatures), the guide mask and the stars; the UI with the profile, ranking,
// shop and video buttons, the coach's dialog template. Also the map's pop-ups: the profile
// (RoleInfo), the country picker (Country), the name entry (Name) and the top chart (Ranking).
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class MapScene
	{
		// Country N shows this flag (the same order as Role.GetNationSpriteByType).
		static readonly string[] s_flags = { "gq5", "gq4", "gq6", "gq2", "gq3", "gq1", "gq7", "gq8" };

		[Scene("Map")]
		static void Build()
		{
			Camera cam = Kit.Camera();
			Transform canvas = Kit.Canvas();

			MapController controller = Kit.Go<MapController>("MapController");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_MapBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			MapView view = Kit.Go<MapView>("MapView");
			view.bgSr = Kit.Sprite("Bg", view.transform, 0, 0);
			view.bgObj = view.bgSr.gameObject;
			view.camera = cam;
			view.fingerDistance = 100;

			// The girl is only photographed for the profile's portrait, then hidden.
			view.girlArm = Kit.Go<Armature>("C19Girl", view.transform, -2.5f, -3);
			view.girlArm.gameObject.AddComponent<Animator>();
			view.rolePos = Kit.Go("RolePos", view.girlArm.transform, -1, 0).transform;

			// The pages: page 3 (the start) at x 0, page 2 at 7.5, page 1 at 15. The locations and
			// the guide mask sit on them where the view's unlock guide points.
			Transform pages = Kit.Go("Pages", view.transform).transform;
			view.moveTargetTrans = pages;
			Armature dressUp = Location("DressUpObj", pages, -17.6f, -4.4f);
			Armature makeUp = Location("MakeUpObj", pages, -16.5f, 0.3f);
			Armature gym = Location("GYMObj", pages, -8f, -5f);
			Armature news = Location("NewsObj", pages, -10.54f, -1.89f);
			Armature gymnastic = Location("GymnasticObj", pages, -1.8f, -1.3f);
			view.lvArmList = new System.Collections.Generic.List<Armature> { dressUp, makeUp, gym, news, gymnastic };
			view.gymCompetetionArm = gymnastic;

			SpriteRenderer mask = Kit.Sprite("MapMask", pages, -22, -15);
			mask.transform.localScale = Vector3.one * 6;
			view.mapMask = mask.gameObject.AddComponent<SpriteMask>();
			mask.gameObject.SetActive(false);

			// The three stars the levels earn, grey until lit, and the star that flies to them.
			Transform stars = Kit.Go("Stars", pages, -1.8f, 1.5f).transform;
			view.star1 = Star("Star1", stars, -0.8f);
			view.star2 = Star("Star2", stars, 0);
			view.star3 = Star("Star3", stars, 0.8f);
			view.playStar = Kit.Sprite("PlayStar", stars, 0, 2).transform;
			view.playStar.gameObject.SetActive(false);
			view.ps = Kit.Go<ParticleSystem>("StarPs", stars);
			view.ps2 = Kit.Go<ParticleSystem>("RankPs", view.transform);

			MapUi ui = Kit.Go<MapUi>("MapUi", canvas);
			ui.gameObject.AddComponent<RectTransform>();
			// The profile button (portrait and name), ranking, shop and video: hidden until the map
			// has played what is new.
			Button profile = Kit.Button("BtnRoleInfo", ui.transform, -280, 480, view.OnRoleInfoClick);
			ui.roleImg = Kit.UI("RoleImg", profile.transform).gameObject.AddComponent<Image>();
			ui.tempImg = Kit.UI("TempImg", profile.transform).gameObject.AddComponent<Image>();
			ui.roleName = Kit.UI("RoleName", profile.transform, 0, -70).gameObject.AddComponent<Text>();
			ui.hideObj1 = profile.gameObject;
			ui.hideObj2 = Kit.Button("BtnRanking", ui.transform, -280, 330, view.OnRankingClick).gameObject;
			ui.hideObj3 = Kit.Button("BtnShop", ui.transform, 300, 480, ui.OnShopClick).gameObject;
			ui.hideObj4 = Kit.Button("BtnVideo", ui.transform, 300, 360, view.OnVideoClick).gameObject;
			foreach (GameObject g in new[] { ui.hideObj1, ui.hideObj2, ui.hideObj3, ui.hideObj4 }) g.SetActive(false);
			ui.clickBc2dList = new System.Collections.Generic.List<BoxCollider2D>();
			foreach (Armature a in view.lvArmList) ui.clickBc2dList.Add(a.transform.parent.GetComponent<BoxCollider2D>());
			ui.showObj = Kit.DialogTemplate(Kit.UI("Dialogs", canvas)).gameObject;
			ui.showObj.SetActive(false);

			controller.view = view;
			controller.ui = ui;

			Watch.Add("pages", pages);
			Watch.Add("mask", mask.transform);
			Watch.Add("profile button", profile.transform);
		}

		/// <summary>A location: its collider on the page, the armature (with its animator) and the particles beside it.</summary>
		static Armature Location(string name, Transform pages, float x, float y)
		{
			GameObject loc = Kit.Go(name, pages, x, y);
			loc.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			Armature arm = Kit.Go<Armature>("Arm", loc.transform);
			arm.gameObject.AddComponent<Animator>();
			Kit.Go<ParticleSystem>("ps", loc.transform);
			return arm;
		}

		static Transform Star(string name, Transform parent, float x)
		{
			SpriteRenderer sr = Kit.Sprite(name, parent, x, 0);
			sr.color = new Color(150 / 255f, 150 / 255f, 150 / 255f, 1);
			return sr.transform;
		}

		[Prefab("RoleInfo")]
		static GameObject RoleInfo()
		{
			RectTransform root = Kit.UI("RoleInfo", null);
			RoleInfoController info = root.gameObject.AddComponent<RoleInfoController>();
			info.maskImg = Kit.Mask(root);
			info.container = Kit.UI("Container", root);
			info.roleImg = Kit.UI("RoleImg", info.container, -150, 200).gameObject.AddComponent<Image>();
			info.tempImg = Kit.UI("TempImg", info.container, -150, 200).gameObject.AddComponent<Image>();
			info.nameTxt = Kit.UI("NameTxt", info.container, 100, 260).gameObject.AddComponent<Text>();
			info.countryImg = Kit.UI("CountryImg", info.container, 100, 180).gameObject.AddComponent<Image>();
			info.fansTxt = Kit.UI("FansTxt", info.container, 100, 100).gameObject.AddComponent<Text>();
			info.rankTxt = Kit.UI("RankTxt", info.container, 100, 40).gameObject.AddComponent<Text>();
			info.styleTxt = Kit.UI("StyleTxt", info.container, -200, -60).gameObject.AddComponent<Text>();
			info.FitnessTxt = Kit.UI("FitnessTxt", info.container, -200, -140).gameObject.AddComponent<Text>();
			info.FloorTxt = Kit.UI("FloorTxt", info.container, -200, -220).gameObject.AddComponent<Text>();
			info.styleBar = SharedPrefabs.Bar("StyleBar", info.container);
			info.fitnessBar = SharedPrefabs.Bar("FitnessBar", info.container);
			info.floorBar = SharedPrefabs.Bar("FloorBar", info.container);
			info.countrySprList = new System.Collections.Generic.List<Sprite>();
			foreach (string flag in s_flags) info.countrySprList.Add(Resources.Load<Sprite>("Nation/" + flag));
			info.bgImg = Kit.UI("Bg", info.container).gameObject.AddComponent<Image>();
			Kit.Button("BtnName", info.container, 250, 260, info.OnOpenName);
			Kit.Button("BtnCountry", info.container, 250, 180, info.OnOpenCountry);
			Kit.Button("BtnRoleClose", info.container, 300, 400, info.OnClickClose);
			return root.gameObject;
		}

		[Prefab("Country")]
		static GameObject Country()
		{
			RectTransform root = Kit.UI("Country", null);
			CountryController country = root.gameObject.AddComponent<CountryController>();
			country.maskImg = Kit.Mask(root);
			country.container = Kit.UI("Container", root);
			country.bgImg = Kit.UI("Bg", country.container).gameObject.AddComponent<Image>();
			for (int i = 1; i <= s_flags.Length; i++)
			{
				// Each flag button passes itself to OnCountrySelect, as the inspector wires it.
				Button b = Kit.Button("Country_" + i, country.container, -225 + 150 * ((i - 1) % 4), 100 - 150 * ((i - 1) / 4));
				b.GetComponent<Image>().sprite = Resources.Load<Sprite>("Nation/" + s_flags[i - 1]);
				CountryPick pick = b.gameObject.AddComponent<CountryPick>();
				pick.country = country;
				Host.AddPersistentListener(b.onClick, pick.Select);
			}
			Kit.Button("BtnCountryClose", country.container, 300, 300, country.OnClickClose);
			return root.gameObject;
		}

		[Prefab("Name")]
		static GameObject Name()
		{
			RectTransform root = Kit.UI("Name", null);
			NameController name = root.gameObject.AddComponent<NameController>();
			name.maskImg = Kit.Mask(root);
			name.container = Kit.UI("Container", root);
			name.nameInput = Kit.UI("NameInput", name.container, 0, 50).gameObject.AddComponent<InputField>();
			Kit.Button("BtnNameOk", name.container, 0, -100, name.OnClickOk);
			Kit.Button("BtnNameClose", name.container, 250, 200, name.OnClickClose);
			return root.gameObject;
		}

		[Prefab("Ranking")]
		static GameObject Ranking()
		{
			RectTransform root = Kit.UI("Ranking", null);
			RankingController ranking = root.gameObject.AddComponent<RankingController>();
			ranking.maskImg = Kit.Mask(root);
			ranking.container = Kit.UI("Container", root);
			ranking.scroll = Kit.UI("Scroll", ranking.container).gameObject.AddComponent<ScrollRect>();
			ranking.content = Kit.UI("Content", ranking.scroll.transform);
			ranking.scroll.content = (RectTransform)ranking.content;
			// The row the chart copies for each role.
			RectTransform item = Kit.UI("Item", ranking.container);
			Kit.UI("Rank", item, -250, 0).gameObject.AddComponent<Text>();
			Kit.UI("Nation", item, -170, 0).gameObject.AddComponent<Image>();
			Kit.UI("Name", item, 0, 0).gameObject.AddComponent<Text>();
			Kit.UI("Fans", item, 200, 0).gameObject.AddComponent<Text>();
			Kit.UI("Self", item);
			item.gameObject.SetActive(false);
			ranking.item = item;
			Kit.Button("BtnRankingClose", ranking.container, 300, 450, ranking.OnClickClose);
			return root.gameObject;
		}
	}

	/// <summary>
	/// A flag button's persistent call with its own object as the argument
	/// (CountryController.OnCountrySelect(GameObject)), as a scene file stores such a call.
	/// </summary>
	public sealed class CountryPick : MonoBehaviour
	{
		public CountryController country;
		public void Select() { country.OnCountrySelect(gameObject); }
	}
}
