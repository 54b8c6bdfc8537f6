// Stand-in for EZ GUI's UIManager, the scene's UI singleton, of which OutlineText reads the
// default font. It exists while a UIManager component is alive in the scene.

using UnityEngine;

/// <summary>
/// The scene's UI singleton: the default font of texts.
/// </summary>
public class UIManager : MonoBehaviour
{
	static UIManager	sInstance;

	public TextAsset	defaultFont;
	public Material		defaultFontMaterial;

	/// <summary>
	/// The live instance, or null.
	/// </summary>
	public static UIManager instance
	{
		get { return sInstance; }
	}

	/// <summary>
	/// Whether a UIManager is alive in the scene.
	/// </summary>
	public static bool Exists()
	{
		return sInstance != null;
	}

	void Awake()
	{
		sInstance = this;
	}

	void OnDestroy()
	{
		if( sInstance == this ) {
			sInstance = null;
		}
	}
}
