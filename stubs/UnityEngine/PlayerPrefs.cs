// Stands in for Unity's engine type UnityEngine.PlayerPrefs: small values kept between runs, in a file under the data root.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Kept in PlayerPrefs.json under the data root; each change is written at once.
	/// </summary>
	public static class PlayerPrefs
	{
		public static string GetString(string iKey, string iDefault)
		{
			string aValue;
			return Read().TryGetValue(iKey, out aValue) ? aValue : iDefault;
		}

		public static void SetString(string iKey, string iValue)
		{
			Dictionary<string, string> aValues = Read();
			aValues[iKey] = iValue;
			Write(aValues);
		}

		public static void DeleteKey(string iKey)
		{
			Dictionary<string, string> aValues = Read();
			if (aValues.Remove(iKey))
			{
				Write(aValues);
			}
		}

		private static string GetPath()
		{
			Directory.CreateDirectory(Application.DataRoot);
			return Path.Combine(Application.DataRoot, "PlayerPrefs.json");
		}

		private static Dictionary<string, string> Read()
		{
			string aPath = GetPath();
			return File.Exists(aPath)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(aPath))
				: new Dictionary<string, string>();
		}

		private static void Write(Dictionary<string, string> iValues)
		{
			File.WriteAllText(GetPath(), JsonConvert.SerializeObject(iValues, Formatting.Indented));
		}
	}
}
