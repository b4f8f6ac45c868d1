/*
 * Plays the wash stage with simulated input and checks the UI, camera, particles and paint at each
 * phase. The static properties find their objects by path on every read, because the stage
 * recreates them. Drag sends a horizontal drag along screen row 960. The helpers chain the phases
 * in the order the stage needs: wait for the gun, foam, Next, rinse, Next, then the tour. Most
 * tests compare three readings: the bar fill, whether Next is shown, and the foam counter on
 * PaoMo.
 */
using System.Collections.Generic;
using System.Linq;
using PaintIn3D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The wash job: from the chat's wash choice through foam, rinse, the show tour and the result screen back to the main stage.
public class WashTests
{
    const string Next = "WashUI(Clone)/NextBtn";

    /// <summary>
    /// Looks up the current WashProduce through GameTest.Produce on every read.
    /// </summary>
    static WashProduce Wash => GameTest.Produce<WashProduce>(ProduceType.wash);
    /// <summary>
    /// Reads the personal follow camera's settings through the out parameter.
    /// </summary>
    static PersonFollowCamera Follow { get { CameraController.Instance.GetFollowCameraMessage(CameraTag.personal, out PersonFollowCamera f); return f; } }
    static Transform Root => GameObject.Find("ShoesWash(Clone)/CameraRoot").transform;
    static GameObject Gun => GameObject.Find("Default/PenQi(Clone)");
    static float Fill => GameObject.Find("WashUI(Clone)/Process/Fill").GetComponent<Image>().fillAmount;
    static GameObject Result => GameObject.Find("UI/ResultUI(Clone)");
    static bool NextShown => GameObject.Find(Next) != null;
    /// <summary>
    /// The A-channel share of the counter on PaoMo, which the tests use as the share of the shoe
    /// covered in foam.
    /// </summary>
    static float FoamRatio => GameObject.Find("Operation/PaoMo").GetComponent<P3dChannelCounter>().RatioA;
    /// <summary>
    /// Counts direct children of Default carrying the clone suffix, so live splash effects can be
    /// counted by name.
    /// </summary>
    static int Active(string name) => GameObject.Find("Default").transform.Cast<Transform>().Count(t => t.name == name + "(Clone)");
    /// <summary>
    /// Drags from x1 to x2 along row 960; the last drag argument s defaults to 1.
    /// </summary>
    static void Drag(int x1, int x2, float s = 1) => Host.Run($"drag {x1} 960 {x2} 960 {s}");
    static bool Playing(string path) => GameObject.Find(path).GetComponent<ParticleSystem>().isPlaying;

    // Foam over the middle band, Next, rinse it all off.
    static void FoamAndRinse()
    {
        // Waiting 1.1 s lets the opening camera move finish, so the gun is out before spraying.
        Host.Run("wait 1.1");
        Drag(100, 1000);
        Assert.True(Host.Click(Next));
        Drag(100, 1000);
    }

    // A short drag fills part of the bar and keeps Next hidden; a drag across the shoe finishes the step.
    static void PartThenAll(int from, int to, float s)
    {
        Drag(from, to, s);
        // A fill between 0.1 and 0.79 shows the short drag counted without finishing the step.
        Assert.InRange(Fill, 0.1f, 0.79f);
        Assert.False(NextShown);
        Drag(100, 1000);
        Assert.True(NextShown);
    }

    static void WashToResult()
    {
        GameTest.EnterWash();
        FoamAndRinse();
        Assert.True(Host.Click(Next));
        // Seven seconds covers the show tour, roughly 200 steps, before the result screen appears.
        Host.Run("wait 7");
        Assert.NotNull(Result);
    }

