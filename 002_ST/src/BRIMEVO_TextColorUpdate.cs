/*
 * Each frame, in the editor too, passes the SpriteText's own color back through SetColor, looking
 * the component up every time.
 */
using UnityEngine;

/// <summary>
/// SpriteText の毎フレーム color を取得して、カラーに渡し直す事でフェードの色の影響を受けなくする
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Utitlities/Text Color Update")]
[RequireComponent(typeof(SpriteText))]
[ExecuteInEditMode]
public class BRIMEVO_TextColorUpdate : MonoBehaviour {
	private void Update() {
		SpriteText spriteText = this.GetComponent<SpriteText>();
		spriteText.SetColor(spriteText.color);
	}
}
