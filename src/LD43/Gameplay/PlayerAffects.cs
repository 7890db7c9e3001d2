/*
 * Applies the penalties of equipped sponsorships to the player once a round begins. Inspector-set
 * tables pair a sponsorship with its effect. Speed reductions go to PlayerMovement, possession
 * effects start a loop that shoves the player through PlayerDebuff, and image effects add an image
 * to the canvas. The checks run a single time, so only sponsorships equipped when the round starts
 * count.
 */
using System.Collections;
using UnityEngine;
using MideLix.LD43.Data;
using MideLix.LD43.Managers;

namespace MideLix.LD43.Gameplay
{
	public class PlayerAffects : MonoBehaviour
	{

		[Header("Affects")]
		[SerializeField] PlayerSpeedAffect[] speedAffects = null;
		[SerializeField] PlayerPossessionAffect[] possessionAffects = null;
        [SerializeField] PlayerImageAffect[] colorAffects = null;

		PlayerDebuff playerDebuffs;

		IEnumerator Start()
		{
			playerDebuffs = GetComponent<PlayerDebuff>();

			// Polls each frame until the state compares at least Running in enum order, so
			// sponsorships picked before the round are already in place.
			while(GameManager.Instance.gameState < GameState.Running)
			{
				yield return null;
			}

			var movement = GameManager.Instance.player.GetComponent<PlayerMovement>();
			foreach(var speedAffect in speedAffects)
            {
				if (GameManager.Instance.CheckSponsorship(speedAffect.sponsorship))
				{
					movement.ReduceMaxSpeed(speedAffect.reduction);
				}
			}
			foreach(var possessionAffect in possessionAffects)
            {
				if (GameManager.Instance.CheckSponsorship(possessionAffect.sponsorship))
				{
					StartCoroutine(ManagePosession(possessionAffect));
				}
			}
			foreach(var imageAffect in colorAffects)
            {
				if (GameManager.Instance.CheckSponsorship(imageAffect.sponsorship))
				{
					GameManager.Instance.canvasManager.AddAffectImage(imageAffect.image);
				}
			}
		}

		IEnumerator ManagePosession(PlayerPossessionAffect possessionAffect)
		{
			// Repeats until the round ends: wait a random interval, then possess the player with a
			// velocity drawn before the wait. With minVel 1 and maxVel 3, X is 1 to 3 scaled by
			// localScale.x, and Y is -1, 0 or 1 times a separate draw from 1 to 3.
			while(GameManager.Instance.gameState != GameState.Ended)
			{
				// Generate random time between actions
				float randomTime = Random.Range(possessionAffect.timeMinBetweenAction, possessionAffect.timeMaxBetweenAction);

				// Generate random velocity based on direction of player
				float randomVelX = transform.localScale.x * Random.Range(possessionAffect.minVel, possessionAffect.maxVel);
				// The int overload of Random.Range excludes its upper bound, so this factor is
				// -1, 0 or 1.
				float randomVelY = Random.Range(-1, 2) * Random.Range(possessionAffect.minVel, possessionAffect.maxVel);

				yield return new WaitForSeconds(randomTime);
				StartCoroutine(playerDebuffs.Possess(possessionAffect.stunTime, randomVelX, randomVelY));
			}
		}

		void Update()
		{
			switch (GameManager.Instance.gameState)
			{
				case GameState.Starting:
					break;
				case GameState.Running:
					break;
				case GameState.Ended:
					break;
			}
		}
	}

	[System.Serializable]
	public class PlayerSpeedAffect
    {
		public Sponsorship sponsorship;
		public float reduction;
	}

	[System.Serializable]
	public class PlayerPossessionAffect
    {
		public Sponsorship sponsorship;
		public float stunTime;
		public float timeMaxBetweenAction;
		public float timeMinBetweenAction;
		public float maxVel;
		public float minVel;
		public bool isWaiting;
	}

    [System.Serializable]
    public class PlayerImageAffect
    {
        public Sponsorship sponsorship;
        public GameObject image;
    }
}
