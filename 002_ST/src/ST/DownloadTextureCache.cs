/*
 * Caches textures by URL and downloads them one at a time. LoadTexture returns a cached texture at
 * once; otherwise it registers an entry and returns null. When no download is running, it starts a
 * single coroutine on the MonoBehaviour given to SetMonoBehaviour. That coroutine fetches each
 * pending entry with WWW, fills in the texture, or marks the entry Failed, and raises
 * DownloadedEvent on success. It keeps picking the next pending entry until none is left. Removing
 * an entry passes its texture to Unity.DestroyImmediate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ST {
public class DownloadTextureCache : Cache<string,DownloadTextureCache.DownloadTexture> {
	public class DownloadTexture {
		public string	URL;
		public Texture	Texture;
		public bool		Failed;
	}

	MonoBehaviour	mMono;
	DownloadTexture	mDownloadingTexture;
	public Event<string>	DownloadedEvent = new Event<string>( (string iURL) => {} );


	// ====================================

	public void			SetMonoBehaviour( MonoBehaviour iMono )		{ mMono = iMono; }

	// ----------------------------------------------------------------

	public Texture		LoadTexture( string iURL )
	{
		DownloadTexture aTexture = Get( iURL );

		// An entry that is still downloading, or that has Failed, also returns here with a null
		// Texture, so callers keep asking until DownloadedEvent reports the URL.
		if( aTexture != null ) {
			return aTexture.Texture;
		}

		aTexture = new DownloadTexture();
		aTexture.URL	 = iURL;
		aTexture.Texture = null;
		Add( iURL, aTexture );

		// ダウンロン中でなければ、ダウンロード処理を開始する
		if( mDownloadingTexture == null ) {
			mDownloadingTexture = aTexture;

			// mMono must already be set through SetMonoBehaviour, because the first cache miss
			// dereferences it.
			mMono.StartCoroutine( Download() );
		}

		return null;
	}

	// ----------------------------------------------------------------

	protected override void		OnRemove( DownloadTexture iValue )
	{
		Unity.DestroyImmediate( ref iValue.Texture );
	}

	// ====================================

	void	Awake()
	{
		mMono				= null;
		mDownloadingTexture	= null;
	}
	IEnumerator		Download()
	{
		while( mDownloadingTexture != null ) {
			// 未取得テクスチャーをダウンロードする
			using( WWW aWWW = new WWW( mDownloadingTexture.URL ) ) {
				yield return aWWW;

				if( aWWW.error == null ) {
					mDownloadingTexture.Texture = aWWW.texture;
					DownloadedEvent.Invoke( mDownloadingTexture.URL );
				} else {
					mDownloadingTexture.Failed = true;
				}
			}
			mDownloadingTexture	= null;

			// 次の需要があるかチェックする
			foreach( DownloadTexture aDownload in GetDictionary().Values ) {
				// The first pending entry in dictionary enumeration order is taken next. Failed
				// entries are skipped, so they are never retried, and the coroutine ends once no
				// entry is left without a texture.
				if( aDownload.Texture == null && !aDownload.Failed ) {
					mDownloadingTexture = aDownload;

					break;
				}
			}
		}
	}
}
} // namespace ST
