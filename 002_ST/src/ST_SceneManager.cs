using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ST;

//*********************************************************************************************************
//! @class	ST_SceneManager
//! @brief	シーン管理クラス
//! @par	概要
//	シーンの遷移を制御するクラスです。
//
//			Scene クラス を継承したクラスを定義し、
//			それを ST_SceneManager クラスに登録することで Scene クラスが使用できます。
//*********************************************************************************************************
[Serializable()]
public class ST_SceneManager : ST_Singleton<ST_SceneManager>
{
	private FSM<string, ST_SceneManager> mFSM;			//!< シーンの状態遷移を行う FSM クラス
	private Dictionary<string, Transform> mSceneRoots;	//!< シーンの親となる Transform クラスの辞書
	private string mRequestScene;		   				//!< これから遷移するシーン
	/// <summary>
	/// Set true in RequestScene and cleared only in OnSceneFadeIn. While it is set, every new
	/// request is rejected.
	/// </summary>
	private bool mIsChangeScene;						//!< シーン遷移中か
	
	//! @brief シーンをリクエストされているか
	//! @return 現在のシーンがリクエストされていたら真、リクエストされていなければ偽
	public bool IsPreviousScene(object iScene)
	{
		// The object overloads use ToString, so an enum value and its name address the same scene.
		// A null argument throws here.
		return IsPreviousScene(iScene.ToString());
	}
	public bool IsPreviousScene(string iScene)
	{
		return iScene == GetPreviousScene();
	}
	public bool IsRequestScene(object iScene)
	{
		return IsRequestScene(iScene.ToString());
	}
	public bool IsRequestScene(string iScene)
	{
		return iScene == GetRequestScene();
	}
	public bool IsCurrentScene(object iScene)
	{
		return IsCurrentScene(iScene.ToString());
	}
	public bool IsCurrentScene(string iScene)
	{
		return iScene == GetCurrentScene();
	}

	//! @brief 前回のシーンを取得
	//! @return 前回にプレイしていたシーン
	public string GetPreviousScene()
	{
		return mFSM.GetPreviousState();
	}
	
	//! @brief リクエストしているシーンを取得
	//! @return これから遷移するシーン
	public string GetRequestScene()
	{
		return mRequestScene;
	}

	//! @brief 現在のシーンを取得
	//! @return 現在のシーン
	public string GetCurrentScene()
	{
		return mFSM.GetCurrentState();
	}

	//! @brief シーンを遷移させているか
	//! @retvan 遷移中なら真、遷移中でなければ偽
	public bool IsChangeScene()
	{
		return mIsChangeScene;
	}

	//! @brief シーンの登録
	//! @par iScene
	//	遷移させるシーンの ID
	//! @par TScene
	//	遷移させるシーンクラス
	//! @note
	//	iScene と TScene は必ず 1対1 になるように登録してください。
	public void RegisterScene<T_SCENE>(object iScene)
		where T_SCENE : global::ST.Scene, new()
	{
		this.RegisterScene<T_SCENE>(iScene.ToString());
	}
	/// <summary>
	/// The first registration creates a root object named after the id. Registering the same id
	/// again only swaps the scene class and keeps the existing root.
	/// </summary>
	public void RegisterScene<T_SCENE>(string iScene)
		where T_SCENE : global::ST.Scene, new()
	{
		if (!mFSM.IsAvailableState(iScene))
		{
			// シーンの親になるオブジェクトを作成
			Transform aRoot = new GameObject(iScene).transform;
			// The root hangs under the manager, which is kept across scene loads by ST_Singleton.
			aRoot.parent = transform;
			aRoot.localPosition = Vector3.zero;
			aRoot.localRotation = Quaternion.identity;
			aRoot.localScale = Vector3.one;
			mSceneRoots.Add(iScene, aRoot);
			
			// シーンの登録
			mFSM.AddState(iScene, new T_SCENE());
		}
		else
		{
			// シーンの差し替え用の登録
			mFSM.SwapState(iScene, new T_SCENE());
		}
	}

	//! @brief シーンを遷移する
	//! @note
	//	以下の処理を順に行います。
	//	① 前シーンからフェードアウト
	//　②	フェードアウトしたら次シーンのロード
	//	③	次シーンのロードが終わったらフェードイン
	//　⑤	しっぱいしたらfalse。

