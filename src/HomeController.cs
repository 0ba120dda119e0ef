/*
 * Sets Instance and preloads the view in Init, then starts the view in OnLoadingRemoved.
 */
using UnityEngine;

public class HomeController : GamePageManager
{
    public static HomeController Instance;

    [Space]
    public HomeView view;
    public HomeUI uiController;

    protected override void Init()
    {
        Instance = this;
        view.PreLoad();
    }

    protected override void OnLoadingRemoved()
    {
        view.StartUp();
    }
}
