using UnityEngine;
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// The part of a profile frame that names whose profile it shows.
	/// </summary>
	public class CyvanixGUIUserProfile : MonoBehaviour
	{
		User user;

		public void SetUser(User user)
		{
			this.user = user;
		}
	}
}