	public bool RequestScene<T_TYPE>(T_TYPE iScene, bool iIsReload = false)
	{
		return RequestScene(iScene.ToString(), iIsReload);
	}
	/// <summary>
	/// The reload check compares against the last requested id, which stays set after a transition
	/// ends. The very first request always passes because that id starts as null.
	/// </summary>
	public bool RequestScene(string iScene, bool iIsReload)
	{	
		// シーン遷移中なら何もしない
		if(IsChangeScene()) return false;
		
		// 現在のシーンと遷移先のシーンが同じで、再読み込みしない場合は何もしない
		if(!iIsReload && GetRequestScene() == iScene) return false;
		
		this.mRequestScene = iScene;
		this.mIsChangeScene = true;
		
		// シーンの遷移を開始
		// ※前シーンからフェードアウトする
		ST_ScreenFade.GetInstance().Fade(false, gameObject,
		                                 "OnSceneFadeOut");
		// The fade-out callback OnSceneFadeOut is found by name through SendMessage, so the string
		// must match the method name.
		this.mFSM.Interrupt(ST.Scene.INTERRUPT_FADE_OUT_START);
		
		return true;
	}

	//! @brief シーン登録時に生成した親となる Transform クラスを取得
	//! @return 現在のシーンの親オブジェクト
	public Transform GetSceneRoot()
	{
		return GetSceneRoot(GetCurrentScene());
	}
	public Transform GetSceneRoot(string iScene)
	{
		// An unregistered id throws KeyNotFoundException. Before any scene is current, the null
		// key throws ArgumentNullException.
		return mSceneRoots[iScene];
	}

	//! @brief シーンイベント
	//! @par 概要
	//	現在のシーンのオブジェクトにメッセージを送信します。
	//! @par iMessage
	//	送信する文字列
	//! @par iParameter
	//	送信するパラメータ
	public void Broadcast(string iMessage, object iParameter)
	{
		GameObject aRoot = GetSceneRoot().gameObject;
		// DontRequireReceiver skips objects with no matching method instead of logging an error.
		aRoot.BroadcastMessage(iMessage, iParameter, SendMessageOptions.DontRequireReceiver);
	}
		
	public GameObject CreateGameObject()
	{
		return CreateGameObject("Empty");
	}
	public GameObject CreateGameObject(string iName)
	{
		GameObject aGameObject = new GameObject(iName);
		// Objects parented to the current root are removed by DestroyScene when that scene is
		// left.
		aGameObject.transform.parent = GetSceneRoot();
		return aGameObject;
	}
	
