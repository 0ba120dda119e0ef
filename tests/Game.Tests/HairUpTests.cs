using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The salon (HairUp), unlocked by the test itself, its tools dragged onto the hair as a player drags them.</summary>
	public class HairUpTests : GameTest
	{
		/// <summary>The hair, in world units, where the tools' triggers are.</summary>
		static readonly Vector2 Hair = new Vector2(0.2f, 1.2f);
		/// <summary>The four places the shampoo lays bubbles at.</summary>
		static readonly Vector2[] Bubbles = { new Vector2(-0.3f, 0.8f), new Vector2(0.7f, 0.8f), new Vector2(-0.3f, 1.6f), new Vector2(0.7f, 1.6f) };
		const string Hair1 = "C19_HairUp/C19_Hair/C19_Hair1/head1_hair";
		const string Color1 = "C19_HairUp/C19_HairColor/C19_HairColor1/";

		static void Open()
		{
			// Without this unlock the scene lock covers the salon and taps never reach it.
			UnlockManager.instance.SaveMapSceneUnlocked("HairUp");
			Load("HairUp");
			// Eight seconds covers the salon's intro until the tools are in.
			Run(8);
		}

		static void DragTo(string tool, Vector2 world, int steps = 10)
		{
			// The world point goes through the camera to screen pixels; the drag takes steps
			// frames to get there.
			Host.Drag(Find(tool), Host.WorldToScreen(world), steps);
		}

		/// <summary>
		/// A step is ticked when its slot's RightSpr child is active.
		/// </summary>
		static bool Ticked(string slot) { return Find(slot + "/RightSpr").activeSelf; }

		static bool Draggable(string tool) { return Find(tool).GetComponent<SpriteDrag>().enabled; }

		static void Shampoo()
		{
			foreach (Vector2 p in Bubbles) DragTo("Shampoo", p);
			Run(4);
		}

		static void Rinse()
		{
			foreach (Vector2 p in Bubbles) DragTo("Sprinkler", p);
			Run(5);
		}

		/// <summary>The blower's drag is held long over the hair: 600 frames.</summary>
		static void Dry()
		{
			DragTo("Blower", Hair, 600);
			Run(4);
		}

		static void StyleStep(string tool, string item)
		{
			DragTo(tool, Hair);
			Run(4);
			Tap(item);
			Run(1);
			Tap("BtnBack");
			Run(3);
		}

		/// <summary>A foam tool on a page, picked, then a press and a 40-pixel move: its drag sound loops.</summary>
		static FoamTool FoamDrag(FoamTool foam = null)
		{
			if (foam == null)
			{
				// The page is built in code, so the foam tool runs without the salon around it.
				Host.RegisterScene("Page", () =>
				{
					Kit.Camera();
					Transform canvas = Kit.Canvas();
					foam = Kit.UI("Foam", canvas, -200, -400).gameObject.AddComponent<FoamTool>();
					foam.tool_default_Image = foam.gameObject.AddComponent<Image>();
					foam.hand = Kit.UI("Hand", canvas).gameObject.AddComponent<Image>();
					foam.checkData = Kit.Go<ScribbleCheckData>("Zone");
					foam.foamAddContainer = foam.checkData.transform;
					foam.foamPrefab = Kit.Go("FoamBubble").transform;
					foam.dragingToolSound = Resources.Load<AudioClip>("Tools/foam");
					foam.endDragSoundPath = "Tools/foamEnd";
				});
				Load("Page");
				Run(0.2f);
			}
			// The tap picks the tool; the press and the 40-pixel move start the drag that loops
			// its sound.
			Tap("Foam");
			Host.Press(new Vector2(300, 300));
			Host.Move(new Vector2(340, 300));
			return foam;
		}

		/// <summary>
		/// True while any audio source on the AudioManager plays in a loop, the drag sound's mark.
		/// </summary>
		static bool DragSoundLoops() { return AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.loop); }

		[Fact]
		public void AFoamDragDeselectedOrResetMidwayStopsItsLoopAndTheNextDragStartsAfresh()
		{
			FoamTool foam = FoamDrag();
			Assert.True(DragSoundLoops());
			// A rinse drag starting deselects the foam tool while its drag goes on.
			FoamTool.DisableCurrentFoamTool();
			Host.Release();
			Assert.False(DragSoundLoops());
			// Picking it again is no drag's end.
			FoamDrag(foam);
			// Had the re-pick counted as a drag's end, the end sound would be traced.
			Assert.False(Traced("sound: foamEnd"));
			Assert.True(DragSoundLoops());
			foam.ResetStatus();
			Assert.False(DragSoundLoops());
			Host.Release();
			NoExceptions();
		}

		[Fact]
		public void SalonGoesFromShampooToTheFinishAndTheMap()
		{
			Open();
			Shampoo();
			Assert.True(Ticked("pz1Tool/ShampooTool"));
			Rinse();
			Assert.True(Ticked("pz1Tool/SprinklerTool"));
			Dry();
			Assert.True(Ticked("pz2Tool/BlowerTool"));
			for (int i = 1; i <= 5; i++)
			{
				DragTo("Curler" + i, Hair);
				Run(3);
			}
			Run(3);
			Assert.True(Ticked("pz2Tool/HaircurlerTool"));
			DragTo("Rebonding", Hair);
			Run(12);
			Assert.True(Ticked("pz3Tool/RebondingTool"));
			// The curlers come out one lock at a time, from the last one in.
			Assert.False(Find("hair4Bc2d").GetComponent<Collider2D>().enabled);
			for (int i = 5; i >= 1; i--)
			{
				Tap("hair" + i + "Bc2d");
				Run(2);
			}
			Run(6);
			Assert.True(Ticked("pz3Tool/HaircurlerTool"));
			Assert.True(Find("Ob2").activeSelf);
			// Ob2 comes on and the finish panel stays out until the three style steps are done.
			Assert.False(Find("Finish").transform.localPosition.x < 0);

			StyleStep("Hairstyle", "HairStyleIcons/item_4");
			StyleStep("Highlights", "HighLightsIcons/item_3");
			StyleStep("HairDye", "HairDyeIcons/item_5");
			Run(1);
			Assert.True(Ticked("Tools/HairstyleTool") && Ticked("Tools/HighlightsTool") && Ticked("Tools/HairDyeTool"));
			// Six steps' stars and every second menu choice's: 9 of the bar's 10.
			Assert.Equal("90", Find("StarProgress/Bar/txt/cur").GetComponent<Text>().text);
			Assert.Equal(-120f, ((RectTransform)Find("Finish").transform).anchoredPosition.x);

			Tap("BtnFinish");
			Run(3);
			// PlayerPrefs default of 1 means a missing OpenLv fails the assert.
			Assert.Equal(4, PlayerPrefs.GetInt("OpenLv", 1));
			Tap("BtnJfClose");
			Run(6);
			Assert.True(Traced("event: LV_FINISH"));
			Assert.True(Traced("scene requested: Map"));
			// The hair as styled stays with the girl.
			MainRole role = MainRole.Instance;
			Assert.Equal(Hair1 + "4.png", role.headStyle1Path);
			Assert.Equal(Color1 + "hc1_4.png", role.headColorPath1);
			// These are the hue values of the highlight and dye picked above, kept after the scene
			// ends.
			Assert.Equal(200f, role.headH);
			Assert.Equal(20f, role.headColorH);
			NoExceptions();
		}

		[Fact]
		public void NoTapReachesTheLevelUnderTheSceneLock()
		{
			Load("HairUp");
			Run(3);
			Tap("BtnClose");
			Run(1);
			// Water lies under the lock; a tap there must throw nothing.
			Tap("Water");
			Run(1);
			NoExceptions();
		}

		[Fact]
		public void AStepsToolIsLockedUntilTheStepBeforeIsDone()
		{
			Open();
			Vector3 home = Find("Sprinkler").transform.position;
			DragTo("Sprinkler", Hair);
			// A locked tool goes back home and plays no water sound.
			Assert.Equal(home, Find("Sprinkler").transform.position);
			Assert.False(Traced("sound: water"));

			Shampoo();
			Assert.True(Draggable("Sprinkler"));
			Assert.Equal(Color.white, Find("Sprinkler").GetComponent<SpriteRenderer>().color);
			Assert.False(Draggable("Blower"));
			Assert.False(Draggable("Curler1"));
			DragTo("Sprinkler", Bubbles[0]);
			Assert.True(Traced("sound: water"));
			Run(1);
			// Rinsing one of the four bubble places takes one bubble, leaving three.
			Assert.Equal(3, Find("Bubbles").transform.childCount);
			NoExceptions();
		}

		[Fact]
		public void AToolDraggedElsewhereThanTheHairDoesNothing()
		{
			Open();
			DragTo("Shampoo", new Vector2(2.5f, -1));
			// A shampoo drag off the hair lays no bubble.
			Assert.Equal(0, Find("Bubbles").transform.childCount);
			Shampoo();
			Rinse();
			DragTo("Blower", new Vector2(2.5f, -4), 600);
			Run(4);
			Assert.False(Ticked("pz2Tool/BlowerTool"));
			// The water stays opaque until the blower is held over the hair itself.
			Assert.Equal(1f, Find("Water").GetComponent<SpriteRenderer>().color.a);
			Dry();
			Assert.Equal(0f, Find("Water").GetComponent<SpriteRenderer>().color.a);

			Vector3 home = Find("Curler1").transform.position;
			DragTo("Curler1", new Vector2(-2.5f, -1));
			Run(2);
			Assert.Equal(home, Find("Curler1").transform.position);
			// A curler dropped off the hair goes home and adds nothing under Save; on the hair it
			// adds one.
			Assert.Equal(0, Find("Save").transform.childCount);
			DragTo("Curler1", Hair);
			Assert.Equal(1, Find("Save").transform.childCount);
			NoExceptions();
		}

		[Fact]
		public void StyleHighlightAndDyeChoicesStoreTheirPathsAndResetsRestoreDefaults()
		{
			Open();
			HairUpUi ui = HairUpController.Instance.ui;
			Material hue = HairUpController.Instance.view.hairMt;
			MainRole role = MainRole.Instance;

			ui.OnHairStyleSelect();
			Run(2);
			Tap("HairStyleIcons/item_4");
			Run(1);
			Assert.Equal(Hair1 + "4.png", role.headStyle1Path);
			Assert.Equal("C19_HairUp/C19_Hair/C19_Hair2/head2_hair4.png", role.headStyle2Path);
			Assert.Equal("C19_HairUp/C19_Hair/C19_Hair3/head3_hair4.png", role.headStyle3Path);
			Assert.Equal(Color1 + "hc1_4.png", role.headColorPath1);

			ui.OnHighLightsSelect();
			Run(2);
			Tap("HighLightsIcons/item_8");
			Assert.Equal(200f, role.headH);
			Assert.Equal(0.7f, role.headS);
			// The chosen highlight also sets the hair material's hue.
			Assert.Equal(200f, hue.GetFloat("_Hue"));
			Tap("HighLightsIcons/Reset");
			Assert.Equal(0f, role.headH);
			Assert.Equal(1f, hue.GetFloat("_Saturation"));

			// The dye colours the colour layer of the style chosen (4).
			ui.OnHairDyeSelect();
			Run(2);
			Tap("HairDyeIcons/item_5");
			Assert.Equal(20f, role.headColorH);
			Assert.Equal(Color1 + "hc1_4.png", role.headColorPath1);
			Assert.Equal("C19_HairUp/C19_HairColor/C19_HairColor2/hc2_4.png", role.headColorPath2);
			Tap("HairDyeIcons/Reset");
			Assert.Equal(0f, role.headColorH);
			Assert.Equal(1f, role.headColorS);
			Assert.Equal(Color1 + "xxxx.png", role.headColorPath1);

			ui.OnHairStyleSelect();
			Run(2);
			Tap("HairStyleIcons/Reset");
			Run(1);
			// Resetting the style brings back style 9 and colour layer 1.
			Assert.Equal(Hair1 + "9.png", role.headStyle1Path);
			Assert.Equal(Color1 + "hc1_1.png", role.headColorPath1);
			NoExceptions();
		}
	}
}
