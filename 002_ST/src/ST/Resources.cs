/*
 * Thin wrappers over Unity's Resources.Load. The ST variants put the STAssets/ folder in front of
 * the path and forward to the plain versions, and GetAssetPath builds a project path under
 * Assets/Resources/.
 */
using System.IO;

using UnityEngine;

namespace ST
{
	public static class Resources
	{
		private const string ST_ASSET_PREFIX = "STAssets/";

		public static T_TYPE GetST<T_TYPE>(string iPath) where T_TYPE : Object
		{
			return Get<T_TYPE>(ST_ASSET_PREFIX + iPath);
		}

		public static T_TYPE Get<T_TYPE>(string iPath) where T_TYPE : Object
		{
			return UnityEngine.Resources.Load<T_TYPE>(iPath);
		}

		public static T_TYPE GetScriptableST<T_TYPE>(string iPath, bool iIsCreate = false) where T_TYPE : ScriptableObject
		{
			return GetScriptable<T_TYPE>(ST_ASSET_PREFIX + iPath, iIsCreate);
		}

		public static T_TYPE GetScriptable<T_TYPE>(string iPath, bool iIsCreate = false) where T_TYPE : ScriptableObject
		{
			T_TYPE o_tType = null;

			// Resources.Load expects paths without an extension, so "Items/Sword.asset" becomes
			// "Items/Sword". With iIsCreate set, a new in-memory instance is returned when nothing
			// loads; otherwise the result is null.
			string tPath = Path.ChangeExtension(iPath, null);
			o_tType = UnityEngine.Resources.Load<T_TYPE>(tPath);

			if (o_tType == null && iIsCreate)
			{
				o_tType = ScriptableObject.CreateInstance<T_TYPE>();
			}

			return o_tType;
		}

		public static string GetAssetPathST(string iPath)
		{
			return GetAssetPath(ST_ASSET_PREFIX + iPath);
		}

		public static string GetAssetPath(string iPath)
		{
			return "Assets/Resources/" + iPath;
		}
	}
}
