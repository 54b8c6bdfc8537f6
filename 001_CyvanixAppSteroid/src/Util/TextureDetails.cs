/*
 * Holds one ResourceManager cache entry: its texture, estimated KB size, reference count, last
 * access time and auto-release flag.
 */
using UnityEngine;
using System;

namespace Cyvanix.AppSteroid.Util {
public class TextureDetails  {
	/** 自動開放する場合はtrue */
	public bool autoRelease;
	/** テクスチャが使用されている場所の数 */
	public int referenceCount;
	/** 最後に使われた日 */
	public DateTime lastAccessAt;

	public int memSizeKB;
	public Texture2D texture;
}

}
