// Stands in for Unity's engine type UnityEngine.Material: how a surface is drawn (plain: it keeps its shader, colour and textures).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> mScales = new Dictionary<string, Vector2>();

		internal Material()
		{
			color = Color.white;
		}

		//! @brief A copy named as Unity names a renderer's own material.
		internal Material(Material iOriginal)
		{
			name = iOriginal.name + " (Instance)";
			shader = iOriginal.shader;
			color = iOriginal.color;
			mainTexture = iOriginal.mainTexture;
			mOffsets = new Dictionary<string, Vector2>(iOriginal.mOffsets);
			mScales = new Dictionary<string, Vector2>(iOriginal.mScales);
		}

		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }

		public void SetTextureOffset(string iPropertyName, Vector2 iOffset)
		{
			mOffsets[iPropertyName] = iOffset;
		}

		public void SetTextureScale(string iPropertyName, Vector2 iScale)
		{
			mScales[iPropertyName] = iScale;
		}
	}
}
