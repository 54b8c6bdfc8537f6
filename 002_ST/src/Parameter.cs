/// <summary>
/// パラメータ.
/// </summary>
/// <typeparam name="T_TYPE">パラメータIDのEnumを指定.</typeparam>
public class Parameter< T_TYPE > where T_TYPE : struct
{
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------

	private float mBase		= 0.0f;
	/// <summary>
	/// Rate is a multiplier, so it starts at 1. mValue caches base times rate.
	/// </summary>
	private	float mRate		= 1.0f;
	private	float mValue	= 0.0f;

	//--------------------------------------------------------------------
	//--------------------------------------------------------------------

	public Parameter()
	{
		mBase	= 0.0f;
		mRate	= 1.0f;
		mValue	= mBase;
	}

	public Parameter( Parameter<T_TYPE> iSource ) : this()
	{
		// Copies base, rate and the cached value, so the copy reads the same result without
		// calling Update.
		CopyFrom( iSource );
	}
	
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	
	public Parameter< T_TYPE > CopyFrom( Parameter< T_TYPE > iSource )
	{
		mBase	= iSource.mBase;
		mRate	= iSource.mRate;
		mValue	= iSource.mValue;

		return this;
	}

	public void SetBase( float iBase )
	{
		mBase	= iBase;
	}

	public void AddBase( float iBase )
	{
		mBase	+= iBase;
	}

	public float GetBase()
	{
		return mBase;
	}

	public void SetRate( float iRate )
	{
		mRate	= iRate;
	}

	public void AddRate( float iRate )
	{
		// Multiplies rather than adds: rate 1, then AddRate(1.5) and AddRate(2), gives 3.
		mRate	*= iRate;
	}

	public float GetRate()
	{
		return mRate;
	}

	/// <summary>
	/// 更新したパラメータ値を取得.
	/// </summary>
	public float Get()
	{
		// Returns the value from the last Update, as the float conversion does. After SetBase or a
		// rate change, call Update first; e.g. base 10 with rate 3 reads 30.
		return mValue;
	}

	/// <summary>
	/// 最終的なパラメータ値を更新する(b*rで計算).
	/// </summary>
	public void Update()
	{
		mValue	= mBase * mRate;
	}

	public static implicit operator float( Parameter< T_TYPE > iParameter )
	{
		return iParameter.mValue;
	}
}
