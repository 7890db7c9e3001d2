/*
 * Tracks and times the player's slow, stun and possession states by changing PlayerMovement's
 * speed and jump force, then restoring them afterwards. The Apply methods set the flag before
 * starting a timed coroutine, so a second slow or stun while one is running, or any effect while
 * isInvincible is set, is ignored. Possess is started directly by other code. Stun triggers the
 * tripped or electrocuted animation, and its coroutine clears both afterwards.
 */
using System.Collections;
using UnityEngine;

namespace MideLix.LD43.Gameplay
{
	public class PlayerDebuff : MonoBehaviour
	{
		#region Variables

		[Header("Debuffs")]
		public bool isSlowed;
		public bool isStunned;
		public bool isPossessed;
		public bool isInvincible;

		[Header("Properties")]
		public float invincibilityTimer;

		[Header("Audio Clips")]
		[SerializeField]
		AudioClip slipSound;

		// Private variables
		PlayerMovement movement;
		PlayerController controller;
		Rigidbody2D rb2d;
		AudioSource audioSource;
		Animator animator;

		#endregion

		void Start()
		{
			controller = GetComponent <PlayerController>();
			rb2d = GetComponent<Rigidbody2D>();
			audioSource = GetComponent<AudioSource>();
			movement = GetComponent<PlayerMovement>();
			animator = GetComponent<Animator>();
		}

		#region Debuff application

		public void ApplySlowEffect(float speedSlowDivideBy, float time)
		{
			if (!isSlowed && !isInvincible)
			{
				isSlowed = true;
				StartCoroutine(Slow(speedSlowDivideBy, time));
			}
		}

		public void ApplyStunEffect(float time, bool isElectricStun)
		{
			if (!isStunned && !isInvincible)
			{
				isStunned = true;
				movement.jumping = false;
				if(isElectricStun)
                {
					animator.SetBool("IsElectrocuted", true);
                } else
                {
					audioSource.PlayOneShot(slipSound);
					animator.SetBool("IsTripped", true);
				}
				StartCoroutine(Stun(time));
			}
		}

		public IEnumerator Slow(float speedSlowDivideBy, float time)
		{
			// Slow movement
			movement.speed = movement.speed / speedSlowDivideBy;

			// Wait for time
			yield return new WaitForSeconds(time);

			// Recover normal speed
			if (!isStunned)
			{
				// Left alone while stunned, because Stun resets speed to its maximum when it
				// finishes; restoring here would end the stun's zero speed early.
				movement.speed = movement.speedMax;
				movement.jumpingForce = movement.jumpingMax;
			}
			isSlowed = false;
		}

		public IEnumerator Stun(float time)
		{
			// Stop movement
			movement.speed = 0;
			movement.jumpingForce = 0;

			// Wait for time
			yield return new WaitForSeconds(time);

			// Recover normal speed
			movement.speed = movement.speedMax;
			movement.jumpingForce = movement.jumpingMax;
			isStunned = false;
			animator.SetBool("IsElectrocuted", false);
			animator.SetBool("IsTripped", false);
		}

		public IEnumerator Possess(float time, float randomVelX, float randomVelY)
		{
			isPossessed = true;
			movement.GetComponent<Rigidbody2D>().velocity = new Vector2(randomVelX, randomVelY);

			// Wait for time
			yield return new WaitForSeconds(time);

			isPossessed = false;
		}

		/// <summary>
		/// Only clears the flags; coroutines already running keep going, and speed is not restored
		/// here.
		/// </summary>
		public void DisableAllDebuffs()
		{
			isSlowed = false;
			isStunned = false;
		}

		#endregion

	}
}
