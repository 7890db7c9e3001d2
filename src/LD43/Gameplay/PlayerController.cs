/*
 * Caches the first Rewired input player on Awake and hands it to other components through
 * GetPlayer.
 */
using UnityEngine;
using Rewired;

namespace MideLix.LD43.Gameplay
{
	public class PlayerController : MonoBehaviour
	{
		#region Inputs

		Player player;

		void Awake()
		{
			player = ReInput.players.GetPlayer(0);
		}
		public Player GetPlayer()
        {
			return player;
        }

		#endregion

	}
}
