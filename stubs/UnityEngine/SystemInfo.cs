// Stands in for Unity's engine type UnityEngine.SystemInfo: facts about the device.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		private const string MACHINE_ID_PATH = "/etc/machine-id";
		private static string sDeviceUniqueIdentifier;

		//! @brief The same on every run on this machine: a SHA-1 (hex) of its machine id, or of its host name where it has none.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (sDeviceUniqueIdentifier == null)
				{
					string aMachine = File.Exists(MACHINE_ID_PATH) ? File.ReadAllText(MACHINE_ID_PATH).Trim() : "";
					if (aMachine.Length == 0)
					{
						aMachine = Environment.MachineName;
					}
					using (SHA1 aHash = SHA1.Create())
					{
						sDeviceUniqueIdentifier = BitConverter.ToString(aHash.ComputeHash(Encoding.UTF8.GetBytes(aMachine))).Replace("-", "").ToLowerInvariant();
					}
				}
				return sDeviceUniqueIdentifier;
			}
		}
	}
}
