using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer helpers for code that reads the raw input (sprites, colliders) beside the UI.
/// </summary>
public static class InputUtil
{
    /// <summary>
    /// True while the pointer (the first touch on a device) is over a UI element, so a tap meant
    /// for a button is not also taken by the scene behind it.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        if (EventSystem.current == null)
            return false;
        if (Input.touchCount > 0)
            return EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        return EventSystem.current.IsPointerOverGameObject();
    }
}
