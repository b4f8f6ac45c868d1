/*
 * Home stage: entering shows the top bar and main window, and leaving closes only the main window,
 * so the top bar stays open into the next stage.
 */
using UnityEngine;

public class MainProduce : BaseProduce
{
    public MainProduce(ProduceType type) : base(type)
    {
    }

    public override void Enter(params object[] items)
    {
        base.Enter(items);
        MonoSingleton<UIManager>.Instance.ShowWindow<TopUI>(UIType.top);
        MonoSingleton<UIManager>.Instance.ShowWindow<MainUI>(UIType.main);
    }

    public override void Exit()
    {
        base.Exit();
        MonoSingleton<UIManager>.Instance.CloseWindow(UIType.main);
    }
}
