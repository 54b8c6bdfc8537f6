using UnityEngine;

/// <summary>
/// The host's part: loads the first scene, whose OBBDownloader checks the expansion files and then
/// loads Main, creates the Main scene's objects as Main loads, runs the engine's frames for the
/// count given on the command line (600 by default) or until the application quits, then quits it,
/// so that OnApplicationQuit is sent. The log is printed as it goes.
/// </summary>
public static class Program
{
	private const int DEFAULT_FRAME_COUNT = 600;

	public static int Main(string[] iArguments)
	{
		int aFrameCount = iArguments.Length > 0 ? int.Parse(iArguments[0]) : DEFAULT_FRAME_COUNT;

		CreateFirstScene();
		Debug.Log("Player: the first scene runs for up to " + aFrameCount + " frames.");
		RunFrames(aFrameCount);
		Application.Quit();
		Debug.Log("Player: the application has quit.");
		return 0;
	}

	/// <summary>
	/// The first scene's object: OBBDownloader, which loads Main once the expansion files are there.
	/// </summary>
	public static void CreateFirstScene()
	{
		Application.LoadLevel("OBBDownloader");
		new GameObject("OBBDownloader").AddComponent<OBBDownloader>();
	}

	/// <summary>
	/// Runs frames until the count is reached or the application quits; a frame that loads Main
	/// is followed by the Main scene's objects, as the scene brings them.
	/// </summary>
	public static void RunFrames(int iCount)
	{
		for (int i = 0; i < iCount && !FrameLoop.HasQuit; ++i)
		{
			string aLevel = Application.loadedLevelName;
			FrameLoop.RunFrame();
			if (Application.loadedLevelName == "Main" && aLevel != "Main")
			{
				Debug.Log("Player: Main has loaded: its objects are created.");
				CreateMainScene();
			}
		}
	}

	/// <summary>
	/// The Main scene's objects: the UI camera, the main camera carrying CameraController with its
	/// camera below it, and the object carrying Game, which boots the game. As a scene loads, the
	/// fields are set before Awake: the main camera wakes once its controller is set.
	/// </summary>
	public static void CreateMainScene()
	{
		GameObject aUICamera = new GameObject("UI Camera");
		aUICamera.tag = "ST_UI_Camera";
		aUICamera.AddComponent<Camera>();

		GameObject aMainCamera = new GameObject("Main Camera");
		aMainCamera.tag = "MainCamera";
		aMainCamera.SetActive(false);
		GameObject aCamera = new GameObject("Camera");
		aCamera.AddComponent<Camera>();
		aCamera.transform.parent = aMainCamera.transform;
		aMainCamera.AddComponent<CameraController>().MainCamera = aCamera.transform;
		aMainCamera.SetActive(true);

		new GameObject("Game").AddComponent<Game>();
	}
}
