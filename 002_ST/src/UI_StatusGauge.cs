/*
 * Compares a current stat with another value on a min-to-max scale, using up to three stacked
 * gauges and plus or minus markers. Gauge 0 shows the other value when it is higher, and gauge 1
 * shows the shared lower part. Gauge 2 shows the current value when the other is lower.
 */
using UnityEngine;

public class UI_StatusGauge : MonoBehaviour
{
	public GameObject Plus;
	public GameObject Minus;
	public BRIMEVO_Gauge[] Gauges;


	/// @name Functions
	/// @{
	public void UpdateGauges( float iCurrentValue, float iOtherValue, float iMin, float iMax )
	{
		float currentValue = Mathf.Clamp( iCurrentValue, iMin, iMax ) - iMin;
		float otherValue   = Mathf.Clamp( iOtherValue  , iMin, iMax ) - iMin;

		float width = iMax - iMin;

		// For example, current 5, other 3 and range 0 to 10 give gauge 1 = 0.3 and gauge 2 = 0.5,
		// and Minus is shown.
		float offset = iOtherValue - iCurrentValue;

		if( Gauges.Length > 0 &&  Gauges[ 0 ] != null )
		{
			Gauges[ 0 ].SetValue( 0f );
			Gauges[ 0 ].SetValue( ( offset > 0f ? otherValue : 0f ) / width );
		}

		if( Gauges.Length > 1 &&  Gauges[ 1 ] != null )
		{
			Gauges[ 1 ].SetValue( 0f );
			Gauges[ 1 ].SetValue( ( offset > 0f ? currentValue : otherValue ) / width );
		}

		if( Gauges.Length > 2 &&  Gauges[ 2 ] != null )
		{
			Gauges[ 2 ].SetValue( 0f );
			Gauges[ 2 ].SetValue( ( offset < 0f ? currentValue : 0f ) / width );
		}

		if( Plus  != null ) Plus .SetActive( offset > 0f );
		if( Minus != null ) Minus.SetActive( offset < 0f );
	}
	/// @}
}
