// Stand-in for EZ GUI's UIPanelManager, of which BRIMEVO_Menu uses only the names of a panel's
// transitions (SHOW_MODE).

using UnityEngine;

/// <summary>
/// Manager of panels; here only the transition names.
/// </summary>
public class UIPanelManager : MonoBehaviour
{
	/// <summary>
	/// Which of a panel's transitions: coming in or going out.
	/// </summary>
	public enum SHOW_MODE
	{
		BringInForward,
		DismissForward,
	}
}
