/*
 * Forwards the same Unity callbacks to STFramework's End hooks, which save game data and dispatch
 * the Escape key.
 */
using UnityEngine;

public class ST_CoreEnd : ST_Singleton<ST_CoreEnd>
{
    protected override void Initialize()
    {
    }

    private void OnApplicationPause(bool iIsPause)
    {
        STFramework.OnApplicationPauseEnd(iIsPause);
    }

    private void OnApplicationQuit()
    {
        STFramework.OnApplicationQuitEnd();
    }

    private void Update()
    {
        STFramework.UpdateEnd();
    }

    private void FixedUpdate()
    {
        STFramework.FixedUpdateEnd();
    }
}
