/*
 * Defines the base scene state that the scene manager's FSM drives. Enter starts a coroutine that
 * runs the overridable SceneInitialize, finishes the loading UI and then calls the manager's
 * SceneStart to fade in. Leaving begins with the LOADING_START interrupt, which runs
 * SceneTerminate, destroys the children of this scene's root and calls SceneFinish so the FSM
 * switches to the requested scene. Subclasses override the two virtual coroutines, since Enter and
 * Exit are sealed.
 */
using UnityEngine;
using System.Collections;

namespace ST
{
	//*********************************************************************************************************
	//! @class	Scene
	//! @brief	シーンクラス
	//! @par	概要
	//	このシーンクラスは、シーンマネージャ クラスにより使用されます。
	//	このクラスを継承して シーンの定義を行います。
	//
	//	シーンの状態遷移は FSM クラスにより行われます。
	//	前シーン で フェードアウト が開始され、
	//	フェードアウトが終了した時点で、次シーン のロードが開始されます。
	//	ロード が終了すると、フェードインが開始されます。
	//	フェードインが終了した時点でシーンの遷移は完了です。
	//*********************************************************************************************************
	public class Scene : FSMState<string, ST_SceneManager>
	{
		/// <summary>
		/// The scene manager sends these interrupt codes in this numeric order during one
		/// transition, from the start of the fade-out to the end of the fade-in.
		/// </summary>
		public const int INTERRUPT_FADE_OUT_START = 1;
		public const int INTERRUPT_FADE_OUT_FINISH = 2;
		public const int INTERRUPT_LOADING_START = 3;
		public const int INTERRUPT_LOADING_FINISH = 4;
		public const int INTERRUPT_FADE_IN_START = 5;
		public const int INTERRUPT_FADE_IN_FINISH = 6;
		
		private string mID;				//!< シーン固有のID
		private FSM<string, ST_SceneManager> mFSM;	//!< シーンの状態遷移を行う FSM クラス
		
		//! @brief コンストラクタ
		//! @par 概要
		//	初期化処理を行います。
		public Scene()
		{
		}

		//! @brief シーン開始時の初期化処理
		//! @note
		//	シーン開始時の初期処理はこのメソッドで行ってください。
		protected virtual IEnumerator SceneInitialize()
		{
			Debug.LogDebug("Initialize scene is {0}", GetID());

			yield return null;
		}
		
		//! @brief シーン破棄時
		protected virtual IEnumerator SceneTerminate()
		{
			Debug.LogDebug("Terminate scene is {0}", GetID());

			yield return null;
		}
		
		//! @brief シーン開始を通知されたとき
		public sealed override void Enter()
		{
			Debug.LogDebug("Enter scene is {0}", GetID());

			GetThis().StartCoroutine(EnterProcess());
		}
		
		//! @brief シーン終了を通知されたとき
		public sealed override void Exit()
		{
			Debug.LogDebug("Exit scene is {0}", GetID());
		}

		public IEnumerator EnterProcess()
		{
			// シーンの初期化処理
			yield return GetThis().StartCoroutine(SceneInitialize());
			
			BRIMEVO_Loading aLoadingUI = ST_UIManager.GetInstance().GetLoading();
			// SceneStart waits until the loading UI's finish animation ends, so the fade-in starts
			// only after it.
			aLoadingUI.SetFinish();
			while(!aLoadingUI.IsFinishAnimation()) yield return null;
			
			GetThis().SceneStart();
		}

		private IEnumerator ExitProcess()
		{
			// シーンの終了処理
			yield return GetThis().StartCoroutine(SceneTerminate());

			yield return GetThis().StartCoroutine(GetThis().DestroyScene(GetID()));

			// シーンマネージャに終了を通知する
			GetThis().SceneFinish();
		}
		
		//! @brief シーンが中断されたとき
		public override int Interrupt(int iParameter)
		{
			Debug.LogDebug("Interrupt ({0}) scene is {1}", iParameter, GetID());

			// Only LOADING_START does any work here. The manager calls ChangeState itself only
			// when Interrupt yields 0; otherwise the switch comes from ExitProcess calling
			// SceneFinish.
			if(iParameter == INTERRUPT_LOADING_START)
			{
				GetThis().StartCoroutine(ExitProcess());
			}
			
			return 1;
		}
	}
}
