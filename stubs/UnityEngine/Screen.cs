// Stands in for Unity's engine type UnityEngine.Screen: the screen's orientation settings (plain: kept as set).
namespace UnityEngine
{
	public static class Screen
	{
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static ScreenOrientation orientation { get; set; }
	}
}
