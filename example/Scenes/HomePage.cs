// The HomePage (title) scene as the player builds it: controller, view with the girl, logo and play
// button sprites, the UI's five side buttons on the Canvas, camera and input manager.
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class HomePageScene
	{
		/// <summary>
		/// The Scene attribute ties Build to the name HomePage; Build takes nothing and returns
		/// nothing, so all its work is the objects it creates and wires together.
		/// </summary>
		[Scene("HomePage")]
		static void Build()
		{
			Kit.Camera();
			// The canvas is made before the UI because HomeUI is parented under it further down.
			Transform canvas = Kit.Canvas();

			HomeController controller = Kit.Go<HomeController>("HomeController");
			controller.preLoadTextures = new[]
			{
				new ResManager.Asset("C19_Bg/C19_HomeBg.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
				new ResManager.Asset("C19_Bg/C19_Logo.png", ResManager.AssetType.Texture, ResManager.AssetPath.StreamingAssets, false),
			};

			HomeView view = Kit.Go<HomeView>("HomeView");
			view.bgSr = Kit.Sprite("Bg", view.transform, 0, 0);
			view.logoSr = Kit.Sprite("LogoSpr", view.transform, 0, 8, 4, 2);
			view.logoTrans = view.logoSr.transform;
			SpriteRenderer play = Kit.Sprite("BtnObj", view.transform, 0, -1.5f, 2.5f, 1.2f);
			// Zero scale hides the play button at first; playBtnTrans keeps its transform so the
			// view can scale it up later.
			play.transform.localScale = Vector3.zero;
			view.playBtnTrans = play.transform;
			// PlayPs is a child of the play button, so it starts at zero scale with it; LogoPs
			// likewise follows the logo and is not kept on the view.
			view.ps = Kit.Go<ParticleSystem>("PlayPs", play.transform);
			Kit.Go<ParticleSystem>("LogoPs", view.logoTrans);

			view.c19GirlTrans = Kit.Go("C19Girl", view.transform, 6, -1.5f).transform;
			view.c19GirlTrans.localScale = Vector3.one * 0.5f;
			view.girlArm = view.c19GirlTrans.gameObject.AddComponent<Armature>();
			view.c19GirlTrans.gameObject.AddComponent<Animator>();
			// The slot children take the strings below as names, and these differ from the field
			// names (back_body feeds blackBodyMesh, forearm_dr feeds ForeArmRMesh), so a rename
			// must change the string.
			Transform slots = Kit.Go("slots", view.c19GirlTrans).transform;
			view.bodyMesh = Slot<SpriteMesh>("body_0", slots);
			view.blackBodyMesh = Slot<SpriteMesh>("back_body", slots);
			view.dressMesh = Slot<SpriteMesh>("dress_0", slots);
			view.assMesh = Slot<SpriteMesh>("back_ass", slots);
			view.ArmLMesh = Slot<SpriteMesh>("arm_l", slots);
			view.ArmRMesh = Slot<SpriteMesh>("arm_r", slots);
			view.ForeArmLMesh = Slot<SpriteMesh>("forearm_l", slots);
			view.ForeArmRMesh = Slot<SpriteMesh>("forearm_dr", slots);
			view.neckMesh = Slot<SpriteMesh>("necklace_09", slots);
			view.LegRMesh = Slot<SpriteMesh>("leg_dr", slots);
			view.LegLMesh = Slot<SpriteMesh>("leg_dl", slots);
			// The shoe and foot slots are SpriteFrame components, while the body parts above are
			// SpriteMesh.
			view.ShoesLFrame = Slot<SpriteFrame>("shoe_ql_05", slots);
			view.ShoesRFrame = Slot<SpriteFrame>("shoe_qr_05", slots);
			view.ShoesHLFrame = Slot<SpriteFrame>("shoe_hl_05", slots);
			view.ShoesHRFrame = Slot<SpriteFrame>("shoe_hr_05", slots);
			view.ShoesQLFrame = Slot<SpriteFrame>("fool_ql_05", slots);
			view.ShoesQRFrame = Slot<SpriteFrame>("fool_qr_05", slots);
			view.moreGameTrans = Kit.Sprite("MoreGame", view.transform, 3, 4, 1.2f, 1.2f).transform;
			view.moreGameTrans.gameObject.AddComponent<MoreGameAnim>();
			// Fill runs after every field above has been set by hand.
			Kit.Fill(view);

			HomeUI ui = Kit.Go<HomeUI>("HomeUI", canvas);
			ui.gameObject.AddComponent<RectTransform>();
			// Shop and rate-us sit on the left at x -300; privacy, story and sound share the row
			// at y 450 on the right.
			ui.btnShop = (RectTransform)Kit.Button("BtnShop", ui.transform, -300, 450, ui.OnClickShop).transform;
			ui.btnRateus = (RectTransform)Kit.Button("BtnRateUs", ui.transform, -300, 330, ui.ShowRateus).transform;
			ui.btnPrivacy = (RectTransform)Kit.Button("BtnPrivacy", ui.transform, 300, 450, ui.ShowPrivacy).transform;
			// The story button calls the view's NextComic, not a HomeUI method.
			ui.btnStory = (RectTransform)Kit.Button("BtnStory", ui.transform, 180, 450, view.NextComic).transform;
			// The sound button gets a Toggle and an Image but no click handler here.
			ui.btnSound = Kit.UI("BtnSound", ui.transform, 60, 450);
			ui.btnSound.gameObject.AddComponent<Toggle>();
			ui.btnSound.gameObject.AddComponent<Image>();

			// The controller is linked to the view and UI only after both are fully built.
			controller.view = view;
			controller.uiController = ui;

			Watch.Add("girl", view.c19GirlTrans);
			Watch.Add("logo", view.logoTrans);
			Watch.Add("play button", view.playBtnTrans);
			Watch.Add("story button", ui.btnStory);
			Watch.Add("sound button", ui.btnSound);
			Watch.Add("shop button", ui.btnShop);
		}

		static T Slot<T>(string name, Transform slots) where T : Component
		{
			return Kit.Go<T>(name, slots);
		}
	}
}
