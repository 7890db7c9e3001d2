using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MideLix.Shipyard.Helpers{
    /// <summary>
    /// Game Cursor component, allows for unity to manipulate the cursor within game as opposed to setting the UI image to match the cursor. This allows scalability within the designed resolution.
    /// </summary>
    public class GameCursor : MonoBehaviour {

        /// <summary>
        /// Only the first cursor is kept across scene loads. Later copies destroy their image, and
        /// Update then stops moving them.
        /// </summary>
        [Header("Canvas Render")]
        private Vector2 mousePixelPosition;
        private Image cursorImage;
        private static GameCursor instance;
        /// <summary>
        /// Initialize variables, don't destroy and null check to assure single cursor
        /// </summary>
        private void Start(){
            cursorImage = this.GetComponentInChildren<Image>();
            mousePixelPosition = Input.mousePosition;

            if(instance == null){
                instance = this;
                // The first instance keeps its cursor image alive across scene loads, so one
                // cursor lasts the whole game.
                DontDestroyOnLoad(cursorImage.gameObject);
            }
            else{
                Destroy(cursorImage.gameObject);
            }
        }
        /// <summary>
        /// Hide the standard cursor and update cursor to use mouse position
        /// </summary>
        private void Update(){
            // Checked every frame so the system cursor stays hidden even if something shows it
            // again.
            if(Cursor.visible){
                Cursor.visible = false;
            }
            if(cursorImage != null){
                UpdateCursorPosition();
            }
        }

        private void UpdateCursorPosition(){
            mousePixelPosition = Input.mousePosition;
            // Screen pixels are written straight into the position, so this lines up only where
            // one world unit is one pixel, as on an overlay canvas.
            transform.position = mousePixelPosition;
        }
    }
}
