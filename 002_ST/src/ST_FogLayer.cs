/*
 * Toggles fog per camera. Before this camera renders, the global RenderSettings.fog is saved and
 * set to IsFog; after rendering it is restored, so other cameras keep their own setting.
 */
using UnityEngine;

/// <summary>
/// フォグ（霧）を使用するかどうかを判定するクラス
/// </summary>
[AddComponentMenu("ST Framework/Rendering/Fog Layer")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class ST_FogLayer : MonoBehaviour
{
    public bool IsFog = false;
    private bool mFogStateBackup = false;

    void OnPreRender()
    {
        mFogStateBackup      = RenderSettings.fog;
        RenderSettings.fog = IsFog;
    }

    void OnPostRender()
    {
        RenderSettings.fog = mFogStateBackup;
    }
}
