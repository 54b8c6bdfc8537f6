using UnityEngine;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// The part of a profile frame that names whose profile it shows.
	/// </summary>
	public class CyvanixGUIUserProfile : MonoBehaviour
	{
		/// <summary>
		/// The user whose profile the frame shows; the profile is only drawn, and nothing is drawn
		/// here, so nothing of it is kept.
		/// </summary>
		public void SetUser(User user)
		{
		}
	}
}
