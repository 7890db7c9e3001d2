/*
 * Slows the player when they enter this trigger, if every listed sponsorship is active. Start
 * waits for the game to leave Initializing, stops at the first missing sponsorship and caches the
 * player and an optional AudioSource. Triggers before that are ignored because doBehaviour is
 * still false. The slow itself is delegated to the player's PlayerDebuff with speedSlowDivideBy
 * and slowTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MideLix.LD43.Data;

namespace MideLix.LD43.Obstacles
{
    public class SlowOnTouchBehaviour : MonoBehaviour
    {
        #region Inspector Variables

        [Header("Sponsorships")]
        public List<Sponsorship> sponsorsNeeded;

        [Header("Properties")]
        public float speedSlowDivideBy;
        public float slowTime;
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

            // An empty list leaves doBehaviour true, so the obstacle then always acts.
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

            if (audioSource)
            {
                audioSource.Play();
            }
            // Any collider entering this trigger plays the sound, while only the player is slowed.
            if (collision.gameObject == player)
            {
                // The player is matched by identity with GameManager's player object, so this
                // needs a PlayerDebuff on that same object.
                player.GetComponent<Gameplay.PlayerDebuff>().ApplySlowEffect(speedSlowDivideBy, slowTime);
            }
        }
    }
}
