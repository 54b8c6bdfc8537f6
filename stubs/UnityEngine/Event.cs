// Stands in for Unity's engine type UnityEngine.Event: the GUI event being handled (plain: no event ever comes).
namespace UnityEngine
{
	public sealed class Event
	{
		private static readonly Event sCurrent = new Event();

		public static Event current { get { return sCurrent; } }
	}
}
