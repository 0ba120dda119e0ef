/*
 * Sets up the training page by preloading its UI and view, then after loading is removed, enters a
 * module and starts the view inside the scene-lock callback. Unlock events go to the UI first,
 * then the view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrainingController : GamePageManager
{
    public static TrainingController Instance;

    public TrainingUi ui;
    public TrainingView view;

    private void Awake()
    {
        // Each Awake overwrites this, so the last instance to wake is the one referenced.
        Instance = this;
    }

    protected override void Init()
    {
        view.PreLoad();
        ui.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        PlayerPrefs.SetInt("MyAds",1);
        ModuleManager.Instance.EnterModule("dailycare1.0_core_training", false);
        ShowSceneLock("Training",()=>
        {
            UnlockManager.instance.SaveSideIconUnlockByLv("Training");
            // Runs only when ShowSceneLock invokes the callback, after the side icon unlock is
            // saved.
            view.StartUp();
        });
    }

    protected override void OnUnlockContents()
    {
        ui.UnlockContents();
        view.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        ui.UnlockLevels();
        view.UnlockLevels();
    }
}
