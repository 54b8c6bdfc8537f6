using System;
using ST;

/// <summary>
/// ページング情報.
/// </summary>
[Serializable]
public class FacebookPaging
{
	private	string	mPrevious;		///< 前.
	private	string	mNext;			///< 次.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public FacebookPaging()
	{
		Clear();
	}

	/// <summary>
	/// 前の取得.
	/// </summary>
	/// <returns>前</returns>
	public	string	GetPrevious()	{ return mPrevious; }
	/// <summary>
	/// 次の取得.
	/// </summary>
	/// <returns>次</returns>
	public	string	GetNext()		{ return mNext; }

	/// <summary>
	/// データ消去
	/// </summary>
	public	void	Clear()
	{
		mPrevious=null;
		mNext=null;
	}

	/// <summary>
	/// ステータスデータをJSONMap形式へ変換
	/// </summary>
	/// <param name="iJSON">JSONデータ引数</param>
	/// <returns>成功判定（falseで異常発生）</returns>
	public	bool	FromJSON(JSONMap iJSON)
	{
		Clear();
		if (!iJSON.Is())																		return	false;
		// Both links must be present; on the last page a missing next clears both and returns
		// false.
		if (!iJSON.Is("previous"))																return	false;
		if (!iJSON.Is("next"))																	return	false;

		mPrevious=iJSON.GetString("previous");
		mNext=iJSON.GetString("next");

		return	true;
	}
}
