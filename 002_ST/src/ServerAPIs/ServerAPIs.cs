/*
 * Concrete server requests that create a user, read a user, rename the current user and send
 * invitations. Each class follows one pattern. A static Create builds an instance and calls its
 * Initialize, which first runs ServerAPI.Initialize with the callback and then stores the request
 * data. GetPath and GetParameters turn that data into the URL and body when the request runs.
 * OnReceive copies the returned user and platform list into mUser unless the response was an
 * error.
 */
using UnityEngine;
using System.Collections.Generic;
using ST;

namespace ServerAPIs
{
	public class CreateUser : ServerAPI
	{
		private Platform mPlatform;
		private string mPlatformID;
		private ServerTypes.User mUser;
		
		/// <summary>
		/// Passes true for iIsNotMyself, which ServerAPI hands to the common parameters when the
		/// request is built.
		/// </summary>
		public CreateUser() : base("ServerAPI.CreateUser", Method.POST, true)
		{
			mUser = new ServerTypes.User();
		}
		
		public ServerTypes.User GetUser()
		{
			return mUser;
		}

		public static CreateUser Create(string iName = null, ST.Event<ServerAPI> iCallback = null)
		{
			CreateUser aCreateUser = new CreateUser();
			
			aCreateUser.Initialize(iName, iCallback);
			
			return aCreateUser;
		}
		
		public static CreateUser Create(Platform iPlatform, string iPlatformID, ST.Event<ServerAPI> iCallback = null)
		{
			CreateUser aCreateUser = new CreateUser();
			
			aCreateUser.Initialize(iPlatform, iPlatformID, iCallback);
			
			return aCreateUser;
		}
		
		/// <summary>
		/// Name variant: the platform ID is reset to null, so GetParameters sends no platform or
		/// platform_user_id.
		/// </summary>
		public bool Initialize(string iName = null, ST.Event<ServerAPI> iCallback = null)
		{
			if (!Initialize(iCallback))
			{
				return false;
			}
			
			mPlatform = Platform.google;
			mPlatformID = null;
			
			mUser.Clear();
			mUser.SetName(iName);
			
			return true;
		}
		
		/// <summary>
		/// Stores the platform and its user ID, which GetParameters sends only when the ID is not
		/// null.
		/// </summary>
		public bool Initialize(Platform iPlatform, string iPlatformID, ST.Event<ServerAPI> iCallback = null)
		{
			if (!Initialize(iCallback))
			{
				return false;
			}

			mPlatform = iPlatform;
			mPlatformID = iPlatformID;
			
			mUser.Clear();
			
			return true;
		}
		
		protected override string GetPath()
		{
			return "/users";
		}
		
		protected override JSONParameters GetParameters()
		{
			JSONParameters aParams = new JSONParameters();
			
			aParams.Clear();
			
			ServerManager aServer = GetManager<ServerManager>();
			// user_id is sent only when ServerManager.IsRegistered is true.
			if (aServer.IsRegistered())
			{
				aParams.AddLong("user_id", aServer.GetCommonParams().GetUserID());
			}
			
			if (mUser.GetName() != null)
			{
				aParams.AddString("name", mUser.GetName());
			}
			
			if (mPlatformID != null)
			{
				aParams.AddEnum<Platform>("platform", mPlatform);
				aParams.AddString("platform_user_id", mPlatformID);
			}
			
			return aParams;
		}
		
		protected override void OnReceive(JSONParameters iParameters)
		{
			// On an error response mUser keeps what Initialize put in it; the server's message is
			// read through GetMessage, GetStatus and GetErrorCode.
			if (IsError()) { return; }
			
			// The user map and the platform list are each optional; a missing or null one leaves
			// that part of mUser untouched.
			if (iParameters.Is("user"))
			{
				JSONMap aUser = iParameters.GetMap("user");
				
				if (aUser != null)
				{
					mUser.LoadFromJSON(aUser);
				}
			}
			
			if (iParameters.Is("platforms"))
			{
				JSONList aPlatforms = iParameters.GetList("platforms");
				
				if (aPlatforms != null)
				{
					mUser.LoadPlatformsFromJSON(aPlatforms);
				}
			}
		}
	}
	
	/// <summary>
	/// Reads one user by ID with GET; the ID set in Initialize becomes part of the path.
	/// </summary>
	public class GetUserInfo : ServerAPI
	{
		private ServerTypes.User mUser;
		
		public GetUserInfo() : base("ServerAPI.GetUserInfo", Method.GET)
		{
			mUser = new ServerTypes.User();
		}
		
		public ServerTypes.User GetUser()
		{
			return mUser;
		}
		
		public static GetUserInfo Create(long iUserID, ST.Event<ServerAPI> iCallback = null)
		{
			GetUserInfo aGetUserInfo = new GetUserInfo();
			
			aGetUserInfo.Initialize(iUserID, iCallback);
			
			return aGetUserInfo;
		}
		
