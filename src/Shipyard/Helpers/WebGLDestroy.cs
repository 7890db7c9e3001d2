/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace MideLix.Shipyard.Helpers{
    public class WebGLDestroy : MonoBehaviour{
        
    }
}
