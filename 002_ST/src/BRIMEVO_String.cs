/*
 * Builds a line of text from one prefab instance per character, loaded from ResourcePath plus the
 * character, with '.' and ':' mapped to names. Pooled instances are reused when available.
 * SetString fills slots from the last character backward, so slot 0 holds the rightmost one, and
 * parents each instance to the matching Locator. With IsAutoPosition the characters are placed
 * right to left using their widths, offset by StringOrigin. The number of Locators caps the
 * length, and Clear returns instances to the pool or destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("ST Framework (EZ)/Controls/String")]
public class BRIMEVO_String : MonoBehaviour {
	/// <summary>
	/// Characters looked up under a named resource instead of the character itself.
	/// </summary>
	private static readonly string[,] SPECIALS = new string[,] {
		{ "." , "Dot" },
		{ ":", "Colon" },
	};
	/// <summary>
	/// Built once by GetSpecialMap and shared by all instances.
	/// </summary>
	private static Dictionary<char, string> sSpecialMap = null;
	
	public enum Origin {
		LEFT,
		CENTER,
		RIGHT,
	}
	public Origin StringOrigin;
	/// <summary>
	/// 自動的に配置する。Locatorsを設定しなかった場合は必ずtrue。
	/// </summary>
	public bool IsAutoPosition;
	/// <summary>
	/// A positive value replaces every character's own width.
	/// </summary>
	public float FixedWidth;
	public string ResourcePath;
	public Transform[] Locators;
	
	private int mCharacterCount;
	private Color mColor;
	private Transform[] mCharacters;
	private float[] mWidths;
	private string mString;
	private float mWidth;
	
	public void Clear() {
		for ( int i = 0; i < this.mCharacterCount; ++i ) {
			if ( this.mCharacters[i] != null ) {
				this.ReleaseInstance( this.mCharacters[i] );
				this.mCharacters[i] = null;
			}
			this.mWidths[i] = 0f;
		}
		this.mString = null;
		this.mWidth = 0f;
	}
	public void SetString( string iString ) {
		if ( iString == this.mString ) {
			return;
		}
		// Colour is read from the old rightmost instance before Clear releases it, so the new
		// characters keep it; gray when there was none.
		this.mColor =( this.mCharacters[0] != null )
			? this.mCharacters[0].GetComponent<UIButton>().Color : Color.gray;
		this.Clear();		
		this.mString = iString;
		if ( this.mString == null ) {
			return;
		}
		Dictionary<char, string> map = GetSpecialMap();
		int length = iString.Length;
		for ( int i = 0; i < length; ++ i ) {
			// Since slots fill from the end, extra characters are dropped from the left; e.g. 20
			// characters with 16 Locators lose the first 4.
			if ( i >= this.mCharacterCount ) {
				ST.Debug.LogWarning( "UIString[" + this.ResourcePath + "]: string length is overflow." );
				break;
			}
			char c = iString[length - 1 - i];
			string key = ( map.ContainsKey( c ) ) ? map[c] : c.ToString();
			Transform character = this.GetInstance( key );
			UIButton uiButton = ( character != null ) ? character.GetComponent<UIButton>() : null;
			this.mCharacters[i] = character;

			// A missing prefab leaves the slot null with width 0, so layout skips it and the total
			// width ignores it.
			if ( ( character == null ) || ( uiButton == null ) ) {
				ST.Debug.LogWarning( "UIString[" + this.ResourcePath + "]: character \"" + c + "\" is not found." );
				this.mCharacters[i] = null;
			}
			else {
				uiButton.SetColor( this.mColor );
				this.mWidths[i] = ( this.FixedWidth > 0 ) ? this.FixedWidth : uiButton.width;
				this.mWidth += this.mWidths[i];
			}
		}

		// Start x is the total width for LEFT, half of it for CENTER, and 0 for RIGHT. Example,
		// LEFT with slot widths 10 and 20: total 30, slot 0 centred at 25, slot 1 at 10.
		Vector3 position = Vector3.zero;
		switch(this.StringOrigin) {
			case Origin.LEFT:
				position.x += this.mWidth;
				break;
			case Origin.CENTER:
				position.x += this.mWidth * 0.5f;
				break;
			case Origin.RIGHT:
				break;
		}

		for(int i=0; i<this.mCharacterCount; ++i) {
			if ( this.mCharacters[i] == null ) {
				continue;
			}
			Vector3 character = position;
			character.x -= this.mWidths[i] * 0.5f;

			Transform tran = this.mCharacters[i];
			tran.parent = this.Locators[i];
			// Positions are local to each Locator; without auto-positioning, each character sits
			// at its Locator's origin.
			tran.localPosition = ( this.IsAutoPosition ) ? character : Vector3.zero;
			tran.localRotation = Quaternion.identity;
			tran.localScale = Vector3.one;

			position.x -= this.mWidths[i];
		}
	}

	private Transform GetInstance( string iResourceName ) {
		string resourcePath = this.ResourcePath + "/" + iResourceName;
		// The pool is tried first, and the resource is only instantiated when the pool gives
		// nothing.
		Transform instance = ST_Singleton<ST_ResourcePoolManager>.GetInstance().GetObject<Transform>( resourcePath, null );
		if(instance == null) {
			instance = ST.Unity.Instantiate<Transform>( ST.Resources.Get<Transform>( resourcePath ), ( Transform )null );
		}
		if ( instance != null ) {
			instance.gameObject.tag = this.gameObject.tag;
			instance.gameObject.layer = this.gameObject.layer;
		}
		return instance;
	}
	private void ReleaseInstance( Transform iInstance ) {
		ST_PooledResource pooledResource = iInstance.GetComponent<ST_PooledResource>();
		// Instances without a pooled component, or whose release fails, are destroyed instead.
		if ( ( pooledResource == null ) || ( ! pooledResource.Release() ) ) {
			ST.Unity.DestroyGameObject( ref iInstance );
		}
	}

	private void Awake() {
		// Sixteen Locators are created at this transform's origin, so auto-placed characters are
		// laid out relative to this object.
		if ( this.IsAutoPosition && this.Locators.Length == 0 ) {
			//デフォルトの流し込み量を持つ
			this.Locators = new Transform[16];
			for ( int i=0; i<16; ++i ) {
				Transform locator = new GameObject( string.Format( "Locator_{0:000}", i ) ).transform;
				locator.parent = this.transform;
				locator.localPosition = Vector3.zero;
				locator.localRotation = Quaternion.identity;
				locator.localScale = Vector3.one;
				this.Locators[i] = locator;
			}
		}
		//文字列の上限を決めるのはLocators
		this.mCharacterCount = this.Locators.Length;

		this.mColor = Color.gray;
		this.mCharacters = new Transform[this.mCharacterCount];
		this.mWidths = new float[this.mCharacterCount];
		this.mString = null;
		this.mWidth = 0f;
	}

	private static Dictionary<char, string> GetSpecialMap() {
		if ( sSpecialMap == null ) {
			sSpecialMap = new Dictionary<char, string>();
			for ( int i = 0; i < SPECIALS.GetLength( 0 ); ++ i ) {
				sSpecialMap.Add( SPECIALS[i, 0][0], SPECIALS[i, 1] );
			}
		}
		return sSpecialMap;
	}
}
