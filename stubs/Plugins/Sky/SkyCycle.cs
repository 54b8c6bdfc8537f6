// Stand-in for the sky / time-of-day asset's day cycle (Sky.Cycle): the time of day in hours.

/// <summary>
/// The sky's day cycle.
/// </summary>
[System.Serializable]
public class SkyCycle
{
	//! @brief Hour of the day, 0 to 24.
	public float	TimeOfDay;
}
