/*
 * Facebook operations built on FacebookAPI: login, logout, reading a user, friends, taggable
 * friends and app requests, sending an app request, and deleting one. Each class has a static
 * Create that builds an instance and initializes it with an optional completion callback. Graph
 * reads override GetEndpoint and OnResponse and let the base Process make the call. Login, logout
 * and sending override Process to use the SDK's session or dialog calls. Results stay on the
 * instance and are read through accessors after the callback.
 */
using ST;
using Facebook;
using System.Collections;
using System.Collections.Generic;
using Invite=FacebookTypes.Request;

namespace FacebookAPIs
{

public class Login : FacebookAPI
{
	string mPermissions;
	bool mIsLoggedIn;
	public  Login() : base("FacebookAPI.Login")
	{
		mPermissions=null;
		mIsLoggedIn=false;
	}

	public bool	IsLoggedIn()	{ return mIsLoggedIn; }

	/// <summary>
	/// The result of Initialize is ignored, so a failed setup still returns the instance.
	/// </summary>
	public static Login	Create(string iPermissions,Event<FacebookAPI> iCallback=null)
	{
		Login	anAPI=new Login();
		anAPI.Initialize(iPermissions,iCallback);
		return	anAPI;
	}

	public bool	Initialize(string iPermissions,Event<FacebookAPI> iCallback=null)
	{
		if (!Initialize(iCallback))	return	false;
		mPermissions=iPermissions;
		mIsLoggedIn=false;
		return	true;
	}
	/// <summary>
	/// 通信処理.
	/// </summary>
	protected override IEnumerator	Process()
	{
		// When a session already exists this finishes at once, with no SDK call and no wait.
		if (GetManager<FacebookManager>().IsLoggedIn())
		{
			mIsLoggedIn=true;
		}
		else
		{
			// OnResult serves as the login callback, so the base flag and the ten-second timeout
			// apply here too.
			FB.Login(mPermissions,OnResult);
			while(!IsResult())
			{
				if (CheckTimeOut())
				{
					SetError(true);
					break;
				}
				yield return	null;
			}
		}
	}
	/// <summary>
	/// JSONをオブジェクトへ変換.
	/// </summary>
	/// <param name="iParameters">JSONのパラメータ.</param>
	protected override void	OnResponse(JSONParameters iParameters)
	{
		// A missing key counts as not logged in.
		mIsLoggedIn=iParameters.Is("is_logged_in") && iParameters.GetBool("is_logged_in");
	}
}

public class Logout : FacebookAPI
{
	public  Logout() : base("FacebookAPI.Logout")
	{
	}
	public static Logout	Create(Event<FacebookAPI> iCallback=null)
	{
		Logout	anAPI=new Logout();
		anAPI.Initialize(iCallback);
		return	anAPI;
	}
	public bool	Initialize(Event<FacebookAPI> iCallback=null)
	{
		// Only forwards to the base setup; there are no extra fields to reset.
		if (!base.Initialize(iCallback))	return	false;
		return	true;
	}
	/// <summary>
	/// 通信処理.
	/// </summary>
	protected override IEnumerator	Process()
	{
		// Logout is fired and the coroutine ends in the same frame, without waiting for a result.
		if (FB.IsLoggedIn)	FB.Logout();
		yield	break;
	}
}

public class GetUser : FacebookAPI
{
	string	mUserID;
	FacebookTypes.User	mUser;
	public  GetUser() : base("FacebookAPI.GetUser",HttpMethod.GET)
	{
		mUserID=null;
		// This one User object is reused; each response overwrites its fields in place.
		mUser=new FacebookTypes.User();
	}

	public FacebookTypes.User	Get()	{ return	mUser; }

	public static GetUser	Create(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		GetUser	anAPI=new GetUser();
		anAPI.Initialize(iUserID,iCallback);
		return	anAPI;
	}

	public bool	Initialize(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		if (!Initialize(iCallback))	return	false;
		mUserID=iUserID;
		return	true;
	}
	/// <summary>
	/// エンドポイントの取得.
	/// </summary>
	/// <returns>エンドポイント</returns>
	protected override string	GetEndpoint()
	{
		// With the default "me" the endpoint is "/me".
		return	string.Format("/{0}",mUserID);
	}
	/// <summary>
	/// JSONをオブジェクトへ変換.
	/// </summary>
	/// <param name="iParameters">JSONのパラメータ.</param>
	protected override void	OnResponse(JSONParameters iParameters)
	{
		mUser.LoadFromJSON(iParameters);
	}

}

public class GetFriends : FacebookAPI
{
	string	mUserID;
	FacebookTypes.User[]	mFriends;
	public  GetFriends() : base("FacebookAPI.GetFriends",HttpMethod.GET)
	{
		mUserID=null;
		mFriends=null;
	}

