using UnityEngine;

namespace ST
{
	/**
	 * UnityAPIに属する関数を使用するためのクラス.
	 * 各ゲーム固有の関数へ変更を禁止する.
	 * カテゴリ分けして、クラスを分けることを禁止する.
	 * クラスの依存を避けるため、本クラスでの使用に制限する.
	 */
	public static class Unity
	{
		//========================================================================
		//	Instantiate系.
		//========================================================================
		/**
		 * UObjectを生成する.
		 * インスタンスが生成される際に、インスペクタで設定されていたHyrarchy上の位置情報が反映される.
		 * 位置指定と親子設定は反映されないので注意すること.
		 * @param	iResource		複製元のリソース.
		 * @param	iParent			親Transform.
		 * @return	生成したインスタンス.
		 */
		public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Transform iParent = null) where T_TYPE : Component
		{
			// The position is zero under the parent, while the prefab's own local values are
			// copied by the caller.
			return Instantiate(iResource.gameObject, iParent, Vector3.zero, Quaternion.identity).GetComponent<T_TYPE>();
		}
		
		/**
		 * UObjectを生成する.
		 * インスタンスが生成される際に、インスペクタで設定されていたHyrarchy上の位置情報が反映される.
		 * 位置指定と親子設定は反映されないので注意すること.
		 * @param	iResource		複製元のリソース.
		 * @param	iPosition		位置情報.
		 * @param	iRotation		回転情報.
		 * @return	生成したインスタンス.
		 */
		public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Vector3 iPosition, Quaternion iRotation) where T_TYPE : Component
		{
			// Parent は常に null.
			return Instantiate(iResource.gameObject, null, iPosition, iRotation).GetComponent<T_TYPE>();
		}
		
		
		/**
		 * UObjectを生成する.
		 * @param	iResource		複製元のリソース.
		 * @param	iParent			親Transform.
		 * @param	iPosition		位置情報.
		 * @param	iRotation		回転情報.
		 * @return	生成したインスタンス.
		 */
		public static T_TYPE Instantiate<T_TYPE>(T_TYPE iResource, Transform iParent, Vector3 iPosition, Quaternion iRotation) where T_TYPE : Component
		{
			return Instantiate(iResource.gameObject, iParent, iPosition, iRotation).GetComponent<T_TYPE>();
		}
		
		//========================================================================
		/**
		 * GameObjectを生成する.
		 * インスタンスが生成される際に、インスペクタで設定されていたHyrarchy上の位置情報が反映される.
		 * 位置指定と親子設定は反映されないので注意すること.
		 * @param	iResource		複製元のリソース.
		 * @param	iParent			親Transform.
		 * @return	生成したインスタンス.
		 */
		public static GameObject Instantiate(GameObject iResource, Transform iParent = null)
		{
			return Instantiate(iResource, iParent, Vector3.zero, Quaternion.identity);
		}
		
		/**
		 * GameObjectを生成する.
		 * インスタンスが生成される際に、インスペクタで設定されていたHyrarchy上の位置情報が反映される.
		 * 位置指定と親子設定は反映されないので注意すること.
		 * @param	iResource		複製元のリソース.
		 * @param	iPosition		位置情報.
		 * @param	iRotation		回転情報.
		 * @return	生成したインスタンス.
		 */
		public static GameObject Instantiate(GameObject iResource, Vector3 iPosition, Quaternion iRotation)
		{
			// Parent は常に null.
			return Instantiate(iResource, null, iPosition, iRotation);
		}
		
		/**
		 * GameObjectを生成する.
		 * @param	iResource		複製元のリソース.
		 * @param	iParent			親Transform.
		 * @param	iPosition		位置情報.
		 * @param	iRotation		回転情報.
		 * @retval	生成したインスタンス.
		 */
		public static GameObject Instantiate(GameObject iResource, Transform iParent, Vector3 iPosition, Quaternion iRotation)
		{
			// A shared helper transform converts local position and rotation under the parent into
			// world values for Object.Instantiate.
			var	aInstantiateLocator	= GetInstantiateLocator();
			aInstantiateLocator.parent		= iParent;
			
			aInstantiateLocator.localPosition	= iPosition;
			aInstantiateLocator.localRotation	= iRotation;
			aInstantiateLocator.localScale		= Vector3.one;
			
			GameObject	aInstance	= (GameObject) Object.Instantiate(iResource, aInstantiateLocator.position, aInstantiateLocator.rotation);
			
			if (aInstance != null)
			{
				Transform	aInstanceTransform	= aInstance.GetComponent<Transform>();
				
				// スケールは保持.
				Vector3		aScale				= aInstanceTransform.localScale;
				
				// 回転を保持するために、親を設定する方式を採用.
				aInstanceTransform.parent		= iParent;
				aInstanceTransform.localScale	= aScale;
			}
			
			// The locator is detached again so that destroying the parent never destroys it.
			aInstantiateLocator.parent	= null;
			
			return aInstance;
		}
		
		//========================================================================
		//	生成系.
		//========================================================================
		/**
		 * ComponentをGameObjectにアタッチさせて生成する.
		 * @param	iName	名前.
		 * @param	iParent	親.
		 * @retval	生成したインスタンス.
		 */
		public static T_COMPONENT CreateComponent<T_COMPONENT>(string iName, Transform iParent = null) where T_COMPONENT : Component
		{
			return CreateGameObject(iName, iParent).AddComponent<T_COMPONENT>();
		}
		
		/**
		 * GameObjectを生成する.
		 * @param	iName	名前.
		 * @param	iParent	親.
		 * @retval	生成したインスタンス.
		 */
		public static GameObject CreateGameObject(string iName, Transform iParent = null)
		{
			GameObject	aObject	= new GameObject(iName);
			
			Transform	aTransform	= aObject.transform;
			aTransform.parent			= iParent;
			aTransform.localPosition	= Vector3.zero;
			aTransform.localRotation	= Quaternion.identity;
			aTransform.localScale		= Vector3.one;
			
			return aObject;
		}
		
		//========================================================================
		//	Destroy系.
		//========================================================================
		/**
		 * GameObjectを遅延破棄して、格納しているオブジェクトを破棄する.
		 * @param	ioObject	破棄するオブジェクト.
		 */
		public static void Destroy(ref GameObject ioObject)
		{
			if (ioObject != null)
			{
				Object.Destroy(ioObject);
				ioObject	= null;
			}
		}
		
		/**
		 * GameObjectを即時破棄して、格納しているオブジェクトを破棄する.
		 * @param	ioObject	破棄するオブジェクト.
		 */
		public static void DestroyImmediate(ref GameObject ioObject)
		{
			if (ioObject != null)
			{
				Object.DestroyImmediate(ioObject);
				ioObject	= null;
			}
		}

		/**
		 * GameObjectを遅延破棄して、格納しているコンポーネントを破棄する(純粋なクラスは受け付けない).
		 * @param	ioComponent	破棄するコンポーネント.
		 */
		public static void DestroyGameObject<T_COMPONENT>(ref T_COMPONENT ioComponent) where T_COMPONENT : Component
		{
			if (ioComponent != null)
			{
				Object.Destroy(ioComponent.gameObject);
				ioComponent	= null;
			}
		}
		
		/**
		 * GameObjectを即時破棄して、格納しているコンポーネントを破棄する(純粋なクラスは受け付けない).
		 * @param	ioComponent	破棄するコンポーネント.
		 */
		public static void DestroyGameObjectImmediate<T_COMPONENT>(ref T_COMPONENT ioComponent) where T_COMPONENT : Component
		{
			if (ioComponent != null)
			{
				Object.DestroyImmediate(ioComponent.gameObject);
				ioComponent	= null;
			}
		}
		
		//========================================================================
		/**
		 * Objectを遅延破棄して、格納しているオブジェクトを破棄する.
		 * @param	ioObject	破棄するオブジェクト.
		 */
		public static void Destroy<T_OBJECT>(ref T_OBJECT ioObject) where T_OBJECT : Object
		{
			if (ioObject != null)
			{
				Object.Destroy(ioObject);
				ioObject	= null;
			}
		}
		
		/**
		 * Objectを即時破棄して、格納しているオブジェクトを破棄する.
		 * @param	ioObject	破棄するオブジェクト.
		 */
		public static void DestroyImmediate<T_OBJECT>(ref T_OBJECT ioObject) where T_OBJECT : Object
		{
			if (ioObject != null)
			{
				Object.DestroyImmediate(ioObject);
				ioObject	= null;
			}
		}
		
		/**
		 * 指定したTransformのすべての子オブジェクトを遅延破棄する.
		 * @param	iTransform	Transform.
		 */
		public static void DestroyChildren(Transform iTransform)
		{
			if (iTransform != null)
			{
				// Object.Destroy is deferred, so iterating the children while destroying them is
				// allowed here.
				foreach (Transform aChildTransform in iTransform)
				{
					Object.Destroy(aChildTransform.gameObject);
				}
			}
		}
		
		//========================================================================
		//	検索.
		//========================================================================
		/**
		 * タグからGameObjectを検索する.
		 * @param	iTag	タグ名.
		 */
		public static GameObject FindWithTag(string iTag)
		{
			return GameObject.FindWithTag(iTag);
		}
		
		/**
		 * タグからGameObjectを検索して、コンポーネントを取得する.
		 * @param	iTag	タグ名.
		 */
		public static T_TYPE FindWithTag<T_TYPE>(string iTag) where T_TYPE : Component
		{
			GameObject	aObject	= FindWithTag(iTag);
			
			return (aObject != null) ? aObject.GetComponent<T_TYPE>() : null;
		}
		
		/**
		 * レイヤーマスクを取得する.
		 * @param	iLayers	レイヤー.
		 */
		public static LayerMask GetLayerMask(params object[] iLayers)
		{
			// アタッチ時以外は、任意のレイヤーになるため、LayerMaskを 0 で初期化する必要がある.
			LayerMask	aMask	= 0;
			
			foreach (object aLayer in iLayers)
			{
				// Each value is cast from a boxed int, so it must be an int or an int-based enum;
				// values above 31 wrap.
				aMask	|= 1 << ((int) aLayer & 31);
			}
			
			return aMask;
		}
		
		//========================================================================
		//	非公開.
		//========================================================================
		// インスタンス生成のためのロケーション.
		private const	string	INSTANTIATE_LOCATOR_NAME	= "ST_Unity_InstnatiateLocator";
		private static	Transform	sInstantiateLocator	= null;
		
		private static Transform GetInstantiateLocator()
		{
			if (sInstantiateLocator == null)
			{
				// Created lazily and recreated if it is destroyed.
				sInstantiateLocator	= new GameObject(INSTANTIATE_LOCATOR_NAME).transform;
				
				// シーンを変更しても削除されないようにしている(ロケーターは作り直しても良い).
				sInstantiateLocator.hideFlags	= HideFlags.HideAndDontSave;
			}
			
			return sInstantiateLocator;
		}
	}
}
