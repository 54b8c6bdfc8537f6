using System.IO;
using UnityEngine;

namespace Cyvanix.AppSteroid.Util {
/// <summary>
/// The images downloaded by ResourceManager, kept on disk by file name in a folder under
/// Application.persistentDataPath, so a later run loads them without the network.
/// </summary>
public static class ImageCache {
	private static readonly string folderName = "FASImageCache";

	public static bool IsExist(string fileName) {
		return File.Exists(GetFullPath(fileName));
	}

	public static string GetFullPath(string fileName) {
		return Path.Combine(Path.Combine(Application.persistentDataPath, folderName), fileName);
	}

	/// <summary>
	/// Creates the folder on first use; a file of the same name is replaced.
	/// </summary>
	public static void Save(string fileName, byte[] bytes) {
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, folderName));
		File.WriteAllBytes(GetFullPath(fileName), bytes);
	}
}
}
