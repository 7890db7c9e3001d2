/*
 * Turns on this object's PostProcessVolume once the game has left Initializing and every listed
 * sponsorship is active; otherwise the volume's enabled state is left as it was.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using MideLix.LD43.Data;

namespace MideLix.LD43.Sponsorships
{
    ///<summary> This class handles a script for a sponsor to activate when sponsor is active.</summary>
    public class PostProcessSponsorship : MonoBehaviour
    {
        #region Inspector Variables

        [Header("Sponsorships")]
        public List<Sponsorship> sponsorsNeeded;
        #endregion

        #region Private Variables

        private GameObject player;
        private bool doBehaviour;
        #endregion

        private System.Collections.IEnumerator Start()
        {
            while (Managers.GameManager.Instance.gameState == Managers.GameState.Initializing)
            {
                yield return null;
            }

            doBehaviour = true;

            // An empty list leaves doBehaviour true, so the volume is then always enabled.
            foreach (Sponsorship sponsorship in sponsorsNeeded)
            {
                if (!Managers.GameManager.Instance.CheckSponsorship(sponsorship))
                {
                    doBehaviour = false;
                    break;
                }
            }

            player = Managers.GameManager.Instance.player;

            if (doBehaviour)
            {
                GetComponent<PostProcessVolume>().enabled = true;
            }
        }
    }
}
