using System.Collections.Generic;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// One request to the backend, and its answer: WWWRunner fills Status and Text on this same
	/// object and hands it to the callback, so a handler may read either the request or the
	/// response it is given.
	/// </summary>
	public class WWWRequest {
		/// <summary>
		/// data is the POST body (WWWForm.data, or UTF-8 JSON); a GET has none.
		/// </summary>
		public WWWRequest(string uriString, Dictionary<string, string> headers, Method method, byte[] data = null) {
			Url = uriString;
			Headers = headers;
			Method = method;
			Data = data;
		}

		public string Url { get; protected set; }

		public Dictionary<string, string> Headers { get; protected set; }

		public Method Method { get; protected set; }

		public byte[] Data { get; protected set; }

		/// <summary>
		/// The HTTP status; WWWError.HttpRequestFailed when no answer came, and
		/// Error.ErrorCode.WWWTimeOut when none came in time.
		/// </summary>
		public int Status { get; internal set; }

		/// <summary>
		/// The response body, or the transport's error text when there was none.
		/// </summary>
		public string Text { get; internal set; }
	}
}
