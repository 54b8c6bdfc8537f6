/*
 * Copies a target transform's position into this object's transform every frame: on all axes, on X
 * and Z only, or on Y only, depending on Mode.
 */
using UnityEngine;

/// <summary>
/// 目標の位置を追跡する
/// </summary>
public class PositionTracer : MonoBehaviour
{
    //======================================================================
    // フィールド
    //======================================================================

    //----------------------------------------------------------------------
    // 公開
    //----------------------------------------------------------------------

    public TraceMode Mode;      //!< 追跡方式


    //----------------------------------------------------------------------
    // 非公開
    //----------------------------------------------------------------------

    private Transform mTransform;   //!< このトランスフォーム
    /// <summary>
    /// Null until SetTarget is called. Setting null makes Update leave the position as it is, which
    /// is how the player freezes the camera binder on failure.
    /// </summary>
    private Transform mTarget;      //!< 追跡する物


    //======================================================================
    // メソッド
    //======================================================================

    /// <summary>
    /// 追跡する物を設定
    /// </summary>
    public void SetTarget( Transform iTarget ) { mTarget = iTarget; }


    //------------------------------------------------------------
    // システム 
    //------------------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        mTransform = transform;
        mTarget = null;
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        if( mTarget != null )
        {
            Vector3 aPosition = mTransform.position;
            Vector3 aTarget = mTarget.position;

            // Axes the mode does not name keep this object's own values. A mode outside these
            // three cases writes back the unchanged position.
            switch( Mode )
            {
                case TraceMode.ALL:
                    aPosition = aTarget;
                    break;
                case TraceMode.XZ:
                    aPosition.x = aTarget.x;
                    aPosition.z = aTarget.z;
                    break;
                case TraceMode.Y:
                    aPosition.y = aTarget.y;
                    break;
            }

            mTransform.position = aPosition;
        }
    }
}
