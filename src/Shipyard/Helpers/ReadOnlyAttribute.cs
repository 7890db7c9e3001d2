/*
 * An empty PropertyAttribute that carries no data and only tags the fields it is placed on.
 */
using UnityEngine;

namespace MideLix.Shipyard.Helpers{
    public class ReadOnlyAttribute : PropertyAttribute {}
}
