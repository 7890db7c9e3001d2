/*
 * Stuns the player on trigger entry when every listed sponsorship is active. Its start-up matches
 * the slow obstacle: it waits out Initializing, checks the sponsorships, then caches the player
 * and an optional AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MideLix.LD43.Data;

namespace MideLix.LD43.Obstacles
{
    public class StunOnTouchBehaviour : MonoBehaviour
    {
        #region Inspector Variables

        [Header("Sponsorships")]
        public List<Sponsorship> sponsorsNeeded;

        [Header("Properties")]
        public float stunTime = 1.5f;

        /// <summary>
        /// Passed straight to PlayerDebuff.ApplyStunEffect together with stunTime, which defaults
        /// to 1.5.
        /// </summary>
        public bool isElectricStun;
        #endregion

        #region Private Variables

        private GameObject player;
        private AudioSource audioSource;
        private bool doBehaviour;
        #endregion

        private IEnumerator Start()
        {
            while (Managers.GameManager.Instance.gameState == Managers.GameState.Initializing)
            {
                yield return null;
            }

            doBehaviour = true;

            foreach (Sponsorship sponsorship in sponsorsNeeded)
            {
                if (!Managers.GameManager.Instance.CheckSponsorship(sponsorship))
                {
                    doBehaviour = false;
                    break;
                }
            }

            player = Managers.GameManager.Instance.player;
            audioSource = GetComponent<AudioSource>();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!doBehaviour)
                return;

            // Any collider entering plays the sound; only the player receives the stun.
            if( audioSource )
            {
                audioSource.Play();
            }

            if (collision.gameObject == player)
            {
                player.GetComponent<Gameplay.PlayerDebuff>().ApplyStunEffect(stunTime, isElectricStun);
            }
        }
    }
}
