// Stands in for Unity's engine type UnityEngine.Resources: assets loaded by path from the Resources folder beside UnityEngine.dll.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A ScriptableObject is read from "path.json"; one with no file answers null. Any other asset
	/// (the art is not written) answers a blank placeholder named after the path: a prefab
	/// carrying the asked component, or a blank Texture2D. A path loads once, and is answered
	/// again while it lives.
	/// </summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		public static T Load<T>(string iPath) where T : Object
		{
			return Load(iPath, typeof(T)) as T;
		}

		public static Object Load(string iPath, Type iType)
		{
			string aKey = iType.FullName + ":" + iPath;
			Object aAsset;
			if (!sLoaded.TryGetValue(aKey, out aAsset) || aAsset == null)
			{
				aAsset = LoadFile(iPath, iType) ?? CreatePlaceholder(iPath, iType);
				sLoaded[aKey] = aAsset;
			}
			return aAsset;
		}

		//! @brief The asset is let go: a later Load of its path makes it anew.
		public static void UnloadAsset(Object iAsset)
		{
			foreach (KeyValuePair<string, Object> aPair in new List<KeyValuePair<string, Object>>(sLoaded))
			{
				if (aPair.Value == iAsset)
				{
					sLoaded.Remove(aPair.Key);
				}
			}
		}

		//! @brief Nothing is held that is not used: the operation is done at once.
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		//========================================================================
		//	Internal.
		//========================================================================
		internal static string Root
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources"); }
		}

		internal static void Reset()
		{
			sLoaded.Clear();
		}

		private static Object LoadFile(string iPath, Type iType)
		{
			string aPath = Path.Combine(Root, iPath);
			string aName = Path.GetFileName(iPath);
			if (typeof(ScriptableObject).IsAssignableFrom(iType) && !iType.IsAbstract && File.Exists(aPath + ".json"))
			{
				ScriptableObject aData = ScriptableObject.Create(iType);
				aData.name = aName;
				Serialization.Fill(aData, JObject.Parse(File.ReadAllText(aPath + ".json")));
				aData.Wake();
				return aData;
			}
			return null;
		}

		private static Object CreatePlaceholder(string iPath, Type iType)
		{
			string aName = Path.GetFileName(iPath);
			if (typeof(ScriptableObject).IsAssignableFrom(iType) || iType.IsAbstract)
			{
				return null;
			}
			if (iType == typeof(Object) || iType == typeof(GameObject) || typeof(Component).IsAssignableFrom(iType))
			{
				GameObject aPrefab = new GameObject(aName, true);
				if (!typeof(Component).IsAssignableFrom(iType))
				{
					return aPrefab;
				}
				return aPrefab.GetComponent(iType) ?? aPrefab.AddComponent(iType);
			}
			Object aAsset;
			if (iType.IsAssignableFrom(typeof(Texture2D)))
			{
				aAsset = new Texture2D(1, 1);
			}
			else
			{
				try
				{
					aAsset = (Object) Activator.CreateInstance(iType, true);
				}
				catch (MissingMethodException)
				{
					return null;
				}
			}
			aAsset.name = aName;
			return aAsset;
		}
	}
}
