/*
 * Applies the inspector values to Unity's global RenderSettings while the component exists. Awake
 * first copies the current fog, ambient, halo, flare and skybox settings into the private fields,
 * then overwrites them. OnDestroy writes the copied values back. The copy must come before the
 * overwrite, or the restore would bring back this component's own values.
 */
using UnityEngine;

[AddComponentMenu("ST Framework/Rendering/Render Settings Controller")]
public class ST_RenderSettingsController : MonoBehaviour
{
	public bool Fog;
	public FogMode FogMode;
	public Color FogColor;
	public float FogDensity;
	public float FogStartDistance;
	public float FogEndDistance;
	public Color AmbientLight;
	public float HaloStrength;
	public float FlareStrength;
	public Material Skybox;

	private bool mFog;
	private FogMode mFogMode;
	private Color mFogColor;
	private float mFogDensity;
	private float mFogStartDistance;
	private float mFogEndDistance;
	private Color mAmbientLight;
	private float mHaloStrength;
	private float mFlareStrength;
	private Material mSkybox;

	private void Awake()
	{
		mFog = RenderSettings.fog;
		mFogMode = RenderSettings.fogMode;
		mFogColor = RenderSettings.fogColor;
		mFogDensity = RenderSettings.fogDensity;
		mFogStartDistance = RenderSettings.fogStartDistance;
		mFogEndDistance = RenderSettings.fogEndDistance;
		mAmbientLight = RenderSettings.ambientLight;
		mHaloStrength = RenderSettings.haloStrength;
		mFlareStrength = RenderSettings.flareStrength;
		mSkybox = RenderSettings.skybox;

		RenderSettings.fog = Fog;
		RenderSettings.fogMode = FogMode;
		RenderSettings.fogColor = FogColor;
		RenderSettings.fogDensity = FogDensity;
		RenderSettings.fogStartDistance = FogStartDistance;
		RenderSettings.fogEndDistance = FogEndDistance;
		RenderSettings.ambientLight = AmbientLight;
		RenderSettings.haloStrength = HaloStrength;
		RenderSettings.flareStrength = FlareStrength;
		RenderSettings.skybox = Skybox;
	}

	private void OnDestroy()
	{
		// Restores the Awake snapshot, which also discards any RenderSettings changes made by
		// other code while this component was alive.
		RenderSettings.fog = mFog;
		RenderSettings.fogMode = mFogMode;
		RenderSettings.fogColor = mFogColor;
		RenderSettings.fogDensity = mFogDensity;
		RenderSettings.fogStartDistance = mFogStartDistance;
		RenderSettings.fogEndDistance = mFogEndDistance;
		RenderSettings.ambientLight = mAmbientLight;
		RenderSettings.haloStrength = mHaloStrength;
		RenderSettings.flareStrength = mFlareStrength;
		RenderSettings.skybox = mSkybox;
	}
}
