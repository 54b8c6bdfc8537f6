/*
 * Base for MonoBehaviour singletons. The first instance to wake takes the static slot, runs the
 * subclass Initialize and survives scene loads, while any later duplicate destroys its own
 * GameObject. When the slot is empty, GetInstance looks the instance up in the scene on demand.
 */
using UnityEngine;
using System;

//*********************************************************************************************************
//! @class	ST_Singleton
//! @brief	シングルトンパターンを実装する際にご使用ください。
//! @par	要約
//	ゲーム内にひとつしか存在しないクラスを実装する際に使用します。
//	最初に生成されたインスタンスのみを保持し、シーンを跨いでも破棄されません。
//*********************************************************************************************************
public abstract class ST_Singleton<T_TYPE> : MonoBehaviour
	where T_TYPE : ST_Singleton<T_TYPE>
{	
	private static T_TYPE sInstance;

	//! @brief  シングルトンクラスのインスタンスを取得
	//! @return シングルトンクラスのインスタンス
	public static T_TYPE GetInstance()
	{
		if (sInstance == null)
		{
			// Lazy lookup: FindObjectOfType returns null when no active instance exists, so
			// callers can receive null.
			sInstance = UnityEngine.Object.FindObjectOfType(typeof(T_TYPE)) as T_TYPE;
		}
		
		return sInstance;
	}
	
	//! @brief シングルトンクラスのインスタンスの破棄
	public static void Terminate()
	{
		ST_Singleton<T_TYPE>.GetInstance();
		ST.Unity.DestroyGameObject<T_TYPE>(ref sInstance);
	}

	//! @brief Awake が呼ばれるタイミングで呼ばれるメソッド
	protected abstract void Initialize();

	private void Awake()
	{
		// システムに登録されたインスタンスを取得
		T_TYPE aInstance = ST_Singleton<T_TYPE>.GetInstance();

		// まだインスタンスが生成されていない場合
		if (aInstance == null)
		{
			// このインスタンスが 最初に生成されたシングルトンクラス
			aInstance = (this as T_TYPE);
		}
		
		// システムに登録されたインスタンスとは違う場合
		if (aInstance != (this as T_TYPE))
		{
			// このインスタンスは破棄する
			GameObject.Destroy(gameObject);
			// Returning here stops a duplicate from running Initialize or overwriting the static
			// instance.
			return;
		}
		
		// インスタンスを記録
		ST_Singleton<T_TYPE>.sInstance = aInstance;
		
		Initialize();
		
		// 最初に生成されたシングルトンだった場合にのみ以下の処理を行う
		// シーンを破棄しても壊されない属性を付与
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
}
