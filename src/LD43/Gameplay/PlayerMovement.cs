using UnityEngine;

namespace MideLix.LD43.Gameplay
{
	public class PlayerMovement : MonoBehaviour
	{
		#region Variables

		[Header("Running")]
		public float speed;
		public float speedMax;

		[Header("Jumping")]
		public float jumpingForce;
		public float jumpingMax;
		public bool jumping;

		[Header("Ground Check")]
		[SerializeField]
		Transform groundCheck;
		[SerializeField]
		LayerMask groundLayer;

		// Private variables
		PlayerController controller;
		PlayerDebuff debuffs;
		Rigidbody2D rb2d;

		#endregion

		void Awake()
		{
			// Speed and jump force start at their max, which PlayerDebuff restores after a slow or
			// stun.
			speed = speedMax;
			jumpingForce = jumpingMax;

			controller = GetComponent<PlayerController>();
			debuffs = GetComponent<PlayerDebuff>();
			rb2d = GetComponent<Rigidbody2D>();
		}

		void Update()
		{
			// A possession push keeps the velocity it set until it ends.
			if (debuffs.isPossessed) return;

			float move = controller.GetPlayer().GetAxis("Move");
			Vector2 velocity = rb2d.velocity;
			velocity.x = move * speed;

			// Face the way the player runs; PlayerAffects reads the facing from localScale.x.
			if (move != 0)
			{
				transform.localScale = new Vector3(Mathf.Sign(move), 1, 1);
			}

			// Jumping lasts until the player stands on a roof again.
			bool grounded = Physics2D.OverlapCircle(groundCheck.position, 0.1f, groundLayer);
			if (grounded && velocity.y <= 0)
			{
				jumping = false;
			}

			if (grounded && !jumping && controller.GetPlayer().GetButtonDown("Action-Jump"))
			{
				velocity.y = jumpingForce;
				jumping = true;
			}

			rb2d.velocity = velocity;
		}

		/// <summary>
		/// Lowers the max speed and the current speed with it.
		/// </summary>
		public void ReduceMaxSpeed(float reduction)
		{
			speedMax -= reduction;
			speed -= reduction;
		}
	}
}
