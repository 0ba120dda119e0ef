using System.Linq;
using Bones2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MapTests : GameTest
	{
		/// <summary>The map after level 1's guide has been seen, on the given page.</summary>
		static void Begin(int page = 1)
		{
			PlayerPrefs.SetInt("WriteLv1", 1);
			PlayerPrefs.SetInt("CurPage", page);
			Load("Map");
			Run(2);
		}

		static Color ArmColor(string location) { return Find(location + "/Arm").GetComponent<Armature>().color; }
		static string Txt(string name) { return Find(name).GetComponent<Text>().text; }

		[Theory]
		[InlineData("DressUpObj", "DressUp", 1)]
		[InlineData("MakeUpObj", "MakeUp", 1)]
		[InlineData("GYMObj", "Training", 2)]
		[InlineData("NewsObj", "HairUp", 2)]
		[InlineData("GymnasticObj", "Match", 3)]
		public void TappingAnOpenLocationLoadsItsLevel(string location, string scene, int page)
		{
			PlayerPrefs.SetInt("OpenLv", 4);
			for (int i = 2; i <= 4; i++) PlayerPrefs.SetInt("WriteLv" + i, 1);
			PlayerPrefs.SetInt("GYMStar", 3);
			PlayerPrefs.SetInt("MAPStar", 3);
			Begin(page);
			NoExceptions();
			Tap(location);
			Run(2);
			Assert.Equal(1, CountTraced("log: loading: "));
			Assert.True(Traced("scene requested: " + scene));
		}

		[Fact]
		public void ALockedLocationBouncesButOpensNothing()
		{
			Begin();
			Assert.NotEqual(Color.white, ArmColor("MakeUpObj"));
			Tap("MakeUpObj");
			Run(3);
			Assert.True(Traced("sound: button_common"));
			Assert.False(Traced("loading:"));
			Assert.Equal(0, PlayerPrefs.GetInt("WriteLv2", 0));
			// The locked tap does not hold the map: the open level still goes.
			Tap("DressUpObj");
			Run(2);
			Assert.True(Traced("scene requested: DressUp"));
			NoExceptions();
		}

		[Fact]
		public void ATapOnEmptyMapOpensNoLocationFurtherOut()
		{
			Begin();
			// Halfway from the screen's middle to the dressing room, where nothing lies.
			Host.Press(Host.WorldToScreen(Find("DressUpObj").transform.position / 2));
			Host.Release();
			Run(2);
			Assert.False(Traced("loading:"));
			NoExceptions();
		}

		[Fact]
		public void SwipingPansThePagesAndSavesCurPage()
		{
			Begin();
			Transform pages = Find("Pages").transform;
			// Page 1 is the end: a swipe right goes nowhere and does not hold later swipes.
			Step("drag:Bg:3,0");
			Run(1.5f);
			Assert.Equal(new Vector3(15, 0, 0), pages.localPosition);
			// A swipe that starts on a location moves the map and opens nothing.
			Step("drag:DressUpObj:-5.6,-4.4");
			Run(1.5f);
			Assert.Equal(new Vector3(7.5f, 0, 0), pages.localPosition);
			Assert.Equal(2, PlayerPrefs.GetInt("CurPage"));
			Assert.False(Traced("loading:"));
			NoExceptions();
		}

		[Fact]
		public void ANewOpenLvPlaysItsUnlockWithTheCoach()
		{
			PlayerPrefs.SetInt("OpenLv", 2);
			Begin(3);
			Assert.False(Find("BtnRoleInfo").activeSelf);
			Run(3);
			// Panned to page 1, the mask over the make-up room and the coach speaking in her bubble.
			Assert.Equal(1, PlayerPrefs.GetInt("CurPage"));
			Assert.True(Find("MapMask").activeSelf);
			Assert.True(Traced("animate: cObj 0019_coach_makeup_1"));
			Assert.Equal(Vector3.one * 1.5f, Find("Coach/Dialog").transform.localScale);
			Run(7);
			Assert.Equal(Color.white, ArmColor("MakeUpObj"));
			Assert.Equal(1, PlayerPrefs.GetInt("WriteLv2"));
			Assert.False(Find("MapMask").activeSelf);
			Assert.True(Find("BtnRoleInfo").activeSelf);
			Tap("MakeUpObj");
			Run(2);
			Assert.True(Traced("scene requested: MakeUp"));
			NoExceptions();
		}

		[Fact]
		public void TheProfileShowsNameCountryFansRankAndSkills()
		{
			PlayerPrefs.SetString("RoleName", "Anna");
			PlayerPrefs.SetInt("RoleCountry", 2);
			// As many fans as the 13th role (Mia): the player ranks below her.
			PlayerPrefs.SetInt("RoleFans", 610710);
			PlayerPrefs.SetInt("StyleLv", 2);
			PlayerPrefs.SetInt("StyleExe", 130);
			PlayerPrefs.SetInt("FitnessExe", 45);
			Begin();
			Tap("BtnRoleInfo");
			Run(1.5f);
			Assert.Equal("Anna", Txt("NameTxt"));
			Assert.Equal("gq4", Find("CountryImg").GetComponent<Image>().sprite.name);
			Assert.Equal("610710", Txt("FansTxt"));
			Assert.Equal("14", Txt("RankTxt"));
			// 100 experience or more is one level up, from 0.
			Assert.Equal("Lv.3", Txt("StyleTxt"));
			Assert.Equal(0, PlayerPrefs.GetInt("StyleExe"));
			Assert.Equal("Lv.1", Txt("FitnessTxt"));
			Assert.Equal(0.45f, Find("FitnessBar").GetComponent<ProgressBar>().progress, 3);
			Assert.Equal("Lv.1", Txt("FloorTxt"));
			Assert.NotNull(Find("RoleInfo(Clone)/Container/RoleImg").GetComponent<Image>().sprite);
			// The map takes no taps while the profile is open.
			Tap("DressUpObj");
			Run(2);
			Assert.False(Traced("loading:"));
			Tap("BtnRoleClose");
			Run(1);
			Assert.Null(Find("RoleInfo(Clone)"));
			NoExceptions();
		}

		[Fact]
		public void PickingACountrySavesItAndTheProfileFollows()
		{
			Begin();
			Tap("BtnRoleInfo");
			Run(1.5f);
			Assert.Equal("gq2", Find("CountryImg").GetComponent<Image>().sprite.name);
			Tap("BtnCountry");
			Run(1.5f);
			Tap("Country_3");
			Run(1);
			Assert.Equal(3, PlayerPrefs.GetInt("RoleCountry"));
			Assert.Equal("gq6", Find("CountryImg").GetComponent<Image>().sprite.name);
			Assert.Null(Find("Country(Clone)"));
			NoExceptions();
		}

		[Fact]
		public void EnteringANameSavesItAndTheMapAndProfileFollow()
		{
			Begin();
			Assert.Equal("Shelly", Txt("RoleName"));
			Tap("BtnRoleInfo");
			Run(1.5f);
			Tap("BtnName");
			Run(1.5f);
			InputField input = Find("NameInput").GetComponent<InputField>();
			Assert.Equal("Shelly", input.text);
			// A blank name is not saved and the pop-up stays.
			input.text = "   ";
			Tap("BtnNameOk");
			Run(1);
			Assert.False(PlayerPrefs.HasKey("RoleName"));
			Assert.NotNull(Find("Name(Clone)"));
			input.text = " Mia Lee ";
			Tap("BtnNameOk");
			Run(1);
			Assert.Equal("Mia Lee", PlayerPrefs.GetString("RoleName"));
			Assert.Equal("Mia Lee", Txt("RoleName"));
			Assert.Equal("Mia Lee", Txt("NameTxt"));
			Assert.Null(Find("Name(Clone)"));
			NoExceptions();
		}

		[Fact]
		public void SkillPointsRaiseExperienceAndLevelUpAt100()
		{
			// The pop-up ends a level: in the make-up room only the style skill gains.
			PlayerPrefs.SetInt("WriteLv1", 1);
			PlayerPrefs.SetInt("StyleExe", 95);
			PlayerPrefs.SetInt("FitnessExe", 95);
			Load("MakeUp");
			Run(2);
			RoleJfController.CreateAlert().Show();
			Run(3);
			Assert.Equal(2, PlayerPrefs.GetInt("StyleLv"));
			Assert.InRange(PlayerPrefs.GetInt("StyleExe"), 5, 44);
			Assert.Equal("Lv.2", Txt("Container/StyleTxt"));
			Assert.True(Find("Container/StyleTxt").GetComponent<ParticleSystem>().isPlaying);
			Assert.Equal(95, PlayerPrefs.GetInt("FitnessExe"));
			Tap("BtnJfClose");
			Run(1);
			Assert.True(Traced("event: LV_FINISH"));
			NoExceptions();
		}

		[Fact]
		public void TheProfileAndSkillPanelsCallTheirCallerBackOnceClosed()
		{
			Begin();
			int info = 0, jf = 0;
			RoleInfoController.CreateAlert().Show(null, null, r => info++);
			Run(1.5f);
			Tap("BtnRoleClose");
			Run(1);
			RoleJfController.CreateAlert().Show(r => jf++);
			Run(1.5f);
			Tap("BtnJfClose");
			Run(1);
			Assert.Equal(new[] { 1, 1 }, new[] { info, jf });
			NoExceptions();
		}

		[Fact]
		public void ARankChangeOpensTheRankingAndItsCloseLetsTheMapGoOn()
		{
			// Back from a match: more fans, a new rank and a new level to unlock.
			PlayerPrefs.SetInt("RoleFans", 30000);
			PlayerPrefs.SetInt("GYMRank", 30000);
			PlayerPrefs.SetInt("OpenLv", 2);
			Begin();
			Assert.Equal(30000, PlayerPrefs.GetInt("MAPRank"));
			Assert.Equal(Vector3.one, Find("Ranking(Clone)/Container").transform.localScale);
			Transform self = Find("Content").transform.Cast<Transform>().Single(r => r.Find("Self").gameObject.activeSelf);
			Assert.Equal("98", self.Find("Rank").GetComponent<Text>().text);
			Assert.Equal("Shelly", self.Find("Name").GetComponent<Text>().text);
			Assert.Equal(0, PlayerPrefs.GetInt("WriteLv2", 0));
			Tap("BtnRankingClose");
			Run(1);
			Assert.True(Traced("event: MAP_RANKING_AFTER"));
			Assert.Equal(1, PlayerPrefs.GetInt("WriteLv2"));
			Run(10);
			Tap("BtnRoleInfo");
			Run(1.5f);
			Assert.Equal("30000", Txt("FansTxt"));
			Assert.Equal("98", Txt("RankTxt"));
			NoExceptions();
		}
	}
}
