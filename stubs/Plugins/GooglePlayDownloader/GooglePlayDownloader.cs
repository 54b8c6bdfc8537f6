// Stand-in for the Google Play OBB Downloader plug-in (GooglePlayDownloader), the APK expansion
// file fetcher, as OBBDownloader calls it. Plain: this build never runs on Android and its
// expansion files are present: the game's data lies beside the build.

using System;
using System.IO;

/// <summary>
/// The expansion file fetcher, with the files already in place.
/// </summary>
public static class GooglePlayDownloader
{
	/// <summary>
	/// False: this build runs as the editor, not on Android.
	/// </summary>
	public static bool RunningOnAndroid()
	{
		return false;
	}

	/// <summary>
	/// The folder that holds the expansion files: the build's own folder.
	/// </summary>
	public static string GetExpansionFilePath()
	{
		return AppDomain.CurrentDomain.BaseDirectory;
	}

	/// <summary>
	/// The main expansion file in iExpansionFilePath: the game's data folder, always present.
	/// </summary>
	public static string GetMainOBBPath( string iExpansionFilePath )
	{
		return Path.Combine( iExpansionFilePath, "Resources" );
	}

	/// <summary>
	/// Nothing to fetch: the files are present.
	/// </summary>
	public static void FetchOBB()
	{
	}
}
