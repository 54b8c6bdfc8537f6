using System;

namespace Cyvanix.AppSteroid
{
	/// <summary>
	/// The device's native dialog. There is none here, so a dialog is written to the log and its
	/// answer never comes.
	/// </summary>
	public class DialogManager
	{
		private static DialogManager instance = null;
		private string okLabel;
		private string cancelLabel;
		private string closeLabel;

		public static DialogManager Instance
		{
			get
			{
				if (instance == null) {
					instance = new DialogManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// The button captions of the dialogs shown after this.
		/// </summary>
		public void SetLabel(string ok, string cancel, string close)
		{
			okLabel = ok;
			cancelLabel = cancel;
			closeLabel = close;
		}

		/// <summary>
		/// callback would get true for OK and false for Cancel.
		/// </summary>
		public void ShowSubmitDialog(string title, string message, Action<bool> callback)
		{
			UnityEngine.Debug.Log(title + "\n" + message + "\n[" + okLabel + "] [" + cancelLabel + "]");
		}
	}
}
