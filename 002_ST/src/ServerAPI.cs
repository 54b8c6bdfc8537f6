using UnityEngine;
using System.Collections;

public abstract class ServerAPI : ST.AsyncAPI<ServerManager>
{
	public enum Method
	{
		GET,
		POST,
		PUT,
		DELETE
	}
	
	private const float TIME_OUT_SECONDS = 10.0f;
	
	private Method mMethod;
	private bool mIsNotMyself;
	
	private string mMessage;
	private string mStatus;
	private int mErrorCode;
	
	public ServerAPI(string iName, Method iMethod, bool iIsNotMyself = false) : base(iName)
	{
		mMethod = iMethod;
		mIsNotMyself = iIsNotMyself;
		
		mMessage = null;
		mStatus = null;
		mErrorCode = 0;
	}
	
	public bool Initialize(ST.Event<ServerAPI> iCallback = null)
	{
		if (!Initialize(Connect(iCallback)))
		{
			return false;
		}
		
		mMessage = null;
		mStatus = null;
		mErrorCode = 0;
		
		return true;
	}
	
	public string GetMessage()
	{
		return mMessage;
	}
	
	public string GetStatus()
	{
		return mStatus;
	}
	
	public int GetErrorCode()
	{
		return mErrorCode;
	}
	
	protected override IEnumerator Process()
	{
		ServerManager aServer = GetManager<ServerManager>();
		
		using (WWW aWWW = CreateWWW())
		{
			if (aWWW == null) { yield break; }
			
			float aSeconds = 0.0f;
			
			// Time is summed from ST_Time deltas after each yielded frame, so at 60 frames a
			// second the limit is about 600 frames.
			while (aSeconds < TIME_OUT_SECONDS)
			{
				if (aWWW.isDone)
				{
					aServer.ReceiveResponseHeaders(aWWW.responseHeaders);
					break;
				}
				yield return null;
				
				aSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			}
			
			if (aWWW.isDone && aWWW.error == null)
			{
				aServer.SetNetwork(true);
				OnResponse(aWWW.text);
			}
			else
			if (aSeconds >= TIME_OUT_SECONDS)
			{
				// Elapsed time at or over the limit is reported as a timeout with a fixed message.
				aServer.SetNetwork(false);
				OnError("Request is timeout.");
			}
			else
			{
				aServer.SetNetwork(false);
				OnError(aWWW.error);
			}
		}
	}
	
	protected virtual ST.JSONParameters GetParameters()
	{
		return null;
	}
	
	protected virtual void OnReceive(ST.JSONParameters iParameterst)
	{
		
	}
	
	protected abstract string GetPath();
	
	protected string EncodeBase64(string iString)
	{
		byte[] aKey = System.Text.Encoding.UTF8.GetBytes(iString);
		return System.Convert.ToBase64String(aKey);
	}
	
	protected string DecodeBase64(string iString)
	{
		byte[] aKey = System.Convert.FromBase64String(iString);
		return System.Text.Encoding.UTF8.GetString(aKey);
	}
	
	private WWW CreateWWW()
	{
		ServerManager aServer = GetManager<ServerManager>();
		string aURL = ST_Settings.GetInstance().ServerURL + GetPath();
		
		ST.JSONParameters aParams = GetParameters();
		aServer.GetCommonParams().SaveToJSON(aParams, mIsNotMyself);
		
		Log("ServerAPI::CreateWWW()");
		Log("Method     = " + mMethod);
		Log("URL        = " + aURL);
		string aData = string.Empty;
		byte[] aBin = null;
		switch (mMethod)
		{
		case Method.GET:
			foreach (var aPair in aParams.GetDirect())
			{
				// GET sends every parameter in the query string, so pairs a=1 and b=x become
				// ?a=1&b=x; POST sends the JSON text as a UTF-8 body; PUT and DELETE add neither.
				aData += (aData.Length == 0 ? "?" : "&") + aPair.Key + "=" + aPair.Value.ToString();
			}
			aURL += aData;
			break;
		case Method.POST:
			aData = aParams.GetParameters();
			aBin = System.Text.Encoding.UTF8.GetBytes(aData);
			break;
		}
		Log("Parameters = " + aData);
		return new WWW(aURL, aBin, aServer.GetHeaders());
	}
	
	private void OnResponse(string iText)
	{
		Log("ServerAPI::OnResponse(" + iText + ")");
		
		ST.JSONParameters aParams = new ST.JSONParameters(iText);
		
		// A response without success, or with success false, is an error. The known fields are
		// copied, and OnReceive still runs, so subclasses check IsError first.
		if (!aParams.Is("success") || !aParams.GetBool("success"))
		{
			if (aParams.Is("message"))
			{
				mMessage = aParams.GetString("message");
			}
			if (aParams.Is("status"))
			{
				mStatus = aParams.GetString("status");
			}
			if (aParams.Is("error_code"))
			{
				mErrorCode = aParams.GetInt("error_code");
			}
			SetError(true);
		}
		OnReceive(aParams);
	}
	
	private void OnError(string iError)
	{
		Log("ServerAPI::OnError(" + iError + ")");
		
		// Transport failures and timeouts keep only the error text; status and code are cleared.
		mMessage = iError;
		mStatus = null;
		mErrorCode = 0;
		
		SetError(true);
	}
}
