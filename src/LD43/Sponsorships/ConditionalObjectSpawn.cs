/*
 * Destroys this object in Start unless its sponsorship state matches SpawnWhen. Sponsored keeps it
 * only when the sponsorship is active, and Omitted keeps it only when it is not.
 */
using UnityEngine;
using MideLix.LD43.Data;

namespace MideLix.LD43.Sponsorships
{
    ///<summary> This class handles a script that removes the object on start based on the sponsorships set.</summary>
    public class ConditionalObjectSpawn : MonoBehaviour
    {
        #region Inspector Variables

        public Sponsorship Sponsorship;
        public SpawnMode   SpawnWhen;

        [System.Serializable]
        public enum SpawnMode
        {
            Sponsored,
            Omitted
        }
        #endregion

        [JetBrains.Annotations.UsedImplicitly]
        private void Start( )
        {
            bool sponsored = Managers.GameManager.Instance.CheckSponsorship( Sponsorship );

            // True exactly when the sponsorship state and the mode disagree, such as not sponsored
            // with mode Sponsored.
            bool removing =
                ( !sponsored && SpawnWhen == SpawnMode.Sponsored ) ||
                ( sponsored  && SpawnWhen == SpawnMode.Omitted );

            if( removing )
                Destroy( gameObject );
        }
    }
}
