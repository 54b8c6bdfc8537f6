using UnityEngine;

/// <summary>
/// オン・オフの値を持つ図です
/// </summary>
public class BRIMEVO_Switch : MonoBehaviour {
	/// <summary>
	/// オンの時に表示されるオブジェクト
	/// </summary>
	public GameObject SwitchOn;
	/// <summary>
	/// オフの時に表示されるオブジェクト
	/// </summary>
	public GameObject SwitchOff;
	
	/// <summary>
	/// スイッチを切り替えます
	/// </summary>
	/// <param name="iOnOff">true でオン</param>
	public void SetValue(bool iOnOff) {
		if ( this.SwitchOn != null ) {
			// Either object may be left unset; only the assigned ones are toggled.
			this.SwitchOn.SetActive( iOnOff );
		}
		if ( this.SwitchOff != null ) {
			this.SwitchOff.SetActive( ! iOnOff );
		}
	}
}
