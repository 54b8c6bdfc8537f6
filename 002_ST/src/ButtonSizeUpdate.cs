/*
 * Resizes the UIButton on this object to its starting width and height times Scale, and resizes
 * again whenever Scale changes.
 */
using UnityEngine;

public class ButtonSizeUpdate : MonoBehaviour {

	public Vector2 Scale = Vector3.one;
	private UIButton mButton;
	private Vector2 mBaseSize;
	private Vector2 mScale;
	
	// Update is called once per frame
	private void Update ()
	{
		// Exact float comparison, so any change triggers a resize computed from the base size
		// captured in Start.
		if (mScale.x != Scale.x || mScale.y != Scale.y)
		{
			mScale = Scale;
			mButton.SetSize(mBaseSize.x * mScale.x, mBaseSize.y * mScale.y);
		}
	}

	private void Start()
	{
		mButton = GetComponent<UIButton>();
		mBaseSize = new Vector2(mButton.width, mButton.height);
		mScale = Vector2.one;
		mButton.SetSize(mBaseSize.x * Scale.x, mBaseSize.y * Scale.y);
	}
}
