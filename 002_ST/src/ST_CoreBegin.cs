/*
 * Forwards Unity's update, fixed update, pause and quit callbacks to STFramework's Begin hooks;
 * STFramework.Initialize creates it first.
 */
using UnityEngine;

public class ST_CoreBegin : ST_Singleton<ST_CoreBegin>
{
    protected override void Initialize()
    {
    }

    private void OnApplicationPause(bool iIsPause)
    {
        STFramework.OnApplicationPauseBegin(iIsPause);
    }

    private void OnApplicationQuit()
    {
        STFramework.OnApplicationQuitBegin();
    }

    private void Update()
    {
        STFramework.UpdateBegin();
    }

    private void FixedUpdate()
    {
        STFramework.FixedUpdateBegin();
    }
}
