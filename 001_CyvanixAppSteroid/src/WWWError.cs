namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// Codes that stand in for an HTTP status where none came back; Error takes them as its Code.
	/// They keep clear of Error.ErrorCode's values.
	/// </summary>
	public enum WWWError {
		/// <summary>
		/// No answer: the host could not be reached or the connection failed. WWWRunner puts this
		/// in WWWRequest.Status.
		/// </summary>
		HttpRequestFailed = 0,

		/// <summary>
		/// The server could not serve the request, as HTTP's 500.
		/// </summary>
		ServerError = 500,
	}
}
