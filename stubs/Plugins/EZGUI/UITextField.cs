// Stand-in for EZ GUI's UITextField, the text input control that Menu_Cyvanix and Menu_Register
// hold in fields. No member of it is called; nothing is drawn.

using UnityEngine;

/// <summary>
/// A text input control.
/// </summary>
public class UITextField : MonoBehaviour
{
}
