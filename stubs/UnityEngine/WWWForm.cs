// Stands in for Unity's engine type UnityEngine.WWWForm: the fields of a form to post with WWW.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Text fields alone are sent URL-encoded; with binary data the form is sent as multipart/form-data.
	/// headers holds the Content-Type that goes with data.
	/// </summary>
	public sealed class WWWForm
	{
		private readonly List<string> mNames = new List<string>();
		private readonly List<byte[]> mValues = new List<byte[]>();
		private readonly List<string> mFileNames = new List<string>();
		private readonly string mBoundary = "----UnityForm" + System.Guid.NewGuid().ToString("N");
		private bool mIsMultipart;

		/// <summary>
		/// Unity's AddField also takes an Encoding; this stub has no such overload and always
		/// encodes the text as UTF-8.
		/// </summary>
		public void AddField(string iFieldName, string iValue)
		{
			Add(iFieldName, Encoding.UTF8.GetBytes(iValue ?? ""), null);
		}

		public void AddField(string iFieldName, int iValue)
		{
			AddField(iFieldName, iValue.ToString());
		}

		/// <summary>
		/// This stub takes no MIME type, unlike Unity's AddBinaryData: every file part is written
		/// as application/octet-stream, and a missing file name becomes file.dat.
		/// </summary>
		public void AddBinaryData(string iFieldName, byte[] iContents, string iFileName = null)
		{
			Add(iFieldName, iContents ?? new byte[0], iFileName ?? "file.dat");
			mIsMultipart = true;
		}

		public Hashtable headers
		{
			get
			{
				Hashtable aHeaders = new Hashtable();
				aHeaders["Content-Type"] = mIsMultipart ? "multipart/form-data; boundary=\"" + mBoundary + "\"" : "application/x-www-form-urlencoded";
				return aHeaders;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream aData = new MemoryStream();
				for (int i = 0; i < mNames.Count; ++i)
				{
					if (mIsMultipart)
					{
						Write(aData, "--" + mBoundary + "\r\nContent-Disposition: form-data; name=\"" + mNames[i] + "\""
							+ (mFileNames[i] != null
								? "; filename=\"" + mFileNames[i] + "\"\r\nContent-Type: application/octet-stream\r\n\r\n"
								: "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n"));
						aData.Write(mValues[i], 0, mValues[i].Length);
						Write(aData, "\r\n");
					}
					else
					{
						Write(aData, (i > 0 ? "&" : "") + WWW.EscapeURL(mNames[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(mValues[i])));
					}
				}
				if (mIsMultipart)
				{
					Write(aData, "--" + mBoundary + "--\r\n");
				}
				return aData.ToArray();
			}
		}

		private void Add(string iFieldName, byte[] iValue, string iFileName)
		{
			mNames.Add(iFieldName);
			mValues.Add(iValue);
			mFileNames.Add(iFileName);
		}

		private static void Write(MemoryStream iStream, string iText)
		{
			byte[] aBytes = Encoding.UTF8.GetBytes(iText);
			iStream.Write(aBytes, 0, aBytes.Length);
		}
	}
}
