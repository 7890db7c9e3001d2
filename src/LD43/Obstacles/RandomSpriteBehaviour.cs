using UnityEngine;

namespace MideLix.LD43.Obstacles
{
    ///<summary> This class handles a script to set a random sprite.</summary>
    public class RandomSpriteBehaviour : MonoBehaviour
    {
        #region Inspector Variables

        [Header("Sprites")]
        [SerializeField] private Sprite[] possibleSprites;
        #endregion

        void Start()
        {
            // The integer Range excludes the maximum, so rand is always a valid index; an empty
            // array throws.
            int rand = Random.Range(0, possibleSprites.Length);
            GetComponent<SpriteRenderer>().sprite = possibleSprites[rand];
        }
    }
}
