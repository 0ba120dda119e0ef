/*
 * Tests the tape pop-up that turns recorded frames into AVI files, and the map's video pop-up that
 * plays saved slots. Record writes JPEG frames into LocalSave with their count in SaveSprCount.
 * Saving writes video1.avi or video2.avi, copies the frames into MoveSave1 or MoveSave2 and stores
 * the count in Movie1 or Movie2. AviHeader and FirstFrame read the written file back. LoadPage
 * must run first, since it makes the folders the pop-ups write into.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class VideoTests : GameTest
	{
		/// <summary>
		/// Every frame, slot folder and AVI file in these tests lives under
		/// Application.persistentDataPath.
		/// </summary>
		static string Dir(string name) { return Application.persistentDataPath + "/" + name; }

		/// <summary>A page with a Canvas, and the save folders the map makes at its start (MapView.SetSaveMovieInfo).</summary>
		static void LoadPage()
		{
			Host.RegisterScene("Page", () => { Kit.Camera(); Kit.Canvas(); });
			Load("Page");
			foreach (string d in new[] { "LocalSave", "MoveSave1", "MoveSave2" }) Directory.CreateDirectory(Dir(d));
			Run(0.2f);
		}

		/// <summary>Frames as the Match records them: JPG bytes in LocalSave/0.png.., their count in "SaveSprCount". Frame i is red i*20.</summary>
		static void Record(int count, int w = 16, int h = 24, int odd = -1)
		{
			for (int i = 0; i < count; i++)
			{
				// Frame odd gets twice the width, and the default -1 matches no index. Red is
				// i*20, so frame 0 is red 0 and frame 1 is red 20.
				var tex = new Texture2D(i == odd ? w * 2 : w, h, TextureFormat.RGB24, false);
				Color32 c = new Color32((byte)(i * 20), 100, 200, 255);
				tex.SetPixels32(Enumerable.Repeat(c, tex.width * h).ToArray());
				// JPEG at quality 90 is lossy, which is why colours are later compared within
				// ranges rather than exactly.
				File.WriteAllBytes(Dir("LocalSave/" + i + ".png"), tex.EncodeToJPG(90));
			}
			PlayerPrefs.SetInt("SaveSprCount", count);
		}

		static void OpenTape()
		{
			// No callback is passed, and one second lets the pop-up open and start showing frames.
			VideoTapeController.CreateAlert().Show(null);
			Run(1);
		}

		/// <summary>A performance's tape pop-up: record, save, let the progress pop-up finish, close.</summary>
		static void SaveRecording(int count)
		{
			Record(count);
			OpenTape();
			Tap("BtnVideoSave");
			Run(3);
			Tap("BtnVideoClose");
			Run(1);
		}

		/// <summary>dwTotalFrames, dwWidth, dwHeight of the AVI main header.</summary>
		static int[] AviHeader(string file)
		{
			// Offsets follow the RIFF AVI layout with the hdrl list first: RIFF, size and form
			// take 12 bytes and the LIST header 12 more, so 'avih' sits at 24 and its fields start
			// at 32. That puts dwTotalFrames at 48, dwWidth at 64 and dwHeight at 68, each read
			// little-endian.
			byte[] b = File.ReadAllBytes(file);
			Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(b, 0, 4));
			Assert.Equal("avih", System.Text.Encoding.ASCII.GetString(b, 24, 4));
			return new[] { System.BitConverter.ToInt32(b, 48), System.BitConverter.ToInt32(b, 64), System.BitConverter.ToInt32(b, 68) };
		}

		/// <summary>The first frame of an AVI: the JPEG of its first '00dc' chunk, decoded.</summary>
		static Color32 FirstFrame(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			// ASCII decoding gives one character per byte, so the string index of '00dc' is also
			// its byte offset. The next 4 bytes hold the chunk size, and the JPEG data starts 8
			// bytes in.
			int at = System.Text.Encoding.ASCII.GetString(b).IndexOf("00dc");
			var tex = new Texture2D(1, 1);
			Assert.True(tex.LoadImage(b.Skip(at + 8).Take(System.BitConverter.ToInt32(b, at + 4)).ToArray()));
			// Each frame is one flat colour, so any pixel stands for the whole frame.
			return tex.GetPixels32()[0];
		}

		/// <summary>
		/// Scales pixel (0,0)'s red to 0–255, which with Record's i*20 tells which frame is
		/// showing.
		/// </summary>
		static float Red(Image img) { return img.sprite.texture.GetPixel(0, 0).r * 255; }

		[Fact]
		public void SavingTwelveFramesWritesTheirAviAndSetsMovie1()
		{
			LoadPage();
			Record(12);
			OpenTape();
			Image screen = Find("VideoAbout").GetComponent<Image>();
			Assert.Equal(16, screen.sprite.texture.width);
			float first = Red(screen);
			Run(0.3f);
			// After 0.3 s the preview must be at least 10 red higher, meaning it has moved past
			// frame 0.
			Assert.True(Red(screen) > first + 10);
			Tap("BtnVideoSave");
			// Save greys its button at once. The progress pop-up is up at 0.5 s and gone by 3 s.
			Assert.Equal(Color.gray, Find("BtnVideoSave").GetComponent<Image>().color);
			Run(0.5f);
			Assert.NotNull(Find("VideoSave(Clone)"));
			Run(2.5f);
			Assert.Null(Find("VideoSave(Clone)"));
			Assert.Equal(new[] { 12, 16, 24 }, AviHeader(Dir("video1.avi")));
			// Frame 0's colours as recorded (red 0, green 100, blue 200), not red and blue swapped.
			Color32 c = FirstFrame(Dir("video1.avi"));
			Assert.InRange(c.r, 0, 8);
			Assert.InRange(c.g, 92, 108);
			Assert.InRange(c.b, 192, 208);
			Assert.Equal(12, PlayerPrefs.GetInt("Movie1"));
			Assert.Equal(0, PlayerPrefs.GetInt("SaveSprCount"));
			Assert.Equal(12, Directory.GetFiles(Dir("MoveSave1")).Length);
			Assert.True(Traced("sdk: permissions"));
			NoExceptions();
		}

		[Fact]
		public void SecondSaveFillsSlotTwoAndAThirdShiftsSlotOneToTwo()
		{
			LoadPage();
			// Two saves fill slots 1 and 2. A third goes into slot 1 and moves the old slot 1 (12
			// frames) into slot 2, so the 14-frame recording is no longer kept.
			SaveRecording(12);
			SaveRecording(14);
			Assert.Equal(14, PlayerPrefs.GetInt("Movie2"));
			Assert.Equal(14, AviHeader(Dir("video2.avi"))[0]);
			SaveRecording(16);
			Assert.Equal(16, PlayerPrefs.GetInt("Movie1"));
			Assert.Equal(12, PlayerPrefs.GetInt("Movie2"));
			Assert.Equal(16, Directory.GetFiles(Dir("MoveSave1")).Length);
			Assert.Equal(12, Directory.GetFiles(Dir("MoveSave2")).Length);
			Assert.Equal(16, AviHeader(Dir("video1.avi"))[0]);
			NoExceptions();
		}

		[Fact]
		public void AFrameOfAnotherSizeStopsTheWriting()
		{
			LoadPage();
			// Frame 5 is 32 pixels wide, so writing stops after frames 0 to 4. The header reports
			// 5 frames and an error is traced.
			Record(12, odd: 5);
			OpenTape();
			Tap("BtnVideoSave");
			Run(3);
			Assert.True(Traced("error: save faile"));
			Assert.Null(Find("VideoSave(Clone)"));
			Assert.Equal(new[] { 5, 16, 24 }, AviHeader(Dir("video1.avi")));
			NoExceptions();
		}

		[Fact]
		public void ClosingEitherVideoPopUpCallsItsCallbackOnce()
		{
			LoadPage();
			int shown = 0, taped = 0;
			// Each close button must call its own callback exactly once, counted separately.
			VideoShowController.CreateAlert().Show(ok => shown++);
			Run(1);
			Tap("BtnVideoShowClose");
			Run(1);
			VideoTapeController.CreateAlert().Show(ok => taped++);
			Run(1);
			Tap("BtnVideoClose");
			Run(1);
			Assert.Equal(new[] { 1, 1 }, new[] { shown, taped });
			NoExceptions();
		}

		[Fact]
		public void DeleteWipesTheRecording()
		{
			LoadPage();
			Record(12);
			OpenTape();
			Tap("BtnVideoDelete");
			Assert.Empty(Directory.GetFiles(Dir("LocalSave")));
			Assert.Equal("VideoFrame", Find("VideoAbout").GetComponent<Image>().sprite.name);
			Assert.False(Find("BtnVideoSave").GetComponent<Button>().enabled);
			Tap("BtnVideoClose");
			Run(1);
			Assert.Null(Find("VideoTape"));
			Assert.True(Traced("event: LAST_LV_FINISH"));
			NoExceptions();
		}

		[Fact]
		public void SaveWithNoFramesDoesNothing()
		{
			LoadPage();
			// With no frames, Save writes no AVI, sets no Movie1 and shows no progress, and Delete
			// stays disabled.
			OpenTape();
			Tap("BtnVideoSave");
			Run(3);
			Assert.False(PlayerPrefs.HasKey("Movie1"));
			Assert.Null(Find("VideoSave(Clone)"));
			Assert.False(File.Exists(Dir("video1.avi")));
			Assert.False(Find("BtnVideoDelete").GetComponent<Button>().enabled);
			NoExceptions();
		}

		[Fact]
		public void VideoPopUpPlaysASlotFrameByFrameAndDeletesIt()
		{
			LoadPage();
			SaveRecording(12);
			SaveRecording(12);
			// The map after level 1's guide, and its video button.
			PlayerPrefs.SetInt("WriteLv1", 1);
			PlayerPrefs.SetInt("CurPage", 1);
			Load("Map");
			Run(2);
			Tap("BtnVideo");
			Run(1);
			Image slot1 = Find("Video1").GetComponent<Image>();
			// Before playing, slot 1 shows frame 0 (red near 0) and hides its txt label.
			Assert.InRange(Red(slot1), 0, 6);
			Assert.False(Find("Video1").transform.Find("txt").gameObject.activeSelf);
			Tap("BtnPlay1");
			Assert.False(Find("BtnPlay2").activeSelf);
			Run(0.3f);
			float earlier = Red(slot1);
			Run(0.3f);
			// The earlier read must be frame 1 or later, and the second read at least 14 higher,
			// so playback advances. By 1.6 s it has ended on frame 0 with its play button back.
			Assert.InRange(earlier, 20 - 6, Red(slot1) - 14);
			Run(1f);
			Assert.True(Find("BtnPlay1").activeSelf);
			Assert.InRange(Red(slot1), 0, 6);
			// Delete empties MoveSave1, zeroes Movie1, hides BtnPlay1 and shows the txt label
			// again.
			Tap("BtnDelete1");
			Assert.Empty(Directory.GetFiles(Dir("MoveSave1")));
			Assert.Equal(0, PlayerPrefs.GetInt("Movie1"));
			Assert.False(Find("BtnPlay1").activeSelf);
			Assert.True(Find("Video1").transform.Find("txt").gameObject.activeSelf);
			// Slot 2 played to its end brings back only its own play button.
			Tap("BtnPlay2");
			Run(1.6f);
			Assert.True(Find("BtnPlay2").activeSelf);
			Assert.False(Find("BtnPlay1").activeSelf);
			NoExceptions();
		}
	}
}
