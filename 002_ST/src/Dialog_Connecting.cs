/*
 * Shows a connecting dialog with a localized message and a connection animation under Locator, and
 * closes itself once the given async API reports done. SetUp must supply the API before the dialog
 * updates, because Update calls IsDone on it. The animation is destroyed only after the close
 * finishes.
 */
using ST;

using UnityEngine;

public class Dialog_Connecting : BRIMEVO_Dialog
{
    public Transform Locator = null;


    private IAsyncAPI mAPI = null;
    private Transform mConnecting = null;


    public void SetUp( IAsyncAPI iAPI )
    {
        this.mAPI = iAPI;
    }


    public override void UpdateStatus()
    {
        base.UpdateStatus();

        this.Message.Text
            = ST_Singleton< ST_GameStrings >.GetInstance().GetString( "Server_Connecting" );
    }


    public override void Boot( GameObject iResumeObject )
    {
        base.Boot( iResumeObject );

        this.mConnecting = ST_Singleton< ST_UIManager >.GetInstance().Create< Transform >(
                "UI_Production_Connection", this.Locator );
    }


    protected override void OnTerminateFinish()
    {
        base.OnTerminateFinish();

        Unity.DestroyGameObject( ref this.mConnecting );
    }


    protected override void BringIn( GameObject iResumeObject )
    {
        base.BringIn( iResumeObject );

        this.UpdateStatus();
    }


    protected override void Update()
    {
        base.Update();

        if( this.IsTerminate() )
        {
            return;
        }

        if( !this.IsEnable() )
        {
            return;
        }

        // Checked every frame once the dialog is enabled; on the first frame the API is done,
        // Terminate starts closing the dialog.
        if( !this.mAPI.IsDone() )
        {
            return;
        }

        this.Terminate();
    }
}
