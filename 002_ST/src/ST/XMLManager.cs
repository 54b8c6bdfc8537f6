using UnityEngine;

namespace ST
{
	/**
	 * XML系を管理するクラス.
	 */
	public static class XMLManager
	{
		//========================================================================
		//	定数.
		//========================================================================
		private	const string	EXTENSION = ".asset";
		
		//========================================================================
		//	パブリック.
		//========================================================================
		/**
		 * XMLを取得する.
		 * @param	iPath		ファイル名.
		 * @param	iIsCreate	不在時に生成するか.
		 * @return	XMLファイル.
		 */
		public static T_TYPE Get<T_TYPE>(string iPath, bool iIsCreate = false) where T_TYPE : ScriptableObject
		{
			// The .asset extension is appended here, so callers pass the name without the
			// extension.
			return ST.Resources.GetScriptableST<T_TYPE>(GetResourcePath(iPath), iIsCreate);
		}
		
		/**
		 * アセットパスを取得する(Assets から始まるパス).
		 * @param	iPath	ファイル名.
		 * @retval	アセットパス.
		 */
		public static string GetAssetPath(string iPath)
		{
			return Resources.GetAssetPathST(iPath + EXTENSION);
		}
		
		/**
		 * リソースパスを取得する.
		 * @param	iPath	ファイル名.
		 * @retval	リソースパス.
		 */
		public static string GetResourcePath(string iPath)
		{
			return iPath + EXTENSION;
		}
	}
}
