/*
 * Runs a start countdown through its Animator. Done and PlayCountSound are private and are called
 * by name rather than from this code; Done whistles, fires OnDone and hides the object.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using MideLix.LD43.Managers;

namespace MideLix.LD43.UI{
    public class Countdown : MonoBehaviour {
        public UnityEvent OnDone;
        public AudioClip[] Clips;
        public AudioClip whistleClip;
        private Animator animator;

        public void Begin(){
            // The Animator is fetched lazily in Update, so calling Begin before the first Update
            // finds it still null.
            animator.SetTrigger("Start");
        }

        private void Update(){
            if(animator == null){
                animator = GetComponent<Animator>();
            }

            // While paused, the Animator follows scaled time, so a timeScale of 0 freezes it;
            // otherwise it runs on unscaled time.
            if(GameManager.Instance.isPaused){
                animator.updateMode = AnimatorUpdateMode.Normal;
            }
            else{
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
        }
        [UsedImplicitly]
        private void Done(){
            GameManager.Instance.PlayAudioClip(whistleClip);
            OnDone.Invoke();
            gameObject.SetActive(false);
        }

        [UsedImplicitly]
        private void PlayCountSound(int index){
            GetComponent<AudioSource>().PlayOneShot(Clips[index]);
        }
    }
}
