/*
 * Runs the shoe-washing step. Enter spawns the shoe prefab, aims the personal follow camera at it
 * and plays an intro camera move; after that, a spray gun follows the mouse and paints the PaoMo
 * texture. Each frame, Update turns that texture's channel ratio into a progress value for the
 * wash UI. LaterUpdate handles zoom, orbiting and tool placement. SendMessage code 1 moves the
 * phase from useWater to washWater, then to show, where a dolly camera tours the shoe and the
 * result window opens; currentWaterType gates most per-frame methods, and Exit clears the cached
 * references.
 */
using System.Collections.Generic;
using UnityEngine;
using PaintIn3D;
using System;
using Cinemachine;

public class WashProduce : BaseProduce
{
    /// <summary>
    /// Fetched once in the constructor from ProduceController's children; InitWashShoes parents
    /// each new shoe under its shoesParent.
    /// </summary>
    public DealShoesMessage dealShoesMessage;
    /// <summary>
    /// Phase flag: startShow during the intro move, then useWater, washWater and finally show; buSe
    /// switches on the brush-water effects in SetMoShuiPos.
    /// </summary>
    public WashType currentWaterType;
    private GameObject penQi;
    private GameObject biShua;
    private GameObject shoesObject;
    private P3dChannelCounter counter;
    /// <summary>
    /// Last progress value sent to the wash UI; SetNextWash resets it to 0 so the next phase's
    /// first reading is sent fresh.
    /// </summary>
    private float lastWashRate;
    private P3dPaintableTexture poMo;
    private P3dPaintableTexture wuzi;
    private P3dPaintableTexture tuiSe;
    /// <summary>
    /// Seconds left before CameraAim opens the result window; 0 means idle.
    /// </summary>
    private float showTimer = 0;
    /// <summary>
    /// True while CameraAnim runs a scripted camera move, which blocks the player's zoom and orbit
    /// in CameraChange.
    /// </summary>
    private bool isAim;
    /// <summary>
    /// -1 means there is no countdown event for Exit to stop.
    /// </summary>
    private int aimId = -1;

    private ShoesCameraPath shoesPath;

    public WashProduce(ProduceType type) : base(type)
    {
        dealShoesMessage = ProduceController.Instance.GetComponentInChildren<DealShoesMessage>();
    }

    public override void Enter(params object[] items)
    {
        base.Enter(items);
        currentWaterType = WashType.startShow;
        InitWashShoes();
        UIManager.Instance.ShowWindow<WashUI>(UIType.washShoes);
        // The phase only becomes useWater inside this callback, so spraying and progress tracking
        // wait until the one-second intro move ends.
        CameraAnim(shoesPath.startShowPath.endEuler, shoesPath.startShowPath.endDistance, 1, delegate
        {
            PaintController.Instance.SetPaintActive(false, false, true);
            CreatePenQi();
            currentWaterType = WashType.useWater;
        });
    }

    public override void Update()
    {
        base.Update();
        CameraAim();
        SetRateCountWash();
        SetMoShuiPos();
    }

    public override void LaterUpdate()
    {
        base.LaterUpdate();
        CameraChange();
        SetPenQiPos();
        SetBiShua();
    }

