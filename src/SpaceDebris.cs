/// <summary>
/// Item subtype with nothing beyond an empty parameterless constructor.
/// </summary>
public class SpaceDebris : Item {
		public SpaceDebris (){}
	}
