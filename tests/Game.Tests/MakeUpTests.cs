/*
 * Exercises the make-up scene, where tapping a cosmetic's button opens its menu and an icon picks
 * an item. A drag of the tool then paints that cosmetic's render-texture layer, which the main
 * role and the girl's mesh share. Helpers read a layer back into pixels, count its non-transparent
 * ones and map a canvas pixel to a screen point, so drags can aim at exact spots. Other tests
 * cover the reset buttons, contact lenses, the star bar and the menu order that unlocks Finish.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MakeUpTests : GameTest
	{
		static MakeUpView View { get { return MakeUpController.Instance.view; } }

		/// <summary>Loads the scene and waits out the coach's line, until the first menu is in.</summary>
		static void Begin()
		{
			Load("MakeUp");
			// The first test shows the menu still at x 0 after 5 seconds and at 465 after 7, so 7
			// seconds is the earliest safe start.
			Run(7);
		}

		static void Open(string cosmetic)
		{
			Tap("Btn" + cosmetic);
			Run(1.5f);
		}

		static void Back()
		{
			Tap("BtnBack");
			Run(1.6f);
		}

		/// <summary>The pixels of a painted layer (its render texture), read back as Unity does.</summary>
		static Color32[] Pixels(Texture t)
		{
			RenderTexture rt = (RenderTexture)t;
			// The copy goes through a new Texture2D while the render texture is active, and
			// RenderTexture.active is reset to null afterwards.
			var tex = new Texture2D(rt.width, rt.height);
			RenderTexture.active = rt;
			tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
			RenderTexture.active = null;
			return tex.GetPixels32();
		}

		/// <summary>
		/// Pixels come back row by row from the bottom, so pixel (x, y) is at index y * width + x;
		/// on a 100-wide layer, (50, 15) is index 1550.
		/// </summary>
		static Color32 At(Texture t, int x, int y) { return Pixels(t)[y * t.width + x]; }

		/// <summary>Where a pixel of a layer's canvas is on screen (the canvas is centred on its slot).</summary>
		static Vector2 ScreenOf(RenderTexturePainter p, int x, int y)
		{
			Texture t = p.renderTexture;
			// The pixel's centre is taken relative to the canvas centre at 100 pixels per unit, so
			// on a 100-wide layer pixel 10 gives (10.5 - 50) / 100 = -0.395; the slot's transform
			// then makes it a world point.
			Vector3 local = new Vector3((x + 0.5f - t.width / 2f) / 100f, (y + 0.5f - t.height / 2f) / 100f, 0);
			return Host.WorldToScreen(p.transform.TransformPoint(local));
		}

		static int Painted(RenderTexturePainter p)
		{
			int n = 0;
			// Only alpha counts, so a fully wiped layer gives 0.
			foreach (Color32 c in Pixels(p.renderTexture)) if (c.a != 0) n++;
			return n;
		}

		[Fact]
		public void AfterTheCoachBrushingTheBrowPaintsTheLayerThatMainRoleAndTheGirlsSlotShow()
		{
			Load("MakeUp");
			Run(5);
			Assert.Equal(0, Find("FirSelect").GetComponent<RectTransform>().anchoredPosition.x);
			Run(2);
			Assert.Equal(465, Find("FirSelect").GetComponent<RectTransform>().anchoredPosition.x);
			Assert.False(Find("Coach").activeSelf);

			Open("Brow");
			Tap("Brow_1");
			Assert.Equal(0, Painted(View.browRtp));
			Step("drag:BrowBrush:brow");

			RenderTexturePainter brow = View.browRtp;
			Assert.Same(brow.renderTexture, MainRole.Instance.browTex);
			Assert.Same(brow.renderTexture, Find("brow").GetComponent<MeshRenderer>().material.mainTexture);
			// The pen colour lands at (50, 15) while the corner (0, 0) stays transparent.
			Assert.Equal((Color32)brow.penColor, At(brow.renderTexture, 50, 15));
			Assert.Equal(0, At(brow.renderTexture, 0, 0).a);
			Assert.InRange(Painted(brow), 50, 400);
			// Only the brow's layer took the stroke; the brush goes back to its place.
			Assert.Equal(0, Painted(View.lipstickURtp));
			Run(0.5f);
			Assert.Equal(new Vector2(250, -250), Find("BrowBrush").GetComponent<RectTransform>().anchoredPosition);
			NoExceptions();
		}

		[Fact]
		public void ResetWipesItsLayerOnlyPutsTheToolAwayAndALaterStrokeStartsFromTheWipedCanvas()
		{
			Begin();
			Open("Brow");
			Tap("Brow_1");
			RenderTexturePainter brow = View.browRtp;
			Host.Drag(Find("BrowBrush"), ScreenOf(brow, 10, 15));
			Back();
			Open("Lipstick");
			Tap("Lipstick_2");
			Step("drag:Lipstick:mouth_u");
			// One drag over the upper mouth paints both lipstick layers, upper and lower.
			Assert.True(Painted(View.lipstickURtp) > 0 && Painted(View.lipstickDRtp) > 0);

			Tap("LipstickReset");
			Assert.Equal(0, Painted(View.lipstickURtp));
			Assert.Equal(0, Painted(View.lipstickDRtp));
			Assert.False(Find("Lipstick").activeSelf);
			Assert.True(Painted(brow) > 0);

			Back();
			Open("Brow");
			Tap("BrowReset");
			Assert.Equal(0, Painted(brow));
			Tap("Brow_2");
			Host.Drag(Find("BrowBrush"), ScreenOf(brow, 90, 15));
			// After the wipe, the old stroke at x 10 stays empty and only the new one at x 90 is
			// painted, so the new stroke does not bring back what the reset cleared.
			Assert.Equal(0, At(brow.renderTexture, 10, 15).a);
			Assert.Equal(255, At(brow.renderTexture, 90, 15).a);
			NoExceptions();
		}

		[Fact]
		public void ContactLensIconPutsItsPupilsInAndResetPutsTheDefaultBack()
		{
			Begin();
			Open("Contact");
			Tap("eye_9");
			Assert.Equal("C19_MakeUp/C19_puplls/puplls_9.png", MainRole.Instance.eyePath);
			Assert.Equal("C19_MakeUp/C19_puplls/puplls_9.png", Find("GirlArm").GetComponent<Armature>().slotTextures["pupils"].name);
			Tap("EyeReset");
			Assert.Equal("Eye/puplls_17.png", MainRole.Instance.eyePath);
			NoExceptions();
		}

		[Fact]
		public void EverySecondChoiceFliesAStarAndAFullBarGivesOneLevelStarAVisit()
		{
			Begin();
			Open("Brow");
			Tap("Brow_1");
			Run(1);
			Assert.False(Traced("sound: particle"));
			// Counting the first tap, there are 22 choices in all, and 11 particle sounds means
			// one for every second choice.
			for (int i = 0; i < 21; i++)
			{
				Tap(i % 2 == 0 ? "Brow_2" : "Brow_1");
				Run(1);
			}
			Assert.Equal(11, CountTraced("sound: particle"));
			Assert.Equal("100", Find("StarBar").transform.Find("txt/cur").GetComponent<Text>().text);
			Assert.Equal(1, PlayerPrefs.GetInt("GYMStar"));
			NoExceptions();
		}

		[Fact]
		public void FinishComesAfterAllSevenMenusAndEndsThroughTheSkillPopUpInLoadingForMap()
		{
			Begin();
			Tap("BtnFinish");
			Run(2);
			// Finish tapped before the menus are done opens no level.
			Assert.False(PlayerPrefs.HasKey("OpenLv"));
			Open("Brow");
			Tap("Brow_1");
			Step("drag:BrowBrush:brow");
			Back();
			foreach (string c in new[] { "Shadow", "Liner", "Lash", "Blusher", "Lipstick" })
			{
				Open(c);
				Back();
			}
			Run(2);
			Transform finish = Find("Finish").transform;
			// After six menus the Finish holder is still at x 0; the seventh, Contact, slides it
			// to -120, and each of the seven menus traces one "gou" sound.
			Assert.Equal(0, ((RectTransform)finish).anchoredPosition.x);
			Open("Contact");
			Back();
			Run(2);
			Assert.Equal(-120, ((RectTransform)finish).anchoredPosition.x);
			Assert.Equal(7, CountTraced("sound: gou"));

			Tap("BtnFinish");
			Run(2);
			// Finishing sets OpenLv to 3 and opens the skill pop-up; LV_FINISH and the Map request
			// come only after that pop-up is closed.
			Assert.Equal(3, PlayerPrefs.GetInt("OpenLv"));
			Assert.True(Find("RoleJf(Clone)").activeInHierarchy);
			Assert.False(Traced("LV_FINISH"));
			Tap("BtnJfClose");
			Run(6);
			Assert.True(Traced("event: LV_FINISH"));
			Assert.True(Traced("scene requested: Map"));
			NoExceptions();
		}
	}
}
