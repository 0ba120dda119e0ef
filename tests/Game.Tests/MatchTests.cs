/*
 * Plays the Match scene end to end, starting with a six-move routine built in the editor's slots.
 * Then come the floor and bridge menus, the skill pop-up, a recorded performance, the video tape
 * and the podium medal. The scene is unlocked through UnlockManager, and LocalSave is created
 * before loading, because the tests expect the performance's frames there as numbered PNG files.
 * Helpers wait fixed times after each tap so each menu move ends before the next step.
 */
using System.IO;
using System.Linq;
using Bones2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MatchTests : GameTest
	{
		static MatchView View { get { return MatchController.Instance.view; } }
		static string LocalSave { get { return Application.persistentDataPath + "/LocalSave"; } }

		/// <summary>The Match, unlocked, with the frames folder the map makes at its start (MapView); past the coach, the pan and the walk-in, the editor up.</summary>
		static void LoadUnlocked()
		{
			UnlockManager.instance.SaveMapSceneUnlocked("Match");
			Directory.CreateDirectory(LocalSave);
			Load("Match");
			Run(20);
		}

		static void Pick(params int[] moves)
		{
			foreach (int m in moves)
			{
				Tap("Action_" + m);
				Run(1.6f);
			}
		}

		static void Open(string menuButton, float wait = 1.5f)
		{
			Tap(menuButton);
			Run(wait);
		}

		static void Back()
		{
			Tap("BtnBack");
			Run(2);
		}

		/// <summary>A routine of the short moves, then the finish button's first part: the floor and bridge menu.</summary>
		static void RoutineDone()
		{
			// Six picks fill all six slots, which the finish button needs.
			Pick(7, 8, 7, 8, 7, 8);
			Tap("BtnFinish");
			Run(2.5f);
		}

		static string Shown(string spriteName) { return Find(spriteName).GetComponent<SpriteRenderer>().sprite.texture.name; }
		static bool Enabled(string button) { return Find(button).GetComponent<Button>().enabled; }

		[Fact]
		public void SixMovesEnablePlayAndFinishAClearedSlotRefillsFirstAndPreviewPlaysTheRoutine()
		{
			LoadUnlocked();
			Pick(1, 4, 9, 7, 2);
			// Move 9 is locked: four slots hold 1, 4, 7, 2; slot 1 is cleared and takes the next move.
			Tap("Skill_1");
			// A cleared slot shows the view's oldSr sprite, the same sprite the floor and bridge
			// resets put back.
			Assert.Same(View.oldSr, Find("Skill_1").GetComponent<Image>().sprite);
			Pick(3, 5);
			Assert.False(Enabled("PlayBtn"));
			Assert.False(Enabled("BtnFinish"));
			// Move 3 fills the cleared slot 1, so that slot shows icon index 2 (icons count from
			// 0), and move 5 takes the empty fifth slot.
			Assert.Same(MatchController.Instance.ui.skillIconsList[2], Find("Skill_1").GetComponent<Image>().sprite);
			Pick(6);
			Assert.True(Enabled("PlayBtn"));
			Assert.True(Enabled("BtnFinish"));
			// With six, the editor's buttons are off: a slot cannot be emptied any more.
			Tap("Skill_0");
			Assert.Same(MatchController.Instance.ui.skillIconsList[0], Find("Skill_0").GetComponent<Image>().sprite);

			int from = Host.TraceLines.Count;
			Tap("PlayBtn");
			Assert.False(Enabled("PlayBtn"));
			Run(16);
			// Only trace lines written after the Play tap are read, and the last space-separated
			// word of each "animate: GirlArm" line is the animation name.
			string[] played = Host.TraceLines.Skip(from).Where(l => l.Contains("animate: GirlArm")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();
			// The order follows the slots, not the picks: the slots hold 1, 3, 7, 2, 5, 6, and
			// then come the end and breathing animations.
			Assert.Equal(new[] { "action1", "action3", "action7", "action2", "action5", "action6", "antionEnd", "action_breath2" }, played);
			Assert.True(Enabled("PlayBtn"));
			NoExceptions();
		}

		[Fact]
		public void FloorAndBridgeDecorateResetToTheDefaultAndBothDoneShowTheFinish()
		{
			LoadUnlocked();
			RoutineDone();
			Open("BtnFloor");
			Tap("Floor_2");
			Run(0.3f);
			Assert.Equal("C19_Match/C19_Floor/2.png", Shown("Floor"));
			Tap("ResetFloorIcons");
			// Reset puts the default sprite back, yet leaving the menu still marks it done.
			Assert.Same(View.oldSr, Find("Floor").GetComponent<SpriteRenderer>().sprite);
			Back();
			Assert.True(Find("BtnFloor/Done").activeSelf);
			// One done menu is not enough, because Finish is enabled only after both floor and
			// bridge.
			Assert.False(Enabled("BtnFinish"));

			Open("BtnBridge");
			Tap("Bridge_3");
			Run(0.3f);
			Assert.Equal("C19_Match/C19_Bridge/zs3.png", Shown("Bridge"));
			Tap("ResetBridgeIcons");
			Assert.Same(View.oldSr, Find("Bridge").GetComponent<SpriteRenderer>().sprite);
			Back();
			Run(1);
			Assert.True(Find("BtnBridge/Done").activeSelf);
			Assert.True(Enabled("BtnFinish"));
			NoExceptions();
		}

		[Fact]
		public void PerformanceAfterTheSkillPopUpSavesItsFramesRaisesTheFansAndOpensTheTape()
		{
			LoadUnlocked();
			RoutineDone();
			Open("BtnFloor");
			Back();
			Open("BtnBridge");
			Back();
			Run(1);
			Tap("BtnFinish");
			Run(2);
			Tap("BtnJfClose");
			// Closing the skill pop-up has already raised FloorExe by at least 10 here.
			Assert.True(PlayerPrefs.GetInt("FloorExe") >= 10);
			// The pan (12 s) and 3-2-1-Go (4 s); then the trail menu is there during the performance.
			Run(18);
			Assert.True(Traced("sound: GO"));
			// No fans are added until the performance ends.
			Assert.Equal(0, PlayerPrefs.GetInt("RoleFans", 0));
			Open("BtnTrail");
			Tap("Tx_3");
			TrailRenderer trail = View.girlArm.transform.Find("Trail1").GetComponent<TrailRenderer>();
			Assert.True(trail.gameObject.activeSelf);
			Assert.Equal(new Color(0, 1, 0.29803923f), trail.startColor);
			Run(12);

			int fans = PlayerPrefs.GetInt("RoleFans");
			// Fans go from 0 to a value in 26000–26999, and the same value is stored as GYMRank.
			Assert.InRange(fans, 26000, 26999);
			Assert.Equal(fans, PlayerPrefs.GetInt("GYMRank"));
			int frames = PlayerPrefs.GetInt("SaveSprCount");
			Assert.True(frames > 300);
			// Every counted frame is a PNG file in LocalSave, numbered from 0, each half the
			// screen's width and height.
			Assert.Equal(frames, Directory.GetFiles(LocalSave, "*.png").Length);
			var first = new Texture2D(1, 1);
			Assert.True(first.LoadImage(File.ReadAllBytes(LocalSave + "/0.png")));
			Assert.Equal(new[] { Screen.width / 2, Screen.height / 2 }, new[] { first.width, first.height });
			Assert.NotNull(Find("VideoTape"));
			NoExceptions();
		}

		[Fact]
		public void AfterTheTapeThePodiumHasTwoRivalsAndOnlyTheMedalOnTheGirlEndsTheLevel()
		{
			LoadUnlocked();
			VideoTapeController.CreateAlert().Show(null);
			Run(1);
			Tap("BtnVideoClose");
			Run(3);
			Armature[] rivals = View.awardRoot.GetComponentsInChildren<Armature>();
			// There are two distinct rival armatures, and together with the girl's gold slot they
			// show medals 1, 2 and 3 once sorted by name.
			Assert.Equal(2, rivals.Length);
			Assert.NotEqual(rivals[0].name, rivals[1].name);
			string[] medals = rivals.Select(r => r.slotTextures["myjp_1"].name).Append(View.girlArm.slotTextures["myGold"].name).OrderBy(n => n).ToArray();
			Assert.Equal(new[] { 1, 2, 3 }.Select(i => "C19_Match/C19_Award/jp_" + i + ".png"), medals);

			// The finger points from the medal to the girl until the medal is dragged.
			Assert.True(View.finger.gameObject.activeSelf);
			GameObject medal = Find("Medal");
			Vector3 start = medal.transform.position;
			Host.Drag(medal, Host.WorldToScreen(new Vector3(-3, 3.5f, 0)));
			Run(1);
			Assert.False(View.finger.gameObject.activeSelf);
			// A drop away from the girl puts the medal back at its start, but this first drag
			// already hides the finger.
			Assert.Equal(start, medal.transform.position);
			Assert.False(Traced("0019_gold"));

			Step("drag:Medal:jpBc2d");
			Assert.True(Traced("animate: GirlArm 0019_gold"));
			Assert.True(View.jpTrans.gameObject.activeSelf);
			Run(6.5f);
			NoExceptions();
			// The Map request comes between 6.5 and 7.5 seconds after the medal is placed.
			Assert.False(Traced("scene requested: Map"));
			Run(1);
			Assert.True(Traced("scene requested: Map"));
		}
	}
}
