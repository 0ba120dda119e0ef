/*
 * Dress-up page controller that publishes itself as the static Instance in Awake and forwards
 * base-class lifecycle hooks to its ui and view.
 */
using UnityEngine;

public class DressUpController : GamePageManager
{
    public static DressUpController Instance;

    public DressUpUi ui;
    public DressUpView view;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        ui.PreLoad();
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        PlayerPrefs.SetInt("MyAds", 1);
        ModuleManager.Instance.EnterModule("dailycare1.0_core_dressup");
        // The view starts only after the loading overlay is gone and the module has been entered.
        view.StartUp();
    }

    protected override void OnUnlockContents()
    {
        ui.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        ui.UnlockLevels();
    }

}
