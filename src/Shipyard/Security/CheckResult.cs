namespace MideLix.Shipyard.Security{
	/// <summary>
	/// Outcome of a Game Check, handed to the callback of PerformGameCheck.
	/// </summary>
	public enum CheckResult{
		OK,
		VersionMismatch,
		PlaytestingNoEndpoint,
		PlaytestingDisabled,
		SiteLocked,
		SiteLockedNoEndpoint
	}
}