    [Fact]
    public void EnteringShowsShoeThenAnimatesCameraBeforeTheGunIsOut()
    {
        GameTest.EnterWash();
        Assert.Same(Constr.shoesObject, GameObject.Find("ShoesParent/ShoesWash(Clone)"));
        Assert.Equal(0, Fill);
        Assert.False(NextShown);
        Assert.Null(Gun);
        // Spraying and edge touches do nothing during the move.
        Drag(100, 1000, 0.5f);
        Assert.Null(Gun);
        Assert.Equal(0, FoamRatio);
        Assert.Equal(WashType.startShow, Wash.currentWaterType);
        // After 0.5 s the move is over: the gun appears, the type is useWater, and the camera root
        // sits at angles 25 and 30 at distance 10.
        Host.Run("wait 0.5");
        Assert.NotNull(Gun);
        Assert.Equal(WashType.useWater, Wash.currentWaterType);
        GameTest.Near(25, Root.eulerAngles.x, 0.1f);
        GameTest.Near(30, Root.eulerAngles.y, 0.1f);
        GameTest.Near(10, Vector3.Distance(Camera.main.transform.position, Root.position), 0.05f);
    }

    [Fact]
    public void FoamFillsTheBarAndSplashesWhereTheNozzleHits()
    {
        GameTest.EnterWash();
        Host.Run("wait 1.1");
        // Next cannot be clicked before the bar fills.
        Assert.False(Host.Click(Next));
        Host.Run("tap 540 960");
        Vector3 p = GameObject.Find("Default/Mo(Clone)").transform.position; // on the shoe's box: 4 x 1.6 x 1.6 from the ground
        Assert.True(Mathf.Abs(p.x) <= 2.01f && p.y >= -0.01f && p.y <= 1.61f && Mathf.Abs(p.z) <= 0.81f, p.ToString());
        // The foam splash is gone 0.3 s after the tap.
        Host.Run("wait 0.3");
        Assert.Equal(0, Active("Mo"));
        PartThenAll(200, 300, 0.2f);
        // After the full drag the bar reads 1 and at least 0.4 of the shoe is foamed.
        Assert.True(FoamRatio >= 0.4f);
        Assert.Equal(1, Fill);
    }

    [Fact]
    public void RinseWashesFoamOffThenNextStartsTheShowTourAndResult()
    {
        GameTest.EnterWash();
        Host.Run("wait 1.1");
        Drag(100, 1000);
        Assert.True(Host.Click(Next));
        // Next switches to washWater, empties the bar, hides Next and puts the water paint under
        // ParticlePaint.
        Assert.Equal(WashType.washWater, Wash.currentWaterType);
        Assert.Equal(0, Fill);
        Assert.False(NextShown);
        Assert.NotNull(GameObject.Find("ParticlePaint(Clone)/PenShui(Clone)/Hit/Paint"));
        Host.Run("tap 540 960");
        // A rinse tap makes exactly one ShuiHua splash.
        Assert.Equal(1, Active("ShuiHua"));
        PartThenAll(100, 300, 0.3f);
        Assert.Equal(0, FoamRatio);
        // An end countdown longer than the tour opens nothing before the tour ends.
        GameObject.Find("ShoesWash(Clone)").GetComponentInChildren<ShoesCameraPath>().endShowPath.duringTimer = 20;
        Assert.True(Host.Click(Next));
        // Next after the rinse closes WashUI and removes the gun and the Operation object.
        Assert.Null(GameObject.Find("UI/WashUI(Clone)"));
        Assert.Null(Gun);
        Assert.Null(GameObject.Find("ShoesWash(Clone)/Operation"));
        // The tour: black mask, then each path in turn, then the success effect and the result.
        Image black = GameObject.Find("TopUI(Clone)/BlackMask").GetComponent<Image>();
        ParticleSystem success = Camera.main.GetComponentInChildren<ParticleSystem>();
        int masks = 0, stop = 0;
        bool dark = false, front = false, top = false;
        // Runs up to 240 steps and stops when the result appears; masks counts each rise of
        // BlackMask above 0.95, and top counts only after front, so the two camera points must be
        // passed in that order.
        for (int f = 0; f < 240 && Result == null; f++)
        {
            Engine.Step();
            if (black.color.a > 0.95f && !dark) masks++;
            dark = black.color.a > 0.95f;
            Vector3 p = Camera.main.transform.position;
            front |= (p - new Vector3(0, 3, -8)).magnitude < 0.3f;
            top |= front && (p - new Vector3(0, 7, 4)).magnitude < 0.3f;
            // The success effect plays exactly from the step on which the result appears.
            Assert.Equal(Result != null, success.isPlaying);
            stop = f;
        }
        Assert.Equal(2, masks);
        Assert.True(front && top);
        // The run must show two black fades, both camera points in order, and the result between
        // steps 190 and 215.
        Assert.InRange(stop, 190, 215);
        Assert.NotNull(Result);
    }

