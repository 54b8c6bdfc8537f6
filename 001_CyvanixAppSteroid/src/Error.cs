/*
 * Carries a numeric code and a text detail for a failure. The code comes from an ErrorCode value,
 * whose name becomes the detail, from an explicit code and detail, or from parsed text. ToString
 * prints the code and detail and, when an exception was attached, one extra line per stack frame.
 */
using System;
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;
using Cyvanix.AppSteroid.Net;

namespace Cyvanix.AppSteroid {
	public class Error {
		public static readonly int NotFound = 404;

		public enum ErrorCode {
			Unknown = -1,
			NotInitialized = 1,
			NotLogIn = 2,
			InvalidJson = 3,
			UnableToRegisterNotification = 4,
			NetworkNotReachable = 5,
			InvalidTypeOfKeyValueStore = 6,
			AccessingLoacalDatabaseFailed = 7,
			AndroidNotificationRegisterTokenIsNotReady = 8,
			InitializingGroupConferenceFailed = 9,
			CreatingVoiceChatEngineFailed = 10,
			InvalidParameters = 11,
			WWWTimeOut = 12,
			TextTooLong = 13,
			TooManyGroupMember = 14,
			ProvisioningSettingIsInvalid = 15,
		};

		public int Code { get; protected set; }

		public string Detail { get; protected set; }

		private Exception exception;

		public Error() {
		}

		public Error(int code, string detail) {
			Code = code;
			Detail = detail;
		}

		public Error(ErrorCode code) {
			Code = (int)code;
			Detail = code.ToString();
		}

		public Error(ErrorCode code, Exception exception) {
			Code = (int)code;
			Detail = code.ToString();
			this.exception = exception;
		}

		/// <summary>
		/// Reads text shaped as a number, a space, then a message. For example "404 Not Found"
		/// gives Code 404 and Detail " Not Found", keeping the leading space. "oops" gives Code -1
		/// and Detail "oops". "abc def" gives -1 and " def".
		/// </summary>
		public static Error ParseJson(string errorText) {
			Error error = new Error();

			try {
				error.Code = Int32.Parse(errorText.Split(' ')[0]);
			} catch {
				error.Code = (int)ErrorCode.Unknown;
			}

			int spaceIndex = errorText.IndexOf(' ');

			error.Detail = (spaceIndex >= 0) ? errorText.Substring(spaceIndex) : errorText;

			return error;
		}

		public override string ToString() {
			if (exception == null) {
				return "Code : " + Code + " Detail : " + Detail;
			} else {
				string message = string.Empty;

				message += "Code : " + Code + " Detail : " + Detail + "\n";

				// Passing true asks for file names and line numbers, which can come back empty or
				// zero when no debug symbols are available.
				System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(exception, true);

				foreach (var frame in trace.GetFrames()) {
					message += frame.GetFileName() + " " + frame.GetMethod() + " " + frame.GetFileLineNumber() + "\n";
				}

				return message;
			}
		}
	}
}
