/*
 * One segment of a scrolling wave chain owned by a WaveController. The first SetUp instantiates
 * the controller's wave model, attaches a WaveLine to each child named WaveLine0 to WaveLine10,
 * places a border wall at the first line and keeps the Wave000 material; later SetUp calls on the
 * same object only reset the controller, index, sound flag and coin pattern. SetPrevious and
 * SetNext join the end lines of neighbouring segments. UpdateWave moves the segment by the
 * controller's distance and gives each line a staggered time, playing a big-wave sound once per
 * setup.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    /// <summary>
    /// Must equal the number of WaveLine children in the wave model, since line slots are filled
    /// from the numbers in their names.
    /// </summary>
    public const int WAVE_LINE_COUNT = 11;
    public const float LINE_START_OFFSET = -3f;
    public const float LINE_SPAN_LENGTH = 2f;
    public const float LINE_SPAN_SECONDS = 0.2f;
    public const float WAVE_LENGTH = 20f;
    public const float WAVE_SECONDS = 2f;
    public const float PLAY_SE_SECONDS = 8f;
    public const float WAVE_LINE_SECONDS_LIMIT = 20f;

    public const string OBSTRUCT_RESOURCE_FORMAT = "Obstructs/Obstruct_{0:000}";
    private const string BORDER_LINE_RESOURCE_FORMAT = "BorderLines/BorderLine{0}";

    private Transform mTransform;
    private Transform mWave;
    private WaveController mController;
    private int mIndex;
    private Wave mPrevious;
    private Wave mNext;
    private WaveLine[] mLines;
    private bool mIsPlaySE;
    private Transform mCoinPattern;
    private bool mIsSetUp;
    private Material mMaterial;

    /// <summary>
    /// セットアップ処理
    /// </summary>
    public void SetUp(WaveController iController , int iIndex)
    {
        mController = iController;
        mIndex = iIndex;
        mIsPlaySE = false;

        // A reused segment first drops the coins from its previous round.
        if (mCoinPattern != null)
        {
            GameObject.Destroy(mCoinPattern.gameObject);
            mCoinPattern = null;
        }

        // The model, lines, wall and material are built only once per object, because mIsSetUp
        // stays true across later calls.
        if (!mIsSetUp)
        {
            mLines = new WaveLine[WAVE_LINE_COUNT];

            // BorderLine
            string resourceKey = string.Format(BORDER_LINE_RESOURCE_FORMAT, SurfingManager.GetSuffixFromSplashType());
            Transform wallPrefab = ST.Resources.Get <Transform>(resourceKey);

            mWave = ST.Unity.Instantiate<Transform>( mController.WaveResource , mTransform
                                                     , Vector3.zero
                                                     , Quaternion.Euler(0f , 180f , 0f ));

            // スケールの初期化
            mWave.localScale = mController.WaveResource.localScale;

            Transform[] children = mWave.GetComponentsInChildren <Transform>();
            foreach (Transform wave in children)
            {
                if ( !((Object)wave).name.StartsWith("WaveLine")) continue;
                
                // The text after WaveLine must be an integer from 0 to 10; int.Parse throws on
                // anything non-numeric, and a larger number falls outside the array.
                int index = int.Parse(((Object)wave).name.Substring("WaveLine".Length));
                mLines[index] = ((Component)wave).gameObject.AddComponent <WaveLine>();
            }

            // 壁を配置する
            Vector3 position = ((Component)mLines[0]).transform.position;
            // The wall stands at the first line's world position, dropped to y 0.
            position.y = 0f;
            Transform wall = ST.Unity.Instantiate <Transform>( wallPrefab , ((Component)this).transform );
            wall.position = position;
            wall.rotation = Quaternion.identity;

            Vector3 wallScale = Vector3.one;
            // Divides out the controller's scale, so a controller scale of (2, 1, 1) gives the
            // wall (0.5, 1, 1).
            wallScale.x /= mController.transform.localScale.x;
            wallScale.y /= mController.transform.localScale.y;
            wallScale.z /= mController.transform.localScale.z;
            wall.localScale = wallScale;

            wallPrefab = null;

            // Initialize
            for (int i = 0; i < WAVE_LINE_COUNT; i++)
            {
                mLines[i].SetUp( this , i );
            }

            Renderer[] waveRenderers = mWave.GetComponentsInChildren <Renderer>();
            foreach (Renderer render in waveRenderers)
            {
                if ( render.name == "Wave000" )
                {
                    // Renderer.material gives this renderer its own material instance, so
                    // SetShader changes only this segment.
                    mMaterial = render.material;
                    break;
                }
            }
        }

        mIsSetUp = true;
    }

    public void GenerateCoins(Transform iPattern)
    {
        // Stage ID 1 is treated as easy and gets fewer coins.
        bool isEasy = ( ST_Singleton <Stages>.GetInstance().GetCurrentStage().ID == 1 );

        mCoinPattern = ST.Unity.Instantiate <Transform>( iPattern , mTransform );
        mCoinPattern.localScale = iPattern.localScale;
        
        // マテリアルアイテムのタグ
        string materialItemLocatorTag = string.Format( "MaterialItemLocator_{0}", Random.Range( 0, 2));
        
        // Random.Range with int bounds excludes the maximum, so the tag ends in 0 or 1 and only
        // one of the two locator groups can hold a material item.
        Transform[] children = mCoinPattern.GetComponentsInChildren<Transform>();
        foreach (Transform child in children) {
            if ( !((Object)child).name.StartsWith("Coin_")) continue;

            // イージーなら奇数番目はスルー
            if ( isEasy )
            {
                string suffix = ((Object)child).name;
                int prefixLength = "Coin_".Length;
                string strNum = suffix.Substring( prefixLength , suffix.Length - prefixLength );

                int num;
                bool ret = int.TryParse( strNum , out num );
                // Easy mode keeps only even-numbered coins: Coin_4 stays, while Coin_3 and a
                // non-numeric name such as Coin_A are skipped.
                if ( !ret || ( ( num % 2 ) == 1 ) )
                    continue;
            }

            if ( ((Component) child).gameObject.tag == materialItemLocatorTag )
            {
                // Falls back to a plain coin when no material item is generated.
                if ( !SurfingManager.TryGenerateMaterialItem( child ) )
                    SurfingManager.GenerateCoin( child );
            }
            else
            {
                SurfingManager.GenerateCoin( child );
            }
        }
    }

    public Transform GetTransform() { return mTransform; }

    public WaveController GetController() { return mController; }

    public int GetIndex() { return mIndex; }

    /// <summary>
    /// Segments sit WAVE_LENGTH apart, so index 3 starts at distance 60 and at 6 seconds.
    /// </summary>
    public float GetDistance() { return WAVE_LENGTH * mIndex; }

    public Wave GetPrevious() { return mPrevious; }

    public Wave GetNext() { return mNext; }

    public float GetStartSeconds() { return WAVE_SECONDS * mIndex; }

    public WaveLine[] GetLines() { return mLines; }

    ///<summary>
    ///シェーダー変更
    ///<summary>
    public void SetShader( Shader iShader )
    {
        if( mMaterial == null ) return;
        if( mMaterial.shader == iShader ) return;
        mMaterial.shader = iShader;
    }

    public void SetPrevious(Wave iWave)
    {
        mPrevious = iWave;
        if ( mPrevious != null )
        {
            // Links this segment's first line back to the previous segment's last line; SetNext
            // makes the forward link, so both calls are needed for a two-way join.
            WaveLine[] lines = mPrevious.GetLines();
            WaveLine lastLine = lines[lines.Length - 1];
            WaveLine forwardLine = mLines[0];
            forwardLine.SetBack( lastLine );
        }
    }

    public void SetNext( Wave iWave )
    {
        mNext = iWave;
        if ( mNext != null )
        {
            WaveLine backLine = mNext.GetLine( 0 );
            WaveLine endLine = mLines[mLines.Length - 1];
            endLine.SetForward(backLine);
        }
    }

    public WaveLine GetLine(int iIndex)
    {
        if ( iIndex < 0 ) return null;
        if ( iIndex >= mLines.Length ) return null;
        return mLines[iIndex];
    }

    public void UpdateWave()
    {
        float distance = GetDistance();
        float waveControllerDistance = mController.GetDistance();

        Vector3 position = mTransform.localPosition;
        // Places the segment relative to the controller's travelled distance, so index 3 (distance
        // 60) with the controller at 50 sits at x 10.
        position.x = -( waveControllerDistance - distance );
        mTransform.localPosition = position;

        float limit = mController.GetSecondsLimit();
        float start = mController.GetSeconds() - GetStartSeconds();

        for (int i = 0; i < WAVE_LINE_COUNT; i++)
        {
            float seconds = Mathf.Max( start - LINE_SPAN_SECONDS * i , limit );
            
            if( seconds == limit )
            {
                WaveLine line = mLines[ i ];

                float lineDistance = distance - line.GetTransform().localPosition.x - waveControllerDistance;

                float dropDistance = 40f;

                // For a clamped line at least 40 units away, the time shrinks in proportion. For
                // example, a limit of 4 and a line distance of 50 give 4 - 4 * 0.5 = 2, reaching 0
                // at distance 60.
                if ( lineDistance >= dropDistance )
                {
                    seconds -= seconds * ((lineDistance - dropDistance) / 20f);
                }
            }

            mLines[ i ].SetTime( seconds );
            mLines[ i ].UpdateLine();
        }

        // mIsPlaySE limits the sound to once per SetUp, once the segment's elapsed time reaches 8
        // seconds; water stages use a separate clip.
        if ( !mIsPlaySE && start >= PLAY_SE_SECONDS )
        {
            if ( SurfingManager.GetSplashType() == Stage.SplashType.WATER )
            {
                ST_Singleton <ST_SoundManager>.GetInstance().PlaySE <SE>( SE.BIGWAVE_WATER );
            }
            else
            {
                ST_Singleton <ST_SoundManager>.GetInstance().PlaySE <SE>( SE.BIGWAVE_OTHER );
            }

            mIsPlaySE = true;
        }
    }

    private void Awake()
    {
        // Cached before any SetUp, which uses mTransform as the parent of the wave model and coin
        // pattern.
        mTransform = this.transform;

        mWave = null;
        mController = null;
        mIndex = 0;
        mPrevious = null;
        mNext = null;
        mLines = null;
        mIsPlaySE = false;
        mCoinPattern = null;
        mIsSetUp = false;
        mMaterial = null;
    }
}
