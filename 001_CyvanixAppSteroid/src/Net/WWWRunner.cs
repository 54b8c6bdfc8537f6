using System;
using System.Collections;
using UnityEngine;

namespace Cyvanix.AppSteroid.Net
{
	/// <summary>
	/// Sends each WWWRequest through the engine's WWW on the coroutines of the MonoBehaviour it was
	/// built with (the FAS object), and calls the request's callback once, with the same request
	/// filled with the status and body, whether the request succeeded, failed or timed out.
	/// </summary>
	public class WWWRunner {
		/// <summary>
		/// The body type of a POST whose headers name none: what WWWForm.data holds without files.
		/// </summary>
		private static readonly string FormContentType = "application/x-www-form-urlencoded";

		/// <summary>
		/// Seconds of real time a request may take before it is given up as WWWTimeOut.
		/// </summary>
		private static readonly float TimeOut = 30.0f;

		private MonoBehaviour mono;

		public WWWRunner(MonoBehaviour mono) {
			this.mono = mono;
		}

		public void DoRequest(WWWRequest request, Action<WWWRequest> callback) {
			mono.StartCoroutine(Run(request, callback));
		}

		private IEnumerator Run(WWWRequest request, Action<WWWRequest> callback) {
			var headers = new Hashtable();
			foreach (var header in request.Headers) {
				headers[header.Key] = header.Value;
			}

			byte[] data = (request.Method == Method.POST) ? request.Data : null;
			if (data != null && !headers.ContainsKey(FAS.HeaderContentType)) {
				headers[FAS.HeaderContentType] = FormContentType;
			}

			// With no body the engine's WWW sends a GET, with one a POST.
			var www = new WWW(request.Url, data, headers);
			DateTime startedAt = DateTime.UtcNow;

			while (!www.isDone) {
				if ((DateTime.UtcNow - startedAt).TotalSeconds > TimeOut) {
					www.Dispose();
					request.Status = (int)Error.ErrorCode.WWWTimeOut;
					request.Text = Error.ErrorCode.WWWTimeOut.ToString();
					callback(request);
					yield break;
				}
				yield return null;
			}

			request.Status = ReadStatus(www);
			request.Text = www.text;
			if (string.IsNullOrEmpty(request.Text) && !string.IsNullOrEmpty(www.error)) {
				request.Text = www.error;
			}
			www.Dispose();

			callback(request);
		}

		/// <summary>
		/// The status comes from the status line ("HTTP/1.1 201 Created"), else from an error text
		/// that starts with one ("404 Not Found"). No error and no status line is a 200; an error
		/// without a number is a request that got no answer.
		/// </summary>
		private static int ReadStatus(WWW www) {
			int status;

			if (www.responseHeaders != null) {
				foreach (var header in www.responseHeaders) {
					if (string.Equals(header.Key, "STATUS", StringComparison.OrdinalIgnoreCase)) {
						string[] parts = header.Value.Split(' ');
						if (parts.Length > 1 && Int32.TryParse(parts[1], out status)) {
							return status;
						}
					}
				}
			}

			if (string.IsNullOrEmpty(www.error)) {
				return 200;
			}

			if (Int32.TryParse(www.error.Split(' ')[0], out status)) {
				return status;
			}

			return (int)WWWError.HttpRequestFailed;
		}
	}
}
