// Stands in for Unity's engine type UnityEngine.Event: the GUI event being handled (plain: no event ever comes).
namespace UnityEngine
{
	public sealed class Event
	{
		private static readonly Event sCurrent = new Event();

		public static Event current { get { return sCurrent; } }

		//! @brief What happened; Layout (nothing for a control to act on) while no event comes.
		public EventType type { get; set; }
		public Vector2 mousePosition { get; set; }

		public Event()
		{
			type = EventType.Layout;
		}
	}
}