    //相机移动
    public void CameraChange()
    {
        if (isAim)
        {
            return;
        }
        PersonFollowCamera personFollowCamera;
        if (!CameraController.Instance.GetFollowCameraMessage(CameraTag.personal, out personFollowCamera))
        {
            return;
        }
        float dis = InputController.Instance.ScaleChange();
        if (dis < 0)
        {
            dis = Time.deltaTime * 10;
        }
        else if (dis > 0)
        {
            dis = -Time.deltaTime * 10;
        }
        // Each frame with scroll input moves the distance by deltaTime*10, e.g. 0.16 per frame at
        // 60 fps, and the result stays within 7..25.
        personFollowCamera.CameraDistance = Mathf.Clamp(personFollowCamera.CameraDistance + dis, 7, 25);
        Vector2 mouseV2 = InputController.Instance.GetMousePosVector2();
        if (mouseV2 == Vector2.zero)
        {
            return;
        }
        // Offsets are measured from the screen centre; (-x, y) mirrors the horizontal axis for the
        // orbit direction.
        float x = mouseV2.x - Screen.width / 2f;
        float y = mouseV2.y - Screen.height / 2f;
        float scale = Vector3.Distance(mouseV2, new Vector2(Screen.width / 2f, Screen.height / 2f));
        // A 200-pixel dead zone around the centre: on a 1920x1080 screen a mouse at (1160,540) is
        // 200 px out and gives 0 speed; at (1360,540) it is 400 px out, (400-200)/3 ≈ 66.7,
        // clamped to 50.
        scale = (scale - 200) / 3;
        personFollowCamera.SetFollowCameraRotate(new Vector2(-x, y).normalized, Mathf.Clamp(scale, 0, 50));
    }

    //相机对准
    public void CameraAim()
    {
        if (showTimer > 0)
        {
            showTimer -= Time.deltaTime;
            // The result window opens once the timer runs out; the timer is then zeroed so the
            // window is shown once.
            if (showTimer <= 0)
            {
                UIManager.Instance.ShowWindow<ResultUI>(UIType.result);
                showTimer = 0;
            }
        }
    }

    //相机动画
    public void CameraAnim(Vector2 euler, float distance, float time, Action endAction)
    {
        PersonFollowCamera personFollowCamera;
        // Without the personal camera the callback never runs and isAim stays false, so Enter's
        // setup in endAction is skipped.
        if (!CameraController.Instance.GetFollowCameraMessage(CameraTag.personal, out personFollowCamera))
        {
            return;
        }
        isAim = true;
        personFollowCamera.SetAnimCameraRotate(euler, distance, time, false, delegate
        {
            if (endAction != null)
            {
                endAction();
            }
            // Cleared only after endAction runs, so manual camera control cannot interfere with
            // anything the callback starts.
            isAim = false;
        });
    }

    //初始化洗鞋
    public void InitWashShoes()
    {
        // Constr.shoesObject holds the shoe shared between steps; the previous one is released
        // before the new one replaces it.
        if (Constr.shoesObject != null)
        {
            ObjectManager.Instance.ReleaseObject(Constr.shoesObject, true);
            Constr.shoesObject = null;
        }
        shoesObject = ObjectManager.Instance.InstantiateObject(Constr.shoesPath + "ShoesWash.prefab", dealShoesMessage.shoesParent);
        Constr.shoesObject = shoesObject;
        Transform operation = shoesObject.transform.Find("Operation");
        operation.gameObject.SetActive(true);
        poMo = operation.Find("PaoMo").GetComponent<P3dPaintableTexture>();
        poMo.gameObject.SetActive(true);
        counter = poMo.GetComponentInChildren<P3dChannelCounter>();
        wuzi = operation.Find("WuZi").GetComponent<P3dPaintableTexture>();
        // WuZi and TuiSe get paint groups 5 and 10; PaoMo keeps its own group.
        wuzi.Group = 5;
        wuzi.gameObject.SetActive(true);
        tuiSe = operation.Find("TuiSe").GetComponent<P3dPaintableTexture>();
        tuiSe.Group = 10;
        shoesPath = shoesObject.GetComponentInChildren<ShoesCameraPath>();
        // The camera root starts at the intro path's start angle; CameraAnim in Enter then moves
        // to the end angle and distance.
        shoesObject.transform.Find("CameraRoot").eulerAngles = shoesPath.startShowPath.startEuler;
        PersonFollowCamera personFollowCamera;
        CameraController.Instance.GetFollowCameraMessage(CameraTag.personal, out personFollowCamera);
        // Returns before the paint setup below, so without a camera the particle modes and prefab
        // stay as they were.
        if (personFollowCamera == null)
        {
            Debug.Log("未加载到虚拟相机");
            return;
        }
        personFollowCamera.SetFollow(shoesObject.transform.Find("CameraRoot"));
        personFollowCamera.CameraDistance = shoesPath.startShowPath.startDistance;
        CameraController.Instance.SetCameraActive(CameraTag.personal);
        // Painting stays off here; Enter's intro callback turns it back on once the camera move
        // finishes.
        PaintController.Instance.SetPaintActive(false, false, false);
        PaintController.Instance.SetParticleColor(0, Color.white);
        PaintController.Instance.SetParticleColor(5, Color.white);
        // Index 0 is set to alpha blending to lay colour down, index 5 to soft subtraction to
        // remove it; SetNextWash later switches index 0 to subtraction too.
        PaintController.Instance.SetPaintsParticleMode(0, P3dBlendMode.AlphaBlend(Vector4.one));
        PaintController.Instance.SetPaintsParticleMode(5, P3dBlendMode.SubtractiveSoft(Vector4.one));
        PaintController.Instance.SetParticleObject(Constr.particlePath + "PaoMo.prefab");
    }

