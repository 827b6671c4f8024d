/*
 * Names the two kinds of pointer, mouse and touch, as an enum.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI {
    public enum PointerEventType {
        Mouse,
        Touch
    }
}
