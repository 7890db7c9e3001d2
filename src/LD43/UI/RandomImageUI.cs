using UnityEngine;
using UnityEngine.UI;

namespace MideLix.LD43.UI
{
    ///<summary> This class handles a script that sets a random image on start.</summary>
    public class RandomImageUI : MonoBehaviour
    {
        #region Inspector Variables

        [Header( "Possible Images" )]
        [SerializeField] private Sprite[] possibleSprites;
        #endregion

        void Start()
        {
            // The integer Range excludes the maximum, so rand is always a valid index; an empty
            // array throws.
            int rand = Random.Range( 0, possibleSprites.Length );
            GetComponent<Image>().sprite = possibleSprites[rand];
        }
    }
}