	public FacebookTypes.User[]		Get()	{ return	mFriends; }

	public static GetFriends	Create(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		GetFriends	anAPI=new GetFriends();
		anAPI.Initialize(iUserID,iCallback);
		return	anAPI;
	}

	public bool	Initialize(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		if (!Initialize(iCallback))	return	false;
		mUserID=iUserID;
		return	true;
	}
	/// <summary>
	/// エンドポイントの取得.
	/// </summary>
	/// <returns>エンドポイント</returns>
	protected override string	GetEndpoint()
	{
		// For example "me" gives "/me/friends".
		return	string.Format("/{0}/friends",mUserID);
	}
	/// <summary>
	/// JSONをオブジェクトへ変換.
	/// </summary>
	/// <param name="iParameters">JSONのパラメータ.</param>
	protected override void	OnResponse(JSONParameters iParameters)
	{
		// Without a "data" key, mFriends keeps its previous value, which is null on a new
		// instance, because Initialize does not reset it.
		if (iParameters.Is("data"))
		{
			JSONList	anList=iParameters.GetList("data");
			int			anCount=anList.GetCount();
			// The array is sized to the list, so an empty "data" yields a zero-length array rather
			// than null.
			mFriends=new FacebookTypes.User[anCount];
			for(int i=0 ; i<anCount ; i++)
			{
				mFriends[i]=new FacebookTypes.User();
				mFriends[i].LoadFromJSON(anList.GetMap(i));
			}
		}
	}
}

public class GetTaggableFriends : FacebookAPI
{
	string	mUserID;
	FacebookTypes.User[]	mFriends;
	public  GetTaggableFriends() : base("FacebookAPI.GetTaggableFriends",HttpMethod.GET)
	{
		mUserID=null;
		mFriends=null;
	}

	public FacebookTypes.User[]		Get()	{ return	mFriends; }

	public static GetTaggableFriends	Create(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		GetTaggableFriends	anAPI=new GetTaggableFriends();
		anAPI.Initialize(iUserID,iCallback);
		return	anAPI;
	}

	public bool	Initialize(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		if (!Initialize(iCallback))	return	false;
		mUserID=iUserID;
		return	true;
	}
	/// <summary>
	/// エンドポイントの取得.
	/// </summary>
	/// <returns>エンドポイント</returns>
	protected override string	GetEndpoint()
	{
		// For example "me" gives "/me/taggable_friends"; the parsing below matches GetFriends.
		return	string.Format("/{0}/taggable_friends",mUserID);
	}
	/// <summary>
	/// JSONをオブジェクトへ変換.
	/// </summary>
	/// <param name="iParameters">JSONのパラメータ.</param>
	protected override void	OnResponse(JSONParameters iParameters)
	{
		if (iParameters.Is("data"))
		{
			JSONList	anList=iParameters.GetList("data");
			int			anCount=anList.GetCount();
			mFriends=new FacebookTypes.User[anCount];
			for(int i=0 ; i<anCount ; i++)
			{
				mFriends[i]=new FacebookTypes.User();
				mFriends[i].LoadFromJSON(anList.GetMap(i));
			}
		}
	}
}

/// <summary>
/// The new() constraint lets OnResponse create each element, so a subclass such as FacebookRequest
/// can decode its own data in OnUpdate.
/// </summary>
public class GetRequests<T_REQUEST> : FacebookAPI where T_REQUEST : FacebookTypes.Request,new()
{
	string	mUserID;
	T_REQUEST[]	mRequests;
	FacebookPaging	mPaging;
	public  GetRequests() : base("FacebookAPI.GetRequests",HttpMethod.GET)
	{
		mUserID=null;
		mRequests=null;
		mPaging=new FacebookPaging();
	}

	public T_REQUEST[]		Get()	{ return	mRequests; }
	public FacebookPaging	GetPaging()	{ return	mPaging; }

	public static GetRequests<T_REQUEST>	Create(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		GetRequests<T_REQUEST>	anAPI=new GetRequests<T_REQUEST>();
		anAPI.Initialize(iUserID,iCallback);
		return	anAPI;
	}

