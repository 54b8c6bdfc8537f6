/*
 * Turns a UI button sprite into a bar gauge whose length follows a value from 0 to 1. SetUp
 * records the full size and UVs, and after that SetValue resizes the sprite and moves its center
 * so one edge stays fixed. With IsControlUV set, the texture is cropped rather than stretched.
 * GetStart and GetEnd give the fixed edge and the moving tip in local space.
 */
using UnityEngine;

[RequireComponent(typeof(BRIMEVO_UIButton_NoState))]
[AddComponentMenu("ST Framework (EZ)/Controls/Gauge")]
public class BRIMEVO_Gauge : MonoBehaviour
{
	public enum GaugeDirection
	{
		LEFT,
		RIGHT,
		UP,
		DOWN,
	}

	public GaugeDirection Direction;
	public bool IsControlUV;

	public bool SetUpOnStart = true;
	public Color GaugeColor = Color.white;

	private Transform mTransform;
	private UIButton mButton;
	private bool mIsSetUp;
	private Vector3 mPosition;
	/// <summary>
	/// Full size captured at SetUp; before that it is zero and all lengths are zero.
	/// </summary>
	private Vector2 mSize;
	private Rect mUV;
	private float mValue;

	public bool IsSetUp()
	{
		return mIsSetUp;
	}

	public void SetUp()
	{
		if (mIsSetUp)
		{
			return;
		}

		mSize.x = mButton.width;
		mSize.y = mButton.height;
		mUV = mButton.GetUVs();

		GetComponent<BRIMEVO_UIButton_NoState>().SetColor(GaugeColor);

		mIsSetUp = true;
		// mValue is bumped so that SetValue does not return early on an equal value and the sprite
		// is sized at least once.
		float value = mValue;
		mValue ++;
		SetValue(value);
	}

	public float GetValue()
	{
		return mValue;
	}

	public void SetValue(float iValue)
	{
		if (iValue == mValue)
		{
			return;
		}

		if (mIsSetUp)
		{
			Vector2 size = GetSize(iValue);
			mButton.SetSize(size.x, size.y);
			mTransform.localPosition = GetOrigin(iValue);
		}

		mValue = iValue;
		if (mIsSetUp)
		{
			UpdateUVs();
		}
	}

	public Vector3 GetStart()
	{
		return GetOrigin(0.0f);
	}

	public Vector3 GetEnd()
	{
		return GetEnd(mValue);
	}

	public Vector3 GetEnd(float iValue)
	{
		Vector3 end = GetOrigin(iValue);
		float length = GetLength(iValue);

		switch (Direction)
		{
		case GaugeDirection.LEFT:	end.x -= length * 0.5f;	break;
		case GaugeDirection.RIGHT:	end.x += length * 0.5f;	break;
		case GaugeDirection.UP:		end.y += length * 0.5f;	break;
		case GaugeDirection.DOWN:	end.y -= length * 0.5f;	break;
		}

		return end;
	}

	public Vector3 GetOrigin()
	{
		return GetOrigin(mValue);
	}

	public Vector3 GetOrigin(float iValue)
	{
		// The center moves by half the missing length so the opposite edge stays put: with width
		// 200 and value 0.5, LEFT gives diff 50, moving the center right so the right edge is
		// fixed and the bar grows left.
		float diff = (GetLength(1.0f) - GetLength(iValue)) * 0.5f;
		Vector3 origin = mPosition;

		switch (Direction)
		{
		case GaugeDirection.LEFT:	origin.x += diff;	break;
		case GaugeDirection.RIGHT:	origin.x -= diff;	break;
		case GaugeDirection.UP:		origin.y -= diff;	break;
		case GaugeDirection.DOWN:	origin.y += diff;	break;
		}

		return origin;
	}

	public Vector2 GetSize(float iValue)
	{
		Vector2 size = mSize;

		switch (Direction)
		{
		case GaugeDirection.LEFT:	size.x = GetLength(iValue);	break;
		case GaugeDirection.RIGHT:	size.x = GetLength(iValue);	break;
		case GaugeDirection.UP:		size.y = GetLength(iValue);	break;
		case GaugeDirection.DOWN:	size.y = GetLength(iValue);	break;
		}

		return size;
	}

	public float GetLength()
	{
		return GetLength(mValue);
	}

	public float GetLength(float iValue)
	{
		float length = 0.0f;
		switch (Direction)
		{
		case GaugeDirection.LEFT:	length = mSize.x;	break;
		case GaugeDirection.RIGHT:	length = mSize.x;	break;
		case GaugeDirection.UP:		length = mSize.y;	break;
		case GaugeDirection.DOWN:	length = mSize.y;	break;
		}

		// Truncated to whole units: width 100 at value 0.555 gives 55.
		return (int)(length * iValue);
	}

	private void Awake()
	{
		mTransform = transform;
		mButton = GetComponent<UIButton>();
		mIsSetUp = false;
		mPosition = mTransform.localPosition;
		mSize = Vector2.zero;
		mValue = 1.0f;
	}

	private void Start()
	{
		if (SetUpOnStart)
		{
			SetUp();
		}
		
		UpdateUVs();
	}

	private void UpdateUVs()
	{
		Rect uvs = mUV;
		if (IsControlUV)
		{
			Vector2 p = Vector2.zero;
			p.x = GetLength() / mSize.x;
			p.y = GetLength() / mSize.y;

			switch (Direction)
			{
			case GaugeDirection.LEFT:
				uvs.width *= p.x;
				// Shifting x by the removed width keeps the right part of the texture, matching a
				// bar anchored on the right; DOWN does the same vertically.
				uvs.x += mUV.width - uvs.width;
				break;
			case GaugeDirection.RIGHT:
				uvs.width *= p.x;
				break;
			case GaugeDirection.UP:
				uvs.height *= p.y;
				break;
			case GaugeDirection.DOWN:
				uvs.height *= p.y;
				uvs.y += mUV.height - uvs.height;
				break;
			}
		}
		mButton.SetUVs(uvs);
	}
}
