using UnityEngine;
using UnityEngine.UI;

namespace MideLix.Shipyard.Helpers{
    /// <summary>
    /// Holds four Selectables, set in the Inspector, for up, down, left and right navigation.
    /// </summary>
    public class WebGLReroute : MonoBehaviour{
        [Header("Re-Routes")]
        public Selectable upNavigation, downNavigation, leftNavigation, rightNavigation;
    }
}
