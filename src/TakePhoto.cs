using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The camera button's photo pop-up ("TakePhoto" in Resources). It takes a picture of the screen
/// at the end of the frame it opens in, before its mask and panel have grown in, saves it as a PNG
/// under Application.persistentDataPath and shows it in PopUp/Photo; its buttons close it.
/// </summary>
public class TakePhoto : PopUpUIManager
{
    public static void Show()
    {
        Show("TakePhoto", null);
    }

    protected override void Awake()
    {
        base.Awake();
        StartCoroutine(Shoot());
    }

    IEnumerator Shoot()
    {
        yield return new WaitForEndOfFrame();
        Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        shot.Apply();
        Directory.CreateDirectory(Application.persistentDataPath);
        string path = Path.Combine(Application.persistentDataPath, "Photo_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
        File.WriteAllBytes(path, shot.EncodeToPNG());
        Debug.Log("photo saved: " + path);
        PopUp.Find("Photo").GetComponent<RawImage>().texture = shot;
    }
}
