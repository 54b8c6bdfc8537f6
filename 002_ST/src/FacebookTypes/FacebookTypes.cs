/*
 * Data holders for Graph API objects: an application, a user and an app request. Each is filled
 * from a JSONMap by LoadFromJSON, emptied by Clear, and reports through Is whether an ID is set.
 * Request owns one Application and two Users for its whole lifetime and calls the virtual OnUpdate
 * after loading, so subclasses can decode the data string.
 */
using ST;

namespace FacebookTypes
{
public class	Application
{
	private string	mID;
	private string	mName;
	private string	mNamespace;

	public	Application()
	{
		Clear();
	}
	public	Application(JSONMap iJSON)	: this()
	{
		LoadFromJSON(iJSON);
	}

	public	void	Clear()
	{
		mID=null;
		mName=null;
		mNamespace=null;
	}

	public	void	LoadFromJSON(JSONMap iJSON)
	{
		// Nothing is cleared first; each field takes whatever GetString returns for its key.
		mID=iJSON.GetString("id");
		mName=iJSON.GetString("name");
		mNamespace=iJSON.GetString("namespace");
	}

	public	bool	Is()			{ return mID!=null; }
	public	string	GetID()			{ return mID; }
	public	string	GetName()		{ return mName; }
	public	string	GetNamespace()	{ return mNamespace; }
}

public	class	User
{
	string	mID;
	string	mName;
	string	mFirstName;

	public	User()
	{
		Clear();
	}
	public	User(JSONMap iJSON)	: this()
	{
		LoadFromJSON(iJSON);
	}

	public	void	Clear()
	{
		mID=null;
		mName=null;
		mFirstName=null;
	}

	public	void	LoadFromJSON(JSONMap iJSON)
	{
		mID=iJSON.GetString("id");
		mName=iJSON.GetString("name");
		mFirstName=iJSON.GetString("first_name");
	}

	public	bool	Is()							{ return mID!=null; }

	public	void	SetID(string iID)				{ mID=iID; }
	public	string	GetID()							{ return mID; }

	public	void	SetName(string iName)			{ mName=iName; }
	public	string	GetName()						{ return mName; }

	public	void	SetFirstName(string iName)		{ mFirstName=iName; }
	public	string	GetFirstName()					{ return mFirstName; }
}

public	class	Request
{
	string			mID;
	string			mMessage;
	string			mCreatedTime;
	string			mData;
	Application		mApplication;
	User			mTo;
	User			mFrom;

	public	Request()
	{
		// The nested objects are created before Clear because Clear calls their own Clear.
		mApplication=new Application();
		mTo=new User();
		mFrom=new User();
		Clear();
	}
	public	Request(JSONMap iJSON)	: this()
	{
		LoadFromJSON(iJSON);
	}

	public	void	Clear()
	{
		mID=null;
		mMessage=null;
		mCreatedTime=null;
		mData=null;
		mApplication.Clear();
		mTo.Clear();
		mFrom.Clear();
	}

	public	void	LoadFromJSON(JSONMap iJSON)
	{
		mID=iJSON.GetString("id");
		mMessage=iJSON.GetString("message");
		mCreatedTime=iJSON.GetString("created_time");
		mData=iJSON.GetString("data");
		// The nested objects are filled in place, so references taken from GetApplication, GetTo
		// or GetFrom stay valid across loads.
		mApplication.LoadFromJSON(iJSON.GetMap("application"));
		mTo.LoadFromJSON(iJSON.GetMap("to"));
		mFrom.LoadFromJSON(iJSON.GetMap("from"));
		// OnUpdate runs last, so a subclass sees the freshly loaded data.
		OnUpdate();
	}

	public	bool	Is()						{ return mID!=null; }

	/// <summary>
	/// The string-taking GetID, GetMessage and GetCreatedTime overloads assign their fields rather
	/// than read them.
	/// </summary>
	public	void	GetID(string iID)			{ mID=iID; }
	public	string	GetID()						{ return mID; }
	public	void	GetMessage(string iMessage)	{ mMessage=iMessage; }
	public	string	GetMessage()				{ return mMessage; }
	public	void	GetCreatedTime(string iTime){ mCreatedTime=iTime; }
	public	string	GetCreatedTime()			{ return mCreatedTime; }
	public	void	SetData(string iData)		{ mData=iData; }
	public	string	GetData()					{ return mData; }
	public	Application		GetApplication()	{ return mApplication; }
	public	User			GetTo()				{ return mTo; }
	public	User			GetFrom()			{ return mFrom; }

	/// <summary>
	/// By default the raw data string is returned; FacebookRequest overrides this to build it from
	/// its kind.
	/// </summary>
	public	virtual	string	MakeData()	{ return mData; }
	protected virtual void	OnUpdate()	{}
}
}
