// The video pop-ups: "VideoTape" (after a performance: the recorded frames play, save or delete
// them), "VideoSave" (the progress bar while the saved frames are written into an AVI) and
// "VideoShow" (the map's video button: the two saved slots' thumbnails, play and delete).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	static class Video
	{
		[Prefab("VideoTape")]
		static GameObject Tape()
		{
			RectTransform root = Kit.UI("VideoTape", null);
			VideoTapeController popUp = root.gameObject.AddComponent<VideoTapeController>();
			popUp.maskImg = Kit.Mask(root, Color.clear);
			popUp.container = Kit.UI("Container", root);
			// The recorded frames play on this image.
			RectTransform screen = Kit.UI("VideoAbout", popUp.container, 0, 80);
			screen.gameObject.AddComponent<Image>();
			screen.gameObject.AddComponent<UGUISpriteAnimation>();
			popUp.videoAboutTrans = screen;
			popUp.oldSpr = Resources.Load<Sprite>("VideoFrame");
			popUp.saveBtnObj = Kit.Button("BtnVideoSave", popUp.container, -120, -300, popUp.SaveMovie).gameObject;
			popUp.deleteBtnObj = Kit.Button("BtnVideoDelete", popUp.container, 120, -300, popUp.DeleteMovie).gameObject;
			Kit.Button("BtnVideoClose", popUp.container, 300, 420, popUp.OnClickClose);
			return Kit.Fill(popUp).gameObject;
		}

		[Prefab("VideoSave")]
		static GameObject Save()
		{
			RectTransform root = Kit.UI("VideoSave", null);
			SaveVideoController popUp = root.gameObject.AddComponent<SaveVideoController>();
			popUp.maskImg = Kit.Mask(root, Color.clear);
			popUp.container = Kit.UI("Container", root);
			popUp.txt = Kit.UI("Txt", popUp.container, 0, 60).gameObject.AddComponent<Text>();
			popUp.bar = Kit.UI("Bar", popUp.container, 0, -40).gameObject.AddComponent<Image>();
			popUp.bar.fillAmount = 0;
			return root.gameObject;
		}

		[Prefab("VideoShow")]
		static GameObject Show()
		{
			RectTransform root = Kit.UI("VideoShow", null);
			VideoShowController popUp = root.gameObject.AddComponent<VideoShowController>();
			popUp.maskImg = Kit.Mask(root, Color.clear);
			popUp.container = Kit.UI("Container", root);
			Kit.Button("BtnVideoShowClose", popUp.container, 300, 420, popUp.OnClickClose);
			// Two slots side by side: the slot's image (its "txt" says it is empty), play and delete.
			VideoShowSAnimation player = Kit.UI("Videos", popUp.container).gameObject.AddComponent<VideoShowSAnimation>();
			player.oldSpr = player.oldsr = Resources.Load<Sprite>("VideoFrame");
			player.img1 = Slot("Video1", player.transform, -180);
			player.img2 = Slot("Video2", player.transform, 180);
			player.playBtn1 = Kit.Button("BtnPlay1", player.img1.transform, 0, 0, player.PlayVideo1);
			player.playBtn2 = Kit.Button("BtnPlay2", player.img2.transform, 0, 0, player.PlayVideo2);
			player.deleteBtn1 = Kit.Button("BtnDelete1", player.img1.transform, 0, -280, player.DeleteVideo1);
			player.deleteBtn2 = Kit.Button("BtnDelete2", player.img2.transform, 0, -280, player.DeleteVideo2);
			return Kit.Fill(popUp).gameObject;
		}

		static Image Slot(string name, Transform parent, float x)
		{
			Image img = Kit.UI(name, parent, x, 0).gameObject.AddComponent<Image>();
			img.sprite = Resources.Load<Sprite>("VideoFrame");
			Kit.UI("txt", img.transform).gameObject.AddComponent<Text>().text = "No video";
			return img;
		}
	}
}
