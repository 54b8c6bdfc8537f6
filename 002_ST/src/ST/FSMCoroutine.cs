/*
 * A state whose body runs as a coroutine. Enter calls Start, creates a GameObject if there is
 * none, attaches an FSMCoroutineRunner and runs Execute on it. Exit passes that object by
 * reference to Unity.DestroyImmediate and then calls Finish. Subclasses override Start, Execute
 * and Finish, because Enter and Exit are sealed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ST {
public class FSMCoroutine<T_ID,T_TYPE> : FSMState<T_ID,T_TYPE> {
	GameObject	mCoroutine;


	// ----------------------------------------------------------------
	// 非継承メソッド
	// ----------------------------------------------------------------

	public sealed override	void	Enter()
	{
		Start();

		if( mCoroutine == null ) {
			mCoroutine = new GameObject( "ST_FSMCoroutine" );
		}
		mCoroutine.AddComponent<FSMCoroutineRunner>().StartCoroutine( Execute() );
	}
	public sealed override	void	Exit()
	{
		Unity.DestroyImmediate( ref mCoroutine );

		Finish();
	}

	// ----------------------------------------------------------------
	// 継承用メソッド
	// ----------------------------------------------------------------

	protected virtual		void		Start() {}
	protected virtual		IEnumerator	Execute()							{ yield break; }
	protected virtual		void		Finish() {}
}
} // namespace ST
