/*
 * Plays any clip handed to it once, on the AudioSource this object is required to carry.
 */
using UnityEngine;

namespace MideLix.LD43.UI{
    [RequireComponent(typeof(AudioSource))]
    public class GameDone : MonoBehaviour{

        public void PlayClip(AudioClip clip){
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
}
