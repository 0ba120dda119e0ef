using System.Linq;
using Bones2D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class DressUpTests : GameTest
	{
		const string Cloth = "C19_DressUp/C19_Cloth/";

		/// <summary>
		/// Name of the texture the girl's armature shows in the given slot.
		/// </summary>
		static string Slot(string slot) { return Find("GirlArm").GetComponent<Armature>().slotTextures[slot].name; }

		/// <summary>Loads the scene and waits out the coach's line and the girl's walk, until the first menu is in.</summary>
		static void Begin()
		{
			Load("DressUp");
			// 12 seconds covers the coach's line and the girl's walk until the first menu is in.
			Run(12);
		}

		/// <summary>Opens a category from the first menu, taps the items, and goes back (which ticks it).</summary>
		static void Dress(string category, string kind, params int[] ids)
		{
			Tap("Btn" + category);
			// Two seconds lets the category menu slide in before its items are tapped.
			Run(2);
			foreach (int id in ids) Tap(kind + "_" + id);
			Run(1);
			Tap("BtnBack");
			Run(2);
		}

		static readonly int[] Four = { 1, 2, 3, 4 };

		static void AllFiveCategories(int[] ids)
		{
			Dress("Cloth", "cloth", ids);
			Dress("Dress", "dress", ids);
			Dress("Shoes", "shoes", ids);
			Dress("SportCoat", "socking", ids);
			Dress("Head", "necklace", ids);
		}

		[Fact]
		public void PickingAClothAndShoesChangesTheirSlotsAndMainRolePaths()
		{
			Begin();
			Assert.False(Find("Coach").activeSelf);
			Dress("Cloth", "cloth", 7);
			Dress("Shoes", "shoes", 3);

			Assert.Equal(Cloth + "C19_HC/cloth_7.png", Slot("body_0"));
			Assert.Equal(Cloth + "C19_BC/back_cloth_7.png", Slot("back_body"));
			Assert.Equal(Cloth + "C19_ForeArmL/forearm_l_7.png", Slot("forearm_dr"));
			Assert.Equal(Cloth + "C19_HPants/q_13.png", Slot("dress_0"));
			Assert.Equal("C19_DressUp/C19_Shoes/C19_Shoes_1/shoe_3.png", Slot("shoe_qr_05"));
			Assert.Equal("C19_DressUp/C19_Shoes/C19_Shoes_3/fool_q_3.png", Find("fool_ql_05").GetComponent<SpriteFrame>().texture.name);
			MainRole role = MainRole.Instance;
			Assert.Equal(Cloth + "C19_HC/cloth_7.png", role.clothPath);
			Assert.Equal(Cloth + "C19_ArmR/cloth_arm_r_7.png", role.armRPath);
			Assert.Equal("C19_DressUp/C19_Shoes/C19_Shoes_2/shoe_h_3.png", role.shoesState2Path);
			Assert.True(Find("BtnCloth").transform.Find("Done").gameObject.activeSelf);
			Assert.True(Find("BtnShoes").transform.Find("Done").gameObject.activeSelf);
			Assert.False(Find("BtnDress").transform.Find("Done").gameObject.activeSelf);
			NoExceptions();
		}

		[Fact]
		public void ResetPutsTheDefaultClothBackAndTakesTheNecklaceOff()
		{
			Begin();
			Tap("BtnCloth");
			Run(2);
			Tap("cloth_4");
			Tap("ResetClothIcons");
			Run(0.5f);
			Assert.Equal(Cloth + "C19_HC/cloth_13.png", Slot("body_0"));
			Assert.Equal(Cloth + "C19_ArmL/cloth_arm_l_2.png", Slot("arm_l"));
			Assert.Equal("", MainRole.Instance.clothPath);
			Assert.Equal(Cloth + "C19_ArmL/cloth_arm_l_2.png", MainRole.Instance.armLPath);

			Tap("BtnBack");
			Run(2);
			Tap("BtnHead");
			Run(2);
			Tap("necklace_5");
			Assert.True(Find("GirlArm/slots/necklace_09").activeSelf);
			Assert.Equal("C19_DressUp/C19_NeckLace/necklace_5.png", MainRole.Instance.neckLacePath);
			Tap("ResetHeadIcons");
			Assert.Equal("xxx", Slot("necklace_09"));
			Assert.False(Find("GirlArm/slots/necklace_09").activeSelf);
			Assert.Equal("", MainRole.Instance.neckLacePath);
			NoExceptions();
		}

		[Fact]
		public void FinishingRaisesOpenLvCountsTheStarAndReturnsToMap()
		{
			Begin();
			// Five categories of four picks is 20 picks; a star on every second one gives 10, a
			// full bar ("100").
			AllFiveCategories(Four);
			Assert.Equal(1, PlayerPrefs.GetInt("GYMStar"));
			Assert.Equal("100", Find("cur").GetComponent<Text>().text);
			Run(2);
			// Two seconds after the bar fills, the finish panel has slid in to x = -120.
			Assert.Equal(-120f, ((RectTransform)Find("Finish").transform).anchoredPosition.x);

			Tap("BtnFinish");
			Run(3);
			Assert.Equal(2, PlayerPrefs.GetInt("OpenLv"));
			Assert.InRange(PlayerPrefs.GetInt("StyleExe"), 10, 49);
			Tap("BtnJfClose");
			Run(6);
			Assert.True(Traced("event: LV_FINISH"));
			Assert.Equal(1, CountTraced("scene requested: Map"));
			Assert.Equal("Map", Host.ScenesLoaded.Last());
			NoExceptions();
		}

		[Fact]
		public void FinishComesOnlyOnceAllFiveCategoriesAreTicked()
		{
			// Set before loading, so finishing would lower it to 2 if it were not kept.
			PlayerPrefs.SetInt("OpenLv", 4);
			Begin();
			// No ids: opening a category and going back ticks it without a pick.
			Dress("Cloth", "cloth");
			Dress("Dress", "dress");
			Dress("Shoes", "shoes");
			Dress("SportCoat", "socking");
			Run(2);
			Tap("BtnFinish");
			Run(2);
			// With only four ticked, the finish panel stays out at x = 0 and the tap opens
			// nothing.
			Assert.Equal(0f, ((RectTransform)Find("Finish").transform).anchoredPosition.x);
			Assert.False(Traced("sound: pop_up_open"));

			Dress("Head", "necklace");
			Run(2);
			Tap("BtnFinish");
			Run(2);
			Assert.True(Find("BtnJfClose").activeInHierarchy);
			// A later level already open is kept.
			Assert.Equal(4, PlayerPrefs.GetInt("OpenLv"));
			NoExceptions();
		}

		[Fact]
		public void AStarFliesOnEverySecondPickAndTheLevelStarComesOnceAndAtMostThree()
		{
			// The level star is already at the cap of three.
			PlayerPrefs.SetInt("GYMStar", 3);
			Begin();
			Tap("BtnCloth");
			Run(2);
			Tap("cloth_1");
			Run(1);
			// One pick gives no star yet; the second gives 0.1 of the bar.
			Assert.Equal(0f, Find("Bar").GetComponent<ProgressBar>().progress);
			Tap("cloth_2");
			Run(1);
			Assert.Equal(0.1f, Find("Bar").GetComponent<ProgressBar>().progress, 3);
			Assert.Equal("10", Find("cur").GetComponent<Text>().text);

			// Twenty-two more picks make 24 in all, 12 stars; the bar stops at 1.
			for (int i = 0; i < 11; i++)
			{
				Tap("cloth_3");
				Tap("cloth_4");
			}
			Run(1);
			Assert.Equal(1f, Find("Bar").GetComponent<ProgressBar>().progress);
			Assert.Equal(3, PlayerPrefs.GetInt("GYMStar"));
			// Only prefs writes after this scene loaded count: GYMStar is written once, and stays
			// 3.
			Assert.Equal(1, Host.TraceLines.SkipWhile(l => l != "scene loaded: DressUp").Count(l => l == "prefs: GYMStar = 3"));
			NoExceptions();
		}

		[Fact]
		public void LockedItemsDressNothingUntilAllContentIsBought()
		{
			Begin();
			Tap("BtnCloth");
			Run(2);
			// A locked item leaves the default cloth 13 on.
			Tap("cloth_14");
			Assert.Equal(Cloth + "C19_HC/cloth_13.png", Slot("body_0"));

			UnlockManager.instance.SaveUnlockAllContent();
			// The unlock is only saved; the event is what makes the open menus drop their locks.
			Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_CONTENT);
			Tap("cloth_14");
			Assert.Equal(Cloth + "C19_HC/cloth_14.png", Slot("body_0"));
			// necklace_10 is in a menu not open now, yet it is unlocked too.
			Assert.False(Find("necklace_10").transform.Find("Lock").gameObject.activeSelf);
			NoExceptions();
		}
	}
}
