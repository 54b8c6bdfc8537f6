/*
 * The base class for FSM states. Initialize stores the ID and the owning machine and returns the
 * instance, so that FSM can register it in one expression; Terminate clears both. Every lifecycle
 * hook does nothing by default, and Interrupt returns 0. GetThis reads the owner through the
 * machine, so it needs Initialize first.
 */
namespace ST {
public class FSMState<T_ID,T_TYPE> {
	private	T_ID			mID;
	private	FSM<T_ID,T_TYPE>	mFSM;


	// ----------------------------------------------------------------
	// メソッド
	// ----------------------------------------------------------------

	public virtual	FSMState<T_ID,T_TYPE>		Initialize( T_ID iID, FSM<T_ID,T_TYPE> iFSM )
	{
		mID	 = iID;
		mFSM = iFSM;

		return this;
	}
	public virtual	void	Terminate()
	{
		mID	 = default(T_ID);
		mFSM = null;
	}

	// ----------------------------------------------------------------

	public virtual	void	Enter()							{}
	public virtual	void	Update()						{}
	public virtual	void	LateUpdate()					{}
	public virtual	void	FixedUpdate()					{}
	public virtual	void	Exit()							{}
	public virtual	int		Interrupt( int iParameter )		{ return 0; }

	// ----------------------------------------------------------------

	public	T_ID				GetID()			{ return mID; }
	public	FSM<T_ID,T_TYPE>	GetFSM()		{ return mFSM; }
	public	T_TYPE				GetThis()		{ return mFSM.GetThis(); }
}
} // namespace ST
