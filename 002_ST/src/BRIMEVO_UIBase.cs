/*
 * Runs a UI component's screen states through an ST.FSM. Subclasses register handler objects with
 * SetState, callers request states through ChangeState, BringIn or Dismiss, and Update advances
 * the machine each frame. The two state classes at the end let a handler reach its owning
 * component already cast to the concrete subclass type.
 */
using UnityEngine;

/// <summary>
/// Owns a state machine keyed by BRIMEVO_UIState; each entry point creates it lazily in case it is
/// called before Awake.
/// </summary>
public class BRIMEVO_UIBase : MonoBehaviour
{
    private ST.FSM<BRIMEVO_UIState, BRIMEVO_UIBase> mFSM;

    /// <summary>
    /// Unlike the other entry points, this does not create the state machine, so it depends on
    /// Awake having run.
    /// </summary>
    public BRIMEVO_UIState GetState()
    {
        return mFSM.GetRequestState();
    }

    public virtual bool ChangeState(BRIMEVO_UIState iState)
    {
        if(mFSM == null)
        {
            Awake();
        }

        // A state that the machine reports as unavailable is refused with false before any change
        // is attempted.
        if(!mFSM.IsAvailableState(iState))
        {
            return false;
        }

        return mFSM.ChangeState(iState);
    }

    public virtual void BringIn()
    {
        if(mFSM == null)
        {
            Awake();
        }

        ChangeState(BRIMEVO_UIState.BRING_IN);
    }

    public virtual void Dismiss()
    {
        if(mFSM == null)
        {
            Awake();
        }

        ChangeState(BRIMEVO_UIState.DISMISS);
    }

    /// <summary>
    /// Subclasses register the state object that handles each BRIMEVO_UIState here.
    /// </summary>
    protected virtual void SetState(BRIMEVO_UIState iStateID, BRIMEVO_UIStateCore iState)
    {
        if(mFSM == null)
        {
            Awake();
        }

        mFSM.SwapState(iStateID, iState);
    }

    protected virtual void Awake()
    {
        mFSM = new ST.FSM<BRIMEVO_UIState, BRIMEVO_UIBase>().Initialize(this);
    }

    protected virtual void OnDestroy()
    {
        if(mFSM != null)
        {
            mFSM.Terminate();
            // Cleared so that a later lazy check builds a fresh machine instead of reusing the
            // terminated one.
            mFSM = null;
        }
    }

    protected virtual void Update()
    {
        if(mFSM == null)
        {
            Awake();
        }

        mFSM.Update();
    }
}

public class BRIMEVO_UIStateCore : ST.FSMState<BRIMEVO_UIState, BRIMEVO_UIBase>
{
    /// <summary>
    /// The as cast yields null when the owner is not a T_TYPE.
    /// </summary>
    protected T_TYPE GetThis<T_TYPE>() where T_TYPE : BRIMEVO_UIBase
    {
        return GetThis() as T_TYPE;
    }
}

public class BRIMEVO_UIStateBase<T_TYPE> : BRIMEVO_UIStateCore where T_TYPE : BRIMEVO_UIBase
{
    protected T_TYPE GetThis()
    {
        return GetThis<T_TYPE>();
    }
}
