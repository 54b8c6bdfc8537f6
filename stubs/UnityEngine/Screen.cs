// Stands in for Unity's engine type UnityEngine.Screen: the screen's size and orientation settings (plain: kept as set).
namespace UnityEngine
{
	/// <summary>
	/// A window of 1280 x 720 pixels until SetResolution changes it; the display is that size too.
	/// </summary>
	public static class Screen
	{
		private static int sWidth = 1280;
		private static int sHeight = 720;

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		public static bool fullScreen { get; private set; }
		public static Resolution currentResolution { get { return new Resolution { width = sWidth, height = sHeight }; } }

		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static ScreenOrientation orientation { get; set; }

		public static void SetResolution(int iWidth, int iHeight, bool iIsFullScreen)
		{
			sWidth = iWidth;
			sHeight = iHeight;
			fullScreen = iIsFullScreen;
		}
	}
}