    //设置调水
    public void SetRateCountWash()
    {
        if (counter == null || currentWaterType == WashType.show)
        {
            return;
        }
        float rate = 0;
        if (currentWaterType == WashType.washWater)
        {
            // Rinsing counts down: RatioA 0.3 gives 1-0.6 = 0.4.
            rate = 1 - (counter.RatioA * 2);
        }
        else if (currentWaterType == WashType.useWater)
        {
            // Foaming counts up: RatioA 0.3 gives 0.6, and RatioA 0.5 already reaches 1.
            rate = (counter.RatioA * 2);
        }
        else if (currentWaterType == WashType.buSe)
        {
            // RatioR 0.75 gives (1-0.75)*2 = 0.5.
            rate = (1 - counter.RatioR) * 2;
        }
        // Only changes larger than 0.01 reach the UI: with 0.50 last sent, 0.505 is skipped and
        // 0.52 is sent.
        if (rate < lastWashRate - 0.01f || rate > lastWashRate + 0.01f)
        {
            UIManager.Instance.SendMessage(UIType.washShoes, 1, null, rate);
            lastWashRate = rate;
        }
    }

    //设置喷枪位置
    public void SetPenQiPos()
    {
        if (penQi == null)
        {
            return;
        }
        // A zero vector from GetMousePos leaves the gun where it was.
        Vector3 vector = InputController.Instance.GetMousePos(3f);
        if (vector != Vector3.zero)
        {
            penQi.transform.position = vector;
        }
        penQi.transform.forward = Camera.main.transform.forward;
        bool isOver = InputController.Instance.IsMouseOver();
        Transform penTou = penQi.transform.Find("Model/PenZui");
        PaintController.Instance.SetParticlePos(penTou.position);
        PaintController.Instance.SetParticleEuler(penTou.eulerAngles);
        // The paint particles follow the nozzle's position and rotation, and emit only while
        // IsMouseOver is true.
        PaintController.Instance.SetParticleActive(isOver);
        if (isOver)
        {
            RaycastHit hitInfo;
            Ray ray = new Ray(penTou.transform.position, penTou.transform.forward);
            // A splash effect spawns on every frame the nozzle ray hits something, and each one is
            // released 0.3 s later.
            if (Physics.Raycast(ray, out hitInfo))
            {
                GameObject effect = null;
                if (currentWaterType == WashType.washWater)
                {
                    effect = ObjectManager.Instance.InstantiateObject(Constr.particlePath + "ShuiHua.prefab");
                }
                else
                {
                    effect = ObjectManager.Instance.InstantiateObject(Constr.particlePath + "Mo.prefab");
                }
                effect.transform.position = hitInfo.point;
                CountDownManager.Instance.AddCountEvent(0.3f, null, delegate (int countId, object param1, object param2, object param3)
                {
                    ObjectManager.Instance.ReleaseObject(effect);
                });
            }
        }
    }

