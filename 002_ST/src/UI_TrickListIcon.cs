/*
 * Button icon for one AirTrick in a trick list. SetUp stores the trick as the button's parameter,
 * and UpdateStatus, which can be called again later, enables the button, picks its colour from the
 * unlock state, and shows or removes a New marker.
 */
using UnityEngine;

public class UI_TrickListIcon : BRIMEVO_Button {

    public Color UnlocedColor;
    public Color LockColor;
    
    // New画像
    private GameObject mUINewIcon;

    //--------------------------------------------------------------------------------

    /// <summary>
    /// セットアップ
    /// </summary>
    public void SetUp( AirTrick iAirTrick )
    {
        // セットアップ対象の登録
        SetParameter<AirTrick>( iAirTrick );

        UpdateStatus();
    }

    /// <summary>
    /// 状態の更新
    /// </summary>
    public void UpdateStatus()
    {
        var trick = GetParameter<AirTrick>();

        if ( trick != null )
        {
            SetNew ( trick.IsNew() );

            // ボタンを押せるかどうか
            enabled = trick.IsUnlocked();

            // 色の設定
            Color color = ( trick.IsUnlocked() ) ? UnlocedColor : LockColor ;
            UIButton button = gameObject.GetComponent< UIButton >();
            button.SetColor( color );
        }
    }

    private void SetNew( bool iIsNew )
    {
        // Creates the marker only when it is absent and destroys it only when it is present, so
        // repeated UpdateStatus calls never stack markers.
        if ( iIsNew && mUINewIcon != null )
            return;
        
        if ( !iIsNew && mUINewIcon == null )
            return;

        if ( iIsNew )
        {
            mUINewIcon = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>( "UI_Production_New", this.transform ).gameObject;
            mUINewIcon.transform.localPosition += Vector3.back ;

        }else
        {
            Destroy( mUINewIcon );   
        }
    }
}