    [Fact]
    public void ResultRollsLandsTheBadgeAndSellsOnceBackToMain()
    {
        WashToResult();
        // The ribbons start only after 2.6 s; by then the multiplier reads x2 at full scale with
        // its effect playing.
        Assert.False(Playing("CaiDaiEffect/Left"));
        Host.Run("wait 2.6");
        Assert.True(Playing("CaiDaiEffect/Left"));
        Assert.Equal("x2", GameObject.Find("Board/FanBei/BeiLv").GetComponent<Text>().text);
        Assert.Equal(Vector3.one, GameObject.Find("Board/FanBei").transform.localScale);
        Assert.True(Playing("Board/FanBeiEffect"));
        // The first sell plays coins; the second press a second later returns to main, with the
        // shoe still under ShoesParent.
        Assert.True(Host.Click("ResultUI(Clone)/SellBtn"));
        Assert.True(Playing("SaleEffect/Coins"));
        Host.Run("wait 1");
        Assert.True(Host.Click("ResultUI(Clone)/SellBtn"));
        Host.Run("wait 1");
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
        Assert.NotNull(GameObject.Find("UI/MainUI(Clone)"));
        Assert.Null(Result);
        Assert.NotNull(GameObject.Find("ShoesParent/ShoesWash(Clone)"));
        // The first phone press after the sale opens the phone.
        Assert.True(Host.Click("MyPhoneBtn"));
        Assert.Equal(ProduceType.chat, ProduceController.Instance.GetCurrentProduceType());
        // Had the second press counted, its game over would end a wash started now.
        ProduceController.Instance.SetProduce(ProduceType.wash);
        // After 1.5 s wash is still the current stage.
        Host.Run("wait 1.5");
        Assert.Equal(ProduceType.wash, ProduceController.Instance.GetCurrentProduceType());
    }

    [Fact]
    public void PinchAndEdgeTouchDoNothingDuringACameraAnimation()
    {
        GameTest.EnterWash();
        Host.Run("wait 1.1");
        // Starts a one-second camera move to Vector2(40, 90) at distance 12 with no callback; a
        // pinch and an edge drag during it leave distance 12 and yaw 90.
        Wash.CameraAnim(new Vector2(40, 90), 12, 1, null);
        Host.Run("pinch 300 0.3");
        Host.Run("drag 1040 960 1040 960 0.4");
        Host.Run("wait 0.3");
        GameTest.Near(12, Follow.CameraDistance, 0.05f);
        GameTest.Near(90, Root.eulerAngles.y, 0.1f);
    }

