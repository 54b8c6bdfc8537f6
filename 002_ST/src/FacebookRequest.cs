/*
 * App-request type that carries a Kind inside its data string as JSON under the key "Kind".
 * MakeData writes the kind when sending, and OnUpdate, which runs after LoadFromJSON, reads it
 * back. MakeSendRequest builds a SendRequest whose message and title come from game strings keyed
 * by the kind.
 */
using System.Collections.Generic;
using FacebookAPIs;
using Invite=FacebookTypes.Request;
using ST;

/// <summary>
/// アプリリクエスト実装.
/// </summary>
public class FacebookRequest : Invite
{
	public	enum	Kind
	{
		UNKNOWN,
		INVITE,				///< 招待
	}

	public const string	DATA_KIND="Kind";					///< データ内の種別キー.

	private	Kind		mKind;								///< 種別.

	/// <summary>
	/// The parameterless constructor satisfies the new() constraint in GetRequests.
	/// </summary>
	public	FacebookRequest() : this(Kind.UNKNOWN)
	{
	}
	public	FacebookRequest(Kind iKind)
	{
		mKind=iKind;
	}

	/// <summary>
	/// 通信用インスタンスの作成.
	/// </summary>
	/// <param name="iKind">種別</param>
	/// <returns>通信用インスタンス</returns>
	public	static SendRequest	MakeSendRequest(Kind iKind,string[] iSendIDs=null)
	{
		ST_GameStrings		anGameStrings=ST_Singleton<ST_GameStrings>.GetInstance();
		// For Kind.INVITE the prefix is "AppRequest_INVITE", so the keys are
		// "AppRequest_INVITE_Message" and "AppRequest_INVITE_Title".
		string		anFormat=string.Format("AppRequest_{0}",iKind);

		string			anMessage=anGameStrings.GetString(anFormat+"_Message");
		string			anTitle=anGameStrings.GetString(anFormat+"_Title");
		string			anData=MakeData(iKind);
		List<object>	anFilters=null;
		// Only invites limit recipients with the "app_non_users" filter; other kinds pass null
		// filters.
		if (iKind==Kind.INVITE)
		{
			anFilters=new List<object>();
			anFilters.Add("app_non_users");
		}
		return	SendRequest.Create(anMessage,iSendIDs,anFilters,anData,anTitle);
	}

	/// <summary>
	/// 通信データ作成.
	/// </summary>
	/// <param name="iKind">種別</param>
	/// <returns>通信データ</returns>
	public static string	MakeData(Kind iKind)
	{
		JSONParameters			anParameters=new JSONParameters();
		anParameters.Clear();
		anParameters.AddEnum(DATA_KIND, iKind);
		return	anParameters.GetParameters();
	}

	/// <summary>
	/// 種別の設定.
	/// </summary>
	/// <param name="iKind">種別</param>
	public	void	SetKind(Kind iKind)	{ mKind=iKind; }
	/// <summary>
	/// 種別の取得.
	/// </summary>
	/// <returns>種別</returns>
	public	Kind	GetKind()	{ return	mKind; }

	/// <summary>
	/// 通信用データを作成.
	/// </summary>
	/// <returns>通信用データ</returns>
	public	override	string		MakeData()
	{
		return	MakeData(mKind);
	}

	/// <summary>
	/// 更新時の処理.
	/// </summary>
	protected override void	OnUpdate()
	{
		// The kind is reset first, so missing or non-JSON data yields UNKNOWN instead of a stale
		// kind.
		mKind=Kind.UNKNOWN;
		JSONParameters			anParameters=new JSONParameters(GetData());
		if (!anParameters.Is())																		return;
		// A value that is absent or unknown falls back to UNKNOWN.
		mKind=anParameters.GetEnum(DATA_KIND,Kind.UNKNOWN);
	}
}
