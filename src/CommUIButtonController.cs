/*
 * Handles the camera, home and map buttons, each of which is ignored while GameManager's canClick
 * is false. Home and map both open the back-to-map confirm popup with the matching wording. If the
 * player answers yes, they spawn a Loading object aimed at the target scene; if they answer no,
 * nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommUIButtonController : MonoBehaviour 
{

    void Start()
    {

    }

    /// <summary>
    /// 打开拍照界面
    /// </summary>
    public void OnClickCameraButton()
    {
        if (!GameManager.Instance.canClick)
        {
            return;
        }

        Messenger.DispatchEvent("EVENT_POPUP");
        AudioManager.Instance.PlaySoundEffect("UI/button_camera");
        TakePhoto.Show();
    }

    public void OnClickHomeButton()
    {
        if (!GameManager.Instance.canClick)
        {
            return;
        }
        Messenger.DispatchEvent("EVENT_POPUP");
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        var ctrl = BackMapAlertPopController.CreateAlert();
        // false selects Word2, the home wording; the map handler passes true.
        ctrl.OnChangeWord (false);
        ctrl.Show((bool value) => {
            if (value)
            {
                // nextScene is set after Instantiate returns, so it is in place after Loading's
                // Awake but before its Start.
                var loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "HomePage";
            }
        });
    }

    /// <summary>
    /// 打开地图
    /// </summary>
    public void OnClickMapButton()
    {
        if (!GameManager.Instance.canClick)
        {
            return;
        }
        Messenger.DispatchEvent("EVENT_POPUP");
        // Paired with the CAMERA_END event that the popup sends when it closes.
        Messenger.DispatchEvent("CAMERA_START");
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        var ctrl = BackMapAlertPopController.CreateAlert();
        ctrl.OnChangeWord (true);
        ctrl.Show((bool value) => {
            if (value) {
                var loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.nextScene = "Map";
            }
        });

    }

}
