/*
 * Exposes get and set of the color of this object's Renderer material, so BRIMEVO_Color can tint
 * meshes the same way as UI widgets.
 */
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Utitlities/Color Reflector")]
public class BRIMEVO_ColorReflector : MonoBehaviour
{
	/// <summary>
	/// When true, the sharedMaterial is edited, which changes every renderer using it; otherwise
	/// Unity's per-renderer material instance is used.
	/// </summary>
	public bool IsShared;
	
	private Renderer mRenderer;

	public void SetColor(Color iColor)
	{
		Material material = (IsShared ? mRenderer.sharedMaterial : mRenderer.material);
		material.color = iColor;
	}

	public Color GetColor()
	{
		Material material = (IsShared ? mRenderer.sharedMaterial : mRenderer.material);
		return material.color;
	}

	private void Awake()
	{
		// SetColor and GetColor depend on this being cached, so they must not run before Awake.
		mRenderer = GetComponent<Renderer>();
	}
}
