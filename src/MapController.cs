/*
 * Map scene controller: Init publishes the static instance and preloads ui and view, and once
 * loading is removed it enters the map module and starts the view.
 */
using UnityEngine;

public class MapController : GamePageManager
{
    public static MapController Instance;

    [Space]
    public MapView view;
    public MapUi ui;
    
    protected override void Init()
    {
        Instance = this;
        ui.PreLoad();
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        // Passes true only while ads are not removed by purchase.
        ModuleManager.Instance.EnterModule("dailycare1.0_map", !PluginManager.Instance.IsAdRemovedByIAP);
        view.StartUp();
    }

    protected override void OnUnlockContents()
    {
        
    }

    protected override void OnUnlockLevels()
    {
        
    }
}
