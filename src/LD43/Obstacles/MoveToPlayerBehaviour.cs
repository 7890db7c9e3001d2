/*
 * Chases the player while they are within range, provided every listed sponsorship is active.
 * Start waits until the game leaves the Initializing state, then checks the sponsorships and
 * caches components; until then doBehaviour is false and Update does nothing. Without the
 * sponsorships the body is made kinematic and stays idle. When a FallOutOfBuildingObstacle on the
 * same object reports fallingToDoom, chasing stops so the fall is not overridden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MideLix.LD43.Data;

namespace MideLix.LD43.Obstacles
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class MoveToPlayerBehaviour : MonoBehaviour
    {
        #region Inspector Variables

        [Header("Sponsorships")]
        public List<Sponsorship> sponsorsNeeded;

        [Header("Movement")]
        [SerializeField] private bool facePlayer;    
        [SerializeField] private float speed;
        [SerializeField] private float range;
        #endregion

        #region Private Variables

        private Animator animator;
        private Rigidbody2D rb2d;
        private GameObject player;
        private bool doBehaviour;

        private AudioSource audioSource;
        private bool playedSound;

        private FallOutOfBuildingObstacle fallOut;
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
                // Any one missing sponsorship disables the behaviour; the loop keeps going but
                // never sets it back to true.
                if (!Managers.GameManager.Instance.CheckSponsorship(sponsorship))
                {
                    doBehaviour = false;
                }
            }

            audioSource = GetComponent<AudioSource>();
            animator = GetComponent<Animator>();
            rb2d = GetComponent<Rigidbody2D>();
            player = Managers.GameManager.Instance.player;

            fallOut = GetComponent<FallOutOfBuildingObstacle>();

            if (!doBehaviour)
            {
                rb2d.bodyType = RigidbodyType2D.Kinematic;
            }
        }

        void Update()
        {
            if (!doBehaviour)
                return;

            if (Vector2.Distance(transform.position, player.transform.position) <= range && (!fallOut || !fallOut.fallingToDoom))
            {
                // The sound plays once per approach; leaving range resets playedSound so it can
                // play again.
                if (!playedSound)
                {
                    if (audioSource)
                    {
                        audioSource.Play();
                        playedSound = true;
                    }
                }

                // The direction is normalized so speed alone sets the pace. With the player 3
                // units right and 4 up and a speed of 2, dir is (0.6, 0.8) and the velocity is
                // (1.2, 1.6).
                Vector2 dir = ((Vector2)player.transform.position - (Vector2)transform.position).normalized;
                rb2d.velocity = dir * speed;
                if( animator )
                    animator.SetBool("IsMoving", true);

                if (facePlayer)
                {
                    if (transform.position.x > player.transform.position.x)
                    {
                        // Mirrors the object when the player is to its left; this overwrites any
                        // other scale set on the transform.
                        transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        transform.localScale = Vector3.one;
                    }
                }
            }
            else
            {
                playedSound = false;
                // Zero gravity means it is resting on a building, so it stops fully. Otherwise
                // only horizontal speed is cleared and vertical speed is kept, so a fall
                // continues.
                if (rb2d.gravityScale == 0)
                {
                    rb2d.velocity = Vector2.zero;
                    if( animator )
                        animator.SetBool("IsMoving", false);
                }
                else
                {
                    rb2d.velocity = new Vector2(0, rb2d.velocity.y);
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, range);
        }
    }
}
