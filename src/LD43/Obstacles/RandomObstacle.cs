using UnityEngine;
using MideLix.LD43.Data;

namespace MideLix.LD43.Obstacles
{
    ///<summary> This class handles a script that spawns a random obstacle that was set in the editor.</summary>
    public class RandomObstacle : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField] private GameObject[] obstacles;
        #endregion

        void Start()
        {
            // Each entry is equally likely, so adding null entries raises the chance of an empty
            // spot.
            int rand = Random.Range(0, obstacles.Length);

            GameObject obstacle = obstacles[rand];
            // A null entry means that nothing spawns here.
            if (!obstacle)
            {
                Destroy(gameObject);
                return;
            }

            GameObject spawned = Instantiate(obstacle, transform.position, Quaternion.identity);
            // Parented to the placeholder's parent, so the obstacle scrolls with the rooftop and
            // is destroyed with it.
            spawned.transform.SetParent(transform.parent);

            Destroy(gameObject);
        }
    }
}
