/*
 * Names the two choices, Select and Create, plus an Unknown value.
 */
namespace Scout.Explorer.Modules.Tracks.Controller.GeozonesFromTracks
{
	public enum GroupOptions
	{
		Select,
		Create,
		Unknown
	}
}