    //设置毕刷位置
    public void SetBiShua()
    {
        if (biShua == null)
        {
            return;
        }
        Vector3 vector = InputController.Instance.GetMousePos(3f);
        if (vector != Vector3.zero)
        {
            biShua.transform.position = vector;
        }
        biShua.transform.forward = Camera.main.transform.forward;
    }

    //下一次洗
    public void SetNextWash()
    {
        if (currentWaterType == WashType.useWater)
        {
            // Resets the UI progress to 0 because the rinse phase measures from the opposite end
            // (see SetRateCountWash).
            UIManager.Instance.SendMessage(UIType.washShoes, 1, null, 0f);
            // Switching index 0 to subtraction with the PenShui particle makes the spray remove
            // the foam it had painted.
            PaintController.Instance.SetPaintsParticleMode(0, P3dBlendMode.SubtractiveSoft(Vector4.one));
            currentWaterType = WashType.washWater;
            PaintController.Instance.SetParticleObject(Constr.particlePath + "PenShui.prefab");
            wuzi.gameObject.SetActive(false);
        }
        else if (currentWaterType == WashType.washWater)
        {
            // Ending the rinse hides the foam and the whole Operation group, drops the gun, stops
            // painting and closes the wash UI before the showcase.
            poMo.gameObject.SetActive(false);
            ObjectManager.Instance.ReleaseObject(penQi);
            penQi = null;
            PaintController.Instance.SetParticleActive(false);
            shoesObject.transform.Find("Operation").gameObject.SetActive(false);
            PaintController.Instance.SetPaintActive(false, false, false);
            UIManager.Instance.CloseWindow(UIType.washShoes);
            showTimer = shoesPath.endShowPath.duringTimer;
            PersonFollowCamera personFollowCamera;
            ObjectManager.Instance.ReleaseObject(biShua);
            // Without the personal camera the method returns here, leaving the phase at washWater.
            if (!CameraController.Instance.GetFollowCameraMessage(CameraTag.personal, out personFollowCamera))
            {
                return;
            }
            // Starts the dolly tour at path 0; when every path has played, a particle system on
            // the main camera plays and the result window opens.
            ShoesShowEnd(shoesObject.GetComponentInChildren<ShoesShow>().paths, delegate
            {
                Camera.main.GetComponentInChildren<ParticleSystem>().Play();
                UIManager.Instance.ShowWindow<ResultUI>(UIType.result);
            }, 0);
            currentWaterType = WashType.show;
        }
        lastWashRate = 0;
    }

    /// <summary>
    /// Plays the paths one after another by calling itself from the end-of-path callback; e.g. with
    /// two paths it plays path 0, waits, plays path 1, waits, then calls action.
    /// </summary>
    public void ShoesShowEnd(List<ShoesEndPath> paths, Action action, int currentIndex)
    {
        UIManager.Instance.CloseWindow(UIType.colorShoes);
        // An empty list, or an index past the end, runs action at once.
        if (currentIndex >= paths.Count)
        {
            if (action != null)
            {
                action();
            }
            return;
        }
        Debug.Log(paths.Count + " " + currentIndex);
        DollyCamera dolly;
        if (!CameraController.Instance.GetDollyCameraMessage(CameraTag.dollyShoes, out dolly))
        {
            // Without the dolly camera the chain stops and action is not called.
            return;
        }
        CameraController.Instance.SetCameraActive(CameraTag.dollyShoes);
        ShoesEndPath endPath = paths[currentIndex];
        UIManager.Instance.SendMessage(UIType.top, 2, null, 1.5f, 0f, 0.7f);
        // The path starts 1.25 s after the top UI message for this step is sent.
        CountDownManager.Instance.AddCountEvent(1.25f, null, delegate (int countId, object param1, object param2, object param3)
        {
            dolly.SetLookAt(endPath.lookPoint);
            dolly.SetSpeed(endPath.speed);
            dolly.SetPath(endPath.path, delegate
            {
                // The captured index is advanced inside the path's end callback, and the next call
                // starts 0.5 s later.
                currentIndex += 1;
                CountDownManager.Instance.AddCountEvent(0.5f, null, delegate (int countId2, object param4, object param5, object param6)
                {
                    ShoesShowEnd(paths, action, currentIndex);
                });
            });
        });
    }

