/*
 * Lists the three states of a track player: play, pause and stop.
 */
namespace Scout.Explorer.Modules.Tracks.Controller
{
	public enum TrackPlayerState
	{
		Play,
		Pause,
		Stop
	}
}
