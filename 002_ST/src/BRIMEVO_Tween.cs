/*
 * Base for animation components driven by action IDs. SetUp registers the component with the
 * nearest BRIMEVO_Controller above it, OnAction hands each action to the overridable Execute, and
 * Update counts down the duration that Execute reported. IsInAction lets callers ask whether a
 * given action is still running. The base Execute accepts nothing, so subclasses supply the real
 * behaviour.
 */
using UnityEngine;

using ST;

[AddComponentMenu("ST Framework (EZ)/Tweens/Tween")]
public class BRIMEVO_Tween : MonoBehaviour
{
    /// <summary>
    /// Set by a successful Execute and cleared once Update sees the countdown already at zero.
    /// </summary>
    private bool mIsTween;
    private string mActionID;
    private float mTweenSeconds;

    public bool SetupOnAwake = true;

    /// <summary>
    /// Registers with the nearest ancestor carrying an BRIMEVO_Controller; the search stops at the
    /// first one found and only warns if none exists.
    /// </summary>
    public virtual void SetUp()
    {
        for(Transform parentTransform = transform.parent; parentTransform != null; parentTransform = parentTransform.parent)
        {
            foreach(Component component in parentTransform.GetComponents<Component>())
            {
                BRIMEVO_Controller controller = component as BRIMEVO_Controller;
                
                if(controller != null)
                {
                    controller.AddTween(this);
                    return;
                }
            }
        }

        ST.Debug.LogWarning(name + " Action: Controller is Missing");
    }

    /// <summary>
    /// Returns true only while a tween runs and only for the exact action ID that started it.
    /// </summary>
    public bool IsInAction(string iActionID)
    {
        if(!mIsTween)
        {
            return false;
        }

        if(mActionID == null)
        {
            return false;
        }

        return iActionID == mActionID;
    }

    public void OnAction(string iActionID, object iParameter)
    {
        // A failed Execute also clears the running flag and the stored ID, which ends any earlier
        // tween.
        mIsTween = Execute(out mTweenSeconds, iActionID, iParameter);
        mActionID = mIsTween ? iActionID : null;
    }

    protected virtual bool Execute(out float oSeconds, string iActionID, object iParameter)
    {
        oSeconds = 0.0f;
        return false;
    }

    protected virtual void Awake()
    {
        mIsTween = false;
        mActionID = null;
        mTweenSeconds = 0.0f;

        if(SetupOnAwake)
        {
            SetUp();
        }
    }

    protected virtual void Update()
    {
        if(mIsTween)
        {
            // Zero is checked before subtracting, so the flag drops one frame after the countdown
            // ends. For example, an Execute that returns 0 seconds still reports its action for
            // one frame.
            if(mTweenSeconds == 0.0f)
            {
                mIsTween = false;
            }

            mTweenSeconds = Mathf.Max(mTweenSeconds - Time.deltaTime, 0.0f);
        }
    }
}
