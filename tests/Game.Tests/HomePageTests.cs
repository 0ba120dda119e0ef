/*
 * Drives the home page through a simulated clock and taps. It checks the layout after the
 * 13-second intro, the saved "story" and "audio" flags, and the Play, sound, privacy and rate-us
 * buttons. It also checks the minute stamp written on quit. Each test loads HomePage itself and
 * reads results from PlayerPrefs, the host's scene, URL and trace records, and object transforms.
 */
using Plugins;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class HomePageTests : GameTest
	{
		[Fact]
		public void StartBringsInGirlLogoPlayAndSideButtons()
		{
			Load("HomePage");
			// The girl and the side buttons are checked exactly after 13 seconds, while the logo
			// and Play button are only checked within ranges.
			Run(13);
			Assert.Equal(new Vector3(-0.27f, -3.75f, 0), Find("C19Girl").transform.localPosition);
			Assert.InRange(Find("LogoSpr").transform.localPosition.y, 3.75f, 3.91f);
			Assert.InRange(Find("BtnObj").transform.localScale.x, 0.94f, 1.01f);
			Assert.Equal(new Vector2(-300, 450), ((RectTransform)Find("BtnShop").transform).anchoredPosition);
			Assert.Equal(new Vector2(60, 450), ((RectTransform)Find("BtnSound").transform).anchoredPosition);
			// "story" is not 1 yet: the story button stays 200 above its place.
			Assert.Equal(new Vector2(180, 650), ((RectTransform)Find("BtnStory").transform).anchoredPosition);
			NoExceptions();
		}

		[Fact]
		public void StoryButtonComesBackOnceTheStoryIsSeen()
		{
			PlayerPrefs.SetInt("story", 1);
			Load("HomePage");
			Run(13);
			Assert.Equal(new Vector2(180, 450), ((RectTransform)Find("BtnStory").transform).anchoredPosition);
		}

		[Theory]
		[InlineData(0, "Comic")]
		[InlineData(1, "Map")]
		public void PlayLoadsComicFirstThenMapAndOnlyOnce(int story, string next)
		{
			PlayerPrefs.SetInt("story", story);
			Load("HomePage");
			Run(13);
			Tap("BtnObj");
			// The second tap must not start a second load, so the scene list ends with one next
			// scene and the loading log line appears once.
			Tap("BtnObj");
			Run(3);
			Assert.Equal(new[] { "HomePage", next }, Host.ScenesLoaded.ToArray());
			Assert.Equal(1, CountTraced("log: loading: "));
		}

		[Fact]
		public void SoundToggleSavesAudioAndVolume()
		{
			Load("HomePage");
			Run(13);
			Tap("BtnSound");
			// The default of 1 means a 0 here can only come from a saved mute.
			Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
			Assert.Equal(0f, AudioListener.volume);
			Tap("BtnSound");
			Assert.Equal(1, PlayerPrefs.GetInt("audio", 1));
			Assert.Equal(1f, AudioListener.volume);
		}

		[Fact]
		public void SavedMuteHoldsOnNextStart()
		{
			PlayerPrefs.SetInt("audio", 0);
			Load("HomePage");
			Run(13);
			// A start with a saved mute still traces the fly sound, shows the toggle as on and
			// keeps the listener volume at 0.
			Assert.True(Traced("sound: fly"));
			Assert.True(Find("BtnSound").GetComponent<Toggle>().isOn);
			Assert.Equal(0f, AudioListener.volume);
		}

		[Fact]
		public void PrivacyOpensItsUrl()
		{
			Load("HomePage");
			Run(13);
			Tap("BtnPrivacy");
			Assert.Single(Host.OpenedUrls);
			Assert.Contains("privacy", Host.OpenedUrls[0]);
		}

		[Fact]
		public void RateUsRatesAndRecordsThenLeadsToTheSecondPopUp()
		{
			Load("HomePage");
			Run(13);
			Tap("BtnRateUs");
			Run(1.2f);
			Tap("BtnRate");
			Assert.Contains("rateUs", InternalSDK.Calls);
			Assert.Equal(1, PlayerPrefs.GetInt("Rateused"));
			Assert.Equal(1, PlayerPrefs.GetInt("rateUsOk"));
			Tap("BtnClose");
			Run(1);
			Assert.Null(Find("RateUsPopUp(Clone)"));
			Assert.NotNull(Find("RateUsPopUp2(Clone)"));
			NoExceptions();
		}

		[Fact]
		public void QuitSavesTheTimeToTheMinute()
		{
			Load("HomePage");
			Run(1);
			// Both bounds are whole minutes since DateTime's epoch, taken before and after the
			// quit message, so the saved value must fall between them even if a minute boundary
			// passes.
			long before = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMinute;
			Object.FindObjectOfType<HomeController>().SendMessage("OnApplicationQuit");
			Assert.InRange((long)PlayerPrefs.GetInt("emotionTime"), before, System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMinute);
		}
	}
}
