/*
 * Fires the Animator's Flipped trigger whenever a collider whose object has a PlayerController
 * enters this object's 2D trigger; Start caches the Animator.
 */
using UnityEngine;
using MideLix.LD43.Gameplay;

namespace MideLix.LD43.Obstacles
{
    public class AnimationTriggerBehaviour : MonoBehaviour
    {
        Animator animator;

        private void Start()
        {
            animator = GetComponent<Animator>();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.gameObject.GetComponent<PlayerController>())
            {
                animator.SetTrigger("Flipped");
            }
        }
    }
}
