// Stands in for Unity's engine type UnityEngine.RenderSettings: the scene's fog, light and sky (plain: kept as set).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
		public static float haloStrength { get; set; }
		public static float flareStrength { get; set; }
		public static Material skybox { get; set; }
	}
}
