using UnityEngine;
using MideLix.LD43.Managers;

namespace MideLix.LD43.Data
{
	/// <summary>
	/// A sponsor the runner can take before a run: what it pays, the overlay it puts on the player, and
	/// how many rounds must be played before it can be taken.
	/// </summary>
	public class Sponsorship : ScriptableObject
	{
		public ScoreType scoreType;
		public SponsorshipOverlays overlays;
		public Sprite icon;
		public string explanation;
		public int unlockRounds;

		/// <summary>
		/// Uses the same count as DebuffCanvas.HoverDebuff, so a sponsor unlocks when that text would
		/// ask for no more rounds.
		/// </summary>
		public bool CheckIfUnlocked()
		{
			return GlobalManager.Instance.GetRoundsPlayed() >= unlockRounds;
		}
	}
}
