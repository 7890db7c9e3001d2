/*
 * Builds an endless row of rooftops by scrolling this object left at GameManager's scrollSpeed and
 * spawning random parts as its children. Each new part is placed after the previous one with a
 * random gap of 2.5 to 4.5 units, and at most five parts are kept.
 */
using System.Collections.Generic;
using UnityEngine;
using MideLix.LD43.Managers;

namespace MideLix.LD43.Obstacles
{
    ///<summary> This class handles world generation and new platform spawning.</summary>
    public class WorldGenerator : MonoBehaviour
    {
        #region Inspector Variables

        [Header("World Parts")]
        [SerializeField] private List<GameObject> worldParts;
        #endregion

        #region Private Variables

        private Transform lastPart;

        /// <summary>
        /// Compared with the negated world x: a new part spawns once the world has scrolled past
        /// the left edge of the part before the newest one.
        /// </summary>
        private float nextPieceTrigger;
        #endregion

        void Start()
        {
            CreateNewRooftop();
        }

        private void Update()
        {
            Vector3 pos = transform.position;
            pos.x -= Time.deltaTime * GameManager.Instance.scrollSpeed;
            transform.position = pos;

            if (-transform.position.x > nextPieceTrigger)
            {
                CreateNewRooftop();
            }
        }

        private void CreateNewRooftop()
        {
            int rand = Random.Range(0, worldParts.Count);
            Transform spawn = Instantiate(worldParts[rand], transform).transform;

            var spawnSp = spawn.GetComponent<SpriteRenderer>();

            float trigger = 0;

            if (lastPart)
            {
                float randSpace = Random.Range(2.5f, 4.5f);

                var lastSp = lastPart.GetComponent<SpriteRenderer>();
                // Example: a last part at 10 with width 6, a new width of 4 and a gap of 3 give 10
                // + 3 + 3 + 2 = 18, and nextPieceTrigger becomes 10 - 3 = 7. The first part sits
                // at 0 and the early triggers are zero or below, so parts spawn on successive
                // frames until a trigger is positive.
                trigger = lastPart.localPosition.x + (lastSp.size.x / 2) + randSpace + (spawnSp.size.x / 2);
                nextPieceTrigger = lastPart.localPosition.x - lastSp.size.x / 2;
            }

            spawn.localPosition = new Vector2(trigger, 0);
            lastPart = spawn;

            // Children keep spawn order, so child 0 is the oldest part.
            if (transform.childCount > 4)
            {
                Destroy(transform.GetChild(0).gameObject);
            }
        }

        public void ScrollBackWorld()
        {
            // Jumps the world 6 units left at once, bringing the next spawn trigger closer.
            transform.position -= new Vector3(6, 0, 0);
        }
    }
}
