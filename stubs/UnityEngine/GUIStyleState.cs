// Stands in for Unity's engine type UnityEngine.GUIStyleState: a GUIStyle's look in one state (plain).
namespace UnityEngine
{
	[System.Serializable]
	public sealed class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}
