/*
 * Gives its own object a tap pulse: a single-touch press not over UI that hits this object's 2D
 * collider plays a click sound and scales the object up by changeScale and back.
 */
using UnityEngine;
using DG.Tweening;
public class MoreGameAnim : MonoBehaviour 
{
	private float _baseScale;
	public float changeScale  = 0.07f;
	public float during = 0.4f;
		// Update is called once per frame
		void Update () {
			if (Input.touchCount < 2 && Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI() && IsInputHitMoregame())
			{
				AudioManager.Instance.PlaySoundEffect("UI/button_common");
				// Captured once, so taps during a pulse restart from the base size; with 1 and
				// 0.07 it grows to 1.07 and back, each half taking during/2.
				if(_baseScale == 0)
				{
					_baseScale = transform.localScale.x;
				}
				transform.DOKill();
				Sequence seq = DOTween.Sequence();
			seq.Append(transform.DOScale(_baseScale*(1+changeScale), during/2));
			seq.Append(transform.DOScale(new Vector3(_baseScale,_baseScale,1), during/2));
				seq.Play ();
			}
		}
	
	private bool IsInputHitMoregame()
	{
		RaycastHit2D[] hitObject = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 
		                                                0.0f, LayerMask.NameToLayer("Everything"));
		foreach(RaycastHit2D temp in hitObject)
		{
			if (temp )
			{
				if (temp.collider.gameObject == this.gameObject)
				{
					return true;
				}
			}
		}		
		return false;
	}
}
