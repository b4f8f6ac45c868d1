using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Starts the game the way the Player does, and the helpers that the tests share.
public static class GameTest
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static readonly List<string> logs = new List<string>();

    // Worker threads log too.
    static GameTest()
    {
        Engine.onLog += line => { lock (logs) logs.Add(line); };
    }

    public static void ClearLog() { lock (logs) logs.Clear(); }

    public static bool Logged(string part)
    {
        lock (logs) return logs.Exists(l => l.Contains(part));
    }

    // A fresh start: the static state that a new launch of the game would not have is cleared first.
    public static void Boot()
    {
        Constr.isRealName = false;
        Constr.shoesObject = null;
        typeof(Singleton<ShoesController>).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ClearLog();
        Host.Start();
    }

    // Boots, waits for the start screen's bar, presses Start and waits for the main stage.
    public static void EnterMain()
    {
        Boot();
        Host.Run("wait 4.5");
        Host.Click("StartUI(Clone)/BackBtn");
        Host.Run("wait 1");
    }

    public static void OpenPhone()
    {
        EnterMain();
        Assert.True(Host.Click("MyPhoneBtn"));
    }

    public static void Tap(int times = 1)
    {
        for (int i = 0; i < times; i++) Host.Run("tap 540 960");
    }

    // Lily's chat up to its wash choice.
    public static void EnterWash()
    {
        OpenPhone();
        Assert.True(Host.Click("UserMessageBoard(Clone)"));
        Tap(3);
        Assert.True(Host.Click("SelectBoard/Select1"));
        Tap();
        Assert.True(Host.Click("SelectBoard/Select2"));
        Assert.Equal(ProduceType.wash, ProduceController.Instance.GetCurrentProduceType());
    }

    public static void Step(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Step();
    }

    // CountDownManager reads GameStart.Instance: a sleeping one (its Awake would start the SDK) stands in for the start scene.
    public static GameStart SleepingGameStart()
    {
        GameObject go = new GameObject("GameStart");
        go.SetActive(false);
        GameStart game = go.AddComponent<GameStart>();
        typeof(MonoSingleton<GameStart>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, game);
        return game;
    }

    public static T Produce<T>(ProduceType type) where T : BaseProduce =>
        (T)((Dictionary<ProduceType, BaseProduce>)Get(ProduceController.Instance, "produceDic"))[type];

    public static object Get(object o, string field) => o.GetType().GetField(field, Any).GetValue(o);

    public static void Set(object o, string field, object value) => o.GetType().GetField(field, Any).SetValue(o, value);

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, expected + " != " + actual);

    public static void Near(float expected, float actual, float tolerance = 0.01f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
}
