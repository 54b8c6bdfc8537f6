/*
 * Places this marker at the height a jump must reach for a trick while the player is rising, and
 * moves it back up to y = 300 once the rise ends.
 */
using UnityEngine;

public class TricklineController : MonoBehaviour {
	
	//===================================================================================
	//Private variables
	//===================================================================================
	private PlayerController mPlayer;
	/// <summary>
	/// True while the marker is placed for the current rise, so each placement and each reset
	/// happens once per jump rather than every frame.
	/// </summary>
	private bool mIs;

	private float mRequiredHeight;

	//===================================================================================
	//Public functions
	//===================================================================================

	/// <summary>
	/// Set up the specified iRequiredHeight.
	/// </summary>
	/// <param name='iRequiredHeight'>
	/// I required height.
	/// </param>
	public void SetUp(float iRequiredHeight) {
		this.mRequiredHeight = iRequiredHeight;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		if (this.mPlayer == null)
		{
			// The player is looked up lazily, once per frame until one is found, so the marker can
			// exist before the player does.
			this.mPlayer = SurfingManager.GetPlayer();
			if (this.mPlayer == null)
			{
				return;
			}
		}
		
		if (!this.mIs)
		{
			if (this.mPlayer.IsJumpUp())
			{
				this.mIs = true;
				Vector3 pos = this.transform.position;
				// For example, a jump base of 2 and a required height of 5 put the marker at y =
				// 7, one unit ahead of the player on z.
				pos.y = this.mPlayer.GetJumpHeightBase() + this.mRequiredHeight;
				pos.z = this.mPlayer.transform.position.z + 1.0f;
				this.transform.position = pos;
			}
		}
		else
		{
			if (!this.mPlayer.IsJumpUp())
			{
				this.mIs = false;
				Vector3 pos = this.transform.position;
				pos.y = 300.0f;
				this.transform.position = pos;
			}
		}
	}
}
