namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// The HTTP method of a WWWRequest. The engine's WWW sends only these two, so PUT, PATCH and
	/// DELETE travel as POST with a "_method" form field.
	/// </summary>
	public enum Method {
		GET,
		POST,
	}
}
