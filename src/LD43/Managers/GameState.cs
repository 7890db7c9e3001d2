namespace MideLix.LD43.Managers
{
	/// <summary>
	/// The stages of a run, in order: sponsors are chosen, the countdown plays, the run is under way, time is up.
	/// </summary>
	public enum GameState
	{
		Initializing,
		Starting,
		Running,
		Ended
	}
}
