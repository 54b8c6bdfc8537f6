// Stands in for Unity's engine type UnityEngine.TextAsset: a text file loaded from Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] mBytes;

		internal TextAsset(string iName, byte[] iBytes)
		{
			name = iName;
			mBytes = iBytes;
		}

		internal string text { get { return Encoding.UTF8.GetString(mBytes); } }
	}
}
