/*
 * Turns one touch into an analog stick value. BootStick claims a finger and fixes the base point,
 * either at CursorBase or under the touch. Each Update then measures the touch's offset from that
 * base in reference-resolution units and applies the StickPlay dead zone. It scales the result to
 * a length between 0 and 1 and moves CursorPoint to match. Losing the touch, the touch ending, or
 * disabling the stick releases it. The cursor sprites fade over FadeSeconds when the base is not
 * fixed.
 */
using UnityEngine;

public class BRIMEVO_VirtualStick : MonoBehaviour
{
    public bool IsFixed;
    public Transform CursorBase;
    public Transform CursorPoint;
    public float FadeSeconds;
    public float MoveRadius;
    public float StickPlay;

    private Vector2 mBasePoint;
    private Vector2 mCursorPoint;
    private Vector2 mValue;

    private float mAlpha;
    private bool mIsEnabled;
    private bool mIsActive;
    private bool mIsLocked;
    /// <summary>
    /// The finger claimed by BootStick; only that touch drives the stick until it is released.
    /// </summary>
    private int mFingerID;

    public void SetEnabled(bool iIs)
    {
        mIsEnabled = iIs;
    }

    public bool IsEnabled()
    {
        return mIsEnabled;
    }

    public void SetActive(bool iIs)
    {
        mIsActive = iIs;
    }

    public bool IsActive()
    {
        return mIsActive;
    }

    public void SetLocked(bool iIs)
    {
        mIsLocked = iIs;
    }

    public bool IsLocked()
    {
        return mIsLocked;
    }

    public Vector2 GetValue()
    {
        return mValue;
    }

    public float GetX()
    {
        return mValue.x;
    }

    public float GetY()
    {
        return mValue.y;
    }

    public void SetValue(Vector2 iValue)
    {
        mValue = iValue;
    }

    public void BootStick(int iFingerID)
    {
        if(!mIsEnabled)
        {
            return;
        }

        // A stick already following a finger ignores new fingers.
        if(mIsActive)
        {
            return;
        }

        ST_InputManager.Touch touch;
        if(!ST_InputManager.GetInstance().GetTouchFromFingerID(out touch, iFingerID))
        {
            return;
        }

        mIsActive = true;
        mFingerID = iFingerID;

        if(IsFixed)
        {
            Vector3 newPosition = CursorBase.position;
            mBasePoint.x = newPosition.x;
            mBasePoint.y = newPosition.y;
        }
        else
        {
            Vector2 basedResolution = ST_Settings.GetInstance().BasedResolution;
            // Screen pixels become units centred on the screen and scaled by the reference height.
            // For example, a 1920x1080 screen, reference height 640 and a touch at (1440, 540)
            // give about (284.4, 0).
            mBasePoint.x = (touch.Position.x - Screen.width * 0.5f) * (basedResolution.y / Screen.height);
            mBasePoint.y = (touch.Position.y - Screen.height * 0.5f) / Screen.height * basedResolution.y;
        }

        mCursorPoint = mBasePoint;
        CursorBase.position = mBasePoint;
    }

    private void Awake()
    {
        mBasePoint = Vector2.zero;
        mCursorPoint = Vector2.zero;
        mAlpha = 0.0f;

        mIsEnabled = true;
        mIsActive = false;
        mIsLocked = false;
        mFingerID = 0;
    }

    private void Update()
    {
        if(mIsActive)
        {
            ST_InputManager.Touch touch;
            if(!mIsEnabled ||
               !ST_InputManager.GetInstance().GetTouchFromFingerID(out touch, mFingerID) ||
               touch.Phase == TouchPhase.Ended)
            {
                mValue = Vector2.zero;
                mIsActive = false;
            }
            else if(touch.Phase != TouchPhase.Began)
            {
                // Locking keeps the finger claimed but reports no deflection.
                if(mIsLocked)
                {
                    mValue = Vector2.zero;
                }
                else
                {
                    Vector2 basedResolution = ST_Settings.GetInstance().BasedResolution;
                    mValue.x = (touch.Position.x - Screen.width * 0.5f) * (basedResolution.y / Screen.height);
                    mValue.y = (touch.Position.y - Screen.height * 0.5f) / Screen.height * basedResolution.y;
                    mValue -= mBasePoint;
                }
            }

            // The release branch also falls through here, so a zeroed value returns the cursor to
            // the base point. Dead zone example: MoveRadius 100, StickPlay 10 and a 55-unit offset
            // give (55 - 10) / 90 = 0.5, so the value has length 0.5 and the cursor sits 50 units
            // from the base.
            float moveRadius = MoveRadius - StickPlay;
            float magnitude = Mathf.Clamp(mValue.magnitude - StickPlay, 0.0f, moveRadius);
            float rate = magnitude / moveRadius;
            mValue.Normalize();
            mValue *= rate;

            mCursorPoint = mBasePoint + mValue * MoveRadius;
            Vector3 newPosition = Vector3.zero;
            newPosition.x = mCursorPoint.x;
            newPosition.y = mCursorPoint.y;
            // A z of -1 keeps the cursor off the z 0 plane where BootStick places the base.
            newPosition.z = -1.0f;
            CursorPoint.position = newPosition;
        }

        if(mIsActive)
        {
            mAlpha = Mathf.Min(mAlpha + Time.deltaTime / FadeSeconds, 1.0f);
        }
        else
        {
            mAlpha = Mathf.Max(mAlpha - Time.deltaTime / FadeSeconds, 0.0f);
        }

        // Fixed sticks keep their sprites' own alpha; only floating ones fade.
        if(!IsFixed)
        {
            UpdateAlpha(CursorBase.GetComponentInChildren<UIButton>());
            UpdateAlpha(CursorPoint.GetComponentInChildren<UIButton>());
        }
    }

    private void UpdateAlpha(UIButton iButton)
    {
        Color color = iButton.color;
        color.a = mAlpha;
        iButton.SetColor(color);
    }
}
