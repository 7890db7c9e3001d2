using Rewired;
using UnityEngine;

namespace MideLix.LD43.UI{
    /// <summary>
    /// Glyph Changer, class designed for Rewired. Toggles between graphics keyboard and controller depending on the active control scheme currently in use via rewired.
    /// </summary>
    public class GlyphChangerSprite : MonoBehaviour{
        [SerializeField]
        private Sprite controllerSprite, keyboardSprite;
        private SpriteRenderer renderer;

        private void Start() {
            renderer = GetComponent<SpriteRenderer>();
        }

        private void Update() {
            // Swaps only when the current sprite is the other glyph, so it isn't reassigned every
            // frame and a sprite that is neither stays. Other controller types, such as mouse,
            // change nothing.
            if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Joystick && renderer.sprite == keyboardSprite){
                renderer.sprite = controllerSprite;
            }
            else if(ReInput.controllers.GetLastActiveControllerType() == ControllerType.Keyboard && renderer.sprite == controllerSprite){
                renderer.sprite = keyboardSprite;
            }
        }
        
    }
}
