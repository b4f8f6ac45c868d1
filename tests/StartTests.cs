/*
 * Drives booted game sessions through the start screen, top bar, settings, SDK callbacks, quit,
 * window manager and scene loader. GameTest.Boot brings up the start screen with the SDK, and
 * GameTest.EnterMain continues to the main stage. Host.Run feeds commands such as wait and quit,
 * and Host.Click presses a button given its object path. Checks read the scene by path and read
 * the shared log, so the exact object names, including their (Clone) suffixes, matter.
 */
using ByteDance.Union;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Found again on every read, so it always reflects the start screen that currently exists.
    /// </summary>
    static Image Fill => GameObject.Find("StartUI(Clone)/FillParent/Fill").GetComponent<Image>();

    [Fact]
    public void BootShowsTheStartScreenAndStartLoadsTheMainStage()
    {
        GameTest.Boot();
        // Boot runs SDK initialization and fills the asset bundle table.
        Assert.True(GameTest.Logged("SDK初始化成功"));
        Assert.NotEmpty(AssetBundleManager.Instance.assetsDic);
        Transform xie = GameObject.Find("StartUI(Clone)/Xie").transform;
        float y = xie.localPosition.y;
        // After one second the real-name flag is set, Xie has moved and the bar is between 0.2 and
        // 0.3.
        Host.Run("wait 1");
        Assert.True(Constr.isRealName);
        Assert.NotEqual(y, xie.localPosition.y);
        Assert.InRange(Fill.fillAmount, 0.2f, 0.3f);
        // Before the bar is full, Start does nothing.
        Host.Click("StartUI(Clone)/BackBtn");
        Assert.Null(GameObject.Find("LoadingUI(Clone)"));
        // After 3.5 more seconds the bar is full and the start text shows; only then does the same
        // button begin loading main.
        Host.Run("wait 3.5");
        Assert.True(GameObject.Find("StartUI(Clone)/StartGameTxt") != null);
        Host.Click("StartUI(Clone)/BackBtn");
        Assert.True(GameTest.Logged("开始加载main"));
        Slider bar = GameObject.Find("LoadingUI(Clone)").GetComponentInChildren<Slider>();
        float first = bar.value;
        // The loading slider has already risen after 0.07 s, about two frames.
        Host.Run("wait 0.07");
        Assert.True(bar.value > first);
        // A second later both start and loading screens are gone, and main's windows and paint
        // objects exist.
        Host.Run("wait 1");
        Assert.Null(GameObject.Find("LoadingUI(Clone)"));
        Assert.Null(GameObject.Find("StartUI(Clone)"));
        Assert.NotNull(GameObject.Find("Canvas/UI/TopUI(Clone)"));
        Assert.NotNull(GameObject.Find("Canvas/UI/MainUI(Clone)"));
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
        Assert.NotNull(GameObject.Find("GameStart(Clone)/PaintColor(Clone)"));
        Assert.NotNull(GameObject.Find("GameStart(Clone)/PaintDecal(Clone)").GetComponent<PaintIn3D.P3dPaintDecal>());
        Assert.NotNull(GameObject.Find("ParticlePaint(Clone)/Paint/Paint5"));
    }

    [Fact]
    public void TheBarWaitsForTheRealNameCheck()
    {
        GameTest.Boot();
        // With SDKInit disabled and the flag cleared, no real-name result can arrive, so the bar
        // keeps its fill for a whole second.
        SDKInit.Instance.enabled = false;
        Constr.isRealName = false;
        float fill = Fill.fillAmount;
        Host.Run("wait 1");
        Assert.Equal(fill, Fill.fillAmount);
    }

    [Fact]
    public void NoRealNameCheckBeforeTheSdkIsUp()
    {
        Engine.Reset();
        // Sets SDKInit's private static android field to null by reflection; two steps must then
        // pass with no exception and no real-name result.
        typeof(SDKInit).GetField("android", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Constr.isRealName = false;
        GameTest.ClearLog();
        new GameObject("SDKInit").AddComponent<SDKInit>();
        GameTest.Step(2);
        Assert.False(GameTest.Logged("[Exception]"));
        Assert.False(Constr.isRealName);
    }

    [Fact]
    public void TopBarOpensSettingsAndFlashesItsMasks()
    {
        GameTest.EnterMain();
        // SetBtn toggles: the first press opens settings and the second, after the loop, closes
        // it.
        Host.Click("TopUI(Clone)/SetBtn");
        Assert.NotNull(GameObject.Find("Canvas/UI/SettingUI(Clone)"));
        foreach (string button in new[] { "Sdk", "System", "Shouji", "Yinsi", "Fuwu", "Xieyi" })
        {
            // Cleared before each press, so every check sees only the message from its own button.
            GameTest.ClearLog();
            Assert.True(Host.Click("SettingUI(Clone)/Board/" + button + "Btn"));
            Assert.True(GameTest.Logged("privacy settings window opened"));
        }
        Host.Click("TopUI(Clone)/SetBtn");
        Assert.Null(GameObject.Find("Canvas/UI/SettingUI(Clone)"));

        Image mask = GameObject.Find("TopUI(Clone)/Mask").GetComponent<Image>();
        bool flashed = false;
        // Message 1 flashes Mask: alpha is above 0.5 at 0.15 s and below 0.1 by 0.45 s, by which
        // time the callback has received true.
        UIManager.Instance.SendMessage(UIType.top, 1, (state, items) => flashed = state);
        Host.Run("wait 0.15");
        Assert.True(mask.color.a > 0.5f);
        Host.Run("wait 0.3");
        Assert.True(flashed);
        Assert.True(mask.color.a < 0.1f);

        Image black = GameObject.Find("TopUI(Clone)/BlackMask").GetComponent<Image>();
        bool ended = false;
        // Message 2 fades BlackMask: at 0.6 s it is fully black and the Action has not run; by 1.6
        // s it is clear and the Action has run.
        UIManager.Instance.SendMessage(UIType.top, 2, null, 1f, 0f, 0.5f, (System.Action)(() => ended = true));
        Host.Run("wait 0.6");
        Assert.Equal(1f, black.color.a, 2);
        Assert.False(ended);
        Host.Run("wait 1");
        Assert.Equal(0f, black.color.a, 2);
        Assert.True(ended);
    }

    [Fact]
    public void SdkCallbacksQuitOnlyAfterItsPopupAndOpenTheProtocol()
    {
        GameTest.Boot();
        // The anti-addiction callback requests quit only when AutoPopup is true.
        LGAbsRealName.GlobalAntiAddictionCallback(new LGAntiAddictionResult { AutoPopup = false });
        Assert.False(Engine.quitRequested);
        LGAbsRealName.GlobalAntiAddictionCallback(new LGAntiAddictionResult { AutoPopup = true });
        Assert.True(Engine.quitRequested);
        SDKInit.Instance.OpenUserProtocol();
        Assert.True(GameTest.Logged("User protocol opened"));
    }

    [Fact]
    public void QuitClearsTheThreadsAndEndsThePlayer()
    {
        GameTest.Boot();
        System.Threading.Thread worker = null;
        System.Threading.ManualResetEventSlim gate = new System.Threading.ManualResetEventSlim();
        // The worker blocks on gate, so it is still inside its call when quit arrives.
        ThreadManager.Instance.StartThread(ThreadType.none, (type, items) => { worker = System.Threading.Thread.CurrentThread; gate.Wait(); }, true);
        Assert.Equal(1, ThreadManager.Instance.GetExectThreadCount());
        Assert.True(System.Threading.SpinWait.SpinUntil(() => worker != null, 5000));
        // quit returns false and empties the thread table at once, even though the worker is still
        // blocked.
        Assert.False(Host.Run("quit"));
        Assert.Equal(0, ThreadManager.Instance.GetExectThreadCount());
        // A thread of the same type started while the old one is still in its call runs its function
        // on its own worker only, and the old one ends when the call returns.
        System.Threading.Thread other = null;
        bool mixed = false;
        ThreadManager.Instance.StartThread(ThreadType.none, (type, items) => { mixed |= System.Threading.Thread.CurrentThread == worker; other = System.Threading.Thread.CurrentThread; System.Threading.Thread.Sleep(1); }, true);
        gate.Set();
        // gate.Set releases the blocked call, and a Join within 5 s shows that the old worker has
        // ended.
        Assert.True(worker.Join(5000));
        ThreadManager.Instance.StopThread(ThreadType.none);
        Assert.True(System.Threading.SpinWait.SpinUntil(() => ThreadManager.Instance.GetExectThreadCount() == 0, 5000));
        Assert.NotNull(other);
        Assert.False(mixed);
    }

    [Fact]
    public void UIManagerRaisesReusesAndRefuses()
    {
        GameTest.EnterMain();
        UIManager ui = UIManager.Instance;
        Transform top = GameObject.Find("Canvas/UI/TopUI(Clone)").transform;
        // TopUI starts as the first UI child; showing it again moves it to the last sibling, on
        // top.
        Assert.Equal(0, top.GetSiblingIndex());
        ui.ShowWindow<TopUI>(UIType.top);
        Assert.Equal(ui.uiTransform.childCount - 1, top.GetSiblingIndex());
        // Closing parks the window under the pool transform, and showing it again moves that same
        // object back instead of creating a new one.
        ui.CloseWindow(UIType.top);
        Assert.Same(ui.uiPoolTransform, top.parent);
        ui.ShowWindow<TopUI>(UIType.top);
        Assert.Same(ui.uiTransform, top.parent);
        // With the set entry removed from uiItemList, ShowWindow finds nothing, logs this and adds
        // no child.
        ui.uiItemList.RemoveAll(item => item.type == UIType.set);
        int children = ui.uiTransform.childCount;
        ui.ShowWindow<SettingUI>(UIType.set);
        Assert.Equal(children, ui.uiTransform.childCount);
        Assert.True(GameTest.Logged("待查找的UI为空"));
    }

    [Fact]
    public void ASceneLoadDuringALoadIsDropped()
    {
        GameTest.EnterMain();
        SceneController.Instance.LoadSceneAsync<MainScene>(SceneType.main);
        // This call comes while the first load is still running, so it is dropped and logged; a
        // second later there is one paint sphere and the stage is still main.
        SceneController.Instance.LoadSceneAsync<MainScene>(SceneType.main);
        Assert.True(GameTest.Logged("场景此时正在加载"));
        Host.Run("wait 1");
        Assert.Single(Object.FindObjectsOfType<PaintIn3D.P3dPaintSphere>());
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
    }
}
