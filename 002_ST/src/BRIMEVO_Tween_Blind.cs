/*
 * Fades every renderer under this object between transparent and Alpha in response to the
 * "OnBlindActive" and "OnBlindDeactive" actions. mRate, from 0 to 1, is the fade position. Execute
 * sets the direction and, when not tweening, jumps the position to its end. Update moves it by
 * real delta time over Seconds and reapplies the colour. The object is deactivated once a fade out
 * reaches zero.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Tweens/Blind")]
public class BRIMEVO_Tween_Blind : BRIMEVO_Tween
{
    public float Alpha;
    public float Seconds;

    /// <summary>
    /// Direction of the fade: while true Update drives mRate toward 1, and while false toward 0.
    /// </summary>
    private bool mIsActive;
    private float mRate;

    /// <summary>
    /// The parameter must be a boxed bool; any other type throws on the cast. Seconds returned are
    /// the remaining fade time, e.g. mRate 0.25 on deactivate gives 0.25 * Seconds.
    /// </summary>
    protected override bool Execute(out float oSeconds, string iActionID, object iParameter)
    {
        oSeconds = 0.0f;
        bool bResult = false;

        switch(iActionID)
        {
            case "OnBlindActive":
            {
                bool IsTween = (bool)iParameter;
                gameObject.SetActive(true);
                mIsActive = true;
                bResult = true;

                if(IsTween)
                {
                    // Only the part still to fade in is reported. For example, mRate 0.25 with
                    // Seconds 2 gives 1.5 seconds.
                    oSeconds = (1.0f - mRate) * Seconds;
                }
                else
                {
                    mRate = 1.0f;
                    UpdateColor();
                }

                break;
            }
            case "OnBlindDeactive":
            {
                bool IsTween = (bool)iParameter;
                mIsActive = false;
                bResult = true;

                if(IsTween)
                {
                    oSeconds = mRate * Seconds;
                }
                else
                {
                    mRate = 0.0f;
                    FinishFade();
                }

                break;
            }
        }

        return bResult;
    }

    protected override void Awake()
    {
        // SetUp may already have run inside base.Awake before the fade state below is reset, and
        // the object starts fully transparent.
        base.Awake();

        mIsActive = false;
        mRate = 0.0f;

        UpdateColor();
    }

    protected override void Update()
    {
        base.Update();

        if(mIsActive)
        {
            if(mRate < 1.0f)
            {
                // Each frame adds real delta / Seconds. For example, 0.5 s of real time with
                // Seconds 2 advances the rate by 0.25.
                mRate = Mathf.Min(mRate + ST_Time.GetInstance().GetRealDeltaTime() / Seconds, 1.0f);
                UpdateColor();
            }
        }
        else if(mRate > 0.0f)
        {
            mRate = Mathf.Max(mRate - ST_Time.GetInstance().GetRealDeltaTime() / Seconds, 0.0f);
            UpdateColor();

            if(mRate == 0.0f)
            {
                FinishFade();
            }
        }
    }

    private void UpdateColor()
    {
        // Alpha is the opacity when fully shown, scaled here by the fade position.
        float addAlpha = Alpha * mRate;

        foreach(Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            Color color = renderer.material.color;
            color.a = addAlpha;
            renderer.material.color = color;
        }
    }

    private void FinishFade()
    {
        gameObject.SetActive(false);
    }
}
