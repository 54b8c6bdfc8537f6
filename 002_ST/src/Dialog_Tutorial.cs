/*
 * Shows a tutorial message either with an image or on a plain background, and closes on a tap
 * after a minimum wait. SetUp chooses the layout and the wait time. Boot and OnBootFinish reset
 * the tap tracking, and Update counts time and reads touches only after the boot animation has
 * finished.
 */
using UnityEngine;

public class Dialog_Tutorial : BRIMEVO_Dialog
{
    public Transform ImageLocator = null;

    public SpriteText ImageMessage = null;
    public GameObject ImageBackground = null;
    public GameObject Background = null;

    private float mWaitSeconds = 0f;

    private bool mIsBootFinish = false;
    private float mSeconds;
    private int mFingerID;


    public void SetUp( string iMessage, int iImageID, float iWaitSeconds )
    {
        ST.Unity.DestroyChildren( this.ImageLocator );

        // A non-negative ID selects the image layout and loads TutorialImages/Image_ followed by
        // the ID padded to three digits; for example, 7 becomes Image_007. Any earlier image was
        // cleared above.
        if( iImageID >= 0 )
        {
            this.Message.Text = string.Empty;

            this.ImageMessage.Text = iMessage;
            this.Background.SetActive( false );
            this.ImageBackground.SetActive( true );

            string name;
            name = string.Format( "TutorialImages/Image_{0:000}", iImageID );

            ST_Singleton< ST_UIManager >.GetInstance().Create< Transform >(
                    name, this.ImageLocator, true );
        }
        else
        {
            this.Message.Text = iMessage;

            this.ImageMessage.Text = string.Empty;
            this.Background.SetActive( true );
            this.ImageBackground.SetActive( false );
        }

        this.mWaitSeconds = iWaitSeconds;
    }


    public override void Boot( GameObject iResumeObject )
    {
        base.Boot( iResumeObject );

        this.mIsBootFinish = false;
        this.mSeconds = 0f;
        this.mFingerID = -1;
    }


    public override bool OnButtonPressed( BRIMEVO_ButtonAction iButton )
    {
        return ( base.OnButtonPressed( iButton ) );
    }


    protected override void OnBootFinish()
    {
        base.OnBootFinish();

        this.mIsBootFinish = true;
        this.mSeconds = 0f;
        this.mFingerID = -1;
    }


    protected override void Update()
    {
        base.Update();

        if( !this.IsBoot() )
        {
            return;
        }

        if( !this.IsEnable() )
        {
            return;
        }

        if( !this.mIsBootFinish )
        {
            return;
        }

        // Touches are read only after mWaitSeconds have passed since boot finished. A touch that
        // begins records its finger, and the dialog closes when that same finger's touch ends. If
        // that finger is no longer reported, tracking resets and a new tap is needed.
        if( this.mSeconds >= this.mWaitSeconds )
        {
            var manager = ST_InputManager.GetInstance();

            ST_InputManager.Touch touch;
            bool isTouch;

            if( this.mFingerID != -1 ) {
                isTouch = manager.GetTouchFromFingerID( out touch, this.mFingerID );
            } else {
                isTouch = manager.GetTouch( out touch );
            }

            if( isTouch ) {
                if( this.mFingerID != -1 ) {
                    if( touch.Phase == TouchPhase.Ended ) {
                        this.Terminate();
                    }
                }
                else {
                    if( touch.Phase == TouchPhase.Began ) {
                        this.mFingerID = touch.FingerID;
                    }
                }
            }
            else {
                this.mFingerID = -1;
            }
        }

        // Keeps counting during the wait and restarts from zero in OnBootFinish.
        this.mSeconds += Time.deltaTime;
    }
}