    [Fact]
    public void RateFollowsThePhaseAndOnlyChangesOver001AreSent()
    {
        GameTest.EnterWash();
        Host.Run("wait 1.1");
        P3dChannelCounter counter = GameObject.Find("Operation/PaoMo").GetComponent<P3dChannelCounter>();
        // A zero-length drag sprays at one x for 0.05.
        void Spray(int x) => Host.Run($"drag {x} 960 {x} 960 0.05");
        // Foam: the bar reads twice the foamed share, sent only when it moves by more than 0.01.
        Spray(540);
        GameTest.Near(FoamRatio * 2, Fill, 1e-4f);
        float sent = Fill;
        // A nearby spray raises twice the foam share by 0.001 to 0.01, too little to send, so Fill
        // keeps the last sent value; the next spray passes 0.01 and Fill catches up.
        Spray(550);
        Assert.InRange(FoamRatio * 2 - sent, 0.001f, 0.01f);
        Assert.Equal(sent, Fill);
        Spray(560);
        GameTest.Near(FoamRatio * 2, Fill, 1e-4f);
        // Rinse: one less twice the foam left.
        Drag(100, 1000);
        Assert.True(Host.Click(Next));
        Drag(100, 300, 0.3f);
        GameTest.Near(1 - FoamRatio * 2, Fill, 1e-4f);
        sent = Fill;
        // buSe, which no step of the wash sets: twice the share of cells without red.
        Wash.currentWaterType = WashType.buSe;
        // One step is enough for the new rate to be sent.
        Engine.Step();
        GameTest.Near((1 - counter.RatioR) * 2, Fill, 1e-4f);
        Assert.NotEqual(sent, Fill);
        // The show sends nothing.
        Wash.currentWaterType = WashType.show;
        sent = Fill;
        Drag(100, 1000);
        Assert.Equal(sent, Fill);
    }

    [Fact]
    public void ExitResetsTheStageSoASecondWashStartsClean()
    {
        WashToResult();
        Assert.True(Host.Click("ResultUI(Clone)/SellBtn"));
        // After selling and 2.1 s, the stage has reset its type to startShow.
        Host.Run("wait 2.1");
        Assert.Equal(WashType.startShow, Wash.currentWaterType);
        ProduceController.Instance.SetProduce(ProduceType.wash);
        Engine.Step();
        // Re-entering wash leaves one camera path, no foam, an empty bar and Next hidden, and the
        // phases run again.
        Assert.Single(Object.FindObjectsOfType<ShoesCameraPath>());
        Assert.Equal(0, FoamRatio);
        Assert.Equal(0, Fill);
        Assert.False(NextShown);
        FoamAndRinse();
        Assert.True(NextShown);
    }

    [Fact]
    public void ResultDigitsRollPerSlot()
    {
        GameTest.EnterMain();
        // The result window is opened straight from main, without a wash.
        UIManager.Instance.ShowWindow<ResultUI>(UIType.result);
        Transform grid = GameObject.Find("ResultUI(Clone)/Board/Grid").transform;
        // seen[i] collects each new last-child text of slot i in order, so a rolling slot gathers
        // its digits one by one.
        var seen = Enumerable.Range(0, 6).Select(_ => new List<string>()).ToArray();
        for (int f = 0; f < 90; f++)
        {
            // At step 15, slot 3's first child sits 60 units down, partway through its roll.
            if (f == 15) Assert.Equal(new Vector2(0, -60), ((RectTransform)grid.GetChild(3).GetChild(0)).anchoredPosition);
            for (int i = 0; i < 6; i++)
            {
                Transform slot = grid.GetChild(i);
                string last = slot.childCount > 0 ? slot.GetChild(slot.childCount - 1).GetComponent<Text>().text : null;
                if (last != null && seen[i].LastOrDefault() != last) seen[i].Add(last);
            }
            Engine.Step();
        }
        // Each slot ends with one child at the origin: the first five roll from 0 to 9 and end
        // pink, while the sixth shows only 0 and ends gold.
        Color pink = new Color(243 / 255f, 74 / 255f, 115 / 255f), gold = new Color(1f, 197 / 255f, 114 / 255f);
        for (int i = 0; i < 6; i++)
        {
            Transform slot = grid.GetChild(i);
            Assert.Equal(1, slot.childCount);
            Assert.Equal(Vector2.zero, ((RectTransform)slot.GetChild(0)).anchoredPosition);
            Assert.Equal(i < 5 ? "0123456789" : "0", string.Concat(seen[i]));
            Assert.Equal(i < 5 ? pink : gold, slot.GetChild(0).GetComponent<Text>().color);
        }
        Assert.NotNull(GameObject.Find("Board/FanBei/BeiLv"));
        UIManager.Instance.CloseWindow(UIType.result);
        // Closing the window removes every slot's children.
        Assert.All(grid.Cast<Transform>(), s => Assert.Equal(0, s.childCount));
    }
}
