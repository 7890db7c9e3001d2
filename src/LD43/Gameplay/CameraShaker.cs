using System.Collections;
using UnityEngine;

namespace MideLix.LD43.Gameplay
{
	public class CameraShaker : MonoBehaviour
	{
		// Private variables
		Vector3 defaultPosition;

		void Start()
		{
			// The rest position is captured once, so the camera must not be moved by other code.
			defaultPosition = transform.position;
		}

		public void ShakeCamera(float duration, float magnitude)
		{
			StartCoroutine(IEShakeCamera(duration, magnitude));
		}

		IEnumerator IEShakeCamera(float duration, float magnitude)
		{
			float timeElapsed = 0f;

			// Unscaled time lets the shake end while the game is paused. Each frame's offset is
			// taken from the rest position, and the position is then snapped back.
			while (timeElapsed < duration)
			{
				Vector2 offset;

				// Calculate random number to apply magnitude to
				offset.x = Random.Range(-1f, 1f) * magnitude;
				offset.y = Random.Range(-1f, 1f) * magnitude;

				transform.position = defaultPosition + (Vector3)offset;

				timeElapsed += Time.unscaledDeltaTime;

				yield return null;
			}

			transform.position = defaultPosition;

		}

	}
}
