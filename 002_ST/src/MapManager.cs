/*
 * Loads map scenes additively under this singleton's transform and swaps them in for the previous
 * map while keeping the main camera. Load either reactivates the current map's children or runs
 * the map change, and Release deactivates them. Both do their work one object per frame and return
 * the coroutine so callers can yield on it. A change moves every existing root object under a
 * temporary root and loads the map scene. It then copies the map camera's pose, puts the new roots
 * under the map transform and restores the others.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// マップの管理.
/// </summary>
public class MapManager : ST_Singleton<MapManager>
{
	public	const int	ID_TITLE = 101;	// タイトル画面.
	public	const int	ID_CREDIT = 101;	// クレジット画面.
	public	const int	ID_CUSTOM_SELECT = 102;		// カスタムセレクト画面.
	public	const int	ID_STAGE_SELECT = 103;		// ステージセレクト画面.
	
	/// <summary>
	/// All state is static. Initialize sets the map root and zeroes the current ID, so ID 0 means
	/// no map is loaded.
	/// </summary>
	private	static Transform		sTransform = null;			// マップのトランスフォーム.
	private	static int				sCurrentMapID = 0;			// 現在のマップID.
	private	static BoxCollider	sCameraArea = null;		// カメラの範囲.

	/// <summary>
	/// マップの読み込み.
	/// </summary>
	/// <param name="iMapID">マップの識別番号.</param>
	/// <returns></returns>
	public static YieldInstruction Load( int iMapID )
	{
		return( MapManager.GetInstance().StartCoroutine( MapManager.GetInstance().LoadProcess( iMapID ) ) );
	}
	
	/// <summary>
	/// マップの解放.
	/// </summary>
	/// <returns></returns>
	public static YieldInstruction Release()
	{
		return( MapManager.GetInstance().StartCoroutine( MapManager.GetInstance().ReleaseProcess() ) );
	}

	/// <summary>
	/// カメラの範囲を取得.
	/// </summary>
	/// <returns></returns>
	public static BoxCollider GetCameraArea()
	{
		return ( MapManager.sCameraArea );
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Initialize()
	{
		MapManager.sTransform		= this.transform;
		MapManager.sCurrentMapID	= 0;
	}

	/// <summary>
	/// マップの読み込み中.
	/// </summary>
	/// <param name="iMapID">マップの識別番号.</param>
	/// <returns></returns>
	private IEnumerator LoadProcess( int iMapID )
	{
		// 同じマップの場合は.
		if ( iMapID == MapManager.sCurrentMapID ) {
			// Asking for the map already loaded skips reloading and only reactivates its top-level
			// children.
			foreach ( Transform aTransform in MapManager.sTransform ) {
				aTransform.gameObject.SetActive( true );
				yield return null;
			}
		} else {
			// マップチェンジ.
			yield return ( this.ChangeMap( iMapID ) );
		}
	}
	
	/// <summary>
	/// マップの解除中.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ReleaseProcess()
	{
		foreach ( Transform aTransform in MapManager.sTransform ) {
			aTransform.gameObject.SetActive( false );
			yield return null;
		}
	}

	/// <summary>
	/// マップを変更する.
	/// </summary>
	/// <param name="iMapID">マップ識別番号.</param>
	/// <returns></returns>
	public YieldInstruction ChangeMap( int iMapID )
	{
		return( this.StartCoroutine( this.ChangeMapProcess( iMapID ) ) );
	}

	private IEnumerator ChangeMapProcess( int iMapID )
	{
		MapManager.sCameraArea = null;
		
		// 現在のマップを削除する.
		while ( MapManager.sTransform.childCount > 0 ) {
			// Destroy takes effect at the end of the frame, so the yield is what lets childCount
			// drop; without it the loop would keep hitting the same child.
			GameObject.Destroy( MapManager.sTransform.GetChild( 0 ).gameObject );
			yield return null;
		}
		
		// メインカメラの参照.
		Transform	aMainCamera = CameraController.GetInstance().transform;	// メインカメラのカメラのトランスフォーム.
		aMainCamera.gameObject.SetActive( false );	// Tagが変更できないので、非表示にする。
		yield return null;

		// シーンのルートを作る.
		Transform	aSceneRoot = new GameObject( "SceneRoot" ).transform;
		GameObject.DontDestroyOnLoad( aSceneRoot.gameObject );
		yield return null;

		// 存在する、カメラ以外のトランスフォームに、新規に生成する
		// シーンルートを親にする.
		foreach ( Transform aTransform in GameObject.FindObjectsOfType<Transform>() ) {
			if ( aTransform == aMainCamera ) {
				// メインのカメラの場合は無視.
				continue;
			}
			if ( aTransform.parent == null ) {
				// Parking the existing roots under a DontDestroyOnLoad root means only the newly
				// loaded scene's objects are parentless after the additive load.
				aTransform.parent = aSceneRoot;
			}
		}
		yield return null;

		// マップのシーンをロード.
		string	aSceneName = string.Format( "Map_{0:000}", iMapID );
		// Scene names are padded to three digits, so map 102 loads Map_102.
		yield return ( Application.LoadLevelAdditiveAsync( aSceneName ) );

		// メインカメラの切り替え.
		foreach ( GameObject aCamera in GameObject.FindGameObjectsWithTag( "MainCamera" ) ) {
			if ( aCamera == aMainCamera.gameObject ) {
				// メインカメラの場合.
				continue;
			} else {
				// メインカメラの座標と回転を同じにして削除する.
				Transform	aParent = aMainCamera.parent;
				// Parenting the kept camera to the map's camera with zero local offset copies that
				// camera's pose. The old parent is then restored and the map's camera destroyed.
				aMainCamera.parent = aCamera.transform;
				aMainCamera.localPosition = Vector3.zero;
				aMainCamera.localRotation = Quaternion.identity;
				aMainCamera.parent = aParent;
				GameObject.Destroy( aCamera );
				yield return null;
			}
		}
		yield return null;

		// 生成された親の無いトランスフォームを、現在のマップへ移動させる.
		foreach ( Transform aTransform in GameObject.FindObjectsOfType<Transform>() ) {
			// Parentless objects belong to the new map and go under the map root, while direct
			// children of the temporary root go back to the top level.
			if ( aTransform.parent == null ) {
				aTransform.parent = MapManager.sTransform;
			} else if( aTransform.parent == aSceneRoot ) {
				aTransform.parent = null;
			}
		}
		yield return null;

		// 古いマップのルートを削除.
		GameObject.Destroy( aSceneRoot.gameObject );
		yield return null;

		// 生成したカメラ領域をセット.
		foreach ( Transform aTransform in MapManager.sTransform.GetComponentsInChildren<Transform>() ) {
			if ( aTransform.name == "CameraArea" ) {
				// Takes the first descendant named CameraArea; if there is none, GetCameraArea
				// returns null.
				MapManager.sCameraArea = aTransform.GetComponent<BoxCollider>();
				break;
			}
		}
		yield return null;

		// 古いカメラを削除した後に.
		aMainCamera.gameObject.SetActive( true );
		aMainCamera = null;
		// The current ID changes only after every step has finished.
		yield return null;

		// 現在のマップIDを更新
		MapManager.sCurrentMapID = iMapID;
	}
}