	//! @brief リソースから生成した コンポーネントを、現在のシーンに所属させる
	public T_TYPE Instantiate<T_TYPE>(T_TYPE iResource)
		where T_TYPE : Component
	{
		return Instantiate(iResource, Vector3.zero, Quaternion.identity);
	}
	public T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Vector3 iPosition, Quaternion iRotation)
		where T_TYPE : Component
	{
		return ST.Unity.Instantiate(iResource, GetSceneRoot(), iPosition, iRotation);
	}
	
	//! @brief リソースから生成した ゲームオブジェクトを、現在のシーンに所属させる
	public GameObject Instantiate(GameObject iResource)
	{
		return Instantiate(iResource, Vector3.zero, Quaternion.identity);
	}
	public GameObject Instantiate(GameObject iResource, Vector3 iPosition, Quaternion iRotation)
	{
		return ST.Unity.Instantiate(iResource, GetSceneRoot(), iPosition, iRotation);
	}
	
	//! @brief シーンの読み込みが終了した時に、シーンクラスから呼び出す
	public void SceneFinish()
	{
		mFSM.ChangeState(GetRequestScene(), true);
	}
	public void SceneStart()
	{
		// フェードインさせる
		FinishLoading();
	}
	
	//! @brief シーンを破棄
	public IEnumerator DestroyScene(string iScene)
	{
		// 1 フレームに 60 fps で実行できる時間で、すべての子オブジェクトを破棄する
		// 1 フレーム実行できる時間を 1 / 60 ＝ 0.01666666667 秒と考える
		Transform aSceneRoot = GetSceneRoot(iScene);
		// GameObject.Destroy only takes effect at the end of the frame. childCount therefore drops
		// on the next pass, and already-marked children may be marked again.
		while (aSceneRoot != null && aSceneRoot.childCount > 0)
		{
			// 処理を開始した時間を記録
			DateTime aStart = System.DateTime.Now;
			
			foreach (Transform aChild in aSceneRoot)
			{
				// フレーム開始から現在までの経過時間を算出
				GameObject.Destroy(aChild.gameObject);

				TimeSpan aSpan = System.DateTime.Now - aStart;
				// The budget is 1/60 s, about 16.7 ms. For example, 400 children costing 0.1 ms
				// each take about three frames.
				if(aSpan.TotalSeconds >= 1.0f / 60.0f)
				{
					// 今のフレームで実行できる時間を超えたので中断
					break;
				}
			}
			
			// 今のフレームが終わるまでスリープする
			yield return null;
		}
	}

	private void OnSceneFadeOut()
	{
		mFSM.Interrupt(ST.Scene.INTERRUPT_FADE_OUT_FINISH);
		StartLoading();
	}
	/// <summary>
	/// The flag is cleared before the interrupt, so a scene reacting to fade-in finish can already
	/// request another scene.
	/// </summary>
	private void OnSceneFadeIn()
	{
		mIsChangeScene = false;
		mFSM.Interrupt(ST.Scene.INTERRUPT_FADE_IN_FINISH);
	}

	//! @brief シーンを遷移させる準備が整った場合、シーンの読み込みを開始する
	private void StartLoading()
	{
		StartCoroutine(StartLoadingProcess());
	}
	
	//! @brief シーンを遷移させる過程とロードを表示に関する処理
	//! @par 解説
	//	① ロード中の演出を行う
	//　② 画面を暗くする
	//　③ 明るくなったら ロードを入れ替える
	//
	//		暗転 と ロードの入れ替え は中断シーン に通知されます。
	private IEnumerator StartLoadingProcess()
	{
		ST_ScreenFade aScreenFade = ST_ScreenFade.GetInstance();
		
		// フェードの完了を待つ
		while(aScreenFade.IsFading()) yield return null;
		
		// The loading UI is started while the screen is fully dark, then revealed by the fade-in
		// below.
		ST_UIManager.GetInstance().StartLoading();

		aScreenFade.Fade(true);
		
		// フェードの完了を待つ
		while(aScreenFade.IsFading()) yield return null;

		// シーンにロードを開始させる
		if(mFSM.Interrupt(ST.Scene.INTERRUPT_LOADING_START) == 0)
		{
			// Reached when no scene exit process will call SceneFinish, so the requested scene is
			// entered directly.
			mFSM.ChangeState(GetRequestScene(), false);
		}
	}
	
	//! @brief 画面を明るくさせる
	private void FinishLoading()
	{
		// 中断シーンに通知
		mFSM.Interrupt(ST.Scene.INTERRUPT_LOADING_FINISH);
		
		StartCoroutine(FinishLoadingProcess());
	}
	/// <summary>
	/// The screen darkens over the loading UI, the UI is hidden while dark, and then the new scene
	/// fades in with the OnSceneFadeIn callback.
	/// </summary>
	private IEnumerator FinishLoadingProcess()
	{
		// フェードの完了を待つ
		ST_ScreenFade aScreenFade = ST_ScreenFade.GetInstance();
		while(aScreenFade.IsFading()) yield return null;
		
		// シーンを暗くする
		aScreenFade.Fade(false);

		// フェードの完了を待つ
		while(aScreenFade.IsFading()) yield return null;

		ST_UIManager.GetInstance().FinishLoading();

		// シーンを明るくする
		aScreenFade.Fade(true,
		                 gameObject,
		                 "OnSceneFadeIn");

		// 中断シーンに通知
		mFSM.Interrupt(ST.Scene.INTERRUPT_FADE_IN_START);
	}

	protected override void Initialize()
	{
		mFSM = new FSM<string, ST_SceneManager>();
		mSceneRoots = new Dictionary<string, Transform>();
		mRequestScene = null;
		mIsChangeScene = false;
		
		this.mFSM.Initialize(this);
	}
	
	void Update()
	{
		mFSM.Update();
	}

	void LateUpdate()
	{
		mFSM.LateUpdate();
	}
	
	void FixedUpdate()
	{
		mFSM.FixedUpdate();
	}
}
