using UnityEngine;
using ST;

//*********************************************************************************************************
//! @class	ST_ScreenFade
//! @brief	画面フェードクラス
//! @par	要約
//	シーンの遷移時など、画面の明暗を制御する際にご使用ください。
//*********************************************************************************************************
public class ST_ScreenFade : ST_Singleton<ST_ScreenFade>
{
	private Texture2D mTexture2D;		//!< 描画に使用する テクスチャ
	private Rect mRect;					//!< フェードで描画する 矩形 の範囲
	private Color mColor;	            //!< フェードで描画する 矩形と色
	
	private float mFadeSeconds;						//!< フェードする秒数
	private bool mIsFading;							//!< フェードを制御しているか
	/// <summary>
	/// +1 raises alpha (darkens, fade-out) and -1 lowers it (fade-in).
	/// </summary>
	private float mDirection;						//!< アルファ値の増減を設定する
	private GameObject mCallbackObject;				//!< フェード終了時にコールバックさせるゲームオブジェクト
	private string mCallbackMessage;				//!< フェード終了時にコールバックさせるメソッド名

	//! @brief フェードさせる秒数を設定する
	//! @param iSeconds : フェードさせる秒数
	public void SetSeconds(float iSeconds)
	{
		mFadeSeconds = iSeconds;
	}

	//! @brief フェードに掛ける秒数を取得
	//! @return フェードに掛ける秒数
	public float GetSeconds()
	{
		return mFadeSeconds;
	}

	//! @brief フェードを制御しているかどうか
	//! @return	フェードを制御していたら真、していなければ偽
	public bool IsFading()
	{
		return mIsFading;
	}

	//! @brief 色を変更する
	//! @par	概要
	//	フェードで描画する矩形の色を変更します。
	//! @par iColor
	//	変更するパターンカラー
	public void SetColor(Color iColor)
	{
		// Only the alpha of mColor is changed by fading. The tint stays white, so this pixel's
		// colour is what shows.
		mTexture2D.SetPixel(0, 0, iColor);
		mTexture2D.Apply();
	}

	//! @brief フェード開始
	//! @par iIn
	//	真ならフェードイン、偽ならフェードアウト
	//! @par iCallbackObject
	//	フェード終了時にコールバックさせるゲームオブジェクト
	//! @note
	//	コールバックさせるゲームオブジェクトには iCallbackMessage のメソッドが通知されます。
	public void Fade(bool iIn)
	{
		Fade(iIn, null, null);
	}
	public void Fade(bool iIn, GameObject iCallbackObject, string iCallbackMessage)
	{
		// OnGUI() を動作させるために有効にする
		ST_ScreenFade.GetInstance().enabled = true;

		mIsFading = true;
		// Alpha is not reset here, so a fade continues from the current level. A new call replaces
		// any pending callback, and that callback never fires.
		mDirection = iIn? -1.0f: +1.0f;
		mCallbackObject = iCallbackObject;
		mCallbackMessage = iCallbackMessage;
	}

	protected override void Initialize()
	{
		// 矩形の色に使う単色テクスチャを動的に作成
		// ※ 画面の解像度 が変更されても使えるようにするため
		this.mTexture2D = new Texture2D(1,
		                                1,
		                                TextureFormat.ARGB32,
		                                false);
		this.mTexture2D.SetPixel(0, 0, Color.black);
		this.mTexture2D.Apply();
		
		// 矩形の位置とサイズを設定
		this.mRect.x = 0.0f;
		this.mRect.y = 0.0f;
		this.mRect.width = (float)UnityEngine.Screen.width;
		this.mRect.height = (float)UnityEngine.Screen.height;

		// 矩形の色を設定
		this.mColor = Color.white;
		// The overlay starts fully opaque, so the screen stays covered until the first Fade(true).
		this.mColor.a = 1.0f;
		
		// フェードの初期化設定
		this.mFadeSeconds = 0.5f;
		this.mIsFading = false;
		this.mDirection = 1.0f;
	}
	
	/// <summary>
	/// With the default 0.5 s and a 1/60 s frame, alpha moves about 0.033 per frame, so a full fade
	/// takes about 30 frames.
	/// </summary>
	private void Update()
	{
		if (this.mIsFading)
		{
			// フェードの処理
			this.mColor.a = Mathf.Clamp(this.mColor.a + Time.deltaTime / mFadeSeconds * mDirection, 0.0f, 1.0f);
			
			// フェード完了処理
			if (this.mColor.a == 0.0f || this.mColor.a == 1.0f)
			{
				// The exact comparison works because Clamp returns the bound itself.
				this.mIsFading = false;
				
				// フェードが完了したら、OnGUI() メソッド の処理を無効にする
				ST_ScreenFade.GetInstance().enabled = (mColor.a == 0.0f)? false: true;
				
				if (mCallbackObject)
				{
					// The callback fields are cleared before SendMessage, so the receiver can
					// start a new Fade with its own callback without it being wiped.
					GameObject aCallbackObject = mCallbackObject;
					string aCallbackMessage = mCallbackMessage;
					mCallbackObject = null;
					mCallbackMessage = null;
					
					// 指定されたメソッドをコールバックさせる
					aCallbackObject.SendMessage(aCallbackMessage);
				}
			}
		}
	}

	private void OnGUI()
	{
		// 画面のサイズに矩形の大きさを合わせる
		this.mRect.width = (float)UnityEngine.Screen.width;
		this.mRect.height = (float)UnityEngine.Screen.height;
		
		// 変更を加える前のカラーを取得
		Color aColor = GUI.color;
		
		// フェードを行うテクスチャのカラーを変更する
		GUI.color = mColor;
		
		// フェードを行うテクスチャを描画する
		GUI.DrawTexture(mRect, mTexture2D);

		// 変更を加えたカラーをもとに戻す
		GUI.color = aColor;
	}
}
