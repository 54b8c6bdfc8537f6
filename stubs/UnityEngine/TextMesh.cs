// Stands in for Unity's engine type UnityEngine.TextMesh: text drawn in the scene (plain: it keeps its text and colour).
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		internal TextMesh()
		{
			text = "";
			color = Color.white;
		}

		public string text { get; set; }
		public Color color { get; set; }
	}
}
