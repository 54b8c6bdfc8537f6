using System;
using ST;

/// <summary>
/// 認証されたアプリリンクリクエストのアプリ.
/// </summary>
[Serializable]
public class FacebookApplication
{
	private	string	mID;			///< アプリID.
	private	string	mName;			///< アプリケーション名.
	private	string	mNamespace;		///< Open Graphアクションタイプで定義されている名前空間.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public	FacebookApplication()
	{
		Clear();
	}

	/// <summary>
	/// データが設定されているか.
	/// </summary>
	/// <returns>データが設定されているか</returns>
	public	bool	Is()	{ return mID!=null; }
	/// <summary>
	/// アプリIDの取得.
	/// </summary>
	/// <returns>アプリID</returns>
	public	string	GetID()			{ return mID; }
	/// <summary>
	/// アプリケーション名の取得.
	/// </summary>
	/// <returns>アプリケーション名</returns>
	public	string	GetName()		{ return mName; }
	/// <summary>
	/// Open Graphアクションタイプで定義されている名前空間の取得.
	/// </summary>
	/// <returns>Open Graphアクションタイプで定義されている名前空間</returns>
	public	string	GetNamespace()	{ return mNamespace; }

	/// <summary>
	/// データ消去
	/// </summary>
	public	void	Clear()
	{
		mID=null;
		mName=null;
		mNamespace=null;
	}

	/// <summary>
	/// ステータスデータをJSONMap形式へ変換
	/// </summary>
	/// <param name="iJSON">JSONデータ引数</param>
	/// <returns>成功判定（falseで異常発生）</returns>
	public	bool	FromJSON(JSONMap iJSON)
	{
		Clear();
		// Any missing field leaves the object cleared and returns false, so Is() stays false.
		if (!iJSON.Is())																		return	false;
		if (!iJSON.Is("id"))																	return	false;
		if (!iJSON.Is("name"))																	return	false;
		if (!iJSON.Is("namespace"))																return	false;

		mID=iJSON.GetString("id");
		mName=iJSON.GetString("name");
		mNamespace=iJSON.GetString("namespace");

		return	true;
	}
}