    //设置刷水位置
    public void SetMoShuiPos()
    {
        if (currentWaterType != WashType.buSe)
        {
            return;
        }
        // Runs only in the buSe phase and needs biShua to exist, because each spawned effect takes
        // the colour of the brush tip.
        if (InputController.Instance.IsMouseOver())
        {
            Vector3 vector = InputController.Instance.GetMousePos(100);
            // The ray goes from the camera through the mouse point taken at depth 100, so whatever
            // is under the cursor is hit.
            Ray ray = new Ray(Camera.main.transform.position, vector - Camera.main.transform.position);
            Debug.DrawRay(Camera.main.transform.position, vector - Camera.main.transform.position, Color.red);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit, 100))
            {
                Debug.Log("射线检测到");
                GameObject shuiliu = ObjectManager.Instance.InstantiateObject(Constr.particlePath + "MoShui.prefab");
                shuiliu.transform.position = raycastHit.point;
                shuiliu.GetComponent<ParticleSystem>().startColor = biShua.transform.Find("Bi/Tou").GetComponent<MeshRenderer>().material.GetColor("_Color");
                // Each MoShui effect spawns on a hit frame and is released after 1 s.
                CountDownManager.Instance.AddCountEvent(1, null, delegate (int countId, object param1, object param2, object param3)
                {
                    ObjectManager.Instance.ReleaseObject(shuiliu);
                }, null);
            }
        }
    }

    //创建喷枪
    public void CreatePenQi()
    {
        penQi = ObjectManager.Instance.InstantiateObject(Constr.shoesPath + "PenQi.prefab");
    }

    //创建毕刷
    public void CreateBiShua()
    {
        biShua = ObjectManager.Instance.InstantiateObject(Constr.shoesPath + "Bi.prefab");
        // The brush is scaled to four times its size, and its tip colour starts as white;
        // SetMoShuiPos reads it back from "_Color".
        biShua.transform.localScale = Vector3.one * 4;
        biShua.transform.Find("Bi/Tou").GetComponent<MeshRenderer>().material.SetColor("_Color", Color.white);
    }

    public override void SendMessage(int code, Action action, params object[] items)
    {
        base.SendMessage(code, action, items);
        // Code 1 moves on one phase; game over leaves this step and hands the shoe object to the
        // main step.
        if (code == 1)
        {
            SetNextWash();
        }
        // Checked after code 1 as a separate test, so a single call can match both cases only if
        // gameOver is also 1.
        if (code == (int)PlayProduceMessage.gameOver)
        {
            UIManager.Instance.CloseWindow(UIType.result);
            ProduceController.Instance.SetProduce(ProduceType.main, shoesObject);
        }
    }

    public override void Exit()
    {
        base.Exit();
        currentWaterType = WashType.startShow;
        // The gun is released only if it still exists; SetNextWash may already have released it
        // and set it to null.
        if (penQi != null)
        {
            ObjectManager.Instance.ReleaseObject(penQi, true);
        }
        counter = null;
        lastWashRate = 0;
        poMo = null;
        wuzi = null;
        tuiSe = null;
        showTimer = 0;
        isAim = false;
        shoesPath = null;
        PaintController.Instance.SetParticleActive(false);
        // Stops any pending countdown tracked by aimId before the id goes back to -1.
        if (aimId != -1) { CountDownManager.Instance.StopCountEvent(aimId); }
        aimId = -1;
    }
}

/// <summary>
/// Pairs a shoe part with the channel counter that measures how much of it has been painted.
/// </summary>
public class ShoesColor
{
    public ShoesPart shoesPart;
    public P3dChannelCounter counter;
    public ShoesColor(ShoesPart shoesPart, P3dChannelCounter counter)
    {
        this.shoesPart = shoesPart;
        this.counter = counter;
    }
}
