using UnityEngine;

/// <summary>
/// Make-up page controller. Instance is set in Awake so the make-up view and UI can reach each
/// other through it.
/// </summary>
public class MakeUpController : GamePageManager
{
    public static MakeUpController Instance;

    public MakeUpUi ui;
    public MakeUpView view;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        // The UI preloads before the view, so the coach exists before view.PreLoad runs.
        ui.PreLoad();
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        PlayerPrefs.SetInt("MyAds", 1);
        ModuleManager.Instance.EnterModule("dailycare1.0_core_makeup");
        view.StartUp();
    }
}
