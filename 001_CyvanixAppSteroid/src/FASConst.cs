namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// Names shared by the parsers of the backend's answers.
	/// </summary>
	public class FASConst {
		/// <summary>
		/// The key under which an answer carries its error.
		/// </summary>
		public static readonly string ErrorKey = "error";
	}
}
