/*
 * Caches Texture2D objects in three dictionaries: textures bundled under Resources, plain images
 * keyed by URL, and alpha-masked copies keyed by the same URL. Each entry keeps a reference count,
 * and one static kilobyte total is shared by all instances. Web loads run as coroutines. A request
 * for a URL that is already loading waits for that load, then is served from memory, from the
 * ImageCache disk copy found by file name, or from a download that is then saved there. Masked
 * loads reuse the plain loader and copy the mask's alpha onto its result. Past the megabyte limit,
 * the oldest auto-release entries are destroyed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Util {
public class ResourceManager : MonoBehaviour {

	/** テクスチャキャッシュ */
	private Dictionary<string, TextureDetails> textures = new Dictionary<string, TextureDetails>();
	/** リソース テクスチャキャッシュ */
	private Dictionary<string, TextureDetails> resourceTextures = new Dictionary<string, TextureDetails>();
	/** マスクテクスチャキャッシュ */
	private Dictionary<string, TextureDetails> maskedTextures = new Dictionary<string, TextureDetails>();

	/** 現在読み込み中のテクスチャのURL */
	private List<string> loadingTextureUrls = new List<string>();
	/** 現在読み込み中のマスクされたテクスチャのURL */
	private List<string> loadingMaskedTextureUrls = new List<string>();


	/** テクスチャキャッシュ全体のサイズ */
	private static int textureTotalMemSizeKB = 0;
	/** テクスチャキャッシュの最大サイズ */
	private static int textureMaxMemSizeMB = 512;

	/// <summary>
	/// The loaders run coroutines through StartCoroutine, so callers need a component on a live
	/// GameObject rather than a plain object.
	/// </summary>
	public static ResourceManager Create()
	{
		var obj = new GameObject("ResourceManager");
		return obj.AddComponent<ResourceManager>();
	}






	/// <summary>
	/// A cached path gets its count raised and the same texture back. Entries here are removed only
	/// by Release, because eviction and ReleaseTexture look only at the URL dictionaries.
	/// </summary>
	public Texture2D  LoadTextureFromResource(string path,bool autoRelease)
	{
		if(resourceTextures.ContainsKey(path)) {
			var td = resourceTextures[path];
			td.referenceCount++;
			td.lastAccessAt = DateTime.Now;
			return td.texture;
		}

		var tmpTextureDetail = new TextureDetails();
		tmpTextureDetail.texture = Resources.Load(path,typeof(Texture2D)) as Texture2D;
		tmpTextureDetail.autoRelease = autoRelease;
		tmpTextureDetail.referenceCount++;
		tmpTextureDetail.lastAccessAt = DateTime.Now;
		// Integer division rounds down, so a 256x256 texture with one mip (262144 bytes) counts as
		// 256 KB, and anything under 1024 bytes counts as 0.
		tmpTextureDetail.memSizeKB = CalculateTextureSizeBytes(tmpTextureDetail.texture) / 1024;

		textureTotalMemSizeKB += tmpTextureDetail.memSizeKB;
		resourceTextures.Add(path, tmpTextureDetail);

		return tmpTextureDetail.texture;
	}


	public void TextureFromCacheOrDownloadOrMemory(string url, bool autoRelease, Action<Texture2D> callback) {
		StartCoroutine(LoadTextureCoroutine(url,autoRelease,callback));
	}

	private IEnumerator LoadTextureCoroutine(string url, bool autoRelease, Action<Texture2D> callback)
	{
		// This waits a frame at a time while the same URL is loading, so the waiting request finds
		// the finished entry instead of loading it again. A second Dictionary.Add with the same
		// key would throw. If the first load failed, the waiting request tries the load itself.
		while(loadingTextureUrls.Contains(url)) {
			yield return 1;
		}
		if(textures.ContainsKey(url)) {
			var td = textures [url];
			td.referenceCount++;
			td.lastAccessAt = DateTime.Now;
			callback (td.texture);
			yield break;
		}


		// The URL is marked before the first yield and is unmarked on both the disk path and the
		// download path below.
		loadingTextureUrls.Add (url);

		var matchUrl = url;

		// The disk cache is keyed by file name alone, so two URLs ending in the same file name
		// share one cached file.
		var fileName = Path.GetFileName(matchUrl);

		bool isDownload = false;
		// Documentフォルダ内に存在するかチェック
		if( ImageCache.IsExist(fileName)) {
			matchUrl =  "file://" + ImageCache.GetFullPath(fileName);
			// キャッシュから読み込む
			var texture = new Texture2D(4, 4);

			// LoadImage resizes the 4x4 placeholder to the stored image's real size.
			texture.LoadImage (System.IO.File.ReadAllBytes (ImageCache.GetFullPath (fileName)));

			SetTextureDetails(texture,url,autoRelease);

			callback(texture);
			loadingTextureUrls.Remove(url);
			yield break;
		}

		isDownload = true;
		WWW www = new WWW(url);
		yield return www;
		if(string.IsNullOrEmpty(www.error)) {

			// メモリ上を開放する必要があるかチェック
			if( textureTotalMemSizeKB / 1024 > textureMaxMemSizeMB  ) {
				ReleaseOldTextures();
			}

			var texture = new Texture2D(4, 4);
			www.LoadImageIntoTexture(texture);
			if(isDownload) {
				ImageCache.Save(fileName,www.bytes);
			}

			SetTextureDetails(texture,url,autoRelease);
			callback(texture);
		} else {
			// On error nothing is cached, so a later request for this URL downloads again.
			callback(null);
		}
		www.Dispose();
		loadingTextureUrls.Remove(url);
	}




	/// <summary>
	/// The new entry starts with a count of 1. Add throws on a duplicate URL, so this depends on
	/// the loading-list guard above.
	/// </summary>
	private void SetTextureDetails(Texture2D texture, string url, bool autoRelease) {
		var tmpTextureDetail = new TextureDetails();
		tmpTextureDetail.texture = texture;
		tmpTextureDetail.autoRelease = autoRelease;
		tmpTextureDetail.referenceCount++;
		tmpTextureDetail.lastAccessAt = DateTime.Now;
		tmpTextureDetail.memSizeKB = CalculateTextureSizeBytes(tmpTextureDetail.texture) / 1024;

		textureTotalMemSizeKB += tmpTextureDetail.memSizeKB;
		textures.Add(url, tmpTextureDetail);
	}


	public void MaskedTextureFromCacheOrDownloadOrMemory(string url, Texture2D mask, bool autoRelease, Action<Texture2D> callback) {
		StartCoroutine(LoadMaskedTextureCoroutine (url,autoRelease,mask,callback));
	}

	private IEnumerator LoadMaskedTextureCoroutine(string url, bool autoRelease, Texture2D mask, Action<Texture2D> callback){
		// A null or empty URL gets a null callback at once and never reaches the loaders.
		if( string.IsNullOrEmpty(url) ) {
			callback (null);
			yield break;
		}
		while(loadingMaskedTextureUrls.Contains(url)) {
			yield return 1;
		}

		if (maskedTextures.ContainsKey (url)) {
			var td = maskedTextures [url];

			td.referenceCount++;
			// The first masked load also counted one use of the plain texture, so each masked hit
			// raises both counts. ReleaseTexture lowers both under the same URL, which keeps the
			// two counts paired.
			if (textures.ContainsKey (url)) {
				var plain = textures [url];
				plain.referenceCount++;
			}
			td.lastAccessAt = DateTime.Now;
			callback (td.texture);
			yield break;
		}


		loadingMaskedTextureUrls.Add (url);

		TextureFromCacheOrDownloadOrMemory (url, autoRelease,
			delegate(Texture2D tex) {
				// This callback runs once the plain load ends, whether it succeeded or failed, so
				// the URL is unmarked on every path.
				loadingMaskedTextureUrls.Remove (url);
				if (tex == null) {
					callback (null);
					return;
				}

				var texture = LoadIntoTextureAlpha(tex, mask);
				if (texture != null) {
					// メモリ上を開放する必要があるかチェック
					if( textureTotalMemSizeKB / 1024 > textureMaxMemSizeMB  ) {
						ReleaseOldMaskedTextures();
					}

					var tmpTextureDetail = new TextureDetails();
					tmpTextureDetail.texture = texture;
					tmpTextureDetail.autoRelease = autoRelease;
					tmpTextureDetail.referenceCount++;
					tmpTextureDetail.lastAccessAt = DateTime.Now;
					tmpTextureDetail.memSizeKB = CalculateTextureSizeBytes(tmpTextureDetail.texture) / 1024;

					textureTotalMemSizeKB += tmpTextureDetail.memSizeKB;
					maskedTextures.Add(url, tmpTextureDetail);

					callback (texture);
				} else {
					callback (null);
				}
				return;
			}
		);
	}

	/** 原画像を指備あるアルファチャンネルで上書きしたテクスチャを返す */
	public static Texture2D LoadIntoTextureAlpha(Texture2D original, Texture2D mask) {
		// The two pixel arrays are indexed in parallel, so the sizes must match exactly. A 128x128
		// image with a 64x64 mask returns null.
		if (original.width != mask.width || original.height != mask.height)
			return null;

		/** 元絵と同じサイズのテクスチャを用意する */
		Texture2D output = new Texture2D (original.width, original.height);

		/** 元絵・防護壁の明るさ情報を記録する配列を用意する */
		Color32[] texBasePixels = original.GetPixels32 ();
		Color32[] texMaskPixels = mask.GetPixels32 ();

		/** テクスチャのピクセル情報（明るさなど）を記録する配列を用意する */
		Color32[] outputPixels = new Color32[texBasePixels.Length];

		// Each output pixel takes its RGB from the original and only its alpha from the mask.
		for (int i = 0; i < texBasePixels.Length; i++) {
			/** RGB値は元絵のまま入れておく */
			outputPixels [i].r = texBasePixels [i].r;
			outputPixels [i].g = texBasePixels [i].g;
			outputPixels [i].b = texBasePixels [i].b;

			/** アルファだけ防護壁を適用する */
			outputPixels [i].a = texMaskPixels [i].a;
		}

		output.SetPixels32 (outputPixels);
		// Apply uploads the pixels set above so that the texture shows them.
		output.Apply ();

		return output;
	}


	// テクスチャのバイトサイズを計算->キャッシュ
	private int CalculateTextureSizeBytes(Texture tTexture)
	{
		// This estimate assumes 4 bytes per pixel whatever the real format, and halves the width
		// and height per mip level. For example, 256x256 with 3 mips gives 262144 + 65536 + 16384
		// = 344064 bytes, which is 336 KB. A cubemap counts 6 faces with no mips. Any other
		// texture type counts 0.
		int tWidth = tTexture.width;
		int tHeight = tTexture.height;
		if (tTexture is Texture2D)
		{
			Texture2D tTex2D = tTexture as Texture2D;
			int bitsPerPixel = 32;
			int mipMapCount = tTex2D.mipmapCount;
			int mipLevel = 1;
			int tSize = 0;
			while (mipLevel <= mipMapCount)
			{
				tSize += tWidth * tHeight * bitsPerPixel / 8;
				tWidth /= 2;
				tHeight /= 2;
				mipLevel++;
			}
			return tSize;
		}
		if (tTexture is Cubemap)
		{
			int bitsPerPixel = 32;
			return (tWidth * tHeight * 6 * bitsPerPixel / 8);
		}
		return 0;
	}

	// 保持しているテクスチャの最大サイズが指定に値以下になるまで開放する
	private void ReleaseOldTextures() {
		// The entries are copied because removing from a dictionary while enumerating it throws.
		// They are sorted so the least recently accessed come first. Entries whose autoRelease is
		// false are skipped, and reference counts are not consulted. The loop stops once the total
		// is under the limit or the list runs out, so the total can stay above the limit.
		var sortedTextures = new List<KeyValuePair<string,TextureDetails>>(textures);
		sortedTextures.Sort(
			delegate(KeyValuePair<string, TextureDetails> a,  KeyValuePair<string, TextureDetails> b) {
				return System.DateTime.Compare(a.Value.lastAccessAt, b.Value.lastAccessAt);

			}
		);
		int count = 0;
		while(textureTotalMemSizeKB / 1024 > textureMaxMemSizeMB && count < sortedTextures.Count) {
			// 最大数をオーバーしているので古いやつから削除する
			if(sortedTextures[count].Value.autoRelease) {
				UnityEngine.Object.Destroy(sortedTextures[count].Value.texture);
				textureTotalMemSizeKB -= sortedTextures[count].Value.memSizeKB;
				textures.Remove(sortedTextures[count].Key);
			}
			count++;
		}
	}

	private void ReleaseOldMaskedTextures() {
		// This works the same as ReleaseOldTextures but on maskedTextures, and logs each removal
		// when the FAS log level is Verbose or lower.
		var sortedTextures = new List<KeyValuePair<string,TextureDetails>>(maskedTextures);
		sortedTextures.Sort(
			delegate(KeyValuePair<string, TextureDetails> a,  KeyValuePair<string, TextureDetails> b) {
				return System.DateTime.Compare(a.Value.lastAccessAt, b.Value.lastAccessAt);

			}
		);
		int count = 0;
		while(textureTotalMemSizeKB / 1024 > textureMaxMemSizeMB && count < sortedTextures.Count) {
			// 最大数をオーバーしているので古いやつから削除する
			if(sortedTextures[count].Value.autoRelease) {
				if (FAS.Instance.LogLevel <= FAS.LogLevels.Verbose) {
					Debug.Log( "ReleaseOldMaskedTextures : " +sortedTextures[count].Value);
				}
				UnityEngine.Object.Destroy(sortedTextures[count].Value.texture);
				textureTotalMemSizeKB -= sortedTextures[count].Value.memSizeKB;
				maskedTextures.Remove(sortedTextures[count].Key);
			}
			count++;
		}
	}

	/** 自動でリリースするテクスチャの上限(MB) */
	public static void SetTextureMaximumMemSizeMB(int size) {
		// The limit is static, so it applies to every instance and takes effect at the next
		// eviction check.
		textureMaxMemSizeMB = size;
	}

	/// <summary>
	/// This lowers the count under the URL in both the plain and masked caches and frees an entry
	/// once its count drops below 1. Unknown URLs are ignored.
	/// </summary>
	public void ReleaseTexture(string url){
		if( string.IsNullOrEmpty(url) ) {
			return;
		}
		if (textures.ContainsKey (url)) {
			var td = textures [url];

			td.referenceCount--;

			if (td.referenceCount < 1) {
				// このテクスチャを使用しているところがなくなったので削除する
				UnityEngine.Object.Destroy (td.texture);
				textureTotalMemSizeKB -= td.memSizeKB;
				textures.Remove (url);
			}
		}

		if (maskedTextures.ContainsKey (url)) {
			var td = maskedTextures [url];

			td.referenceCount--;

			if (td.referenceCount < 1) {
				// このテクスチャを使用しているところがなくなったので削除する
				UnityEngine.Object.Destroy (td.texture);
				textureTotalMemSizeKB -= td.memSizeKB;
				maskedTextures.Remove (url);
			}
		}

	}


	/** このテクスチャキャッシュを開放する */
	public void Release(){
		// Each entry's size is subtracted from the shared static total, so other instances' sizes
		// stay counted.
		foreach(var pair in textures) {
			textureTotalMemSizeKB -= pair.Value.memSizeKB;
			UnityEngine.Object.Destroy(pair.Value.texture);
		}
		textures.Clear();
		foreach(var pair in maskedTextures) {
			textureTotalMemSizeKB -= pair.Value.memSizeKB;
			UnityEngine.Object.Destroy(pair.Value.texture);
		}
		maskedTextures.Clear();
		foreach(var pair in resourceTextures) {
			textureTotalMemSizeKB -= pair.Value.memSizeKB;
			// Resource textures came from Resources.Load, so they are freed with
			// Resources.UnloadAsset rather than Destroy.
			Resources.UnloadAsset(pair.Value.texture);
		}
		resourceTextures.Clear();
	}

}
}
