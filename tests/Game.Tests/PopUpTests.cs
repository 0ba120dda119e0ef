/*
 * Covers the shared pop-ups of a level: confirms, tips, the top bar's Home, Map and Camera
 * buttons, the pop-up base, rate-us and level select. It also covers parts added by hand, such as
 * scroll arrows, touch scaling, audio helpers, snow effects, the finish button and the finger
 * hint. Most tests build a bare "Level" scene and open a pop-up through CreateAlert().Show(...) or
 * a tap. They step the simulated clock and check callback counts, traced sounds and events, and
 * whether the clone is gone. Several tests tap twice to show that a pop-up reports and closes
 * once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class PopUpTests : GameTest
	{
		/// <summary>A level page's shared part, as each level scene has it: camera, Canvas and the top bar.</summary>
		static void LoadLevel()
		{
			// The scene is built from code, with a camera first and then the top bar inside a new
			// Canvas.
			Host.RegisterScene("Level", () => { Kit.Camera(); PopUps.TopBar(Kit.Canvas()); });
			Load("Level");
			Run(0.5f);
		}

		/// <summary>A subclass's way into the pop-up base: it opens a pop-up from Resources with a callback.</summary>
		class Opener : PopUpUIManager
		{
			public static void Open(string resName, Action cb) { Show(resName, cb); }
		}

		[Theory]
		[InlineData("BtnYes", "BtnNo", true)]
		[InlineData("BtnNo", "BtnYes", false)]
		public void ConfirmReturnsTheFirstAnswerOnceAndCloses(string answer, string other, bool expected)
		{
			LoadLevel();
			string answers = "";
			ConfirmPopUpController.CreateAlert().Show("Leave?", r => answers += r);
			Assert.Equal("Leave?", Find("TxtInfo").GetComponent<Text>().text);
			Run(1);
			Tap(answer);
			Tap(other);
			// No answer is reported at tap time, because the callback runs only once the close
			// finishes, and the second button's tap adds nothing.
			Assert.Equal("", answers);
			Run(1);
			// bool.ToString gives "True" or "False", and the string holds exactly one of them.
			Assert.Equal(expected.ToString(), answers);
			Assert.Null(Find("ConfirmPopUp(Clone)"));
			NoExceptions();
		}

		[Fact]
		public void YesOnlyConfirmCallsBackAndCloses()
		{
			LoadLevel();
			bool? answer = null;
			ConfirmPopUpByYesController.CreateAlert().Show(null, r => answer = r);
			Run(1);
			Tap("BtnYes");
			Run(1);
			Assert.True(answer);
			Assert.Null(Find("ConfirmPopUpByYes(Clone)"));
		}

		[Fact]
		public void TextTipShowsItsTextAndCallsBackOnClose()
		{
			LoadLevel();
			int calls = 0;
			GameTipAlertPopController.CreateAlert().Show("Pick a dress", 30, () => calls++);
			Assert.Equal("Pick a dress", Find("Word").GetComponent<Text>().text);
			Run(1);
			// The second tap on BtnOk comes while the tip is closing and adds no call.
			Tap("BtnOk");
			Tap("BtnOk");
			Run(1);
			Assert.Equal(1, calls);
			Assert.Null(Find("GameTipAlertPop(Clone)"));
		}

		[Fact]
		public void PictureTipCallsBackOnClose()
		{
			LoadLevel();
			int calls = 0;
			// An empty string is accepted, and the test checks only the scale-up to 1 and the
			// single close callback.
			SmallGameTip.CreateAlert().Show("", () => calls++);
			Run(1);
			Assert.Equal(Vector3.one, Find("GameTipAlertPopByPic(Clone)/Container").transform.localScale);
			Tap("BtnOk");
			Run(1);
			Assert.Equal(1, calls);
			Assert.Null(Find("GameTipAlertPopByPic(Clone)"));
		}

		[Theory]
		[InlineData("BtnHome", "Word2", "HomePage")]
		[InlineData("BtnMap", "Word1", "Map")]
		public void HomeAndMapAskFirstAndLeaveOnYes(string button, string word, string scene)
		{
			// The target scene gets an empty builder so that loading it succeeds, and it must be
			// registered before the tap.
			Host.RegisterScene(scene, () => { });
			LoadLevel();
			Tap(button);
			Run(1);
			Assert.True(Find(word).activeSelf);
			// While the question is open, dragging is off and no error is traced.
			Assert.False(GameManager.Instance.canDrag);
			Assert.False(Traced("error:"));
			NoExceptions();
			Tap("BtnYes");
			Run(1);
			Assert.Equal(new[] { "Level", scene }, Host.ScenesLoaded.ToArray());
			Assert.True(Traced("event: CAMERA_END"));
		}

		[Fact]
		public void HomeAnsweredNoStays()
		{
			LoadLevel();
			Tap("BtnHome");
			Run(1);
			Tap("BtnNo");
			// After No, the pop-up is gone, no Loading object exists, no scene was loaded and
			// dragging is back on.
			Run(3);
			Assert.Equal(new[] { "Level" }, Host.ScenesLoaded.ToArray());
			Assert.Null(Find("BackMapAlertPop(Clone)"));
			Assert.Null(Object.FindObjectOfType<Loading>());
			Assert.True(GameManager.Instance.canDrag);
		}

		[Fact]
		public void TopBarIgnoresTapsWhileClicksAreOff()
		{
			LoadLevel();
			// With canClick false, neither Home nor Camera opens its pop-up.
			GameManager.Instance.canClick = false;
			Tap("BtnHome");
			Tap("BtnCamera");
			Assert.Null(Find("BackMapAlertPop(Clone)"));
			Assert.Null(Find("TakePhoto(Clone)"));
		}

		[Fact]
		public void CameraSavesAScreenPhotoAndShowsIt()
		{
			LoadLevel();
			Tap("BtnCamera");
			// Exactly one photo file lands in the data folder, named Photo_*.png.
			string[] photos = Directory.GetFiles(dataFolder, "Photo_*.png");
			Assert.Single(photos);
			// The PNG header gives the picture's size: width and height, big-endian, at bytes 16 and 20.
			byte[] png = File.ReadAllBytes(photos[0]);
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
			// The 4-byte width field starts at byte 16, but only bytes 18 and 19 are read, so this
			// holds while each side is under 65536 pixels; 1920, for example, is 0x07, 0x80.
			Assert.Equal(Screen.width, png[18] << 8 | png[19]);
			Assert.Equal(Screen.height, png[22] << 8 | png[23]);
			Assert.Equal(Screen.height, Find("Photo").GetComponent<RawImage>().texture.height);
			Assert.True(Traced("event: CAMERA_START"));
			Run(1);
			Tap("Close");
			Run(1);
			Assert.Null(Find("TakePhoto(Clone)"));
			Assert.True(Traced("event: CAMERA_END"));
			NoExceptions();
		}

		[Fact]
		public void PopUpBaseButtonsPressInPlaySoundAndCloseWithTheCallback()
		{
			LoadLevel();
			int calls = 0;
			Opener.Open("TakePhoto", () => calls++);
			Run(1);
			// After a second the pop-up has scaled up to 1.
			Assert.Equal(Vector3.one, Find("PopUp").transform.localScale);
			GameObject confirm = Find("Confirm");
			Host.Press(Host.ScreenPointOf(confirm));
			Run(0.2f);
			// Holding the press shrinks the button to 0.9 and already plays the button and close
			// sounds; release brings it back to 1, and the callback comes only after the close
			// finishes.
			Assert.Equal(0.9f, confirm.transform.localScale.x, 3);
			Assert.True(Traced("sound: button_common"));
			Assert.True(Traced("sound: pop_up_close"));
			Host.Release();
			Run(0.2f);
			Assert.Equal(1f, confirm.transform.localScale.x, 3);
			Assert.Equal(0, calls);
			Run(1);
			Assert.Equal(1, calls);
			Assert.Null(Find("TakePhoto(Clone)"));
		}

		[Fact]
		public void QuickSecondPressShrinksFromTheRestScale()
		{
			LoadLevel();
			GameObject button = Kit.UI("Btn", Find("Canvas").transform).gameObject;
			button.AddComponent<Image>();
			button.AddComponent<UITouchScale>();
			Vector2 at = Host.ScreenPointOf(button);
			// Press, release and press again with no run between; the second shrink starts from
			// the rest scale, so after 0.2 s it is at 0.9.
			Host.Press(at);
			Host.Release();
			Host.Press(at);
			Run(0.2f);
			Assert.Equal(0.9f, button.transform.localScale.x, 3);
			Host.Release();
			Run(0.2f);
			Assert.Equal(1f, button.transform.localScale.x, 3);
		}

		[Fact]
		public void LevelSelectFlipsTheCardAndLoadsItsLevel()
		{
			Host.RegisterScene("Training", () => { });
			LoadLevel();
			LevelSelectPopup.Show();
			Run(0.5f);
			// The first tap flips the card and shows its image; the second removes the image,
			// starts the character's anim state and plays the dress-up sound, and Training loads
			// about 3 s later.
			Tap("L2");
			Run(1.5f);
			Assert.NotNull(Find("L2").transform.Find("Image"));
			Tap("L2");
			Run(1.2f);
			Transform card = Find("L2").transform;
			Assert.Null(card.Find("Image"));
			Animator character = card.GetComponentInChildren<Animator>();
			Assert.True(character.enabled);
			Assert.StartsWith("anim", character.currentState);
			Assert.True(Traced("sound: map dress up"));
			Run(3);
			Assert.Equal(new[] { "Level", "Training" }, Host.ScenesLoaded.ToArray());
			NoExceptions();
		}

		[Fact]
		public void SecondRateUsRatesRecordsAndCloses()
		{
			Load("HomePage");
			Run(13);
			Tap("BtnRateUs");
			Run(1.2f);
			Tap("BtnClose");
			Run(2);
			Tap("BtnRate2");
			// The second rate-us pop-up calls rateUs once and stores both flags, and tapping Rate2
			// again after Close2 adds no call.
			Assert.Equal(1, CountTraced("sdk: rateUs"));
			Assert.Equal(1, PlayerPrefs.GetInt("Rateused"));
			Assert.Equal(1, PlayerPrefs.GetInt("rateUsOk"));
			Tap("BtnClose2");
			Tap("BtnRate2");
			Run(1);
			Assert.Equal(1, CountTraced("sdk: rateUs"));
			Assert.Null(Find("RateUsPopUp2(Clone)"));
		}

		[Fact]
		public void ScrollArrowsStepTheirScrollRectUntilTheEdge()
		{
			LoadLevel();
			ScrollRect scroll = Kit.UI("List", Find("Canvas").transform).gameObject.AddComponent<ScrollRect>();
			ScrollButtonController up = Kit.Button("UpBtn", scroll.transform, 0, 200).gameObject.AddComponent<ScrollButtonController>();
			up.scrollRect = scroll;
			// Each tap moves verticalNormalizedPosition by disY: down from 1 to 0.75, up back to
			// 1, and a further up stays at 1, the top edge.
			up.disY = 0.25f;
			ScrollButtonController down = Kit.Button("DownBtn", scroll.transform, 0, -200).gameObject.AddComponent<ScrollButtonController>();
			down.scrollRect = scroll;
			down.disY = 0.25f;
			down.direction = ScrollButtonController.Direction.DownBtn;
			Run(0.1f);
			Tap("DownBtn");
			Run(0.5f);
			Assert.Equal(0.75f, scroll.verticalNormalizedPosition, 3);
			Tap("UpBtn");
			Run(0.5f);
			Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
			Tap("UpBtn");
			Run(0.5f);
			Assert.Equal(1f, scroll.verticalNormalizedPosition);
		}

		[Fact]
		public void MoreGamesBouncesOnATapButNotUnderUI()
		{
			LoadLevel();
			SpriteRenderer more = Kit.Sprite("MoreGame", null, 2, 3, 1, 1);
			more.gameObject.AddComponent<MoreGameAnim>();
			// The full-canvas mask covers the sprite, so the first tap is taken by the UI and no
			// bounce happens.
			Image cover = Kit.Mask((RectTransform)Find("Canvas").transform);
			Tap("MoreGame");
			Run(0.2f);
			Assert.Equal(1f, more.transform.localScale.x);
			Object.Destroy(cover.gameObject);
			Run(0.1f);
			Tap("MoreGame");
			Run(0.1f);
			// Without the cover, the tap bounces the scale into 1.02–1.07, and it is back to 1
			// within half a second.
			Assert.InRange(more.transform.localScale.x, 1.02f, 1.0701f);
			Run(0.4f);
			Assert.Equal(1f, more.transform.localScale.x, 3);
			Assert.True(Traced("sound: button_common"));
		}

		[Fact]
		public void AnimationAudiosPlaysTheClipItsIndexLandsOn()
		{
			LoadLevel();
			AnimationAudios audios = Kit.Go<AnimationAudios>("Girl");
			audios.clips = new[] { new AudioClip { name = "step" }, new AudioClip { name = "jump" } };
			Run(0.1f);
			// A fractional index plays nothing, and only an index landing exactly on a clip, here
			// 1 for jump, plays it.
			audios.playIndex = 1.4f;
			Run(0.1f);
			Assert.False(Traced("sound: jump"));
			audios.playIndex = 1;
			Run(0.1f);
			Assert.True(audios.GetComponent<AudioSource>().isPlaying);
			Assert.True(Traced("sound: jump"));
			// After StopAudio a new index plays nothing until ResumeAudio, which then plays the
			// clip at the current index.
			audios.StopAudio();
			audios.playIndex = 0;
			Run(0.1f);
			Assert.False(Traced("sound: step"));
			audios.ResumeAudio();
			Assert.True(Traced("sound: step"));
		}

		[Fact]
		public void AnimationSoundEventPlaysItsSound()
		{
			LoadLevel();
			// The event passes a resource path, and the trace names the clip click1.
			Kit.Go<SoundEffect>("Coach").SendMessage("PlaySoundEffect", "VO/common/click1");
			Assert.True(Traced("sound: click1"));
		}

		[Fact]
		public void SnowButtonsShowOneEffectAtATime()
		{
			LoadLevel();
			Snow snow = Kit.Go<Snow>("Snow");
			Kit.Fill(snow);
			Run(0.1f);
			Assert.False(snow.FastSnow.activeSelf);
			// Pressing Blizzard and then FastSnow leaves only FastSnow on, and Close turns it off.
			Host.PressGUIButton("Blizzard");
			Host.PressGUIButton("FastSnow");
			Assert.True(snow.FastSnow.activeSelf);
			Assert.False(snow.Blizzard.activeSelf || snow.FluffySnow.activeSelf);
			Host.PressGUIButton("Close");
			Assert.False(snow.FastSnow.activeSelf);
		}

		[Fact]
		public void PopUpBaseClosesOnceOnASecondTap()
		{
			LoadLevel();
			int calls = 0;
			Opener.Open("TakePhoto", () => calls++);
			Run(1);
			// The Close tap comes right after Confirm, while the pop-up closes, so there is one
			// callback, one close sound and one CAMERA_END.
			Tap("Confirm");
			Tap("Close");
			Run(2);
			Assert.Equal(1, calls);
			Assert.Equal(1, CountTraced("sound: pop_up_close"));
			Assert.Equal(1, CountTraced("event: CAMERA_END"));
		}

		[Fact]
		public void SilentButtonDownStillRunsItsListeners()
		{
			LoadLevel();
			int calls = 0;
			// The listener runs once on the tap, and the sound name "none" traces no sound.
			Kit.Button("Btn", Find("Canvas").transform, 0, 0).gameObject.AddComponent<UIButtonDown>().AddListener(() => calls++, "none");
			Tap("Btn");
			Assert.Equal(1, calls);
			Assert.False(Traced("sound: none"));
		}

		[Fact]
		public void FinishButtonHidesWithoutAnArrow()
		{
			LoadLevel();
			CommonUIManager ui = Kit.Go<CommonUIManager>("UI", Find("Canvas").transform);
			RectTransform finish = Kit.UI("Finish", Find("Canvas").transform, -120, 0);
			ui.buttonFinish = Kit.Button("BtnFinish", finish, 0, 0);
			Kit.UI("glow", finish).gameObject.AddComponent<Image>();
			Run(0.1f);
			// HideFinishBtn disables the button and slides the Finish holder from -120 to 0 within
			// a second; the holder has a glow image but no arrow child.
			ui.HideFinishBtn();
			Run(1);
			Assert.False(ui.buttonFinish.enabled);
			Assert.Equal(0f, finish.anchoredPosition.x);
		}

		[Fact]
		public void FingerHintHiddenWhileItWaitsStaysHidden()
		{
			LoadLevel();
			CommonViewManager view = Kit.Go<CommonViewManager>("View");
			view.finger = Kit.Go("Finger", view.transform).transform;
			List<Vector3> from = new List<Vector3> { Vector3.zero };
			// Calling again with false while the first hint is still waiting keeps the finger
			// hidden, and the one-target form is checked the same way after 2.15 s.
			view.FingerPToPByMore(from, new List<Vector3> { Vector3.one }, true);
			Run(0.05f);
			view.FingerPToPByMore(from, null, false);
			Run(0.5f);
			Assert.False(view.finger.gameObject.activeSelf);
			view.FingerPToPByOneMore(from, Vector3.one, true);
			Run(2.15f);
			view.FingerPToPByOneMore(from, Vector3.one, false);
			Run(0.5f);
			Assert.False(view.finger.gameObject.activeSelf);
		}
	}
}
