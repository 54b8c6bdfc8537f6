/*
 * Sizes and places a vertical scroll bar thumb inside its base from a scroll position and a
 * visible-size ratio, and hides the base when the ratio is not positive.
 */
using UnityEngine;

public class UI_ScrollBar : MonoBehaviour
{
	public UIButton Base;
	public UIButton Bar;

	private float mBaseSize;


	public void UpdateStatus( float iScrollRate, float iSizeRate )
	{
		Bar.SetSize( Bar.width, Base.height * iSizeRate );
		Vector3 position = Vector3.zero;

		float scrollRate = Mathf.Clamp01( iScrollRate );
		float centerY = Base.height - ( Base.height * iSizeRate / 2f );
		// A scroll rate of 0 puts the thumb at +centerY/2, and a rate of 1 puts it at -centerY/2.
		position.y = -( centerY * scrollRate ) + ( centerY / 2f );
		position.z = -1f;
		Bar.transform.localPosition = position;

		Base.gameObject.SetActive( iSizeRate > 0f );
	}
}
