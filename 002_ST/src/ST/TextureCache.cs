/*
 * Specializes the generic Cache for Texture values: when the cache removes an entry, OnRemove
 * destroys that texture at once through Unity.DestroyImmediate.
 */
using UnityEngine;

namespace ST
{
	//========================================================================
	//	Texture用.
	//========================================================================
	/**
	 * Textureのキャッシュクラス.
	 */
	public abstract class TextureCache<T_KEY> : Cache<T_KEY, Texture>
	{
		//----------------------------------------------------------------
		override protected void OnRemove(Texture iValue)
		{
			Unity.DestroyImmediate(ref iValue);
		}
	}
}
