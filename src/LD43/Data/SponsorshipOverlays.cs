using System;
using UnityEngine;

namespace MideLix.LD43.Data
{
	/// <summary>
	/// Overlay frames drawn over the player: each overlay frame is paired with the player frame at the
	/// same index.
	/// </summary>
	[Serializable]
	public class SponsorshipOverlays
	{
		public int sortingLayer;
		[SerializeField]
		Sprite[] playerFrames;
		[SerializeField]
		Sprite[] overlayFrames;

		/// <summary>
		/// Null when the player frame has no overlay paired with it.
		/// </summary>
		public Sprite GetOverlayFor(Sprite playerFrame)
		{
			int index = Array.IndexOf(playerFrames, playerFrame);
			return index >= 0 && index < overlayFrames.Length ? overlayFrames[index] : null;
		}
	}
}
