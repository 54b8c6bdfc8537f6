using System;
using System.Collections;
using Facebook;
using ST;

/// <summary>
/// FacebookAPIベース.
/// </summary>
public abstract class FacebookAPI : AsyncAPI<FacebookManager>
{
	private	const float	TIME_OUT_SECONDS=10;					///< 通信タイムアウト時間.

	private	HttpMethod	mMethod;								///< メソッド指定.
	private	bool		mIsResult;								///< 結果を受け取ったか.
	private	float		mSeconds;								///< 通信経過時間.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="iName">名前.</param>
	/// <param name="iMethod">メソッド.</param>
	public	FacebookAPI(string iName,HttpMethod iMethod=0) : base(iName)
	{
		mMethod=iMethod;
		mIsResult=false;
		mSeconds=0;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="iCallback">通信完了時のコールバック (デフォルトはnull).</param>
	/// <returns>falseならエラー</returns>
	public new bool	Initialize(Event<FacebookAPI> iCallback=null)
	{
		// The flags are reset after the base setup succeeds, so a reused instance waits again
		// instead of finishing at once.
		if (!Initialize(Connect<FacebookAPI>(iCallback)))	return	false;
		mIsResult=false;
		mSeconds=0;
		return	true;
	}

	/// <summary>
	/// 結果を受け取ったか.
	/// </summary>
	/// <returns>結果を受け取ったか</returns>
	protected	bool	IsResult()	{ return	mIsResult; }

	/// <summary>
	/// 通信処理.
	/// </summary>
	/// <returns>コルーチンインターフェイス</returns>
	protected override IEnumerator	Process()
	{
		Log("EndPoint = "+GetEndpoint());
		FB.API(GetEndpoint(),mMethod,OnResult);
		mSeconds=0;
		// The loop polls once per frame; a timeout sets the error and leaves without a result.
		while(!mIsResult)
		{
			if (CheckTimeOut(TIME_OUT_SECONDS))
			{
				SetError(true);
				break;
			}
			yield return	null;
		}
	}

	/// <summary>
	/// エンドポイントの取得.
	/// </summary>
	/// <returns>エンドポイント</returns>
	protected virtual	string	GetEndpoint()	{ return	null; }
	/// <summary>
	/// レスポンスの受け取り時の処理.
	/// </summary>
	/// <param name="iParameters">取得JSON</param>
	protected virtual	void	OnResponse(JSONParameters iParameters)	{}

	protected	void	OnResult(FBResult iResult)
	{
		if (iResult.Error==null)
		{
			Log("OnResult():"+iResult.Text);
			string		anJSON=UnescapeUnicode(iResult.Text);
			JSONParameters	anParameters=new JSONParameters();
			// Only text that starts with '{' is parsed; anything else reaches OnResponse as empty
			// parameters.
			if (anJSON!=null && anJSON.Length>0 && anJSON[0]=='{')	anParameters.SetParameters(anJSON);
			OnResponse(anParameters);
		}
		else
		{
			Error("OnResult():"+iResult.Error);
			SetError(true);
		}
		// This is set on both success and error, so Process always stops waiting once the SDK
		// answers.
		mIsResult=true;
	}

	/// <summary>
	/// タイムアウトチェック.
	/// </summary>
	/// <param name="iSeconds">秒数</param>
	/// <returns>tureでタイムアウト</returns>
	protected	bool	CheckTimeOut(float iSeconds=TIME_OUT_SECONDS)
	{
		// Each call adds one frame's delta, so it must be called exactly once per frame for the
		// limit to mean seconds.
		mSeconds+=ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		return	mSeconds>=iSeconds;
	}

	/// <summary>
	/// Unicode文字列へのエンコードを除去する.
	/// </summary>
	/// <param name="iText">エンコードしてある文字列.</param>
	/// <returns>Unicode文字列を含むエンコードされていない文字列</returns>
	protected	static string	UnescapeUnicode(string iText)
	{
		if (iText==null)	return	null;
		return	System.Text.RegularExpressions.Regex.Replace(iText,@"\\u(?<Code>[0-9a-fA-F]{4})",new System.Text.RegularExpressions.MatchEvaluator(UnescapeUnicode));
	}

	/// <summary>
	/// Unicode文字列へのエンコードを除去するため正規表現からの結果のデコード.
	/// </summary>
	/// <param name="iMatch">正規表現の一致.</param>
	/// <returns>Unicode文字列を含むエンコードされていない文字列</returns>
	private static string	UnescapeUnicode(System.Text.RegularExpressions.Match iMatch)
	{
		int		anASCII=Convert.ToInt32(iMatch.Groups["Code"].Value,16);
		return	((char)anASCII).ToString();
	}
}
