using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class TrainingTests : GameTest
	{
		const string Passed = "Congratulations! You've passed the training. Wanna increase more skills?";

		static string Score { get { return Find("cur").GetComponent<Text>().text; } }
		static float BarValue { get { return Find("Bar").GetComponent<ProgressBar>().progress; } }

		/// <summary>The blue button and the two red halves that are showing and armed.</summary>
		static Transform[] LiveButtons()
		{
			Transform red = Find("RedBtn").transform;
			Transform[] all = { Find("BlueBtn").transform.Find("btn"), red.Find("btn1"), red.Find("btn2") };
			return all.Where(b => b.gameObject.activeInHierarchy && b.GetComponent<Button>().enabled).ToArray();
		}

		/// <summary>Unlocks the scene, waits out the coach and the walk, picks a difficulty and closes the tip.</summary>
		static void Begin(int difficulty)
		{
			UnlockManager.instance.SaveMapSceneUnlocked("Training");
			Load("Training");
			Run(9);
			Tap("DifficultBtn_" + difficulty);
			Run(2);
			Tap("CloseBtn");
		}

		static Transform[] WaitForButton()
		{
			for (int i = 0; i < 100 && LiveButtons().Length == 0; i++) Run(0.1f);
			Transform[] live = LiveButtons();
			Assert.NotEmpty(live);
			return live;
		}

		/// <summary>Taps every armed half of the button showing; returns how many were hit.</summary>
		static int Hit()
		{
			Transform[] live = WaitForButton();
			foreach (Transform b in live) Host.Tap(b.gameObject);
			return live.Length;
		}

		/// <summary>Hits every button until the confirm pop-up comes; returns the halves hit.</summary>
		static int PlayTo100()
		{
			int hits = 0;
			for (int i = 0; i < 80 && Find("ConfirmPopUp(Clone)") == null; i++)
			{
				hits += Hit();
				Run(1);
			}
			Assert.NotNull(Find("ConfirmPopUp(Clone)"));
			return hits;
		}

		[Fact]
		public void AHitScoresItsDifficultysPointsAndAMissCostsOneAndRestarts()
		{
			Begin(1);
			// A miss at 0 stays at 0; the girl trips, and the round goes on with the next button.
			Transform missed = WaitForButton()[0];
			Run(3.1f);
			Assert.Equal("btn_miss", missed.GetComponent<Image>().sprite.name);
			Assert.Equal("0", Score);
			Assert.True(Traced("animate: GirlArm trip"));
			Assert.True(Traced("animate: GirlArm train_"));
			// Easy: each half hit is worth 5, shown once its star has flown into the bar.
			int halves = Hit();
			Run(1);
			Assert.Equal((5 * halves).ToString(), Score);
			Assert.Equal(0.05f * halves, BarValue, 3);
			Assert.Null(Find("Star(Clone)"));
			// Each armed half at its timeout costs 1.
			int missedHalves = WaitForButton().Length;
			Run(3.1f);
			Assert.Equal((5 * halves - missedHalves).ToString(), Score);
			Assert.Equal(2, CountTraced("animate: GirlArm trip"));
			NoExceptions();
		}

		[Fact]
		public void HundredEndsTheGameRaisesOpenLvCountsAStarAndOffersReplay()
		{
			PlayerPrefs.SetInt("GYMStar", 1);
			Begin(3);
			// Hard: 2 a half, so 50 clean hits (51 when a red pair's second half lands on 100).
			int first = Hit();
			Run(1);
			Assert.Equal((2 * first).ToString(), Score);
			Assert.InRange(first + PlayTo100(), 50, 51);
			Assert.Equal("100", Score);
			Assert.Equal(4, PlayerPrefs.GetInt("OpenLv"));
			Assert.Equal(2, PlayerPrefs.GetInt("GYMStar"));
			Assert.Equal(Passed, Find("TxtInfo").GetComponent<Text>().text);
			Assert.False(Find("BlueBtn").activeSelf);
			Assert.False(Find("RedBtn").activeSelf);
			// No button comes back while the pop-up waits.
			Run(5);
			Assert.Empty(LiveButtons());
			NoExceptions();
		}

		[Fact]
		public void ReplayStartsAFreshRoundThatEndsAgain()
		{
			Begin(2);
			PlayTo100();
			Run(1);
			Tap("BtnYes");
			Run(1);
			Assert.Equal("0", Score);
			Assert.Equal(0f, BarValue);
			Assert.Null(Find("ConfirmPopUp(Clone)"));
			// Normal: 3 a half, capped at 100; the countdown runs again and the round ends again.
			PlayTo100();
			Assert.Equal("100", Score);
			Assert.Equal(2, CountTraced("sound: GO"));
			Assert.Equal(2, CountTraced("event: EVENT_POPUP"));
			// The star is counted once per visit to the screen.
			Assert.Equal(1, PlayerPrefs.GetInt("GYMStar"));
			NoExceptions();
		}

		[Fact]
		public void ARoundEndedOnOneRedHalfReplaysAndEndsAgain()
		{
			Begin(1);
			// Easy: 5 a half. From 90 a blue button is let go and only one half of a red pair is
			// hit, so the goal is reached by one red half while the other is still armed.
			for (int i = 0; i < 100 && Find("ConfirmPopUp(Clone)") == null; i++)
			{
				Transform[] live = WaitForButton();
				bool near = int.Parse(Score) >= 90;
				if (near && live.Length == 1) { Run(3.1f); continue; }
				foreach (Transform b in live.Take(near ? 1 : 2)) Host.Tap(b.gameObject);
				Run(1);
			}
			Assert.Equal("100", Score);
			Tap("BtnYes");
			Run(1);
			PlayTo100();
			Assert.Equal(2, CountTraced("event: EVENT_POPUP"));
			NoExceptions();
		}

		[Fact]
		public void ContinueGivesFitnessPointsThenLoadingGoesToMap()
		{
			Begin(1);
			PlayTo100();
			Assert.True(Input.multiTouchEnabled);
			Run(1);
			Tap("BtnNo");
			Run(2);
			Assert.InRange(PlayerPrefs.GetInt("FitnessExe"), 10, 49);
			Assert.False(PlayerPrefs.HasKey("StyleExe"));
			Tap("BtnJfClose");
			Run(6);
			Assert.True(Traced("event: LV_FINISH"));
			Assert.True(Traced("log: loading: Map"));
			Assert.Equal(new[] { "Training", "Map" }, Host.ScenesLoaded.ToArray());
			// Training turned multi-touch on for the red pair; leaving the scene turns it off.
			Assert.False(Input.multiTouchEnabled);
			NoExceptions();
		}
	}
}
