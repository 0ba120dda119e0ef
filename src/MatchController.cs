/*
 * Connects the match page's lifecycle to its MatchUi and MatchView: Init preloads the view and
 * then the UI, loading removal flags a module and enters it, then shows a scene lock whose
 * callback saves side-icon unlocks and starts the view. Unlock hooks forward to both parts.
 */
using UnityEngine;

public class MatchController : GamePageManager
{
    public static MatchController Instance;

    public MatchUi ui;
    public MatchView view;

    private void Awake()
    {
        // Each Awake overwrites Instance, so MatchUi's calls through it reach the most recently
        // awoken controller.
        Instance = this;
    }

    protected override void Init()
    {
        view.PreLoad();
        ui.PreLoad();
    }

    //场景加载完毕 -- 撤销Loading 计时结束
    protected override void OnLoadingRemoved()
    {
        //设为模块独立段
        PlayerPrefs.SetInt("MyAds", 1);

        ModuleManager.Instance.EnterModule("dailycare1.0_core_competition", false);
        ShowSceneLock("Match",()=>{
            //保存该关 边栏解锁状态
            UnlockManager.instance.SaveSideIconUnlockByLv("Match");
            //界面 交互
            view.StartUp();
        });
    }

    //解锁内容 -- 播放动画 透明度闪烁 放大缩小 NEW 标志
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
