/*
 * Holds one participant's call state together with their group and user ids.
 */
using Cyvanix.AppSteroid.Models;

namespace Cyvanix.AppSteroid
{
	public class GroupConferenceParticipantState
	{
		public FASConference.CallStates callStete;
		public string groupId;
		public string userId;

		public GroupConferenceParticipantState()
		{
		}
	}
}