	public bool	Initialize(string iUserID="me",Event<FacebookAPI> iCallback=null)
	{
		if (!Initialize(iCallback))	return	false;
		mUserID=iUserID;
		// Unlike the other reads, Initialize clears the results and paging, so a call with no data
		// leaves Get returning null.
		mRequests=null;
		mPaging.Clear();
		return	true;
	}
	/// <summary>
	/// エンドポイントの取得.
	/// </summary>
	/// <returns>エンドポイント</returns>
	protected override string	GetEndpoint()
	{
		return	string.Format("/{0}/apprequests",mUserID);
	}
	/// <summary>
	/// JSONをオブジェクトへ変換.
	/// </summary>
	/// <param name="iParameters">JSONのパラメータ.</param>
	protected override void	OnResponse(JSONParameters iParameters)
	{
		if (iParameters.Is("data"))
		{
			JSONList	anList=iParameters.GetList("data");
			int			anCount=anList.GetCount();
			mRequests=new T_REQUEST[anCount];
			for(int i=0 ; i<anCount ; i++)
			{
				mRequests[i]=new T_REQUEST();
				mRequests[i].LoadFromJSON(anList.GetMap(i));
			}
		}
		// Paging is read independently of "data", so paging can be filled even when the list is
		// absent.
		if (iParameters.Is("paging"))	mPaging.FromJSON(iParameters.GetMap("paging"));
	}
}

public class SendRequest : FacebookAPI
{
	string			mMessage;
	string[]		mUserIDs;
	List<object>	mFilters;
	string			mData;
	string			mTitle;
	string[]		mSentIDs;
	public  SendRequest() : base("FacebookAPI.SendRequest")
	{
		mMessage=null;
		mUserIDs=null;
		mFilters=null;
		mData=null;
		mTitle=null;
		mSentIDs=null;
	}

	public string[]	GetSentIDs() { return mSentIDs; }

	public static SendRequest	Create(string iMessage,string[] iUserIDs,List<object> iFilters,string iData,string iTitle,Event<FacebookAPI> iCallback=null)
	{
		SendRequest	anAPI=new SendRequest();
		anAPI.Initialize(iMessage,iUserIDs,iFilters,iData,iTitle,iCallback);
		return	anAPI;
	}

	public bool	Initialize(string iMessage,string[] iUserIDs,List<object> iFilters,string iData,string iTitle,Event<FacebookAPI> iCallback=null)
	{
		if (!Initialize(iCallback))	return	false;
		mMessage=iMessage;
		mUserIDs=iUserIDs;
		mFilters=iFilters;
		mData=iData;
		mTitle=iTitle;
		mSentIDs=null;
		return	true;
	}
	/// <summary>
	/// 通信処理.
	/// </summary>
	protected override IEnumerator	Process()
	{
		// The SDK dialog answers through OnResult, and this loop waits without CheckTimeOut for
		// however long that takes.
		FB.AppRequest(mMessage,mUserIDs,mFilters,null,null,mData,mTitle,OnResult);
		while(!IsResult())	yield return	null;
	}
	/// <summary>
	/// JSONをオブジェクトへ変換.
	/// </summary>
	/// <param name="iParameters">JSONのパラメータ.</param>
	protected override void	OnResponse(JSONParameters iParameters)
	{
		// "to" holds the recipient IDs; if it is absent, GetSentIDs stays null.
		if (iParameters.Is("to"))
		{
			JSONList	anList=iParameters.GetList("to");
			int			anCount=anList.GetCount();
			mSentIDs=new string[anCount];
			for(int i=0 ; i<anCount ; i++)
			{
				mSentIDs[i]=anList.GetString(i);
			}
		}
	}
}

public class DeleteRequest : FacebookAPI
{
	string	mRequestID;
	/// <summary>
	/// A DELETE on "/{requestID}" removes the request; no OnResponse override exists, so success
	/// shows only as the absence of an error.
	/// </summary>
	public  DeleteRequest() : base("FacebookAPI.DeleteRequest",HttpMethod.DELETE)
	{
		mRequestID=null;
	}

	public string	GetRequestID()	{ return mRequestID; }

	public static DeleteRequest	Create(Invite iRequest,Event<FacebookAPI> iCallback=null)
	{
		// Only the request's ID is used.
		return	Create(iRequest.GetID(),iCallback);
	}
	public static DeleteRequest	Create(string iRequestID,Event<FacebookAPI> iCallback=null)
	{
		DeleteRequest	anAPI=new DeleteRequest();
		anAPI.Initialize(iRequestID,iCallback);
		return	anAPI;
	}

	public bool	Initialize(Invite iRequest,Event<FacebookAPI> iCallback=null)
	{
		return	Initialize(iRequest.GetID(),iCallback);
	}
	public bool	Initialize(string iRequestID,Event<FacebookAPI> iCallback=null)
	{
		if (!Initialize(iCallback))	return	false;
		mRequestID=iRequestID;
		return	true;
	}
	/// <summary>
	/// エンドポイントの取得.
	/// </summary>
	/// <returns>エンドポイント</returns>
	protected override string	GetEndpoint()
	{
		return	string.Format("/{0}",mRequestID);
	}
}

}
