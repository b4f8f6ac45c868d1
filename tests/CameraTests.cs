/*
 * Drives the camera jobs through simulated frames. The constructor builds a fresh scene for each
 * test: the managers, a tagged main camera with a CinemachineBrain, and a personal follow camera
 * that tracks CameraRoot. Each test then feeds touches with Hold or Pinch, which step the engine
 * and call a stage's CameraChange after every frame. Results are read from the follow camera's
 * distance, the root's Euler angles, or the rendered camera position, which is compared with
 * Behind.
 */
using System;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using Xunit;

// The camera jobs on a small scene built as GameStart and the stages do; the shoe's CameraRoot is at (0,0,10).
public class CameraTests
{
    const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
    Transform root;
    PersonFollowCamera follow;
    Camera cam;

    public CameraTests()
    {
        // xUnit builds a new instance for every test, so this reset keeps scenes and input from
        // leaking from one test into the next.
        Engine.Reset();
        GameTest.SleepingGameStart();
        GameObject managers = new GameObject("Managers");
        foreach (Type t in new[] { typeof(CameraController), typeof(InputController), typeof(CountDownManager), typeof(UIManager), typeof(ProduceController) }) managers.AddComponent(t);
        GameObject main = new GameObject("Main Camera") { tag = "MainCamera" };
        cam = main.AddComponent<Camera>();
        main.AddComponent<CinemachineBrain>();
        follow = CameraController.Instance.AddFollowCamera(CameraTag.personal, null, 70, 10);
        root = new GameObject("CameraRoot").transform;
        root.SetParent(new GameObject("Shoe").transform);
        root.position = V(0, 0, 10);
        root.eulerAngles = V(30, 0, 0);
        follow.SetFollow(root);
        follow.CameraDistance = 10;
        CameraController.Instance.SetCameraActive(CameraTag.personal);
        Engine.Step();
    }

    /// <summary>
    /// Gives the point d units back from the root along the view of the given pitch and yaw;
    /// Behind(0, 0, 12) is (0, 0, -2).
    /// </summary>
    Vector3 Behind(float pitch, float yaw, float d) => root.position - Quaternion.Euler(pitch, yaw, 0) * Vector3.forward * d;

    // Frames with the touches held, the stage's CameraChange after each.
    static void Hold(Action change, int frames, params Touch[] touches)
    {
        for (int i = 0; i < frames; i++)
        {
            Input.SetTouches(touches);
            Engine.Step();
            change?.Invoke();
            // Touch is a struct, so the phase is written into the array itself; later frames then
            // report the same fingers as Moved rather than Began.
            for (int k = 0; k < touches.Length; k++) touches[k].phase = TouchPhase.Moved;
        }
        Input.SetTouches();
    }

    static Touch At(float x, float y) => new Touch { position = new Vector2(x, y), phase = TouchPhase.Began };

    // Two fingers about the centre whose distance changes by spread pixels a frame.
    static void Pinch(Action change, float spread, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // The fingers start 600 px apart around x 540; with spread 10 the gap widens by 20 px
            // a frame, and with -3 it narrows by 6.
            Touch a = At(240 - spread * i, 960), b = At(840 + spread * i, 960);
            if (i > 0) a.phase = b.phase = TouchPhase.Moved;
            Hold(change, 1, a, b);
        }
    }

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    [Fact]
    public void PinchZoomsAndStopsAtEachStagesBounds()
    {
        var wash = new WashProduce(ProduceType.wash);
        var buy = new BuyShoesProduce(ProduceType.buy);
        // 10 units a second, out for fingers together, in for fingers apart.
        Pinch(wash.CameraChange, -3, 4);
        GameTest.Near(11, follow.CameraDistance);
        // Forty frames of spreading would go well past 7, so the wash stage stops there; the buy
        // stage then stops at 6 going in and at 25 going out.
        Pinch(wash.CameraChange, 10, 40);
        GameTest.Near(7, follow.CameraDistance);
        Pinch(buy.CameraChange, 10, 10);
        GameTest.Near(6, follow.CameraDistance);
        Pinch(buy.CameraChange, -3, 90);
        GameTest.Near(25, follow.CameraDistance);
    }

    [Fact]
    public void HeldTouchTurnsOutsideThe200PixelDeadZoneUpToItsCap()
    {
        var wash = new WashProduce(ProduceType.wash);
        // 199 px right of the 540 centre is inside the dead zone, so the root keeps its starting
        // angles.
        Hold(wash.CameraChange, 30, At(540 + 199, 960));
        GameTest.Near(V(30, 0, 0), root.eulerAngles);
        // 260 px from the centre turns (260 - 200) / 3 = 20 degrees a second away from the touch.
        Hold(wash.CameraChange, 30, At(540 + 260, 960));
        GameTest.Near(340, root.eulerAngles.y);
        // From 350 px on it turns at the cap of 50.
        Hold(wash.CameraChange, 30, At(0, 960));
        // x 0 is 540 px left, past the cap, so the root turns back by 50 degrees: 340 + 50 = 390,
        // which reads as 30.
        GameTest.Near(30, root.eulerAngles.y);
    }

    [Fact]
    public void ClampAngleWrapsYawAndHoldsPitchBetweenTheStageBounds()
    {
        MethodInfo clamp = typeof(PersonFollowCamera).GetMethod("ClampAngle", Static);
        float Clamp(float a, float min, float max) => (float)clamp.Invoke(null, new object[] { a, min, max });
        const float M = float.MaxValue;
        GameTest.Near(10, Clamp(370, -M, M));
        GameTest.Near(-10, Clamp(-370, -M, M));
        // A touch above the centre lifts the pitch up to 70, below it down to 10.
        var buy = new BuyShoesProduce(ProduceType.buy);
        Hold(buy.CameraChange, 60, At(540, 1920));
        GameTest.Near(70, root.eulerAngles.x);
        Hold(buy.CameraChange, 60, At(540, 0));
        GameTest.Near(10, root.eulerAngles.x);
    }

    [Fact]
    public void CameraAnimationEndsWhereSentAndRunsItsActionOnce()
    {
        var wash = new WashProduce(ProduceType.wash);
        int ends = 0;
        wash.CameraAnim(new Vector2(20, -90), 12, 1, () => ends++);
        Hold(null, 29);
        Assert.Equal(0, ends);
        // The animation lasts 30 frames: nothing runs through 29, and the thirtieth runs the end
        // action exactly once.
        Hold(wash.CameraChange, 1);
        Assert.Equal(1, ends);
        Engine.Step();
        // Behind uses 270, the same turn as the -90 that was sent.
        GameTest.Near(Behind(20, 270, 12), cam.transform.position);
        // The player's turn goes on from where the animation left the camera.
        Hold(wash.CameraChange, 30, At(1080, 960));
        // The right edge is 540 px out, so the yaw falls by the cap of 50 from 270 while the pitch
        // stays at 20.
        GameTest.Near(V(20, 220, 0), root.eulerAngles);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void NewAnimationKillsTheRunningOne()
    {
        var buy = new BuyShoesProduce(ProduceType.buy);
        int first = 0, second = 0;
        buy.SendMessage(6, () => first++, new Vector2(20, 90), 12f, 1f, false, true);
        Assert.True(buy.isAnim);
        Hold(null, 10);
        buy.SendMessage(6, () => second++, new Vector2(40, 180), 8f, 1f, false, true);
        Hold(null, 40);
        Assert.Equal(0, first);
        Assert.Equal(1, second);
        Assert.False(buy.isAnim);
        GameTest.Near(Behind(40, 180, 8), cam.transform.position);
    }
}
