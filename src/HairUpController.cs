/*
 * Sets up the hair salon page: Awake publishes the instance and Init preloads ui, then view. After
 * loading, it sets MyAds, enters the hair salon module, and starts the view only once the scene
 * lock callback runs.
 */
using UnityEngine;
using DG.Tweening;

public class HairUpController : GamePageManager
{
    public static HairUpController Instance;
    public HairUpUi ui;
    public HairUpView view;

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
        ModuleManager.Instance.EnterModule("dailycare1.0_core_hairsalon", false);

        ShowSceneLock("HairUp", () =>
            {
                UnlockManager.instance.SaveSideIconUnlockByLv("HairUp");
                view.StartUp();
            });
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
