/*
 * Holds an obstacle on a rooftop and drops it once it is no longer over a building. Each frame
 * Update asks CheckBuilding, which tests a 0.4-unit circle against the layerCheck layers. While
 * the obstacle is over a building, its body has no gravity and a solid collider. Otherwise it
 * hides the shadow, sets gravity to 3 and becomes a trigger. fallingToDoom latches, so a fall
 * never stops, and other behaviours read it.
 */
using UnityEngine;
using MideLix.LD43.Data;

namespace MideLix.LD43.Obstacles
{
    ///<summary> This class handles enemies falling out of buildings.</summary>
    public class FallOutOfBuildingObstacle : MonoBehaviour
    {
        #region Inspector Variables

        [Header("Checks")]
        [SerializeField] private LayerMask layerCheck;
        #endregion

        #region Private Variables

        public bool fallingToDoom;
        private bool checkGravity;
        private bool waitFirstLandingHack;

        BoxCollider2D boxCollider;
        Rigidbody2D rb2d;
        GameObject shadow;
        #endregion

        void Start()
        {
            boxCollider = GetComponent<BoxCollider2D>();
            rb2d = GetComponent<Rigidbody2D>();
            shadow = transform.Find("Shadow").gameObject;
            waitFirstLandingHack = true;
        }
        
        private void Update()
        {
            if (CheckBuilding() && !fallingToDoom)
            {
                rb2d.gravityScale = 0;
                boxCollider.isTrigger = false;
            }
            else
            {
                shadow.SetActive(false);
                rb2d.gravityScale = 3;
                boxCollider.isTrigger = true;
                fallingToDoom = true;
            }
        }

        public bool CheckBuilding()
        {
            bool isOverBuilding = Physics2D.OverlapCircle(transform.position, 0.4f, layerCheck);

            // Until the first overlap is seen, this reports a building, so an object spawned
            // before it touches a roof is not dropped.
            if (waitFirstLandingHack)
            {
                if (isOverBuilding)
                {
                    waitFirstLandingHack = false;
                }

                return true; 
            }

            return isOverBuilding;
        }
    }
}
