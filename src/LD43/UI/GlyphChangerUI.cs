using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace MideLix.LD43.UI{
    /// <summary>
    /// Glyph Changer, class designed for Rewired. Toggles between graphics keyboard and controller depending on the active control scheme currently in use via rewired.
    /// </summary>
    public class GlyphChangerUI : MonoBehaviour{
        [SerializeField]
        private Sprite controllerSprite, keyboardSprite;
        private Image image;

        private void Start() {
            image = GetComponent<Image>();
        }

        private void Update() {
            // Swaps only when the current sprite is the other glyph, so a sprite that is neither
            // stays as it is.
            if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick && image.sprite == keyboardSprite){
                image.sprite = controllerSprite;
                // SetNativeSize resizes the rect to the new sprite, and runs only on a swap rather
                // than every frame.
                image.SetNativeSize();
            }
            else if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard && image.sprite == controllerSprite){
                image.sprite = keyboardSprite;
                image.SetNativeSize();
            }
        }
        
    }
}