		public bool Initialize(long iUserID, ST.Event<ServerAPI> iCallback = null)
		{
			if (!Initialize(iCallback))
			{
				return false;
			}

			mUser.Clear();
			mUser.SetID(iUserID);

			return true;
		}
		
		protected override string GetPath()
		{
			return "/users/" + mUser.GetID();
		}
		
		protected override JSONParameters GetParameters()
		{
			// No request-specific parameters; only the common parameters added in
			// ServerAPI.CreateWWW reach the query string.
			JSONParameters aParams = new JSONParameters();
			
			aParams.Clear();
			
			return aParams;
		}
		
		protected override void OnReceive(JSONParameters iParameters)
		{
			if (IsError()) { return; }
			
			if (iParameters.Is("user"))
			{
				JSONMap aUser = iParameters.GetMap("user");
				
				if (aUser != null)
				{
					mUser.LoadFromJSON(aUser);
				}
			}
			
			if (iParameters.Is("platforms"))
			{
				JSONList aPlatforms = iParameters.GetList("platforms");
				
				if (aPlatforms != null)
				{
					mUser.LoadPlatformsFromJSON(aPlatforms);
				}
			}
		}
	}
	
	public class UpdateUserName : ServerAPI
	{
		private ServerTypes.User mUser;
		
		public UpdateUserName() : base("ServerAPI.UpdateUserName", Method.POST)
		{
			mUser = new ServerTypes.User();
		}
		
		public ServerTypes.User GetUser()
		{
			return mUser;
		}
		
		public static UpdateUserName Create(string iName, ST.Event<ServerAPI> iCallback = null)
		{
			UpdateUserName aUpdateUserName = new UpdateUserName();
			
			aUpdateUserName.Initialize(iName, iCallback);
			
			return aUpdateUserName;
		}
		
		public bool Initialize(string iName, ST.Event<ServerAPI> iCallback = null)
		{
			if (!Initialize(iCallback))
			{
				return false;
			}

			mUser.Clear();
			// The ID is read from ServerManager when Initialize runs, so a user ID of 42 gives the
			// path /users/42/update.
			mUser.SetID(ST_Singleton<ServerManager>.GetInstance().GetCommonParams().GetUserID());
			mUser.SetName(iName);
			
			return true;
		}
		
		protected override string GetPath()
		{
			return "/users/" + mUser.GetID() + "/update";
		}
		
		protected override JSONParameters GetParameters()
		{
			JSONParameters aParams = new JSONParameters();
			
			aParams.Clear();
			
			aParams.AddString("name", mUser.GetName());
			
			return aParams;
		}
		
		protected override void OnReceive(JSONParameters iParameters)
		{
			if (IsError()) { return; }
			
			if (iParameters.Is("user"))
			{
				JSONMap aUser = iParameters.GetMap("user");
				
				if (aUser != null)
				{
					mUser.LoadFromJSON(aUser);
				}
			}
			
			if (iParameters.Is("platforms"))
			{
				JSONList aPlatforms = iParameters.GetList("platforms");
				
				if (aPlatforms != null)
				{
					mUser.LoadPlatformsFromJSON(aPlatforms);
				}
			}
		}
	}
	
	/// <summary>
	/// Sends invitations for a list of platform user IDs; with no OnReceive override, the response
	/// only sets the base error fields.
	/// </summary>
	public class CreateInvitation : ServerAPI
	{
		private Platform mPlatform;
		private List<string> mPlatformIDs;
		
		public CreateInvitation() : base("ServerAPI.CreateInvitation", Method.POST)
		{
			mPlatform = Platform.google;
			mPlatformIDs = null;
		}
		
		public static CreateInvitation Create(Platform iPlatform, List<string> iPlatformIDs, ST.Event<ServerAPI> iCallback = null)
		{
			CreateInvitation aCreateInvitation = new CreateInvitation();
			
			aCreateInvitation.Initialize(iPlatform, iPlatformIDs, iCallback);
			
			return aCreateInvitation;
		}
		
		public bool Initialize(Platform iPlatform, List<string> iPlatformIDs, ST.Event<ServerAPI> iCallback = null)
		{
			if (!Initialize(iCallback))
			{
				return false;
			}
			
			mPlatform = iPlatform;
			mPlatformIDs = iPlatformIDs;
			
			return true;
		}
		
		protected override string GetPath()
		{
			return "/invitations";
		}
		
		protected override JSONParameters GetParameters()
		{
			JSONParameters aParams = new JSONParameters();
			
			aParams.Clear();
			aParams.AddEnum<Platform>("platform", mPlatform);
			// The list is copied when the request is built, so Initialize must have been given a
			// non-null list, since List's copy constructor throws on null.
			aParams.Add("platform_user_ids", new List<string>(mPlatformIDs));
			return aParams;
		}
	}
}
