// Stands in for Unity's engine type UnityEngine.Renderer: what draws an object (plain: it keeps its materials and flags).
namespace UnityEngine
{
	/// <summary>
	/// material answers this renderer's own copy of the shared material, made on first use, as
	/// in Unity.
	/// </summary>
	public class Renderer : Component
	{
		private Material mSharedMaterial;
		private bool mIsOwnMaterial;

		public bool enabled { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		internal Renderer()
		{
			enabled = true;
			castShadows = true;
			receiveShadows = true;
		}

		public Material sharedMaterial
		{
			get { return mSharedMaterial; }
			set { mSharedMaterial = value; mIsOwnMaterial = false; }
		}

		public Material material
		{
			get
			{
				if (!mIsOwnMaterial && mSharedMaterial != null)
				{
					mSharedMaterial = new Material(mSharedMaterial);
					mIsOwnMaterial = true;
				}
				return mSharedMaterial;
			}
			set { mSharedMaterial = value; mIsOwnMaterial = true; }
		}
	}
}
