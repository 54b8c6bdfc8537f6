using UnityEngine;

namespace Cyvanix.AppSteroid.Services
{
	/// <summary>
	/// The scene object GroupConferenceService makes for its conference calls. It holds nothing:
	/// the voice engine's call states reach FASConference through its native listeners and are
	/// raised by FASConference's own coroutines.
	/// </summary>
	public class GroupConferenceCallObserver : MonoBehaviour
	{
	}
}
