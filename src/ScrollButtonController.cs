/*
 * A click plays a sound and, if the assigned ScrollRect exists and is enabled, tweens its
 * normalized position by disY or disX over 0.4 seconds in the chosen direction. Nothing moves when
 * the view already sits at that end: 1 for up or right, 0 for down or left.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScrollButtonController : MonoBehaviour {
	public enum Direction {
		UpBtn,
		DownBtn,
		RightBtn,
		LeftBtn
	}

	public ScrollRect scrollRect;

	public Direction direction;

	public float disY;
    public float disX;

	// Use this for initialization
	void Start () {
		// Needs a Button on the same GameObject, and the click handler is attached once at start.
		GetComponent<Button> ().onClick.AddListener (OnClickBtn);
	}


	void OnClickBtn(){
		AudioManager.Instance.PlaySoundEffect("UI/button_common",1f ,0f);

        if (scrollRect && scrollRect.enabled)
        {
            if (direction == Direction.UpBtn)
            {
                if (scrollRect.verticalNormalizedPosition < 1f)
                {
                    // Up raises verticalNormalizedPosition, because in a ScrollRect 1 is the top
                    // and 0 the bottom of the content.
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition + disY, 0.4f);
                }
            }
            else if (direction == Direction.DownBtn)
            {
                if (scrollRect.verticalNormalizedPosition > 0f)
                {
                    // Down subtracts disY, so from 0.5 with disY 0.25 the tween targets 0.25.
                    scrollRect.DOVerticalNormalizedPos(scrollRect.verticalNormalizedPosition - disY, 0.4f);
                }
            }
            else if (direction == Direction.RightBtn)
            {
                if (scrollRect.horizontalNormalizedPosition < 1f)
                {
                    // Horizontal position grows toward the right, so Right adds disX and Left
                    // subtracts it.
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition + disX, 0.4f);
                }
            }
            else if (direction == Direction.LeftBtn)
            {
                if (scrollRect.horizontalNormalizedPosition > 0f)
                {
                    scrollRect.DOHorizontalNormalizedPos(scrollRect.horizontalNormalizedPosition - disX, 0.4f);
                }
            }
        }

	}
}
