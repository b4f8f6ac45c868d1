/*
 * Runs the shoe stage: Enter opens the shoe shop window with the shoe list and hides every paint
 * tool, and UI code then drives the stage through numbered SendMessage codes that create a shoe,
 * set its colour or operation type, step, reset, animate the camera or play the ending routes.
 * Each frame Update advances ShoesController, then toggles the paint sphere and lets the player
 * zoom and orbit the follow camera, both held off while isAnim is set. The ending plays each route
 * in turn on a dolly camera, then shows the result window and sets isEnd. The gameOver code clears
 * the shoe and returns to the main stage, and Exit resets both flags.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuyShoesProduce : BaseProduce
{
    /// <summary>
    /// Scene components looked up once under the ProduceController object; they supply the shoe
    /// list, the spawn parents and the colour palette.
    /// </summary>
    private BuyShoesMessage shoesMessage;
    private DealShoesMessage dealShoesMessage;
    private ShoesColorMessage shoesColorMessage;

    /// <summary>
    /// True while a camera animation started with isAim true is running; it hides the paint sphere
    /// and blocks manual camera control, and the animation's end callback clears it.
    /// </summary>
    public bool isAnim;

    /// <summary>
    /// Set once the result window is shown; it keeps the paint sphere hidden and lets camera
    /// control resume even in laser mode, and only Exit clears it.
    /// </summary>
    public bool isEnd;

    public BuyShoesProduce(ProduceType type) : base(type)
    {
        shoesMessage = MonoSingleton<ProduceController>.Instance.GetComponentInChildren<BuyShoesMessage>();
        dealShoesMessage = MonoSingleton<ProduceController>.Instance.GetComponentInChildren<DealShoesMessage>();
        shoesColorMessage = MonoSingleton<ProduceController>.Instance.GetComponentInChildren<ShoesColorMessage>();
    }

    public override void Enter(params object[] items)
    {
        base.Enter(items);
        MonoSingleton<UIManager>.Instance.ShowWindow<BuyShowesUI>(UIType.buyShoes, shoesMessage.shoesList);
        MonoSingleton<PaintController>.Instance.SetPaintActive(false, false, false);
    }

    //1 创建当前鞋子
    //2 设置鞋子颜色
    //3 设置像素划或者激光
    //4 下一步
    //5 重置鞋子颜色或者移动
    //8 展示鞋子走完的路线
    //6 相机动画这里实现 结束之后 显示画的进度
    //10 下一个流程
    public override void SendMessage(int code, Action action, params object[] items)
    {
        base.SendMessage(code, action, items);
        if (code == 1)
        {
            ShoesMessage shoesMessage = items[0] as ShoesMessage;
            CreateShoes(shoesMessage);
        }
        else if (code == 2)
        {
            // items[0] must be a boxed Color, because this is an unboxing cast.
            Color color = (Color)items[0];
            Singleton<ShoesController>.Instance.SetShoesColor(color);
        }
        else if (code == 3)
        {
            // 0 selects colour painting and 1 selects the laser; any other value changes nothing.
            int type = (int)items[0];
            if (type == 0)
                Singleton<ShoesController>.Instance.SetShoesType(ShoesOperationType.Color);
            else if (type == 1)
                Singleton<ShoesController>.Instance.SetShoesType(ShoesOperationType.Laser);
        }
        else if (code == 4)
        {
            Singleton<ShoesController>.Instance.NextStep();
        }
        else if (code == 5)
        {
            // 0 resets the colour and 1 resets the laser; other values are ignored.
            int type = (int)items[0];
            if (type == 0)
                Singleton<ShoesController>.Instance.ResetShoesColor();
            else if (type == 1)
                Singleton<ShoesController>.Instance.ResetShoesLaser();
        }
        else if (code == 6)
        {
            // Expects five items in this exact order and type: Vector2, float, float, bool, bool.
            // A boxed int or double in a float slot fails the unboxing cast.
            Vector2 euler = (Vector2)items[0];
            float distance = (float)items[1];
            float speed = (float)items[2];
            bool isNi = (bool)items[3];
            bool isAim = (bool)items[4];
            CameraAnim(euler, distance, speed, isNi, action, isAim);
        }
        else if (code == 8)
        {
            MonoSingleton<UIManager>.Instance.CloseWindow(UIType.colorShoes);
            // items[0] must be a List<ShoesEndPath>; playback always starts at index 0.
            List<ShoesEndPath> paths = items[0] as List<ShoesEndPath>;
            ShoesShowEnd(paths, action, 0);
        }
        else if (code == (int)PlayProduceMessage.gameOver)
        {
            EndProduce();
        }
    }

    /// <summary>
    /// Plays the routes one at a time without blocking: for index i it waits 1.25 s, runs the dolly
    /// along path i, waits 0.5 s after the dolly reports the end, then calls itself with i+1. With
    /// two paths it plays 0, then 1, and at index 2 it finishes.
    /// </summary>
    public void ShoesShowEnd(List<ShoesEndPath> paths, Action action, int currentIndex)
    {
        MonoSingleton<UIManager>.Instance.CloseWindow(UIType.colorShoes);
        // Past the last route, or at once for an empty list, the caller's callback runs before the
        // result window opens.
        if (currentIndex >= paths.Count)
        {
            action?.Invoke();
            ShowEnd();
            return;
        }
        Debug.Log(paths.Count + " " + currentIndex);
        DollyCamera dolly = null;
        // Without the dolly camera the chain stops here, so neither action nor ShowEnd runs.
        if (!MonoSingleton<CameraController>.Instance.GetDollyCameraMessage(CameraTag.dollyShoes, out dolly))
            return;
        MonoSingleton<CameraController>.Instance.SetCameraActive(CameraTag.dollyShoes);
        ShoesEndPath path = paths[currentIndex];
        MonoSingleton<UIManager>.Instance.SendMessage(UIType.top, 2, null, 1.5f, 0f, 0.7f);
        MonoSingleton<CountDownManager>.Instance.AddCountEvent(1.25f, null, (countId, param1, param2, param3) =>
        {
            dolly.SetLookAt(path.lookPoint);
            dolly.SetSpeed(path.speed);
            dolly.SetPath(path.path, () =>
            {
                // currentIndex is a captured copy of the parameter, so this increment only feeds
                // the next recursive call.
                currentIndex++;
                MonoSingleton<CountDownManager>.Instance.AddCountEvent(0.5f, null, (countId2, param4, param5, param6) =>
                {
                    ShoesShowEnd(paths, action, currentIndex);
                } );
            });
        });
    }

    public override void Update()
    {
        base.Update();
        // ShoesController updates first, so the paint and camera checks below read this frame's
        // operation type and shoe.
        Singleton<ShoesController>.Instance.Update();
        MoShiUpdate();
        CameraChange();
    }

    /// <summary>
    /// Shows the paint sphere only when no locking animation runs and the stage is not over, and
    /// then only in laser mode or in colour mode on a shoe with tintId -1. If neither mode matches,
    /// the paint state is left as it was.
    /// </summary>
    public void MoShiUpdate()
    {
        if (!isAnim && isEnd == false)
        {
            if (Singleton<ShoesController>.Instance.GetShoesOperationType() == ShoesOperationType.Color && Singleton<ShoesController>.Instance.currentShoes.tintId == -1)
            {
                MonoSingleton<PaintController>.Instance.SetPaintActive(true, false, false);
                return;
            }
            else if (Singleton<ShoesController>.Instance.GetShoesOperationType() == ShoesOperationType.Laser)
            {
                MonoSingleton<PaintController>.Instance.SetPaintActive(true, false, false);
                return;
            }
        }
        else
        {
            // During a locking animation or after the end, the sphere is forced off every frame.
            MonoSingleton<PaintController>.Instance.SetPaintActive(false, false, false);
        }
    }

    /// <summary>
    /// Manual control applies only when no animation runs, laser mode is off or the stage is over,
    /// and there is no current shoe or it has tintId -1.
    /// </summary>
    public void CameraChange()
    {
        if (isAnim)
            return;
        if (Singleton<ShoesController>.Instance.GetShoesOperationType() == ShoesOperationType.Laser && isEnd == false)
            return;
        if (Singleton<ShoesController>.Instance.currentShoes != null && Singleton<ShoesController>.Instance.currentShoes.tintId != -1)
            return;

        PersonFollowCamera personFollowCamera = null;
        if (!MonoSingleton<CameraController>.Instance.GetFollowCameraMessage(CameraTag.personal, out personFollowCamera))
            return;


        float scroll = MonoSingleton<InputController>.Instance.ScaleChange();
        // Only the scroll sign is used: a negative value grows the distance by 10 units per
        // second, a positive one shrinks it, and zero leaves it unchanged.
        if (scroll < 0) scroll = Time.deltaTime * 10;
        else if (scroll > 0) scroll = -Time.deltaTime * 10;

        personFollowCamera.CameraDistance = Mathf.Clamp(personFollowCamera.CameraDistance + scroll, 6, 25);

        Vector2 mousePos = MonoSingleton<InputController>.Instance.GetMousePosVector2();
        // A zero position from the input controller skips rotation; the zoom above has already
        // been applied.
        if (mousePos == Vector2.zero)
            return;

        float x = mousePos.x - Screen.width / 2f;
        float y = mousePos.y - Screen.height / 2f;
        float distance = Vector3.Distance(mousePos, new Vector2(Screen.width / 2f, Screen.height / 2f));

        // This gives a 200-pixel dead zone around the screen centre. At 350 px from the centre the
        // speed is (350-200)/3 = 50, at 260 px it is 20, and inside 200 px the clamp makes it 0.
        distance = (distance - 200) / 3;

        // x is negated, so the horizontal direction is mirrored before normalising.
        personFollowCamera.SetFollowCameraRotate(new Vector2(-x, y).normalized, Mathf.Clamp(distance, 0, 50));
    }

    /// <summary>
    /// If the personal follow camera is missing, this returns without calling endAction. Only
    /// animations flagged with isAim lock input, and on completion endAction runs before isAnim is
    /// cleared.
    /// </summary>
    public void CameraAnim(Vector2 euler, float distance, float speed, bool isNi, Action endAction, bool isAim)
    {
        PersonFollowCamera personFollow = null;
        if (!MonoSingleton<CameraController>.Instance.GetFollowCameraMessage(CameraTag.personal, out personFollow))
            return;
        isAnim = isAim;
        personFollow.SetAnimCameraRotate(euler, distance, speed, isNi, () =>
        {
            endAction?.Invoke();
            isAnim = false;
        });
    }

    /// <summary>
    /// Replaces any shoe held in Constr.shoesObject with a new one, aims the personal camera at its
    /// CameraRoot child, and, unless onlyShow is set, registers it with ShoesController and opens
    /// the colour window.
    /// </summary>
    public void CreateShoes(ShoesMessage message)
    {
        if (Constr.shoesObject != null)
        {
            // The old shoe is released first, so only one spawned shoe is tracked at a time.
            MonoSingleton<ObjectManager>.Instance.ReleaseObject(Constr.shoesObject, true, false);
            Constr.shoesObject = null;
        }

        GameObject obj = MonoSingleton<ObjectManager>.Instance.InstantiateObject($"{Constr.shoesPath}{message.prefabPath}.prefab", dealShoesMessage.shoesParent, true);
        Constr.shoesObject = obj;

        PersonFollowCamera personFollowCamera = null;
        MonoSingleton<CameraController>.Instance.GetFollowCameraMessage(CameraTag.personal, out personFollowCamera);
        if (personFollowCamera == null)
        {
            Debug.Log("未加载到虚拟相机");
            // When this returns, the new shoe stays spawned but is not registered, and the colour
            // window stays closed.
            return;
        }
        personFollowCamera.SetFollow(obj.transform.Find("CameraRoot"));
        MonoSingleton<CameraController>.Instance.SetCameraActive(CameraTag.personal);

        if (!message.onlyShow)
        {
            Singleton<ShoesController>.Instance.CreateShoes(obj, dealShoesMessage.doubleParent, message.id);
            MonoSingleton<UIManager>.Instance.ShowWindow<ColorShoesUI>(UIType.colorShoes, shoesColorMessage.colors);
        }
    }

    public void ShowEnd()
    {
        MonoSingleton<UIManager>.Instance.ShowWindow<ResultUI>(UIType.result);
        isEnd = true;
    }

    public void EndProduce()
    {
        Singleton<ShoesController>.Instance.ClearShoes();
        MonoSingleton<UIManager>.Instance.CloseWindow(UIType.result);
        // The shoe object is passed as the main stage's Enter argument. ClearShoes runs before the
        // switch, and the switch then calls this stage's Exit.
        MonoSingleton<ProduceController>.Instance.SetProduce(ProduceType.main, Constr.shoesObject);
    }

    public override void Exit()
    {
        base.Exit();
        // Clears both flags so the next entry starts with paint and camera control unlocked.
        isAnim = false;
        isEnd = false;
    }
}
