/*
 * Exercises the framework's service components one at a time: the event controller, countdown
 * manager, thread manager, local save and XML writer, a TCP client component, a math helper and
 * the particle helper. Each test puts the component it needs on a fresh GameObject and calls it as
 * the game would. It then checks return values, callbacks and the shared GameTest log. The
 * constructor resets the engine and clears the log, so no objects or messages carry over between
 * tests. Countdown tests also need a GameStart, and they move time forward in steps through
 * GameTest.Step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

// The framework's own jobs beside the stages, called as the game calls them.
public class LibraryTests
{
    /// <summary>
    /// One simulated step is taken to be 1/30 s, so a 0.25 s countdown reports on 8 steps: 7/30 ≈
    /// 0.233 is short of it and 8/30 ≈ 0.267 passes it.
    /// </summary>
    const float Frame = 1f / 30f;

    /// <summary>
    /// xUnit makes a new instance for every test, so this reset runs before each one; without it,
    /// objects and log lines from one test would be seen by the next.
    /// </summary>
    public LibraryTests()
    {
        Engine.Reset();
        GameTest.ClearLog();
    }

    /// <summary>
    /// Names the GameObject after the component type, so GameObject.Find can locate it by that
    /// name.
    /// </summary>
    static T Live<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    [Fact]
    public void EventsRegisterBroadcastAndCancel()
    {
        EventController events = Live<EventController>();
        CommandType none = CommandType.none, other = (CommandType)1;
        List<string> calls = new List<string>();
        // The first two registrations get ids 0 and 1; the third is registered under the same type
        // as the first.
        long first = events.RegisterEvent(none, typeof(LibraryTests), p => calls.Add("1:" + string.Join(",", p)));
        long second = events.RegisterEvent(none, typeof(string), p => calls.Add("2:" + p.Length));
        events.RegisterEvent(none, typeof(LibraryTests), p => calls.Add("3"));
        Assert.Equal(new long[] { 0, 1 }, new[] { first, second });
        // There are three listeners but only two names: each registering type appears once, as its
        // short name, in the order it was first registered.
        Assert.Equal(new List<string> { "LibraryTests", "String" }, events.GetAllRegisterClassNameInCommond(none));
        // Listeners run in registration order with the same parameters: the first joins them to
        // "a,2", the second reports a length of 2 and the third just records itself.
        events.BroadCastEvents(none, "a", 2);
        Assert.Equal(new List<string> { "1:a,2", "2:2", "3" }, calls);

        // Cancelling an id succeeds once; the second attempt finds nothing, returns false and logs
        // the command with the id.
        Assert.True(events.CancleOneEvent(none, second));
        Assert.False(events.CancleOneEvent(none, second));
        Assert.True(GameTest.Logged("未找到要移除的registerId : none  1"));
        // A command with no listeners refuses both single and full cancellation and gives an empty
        // name list; the log shows that command as 1.
        Assert.False(events.CancleOneEvent(other, first));
        Assert.False(events.CancleAllEvent(other));
        Assert.Empty(events.GetAllRegisterClassNameInCommond(other));
        Assert.True(GameTest.Logged("没有监听回调： 1"));
        calls.Clear();
        // With no parameters the first listener joins an empty array, giving "1:"; the cancelled
        // second listener no longer runs.
        events.BroadCastEvents(none);
        Assert.Equal(new List<string> { "1:", "3" }, calls);

        // After everything under none is cancelled, a broadcast reaches nobody, so the count stays
        // at 2 and the log names none.
        Assert.True(events.CancleAllEvent(none));
        events.BroadCastEvents(none);
        Assert.Equal(2, calls.Count);
        Assert.True(GameTest.Logged("没有监听回调： none"));

        events.RegisterEvent(none, typeof(string), p => calls.Add("4"));
        // CancleAllCommond drops the listeners of every command, including the one just added, so
        // nothing runs and CancleAllEvent then finds nothing to cancel.
        events.CancleAllCommond();
        events.BroadCastEvents(none);
        Assert.Equal(2, calls.Count);
        Assert.False(events.CancleAllEvent(none));

        // A listener that cancels itself while called costs the next one nothing.
        long self = 0;
        // The lambda captures self, which is assigned when RegisterEvent returns, so the listener
        // cancels its own id when it runs.
        self = events.RegisterEvent(other, typeof(string), p => { calls.Add("self"); events.CancleOneEvent(other, self); });
        events.RegisterEvent(other, typeof(string), p => calls.Add("next"));
        events.BroadCastEvents(other);
        events.BroadCastEvents(other);
        // The first broadcast runs self and then next; the second runs only next, so calls grows
        // from 2 entries to 5.
        Assert.Equal(new[] { "self", "next", "next" }, calls.GetRange(2, 3));
    }

    [Fact]
    public void CountDownReportsEachFrameEndsOnceAndStandsStillWhilePaused()
    {
        // The countdown obeys this GameStart's isGamePaulse flag.
        GameStart game = GameTest.SleepingGameStart();
        CountDownManager timers = Live<CountDownManager>();
        List<(int, float, float)> progress = new List<(int, float, float)>();
        List<string> ends = new List<string>();
        // The progress callback gets the id, the total and the elapsed time; the end callback gets
        // the id and the extra arguments, where "x" and 2 join with an empty third to give "0:x2".
        int id = timers.AddCountEvent(0.25f, (i, max, now) => progress.Add((i, max, now)),
            (i, p1, p2, p3) => ends.Add(i + ":" + p1 + p2 + p3), "x", 2);
        Assert.Equal(0, id);
        // Three paused steps add no progress, and elapsed time starts at the first unpaused step,
        // so the first report is exactly one Frame.
        game.isGamePaulse = true;
        GameTest.Step(3);
        Assert.Empty(progress);
        game.isGamePaulse = false;
        // Twelve steps are more than the timer needs; once it ends it is removed, so progress
        // stops at 8 reports and the end fires once.
        GameTest.Step(12);
        // 8 frames of 1/30 s reach 0.25 s; the end call comes in the last of them.
        Assert.Equal(8, progress.Count);
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal((0, 0.25f), (progress[i].Item1, progress[i].Item2));
            Assert.Equal((i + 1) * Frame, progress[i].Item3, 4);
        }
        Assert.Equal(new List<string> { "0:x2" }, ends);
        Assert.Null(timers.FindCountId(id));
    }

    [Fact]
    public void CountDownStopsEarlyReusesIdsAndClearsAll()
    {
        GameTest.SleepingGameStart();
        CountDownManager timers = Live<CountDownManager>();
        List<int> ends = new List<int>();
        OnTimerUseDown end = (i, p1, p2, p3) => ends.Add(i);
        // Both timers have no progress callback, so only ends are observed; a gets id 0 and b gets
        // id 1.
        int a = timers.AddCountEvent(5, null, end), b = timers.AddCountEvent(5, null, end);
        timers.StopCountEvent(a);
        // Stopping a without the flag is silent, while stopping b with true runs its end callback,
        // so only b is recorded.
        timers.StopCountEvent(b, true);
        Assert.Equal(new List<int> { b }, ends);
        timers.StopCountEvent(7);
        Assert.True(GameTest.Logged("id 7计时不存在"));
        // The id for the next call was chosen at the last add (2); then freed ids, oldest first.
        int[] ids = new int[4];
        for (int i = 0; i < 4; i++) ids[i] = timers.AddCountEvent(5, null, end);
        Assert.Equal(new[] { 2, 0, 1, 3 }, ids);
        // Clearing all removes the four five-second timers without calling their ends; 200 steps,
        // about 6.7 s, would otherwise have ended them.
        timers.AllCountEndClear();
        GameTest.Step(200);
        Assert.Single(ends);
        Assert.All(ids, i => Assert.Null(timers.FindCountId(i)));
    }

    [Fact]
    public void ThreadsLoopUntilStoppedStartAgainAndJoin()
    {
        ThreadManager threads = Live<ThreadManager>();
        int runs = 0, refused = 0;
        // Interlocked is used because the worker thread writes runs while the test thread reads
        // it.
        threads.StartThread(ThreadType.none, (t, p) => { Interlocked.Increment(ref runs); Thread.Sleep(1); }, true);
        Assert.True(SpinWait.SpinUntil(() => runs > 3, 5000));
        // Only one thread is allowed per ThreadType: the second start is refused and logged, and
        // its body never runs.
        threads.StartThread(ThreadType.none, (t, p) => refused++, true);
        Assert.True(GameTest.Logged("已经存在此类型的线程"));
        Assert.Equal(1, threads.GetExectThreadCount());
        threads.StopThread(ThreadType.none);
        // The end callback frees the type.
        Assert.True(SpinWait.SpinUntil(() => threads.GetExectThreadCount() == 0, 5000));
        // With the count at zero the loop has ended, so runs does not change over the next 20 ms.
        int stopped = runs;
        Thread.Sleep(20);
        Assert.Equal(stopped, runs);
        Assert.Equal(0, refused);

        // Started again, joined: the call returns only when the loop (stopping itself) has ended, even
        // when it ends before Join is reached.
        List<object> seen = new List<object>();
        // The items arrive as p, so p[0] is "job"; on its third run the body stops its own type
        // from inside the worker.
        threads.StartThread(ThreadType.none, (t, p) =>
        {
            seen.Add(p[0]);
            if (seen.Count == 3) threads.StopThread(t);
        }, true, isJoin: true, items: "job");
        Assert.Equal(new List<object> { "job", "job", "job" }, seen);
        Assert.Equal(0, threads.GetExectThreadCount());
        // Stopping a type that has no thread only logs.
        threads.StopThread(ThreadType.none);
        Assert.True(GameTest.Logged("未找到要终止的线程： none"));
    }

    [Fact]
    public void SavingWritesAndReadsBackPlayerDataAndWritesXml()
    {
        // A uniquely named temp folder keeps runs apart; the finally block removes it.
        string dir = Path.Combine(Path.GetTempPath(), "LibraryTests" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        try
        {
            Localization local = Live<Localization>();
            // The save is written to save.dat under persistentDataPath and reads back with the
            // count, name and list unchanged.
            local.SaveLocalization(new PlayerData(3, "ann", new List<string> { "a", "b" }));
            Assert.True(File.Exists(dir + "/save.dat"));
            PlayerData back = local.GetLocalization<PlayerData>();
            Assert.Equal((3, "ann"), (back.count, back.name));
            Assert.Equal(new List<string> { "a", "b" }, back.cout);

            ABBase entry = new ABBase { Path = "Assets/x.prefab", Crc = 7, ABName = "ui", AssetName = "x.prefab", ABDependce = new List<string>() };
            // The config is written with each ABBase as an ABList element whose fields are
            // attributes, so Crc 7 reads back as "7".
            StreamManager.WriteXml(dir + "/config.xml", new AssetBundleConfig { ABList = new List<ABBase> { entry } });
            XElement root = XDocument.Load(dir + "/config.xml").Root;
            Assert.Equal("AssetBundleConfig", root.Name.LocalName);
            XElement item = root.Element("ABList");
            Assert.Equal(new[] { "Assets/x.prefab", "7", "ui", "x.prefab" },
                Array.ConvertAll(new[] { "Path", "Crc", "ABName", "AssetName" }, n => (string)item.Attribute(n)));
        }
        finally
        {
            Application.persistentDataPath = null; // back to the default folder
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ClientTestTalksToItsServerAndGoesOnWithoutOne()
    {
        // Port 0 lets the system choose a free loopback port, which is passed to ClientTest
        // through the add command.
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        string add = "add ClientTest serverIp=127.0.0.1 serverPort=" + ((IPEndPoint)server.LocalEndpoint).Port;
        Host.Run(add);
        Assert.True(SpinWait.SpinUntil(server.Pending, 5000));
        using (Socket peer = server.AcceptSocket())
        {
            // The client's message for a finished connect is already logged by the time the
            // listener accepts.
            Assert.True(GameTest.Logged("连接结束"));
            peer.Send(Encoding.UTF8.GetBytes("hello client"));
            Assert.True(SpinWait.SpinUntil(() => GameTest.Logged("客户端收到数据hello client"), 5000));
            // A W key press makes the client send its fixed message, which the peer reads within 5
            // s.
            Host.Run("key W");
            peer.ReceiveTimeout = 5000;
            byte[] buffer = new byte[256];
            Assert.Equal("客户端发送一条数据给你", Encoding.UTF8.GetString(buffer, 0, peer.Receive(buffer)));
        }
        // A send on the closed socket ends the client's send loop, which otherwise spins on.
        GameObject.Find("ClientTest").GetComponent<ClientTest>().OnDestroy();
        Host.Run("key W");
        server.Stop();

        // With the listener stopped and the engine reset, the new ClientTest cannot connect; it
        // logs the failure and no exception reaches the log.
        Engine.Reset();
        Host.Run(add);
        Assert.True(GameTest.Logged("Fail to connect server"));
        Assert.False(GameTest.Logged("[Exception]"));
    }

    [Fact]
    public void MathToolGivesTheSignedAngle()
    {
        // Turning from forward to right about up gives +90 and the reverse turn gives -90, so the
        // sign follows the direction of the turn; values are compared to three decimal places.
        Assert.Equal(90f, MathTool.CalculateAngle(Vector3.forward, Vector3.right, Vector3.up), 3);
        Assert.Equal(-90f, MathTool.CalculateAngle(Vector3.right, Vector3.forward, Vector3.up), 3);
    }

    [Fact]
    public void ParticleControllerPlaysAndStopsAnObjectAndItsChildren()
    {
        GameObject root = new GameObject("fx"), a = new GameObject("a"), b = new GameObject("b"), deep = new GameObject("deep");
        a.transform.SetParent(root.transform);
        b.transform.SetParent(root.transform);
        deep.transform.SetParent(b.transform);
        ParticleSystem pa = a.AddComponent<ParticleSystem>(), pDeep = deep.AddComponent<ParticleSystem>();
        // Only the object itself and its direct children are looked at.
        ParticleController.PlayParticle(root.transform);
        Assert.Equal((true, false), (pa.isPlaying, pDeep.isPlaying));
        // Called on deep itself, the helper plays deep's own system.
        ParticleController.PlayParticle(deep.transform);
        Assert.True(pDeep.isPlaying);
        // Stopping from root stops pa but leaves the grandchild playing; it stops only when called
        // from b, its parent.
        ParticleController.StopParticle(root.transform);
        Assert.Equal((false, true), (pa.isPlaying, pDeep.isPlaying));
        ParticleController.StopParticle(b.transform);
        Assert.False(pDeep.isPlaying);
    }
}
