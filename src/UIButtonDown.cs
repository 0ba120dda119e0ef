/*
 * Runs registered callbacks when a pointer is pressed on this object. Plain Action listeners go
 * into a list that skips duplicates and plays a click sound first. A single GameObject listener is
 * used only when that list is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UIButtonDown : MonoBehaviour, IPointerDownHandler
{
    private List<Action> _callBack = new List<Action>();
    private Action<GameObject> _callBack2;
    private string _sound = "UI/button_common";

    /// <summary>
    /// A non-empty sound replaces the current one for every later press, not just for this
    /// callback.
    /// </summary>
    public void AddListener(Action cb, string sound)
    {
        if (!string.IsNullOrEmpty(sound))
        {
            this._sound = sound;
        }
        if (!this._callBack.Contains(cb))
        {
            this._callBack.Add(cb);
        }
    }

    public void AddListener(Action cb)
    {
        if (!this._callBack.Contains(cb))
        {
            this._callBack.Add(cb);
        }
    }

    public void AddListener(Action<GameObject> cb)
    {
        // Replaces any earlier GameObject listener; RemoveAllListener does not clear it.
        this._callBack2 = cb;
    }

    public void RemoveListener(Action cb)
    {
        if (this._callBack.Contains(cb))
        {
            this._callBack.Remove(cb);
        }
    }

    public void RemoveAllListener()
    {
        this._callBack.Clear();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if
            (
             this._callBack != null &&
             this._callBack.Count > 0
             )
        {
            // The sound name "none" suppresses the click; otherwise the sound plays once per
            // press, before the callbacks run in registration order.
            if (_sound.CompareTo("none") != 0)
            {
                AudioManager.Instance.PlaySoundEffect(_sound);
            }
            for (int i = 0; i < this._callBack.Count; i++)
            {
                this._callBack[i]();
            }
        }
        else if (this._callBack2 != null)
        {
            // Falls back to this button's own GameObject when the event has no selected object.
            if (eventData == null || eventData.selectedObject == null)
            {
                this._callBack2(base.gameObject);
            }
            else
            {
                this._callBack2(eventData.selectedObject);
            }
        }
    }
}
