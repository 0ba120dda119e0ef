using UnityEngine;

/// <summary>
/// The base of the pop-up UIs (PopUpUIManager): CommonUIManager's button wiring (AddButtonClick,
/// removeButtonClick) and its addListener/removeListener hooks, with the object's transform kept
/// in _transform by an overridable Awake. A pop-up has no progress bar, so it wires only its own
/// listeners while enabled.
/// </summary>
public class UIManager : CommonUIManager
{
    protected Transform _transform;

    protected virtual void Awake()
    {
        _transform = transform;
    }

    protected override void OnEnable()
    {
        addListener();
    }

    protected override void OnDisable()
    {
        removeListener();
    }
}
