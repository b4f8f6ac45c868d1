using PaintIn3D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The buy stage: the shop, a show-only shoe, colour, engraving and the end, through the Player's start; then its rules.
public class BuyTests
{
    static void Wait(string s) => Host.Run("wait " + s);
    static bool Shown(string path) => GameObject.Find(path) != null;
    static bool On(Component c) => c.gameObject.activeSelf;
    static ShoesOperationType Mode => ShoesController.Instance.GetShoesOperationType();

    static Shoes Shoes => ShoesController.Instance.currentShoes;
    static Transform Root => Constr.shoesObject.transform.Find("CameraRoot");
    static ColorShoesPanel Colour => Object.FindObjectOfType<ColorShoesPanel>();
    static P3dPaintSphere Sphere => (P3dPaintSphere)GameTest.Get(PaintController.Instance, "paintSphere");
    static BuyShoesProduce Produce => GameTest.Produce<BuyShoesProduce>(ProduceType.buy);
    static float Ratio(string op) => Constr.shoesObject.transform.Find("Operation/" + op).GetComponentInChildren<P3dChannelCounter>().RatioA;
    static Color ColorAt(int i) => Object.FindObjectOfType<ShoesColorMessage>().colors[i];

    // The camera root turned to the part's or pattern's euler angles.
    static void Faces(float x, float y) => GameTest.Near(Root.forward, Quaternion.Euler(x, y, 0) * Vector3.forward);

    static void Shop()
    {
        GameTest.EnterMain();
        Assert.True(Host.Click("MainUI(Clone)/BuyShoesBtn"));
    }

    // Buys the shoe on the given page and waits for the first camera move and the blinking.
    static void Buy(int page)
    {
        Shop();
        Page("RightBtn", page);
        Host.Click("BuyShowesUI(Clone)/BuyBtn");
        Wait("2.5");
    }

    static void Page(string button, int n)
    {
        for (int i = 0; i < n; i++) { Host.Click("BuyShowesUI(Clone)/" + button); Wait("0.6"); }
    }

    // Two drags down the screen cover the whole paintable grid; one down the middle covers about 60%.
    static void Paint(params int[] xs)
    {
        foreach (int x in xs.Length > 0 ? xs : new[] { 270, 810 }) Host.Run("drag " + x + " 100 " + x + " 1800 0.5");
    }

    static void Next(string wait = "2.5")
    {
        Assert.True(Host.Click("ColorShoesUI(Clone)/NextBtn"));
        Wait(wait);
    }

    static void ToLaser()
    {
        for (int i = 0; i < 3; i++) { Paint(); Next(); }
    }

    // A later part or pattern counts only its own mask: its bar starts empty and fills by painting it.
    static void PaintsItsOwnMask(string op)
    {
        Assert.Equal(0, Ratio(op));
        Assert.Equal(0, Colour.processFill.fillAmount);
        Paint();
        Assert.True(Ratio(op) >= 0.8f);
        Assert.Equal(1, Colour.processFill.fillAmount);
    }

    // The reset clears the paint of both and empties the bar.
    static void ResetClears(string panel, string wait, string first, string second)
    {
        Host.Click(panel + "/ResetBtn");
        Wait(wait);
        Assert.Equal(0, Ratio(first) + Ratio(second));
        Assert.Equal(0, Colour.processFill.fillAmount);
    }

    [Fact]
    public void ShopShowsPagesAndReturns()
    {
        Shop();
        BuyShoesPanel panel = Object.FindObjectOfType<BuyShoesPanel>();
        RectTransform grid = (RectTransform)panel.grid, hua = (RectTransform)panel.huaKuai;
        Assert.Equal(3, grid.childCount);
        Transform item = grid.GetChild(1);
        Assert.Equal("Street Runner", item.Find("Name").GetComponent<Text>().text);
        Assert.Equal("ShoesB", item.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.Equal("200", item.Find("SaleBoard/Num").GetComponent<Text>().text);
        // A page is an item's width plus the grid's spacing, 400 + 20; a slider step a dot's width plus spacing, 40 + 20,
        // from one spacing left of the number grid (-60 - 20). Paging stops at either end.
        void At(float gridX, float huaX)
        {
            GameTest.Near(new Vector2(gridX, 100), grid.anchoredPosition);
            GameTest.Near(new Vector2(huaX, 0), hua.anchoredPosition);
        }
        Page("LeftBtn", 1);
        At(0, -80);
        Page("RightBtn", 1);
        At(-420, -20);
        Page("RightBtn", 2);
        At(-840, 40);
        Assert.True(Host.Click("BuyItem(Clone)/Return"));
        Assert.False(Shown("BuyShowesUI(Clone)"));
        Assert.Equal(0, grid.childCount);
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
        Assert.True(Shown("MainUI(Clone)/BuyShoesBtn"));
        // Closed while a page still slides: the slide stops, and the shop reopens on page 0.
        Assert.True(Host.Click("MainUI(Clone)/BuyShoesBtn"));
        Host.Click("BuyShowesUI(Clone)/RightBtn");
        Assert.True(Host.Click("BuyItem(Clone)/Return"));
        Wait("0.6");
        Assert.True(Host.Click("MainUI(Clone)/BuyShoesBtn"));
        At(0, -80);
    }

    [Fact]
    public void ShowOnlyShoeHasCameraAndNoColourWindow()
    {
        Buy(2);
        Assert.Equal("ShoesShow(Clone)", Constr.shoesObject.name);
        Assert.True(CameraController.Instance.GetFollowCameraMessage(CameraTag.personal, out PersonFollowCamera cam));
        Assert.Same(Root, cam.virtualCamera.Follow);
        Assert.Equal(11, cam.virtualCamera.Priority);
        Assert.False(Shown("ColorShoesUI(Clone)"));
        Assert.False(Shown("BuyShowesUI(Clone)"));
        Assert.Null(Shoes);
    }

    [Fact]
    public void ColourPaintsPartByPart()
    {
        Shop();
        Host.Click("BuyShowesUI(Clone)/BuyBtn");
        ColorShoesPanel c = Colour;
        Assert.True(On(c.colorPanel));
        Assert.False(On(c.graffityPanel));
        Assert.True(On(c.colorGrid.Find("Color1/Select")));
        Assert.False(On(c.colorGrid.Find("Color2/Select")));
        Assert.Equal(ColorAt(0), Sphere.Color);
        // The camera moves to part 1 in a second, then its mask blinks three times.
        GameObject tint = Constr.shoesObject.transform.Find("Operation/Tint").gameObject;
        int blinks = 0;
        bool was = false;
        for (int i = 0; i < 75; i++)
        {
            Engine.Step();
            if (tint.activeSelf && !was) blinks++;
            was = tint.activeSelf;
        }
        Assert.Equal(3, blinks);
        Faces(25, -90);
        Assert.True(On(Sphere));
        Paint(540);
        Assert.InRange(Ratio("ShangSe"), 0.3f, 0.79f);
        Assert.Equal(Ratio("ShangSe"), c.processFill.fillAmount, 3);
        Assert.False(On(c.nextBtn));
        Paint();
        Assert.Equal(1, c.processFill.fillAmount);
        Assert.True(On(c.nextBtn));
        Next();
        Faces(15, 0);
        Assert.False(On(c.nextBtn));
        Host.Click("ColorGrid/Color2");
        Assert.Equal(ColorAt(1), Sphere.Color);
        Assert.Equal(ColorAt(1), GameObject.Find("Bi(Clone)").transform.Find("Bi/Tou").GetComponent<MeshRenderer>().material.GetColor("_Color"));
        Assert.True(On(c.colorGrid.Find("Color2/Select")));
        Assert.False(On(c.colorGrid.Find("Color1/Select")));
        PaintsItsOwnMask("ShangSe/ShoesBoard");
        // The reset goes back to part 1.
        ResetClears("ColorPanel", "2.5", "ShangSe", "ShangSe/ShoesBoard");
        Assert.Equal(1, GameTest.Get(Shoes, "currentColorExectIndex"));
        Faces(25, -90);
        ToLaser();
        Assert.False(On(c.colorPanel));
        Assert.True(On(c.graffityPanel));
        Assert.Equal(ShoesOperationType.Laser, Mode);
        // The index was put back to the last part while the engraving is unfinished.
        Assert.Equal(3, GameTest.Get(Shoes, "currentColorExectIndex"));
    }

    [Fact]
    public void EngravingFollowsTheChain()
    {
        Buy(0);
        ToLaser();
        ColorShoesPanel c = Colour;
        GameTest.Near(Root.localPosition, new Vector3(0.8f, 0.8f, 0));
        Faces(30, -45);
        Assert.False(Shown("Bi(Clone)"));
        Assert.True(Shown("JiGuangBi(Clone)/Pos"));
        Assert.Equal(0, Ratio("JiGuang"));
        Paint();
        Assert.True(Ratio("JiGuang") >= 0.8f);
        Assert.Equal(1, c.processFill.fillAmount);
        Next();
        GameTest.Near(Root.localPosition, new Vector3(-0.8f, 0.8f, 0));
        Faces(30, 45);
        PaintsItsOwnMask("JiGuang/LaserWave");
        ResetClears("GraffityPanel", "1.2", "JiGuang", "JiGuang/LaserWave");
        GameTest.Near(Root.localPosition, new Vector3(0.8f, 0.8f, 0));
        Faces(30, -45);
        Assert.True(Ratio("ShangSe") >= 0.8f);
    }

    [Fact]
    public void EndTourResultAndSell()
    {
        Buy(1);
        ToLaser();
        Paint();
        Next();
        Paint();
        Next("0.1");
        Assert.False(Shown("ColorShoesUI(Clone)"));
        Assert.False(Shown("JiGuangBi(Clone)"));
        Assert.True(CameraController.Instance.GetDollyCameraMessage(CameraTag.dollyShoes, out DollyCamera dolly));
        Assert.Equal(11, dolly.virtualCamera.Priority);
        Wait("1");
        Assert.Equal("ShowsChange(Clone)", Constr.shoesObject.name);
        Assert.Equal("ShoesParent", Constr.shoesObject.transform.parent.name);
        Assert.False(Shown("ShoesB(Clone)"));
        ParticleSystem success = Camera.main.GetComponentInChildren<ParticleSystem>();
        // The ride ends at the path's last point looking at the shoe; the success effect follows it.
        Vector3 end = Constr.shoesObject.transform.Find("Dolly/Path").position + new Vector3(-6, 2, 6);
        int at = -1;
        for (int f = 0; f < 120; f++)
        {
            Engine.Step();
            Transform cam = Camera.main.transform;
            if (at < 0 && (cam.position - end).magnitude < 1e-3f)
            {
                at = f;
                GameTest.Near((Root.position - end).normalized, cam.forward);
            }
            Assert.True(at >= 0 || !success.isPlaying);
        }
        // What is left of the 1.25 s wait, then about 12.8 units at 6 a second.
        Assert.InRange(at, 62, 72);
        Assert.True(success.isPlaying);
        Assert.True(Produce.isEnd);
        Assert.True(Host.Click("ResultUI(Clone)/SellBtn"));
        Wait("2.5");
        Assert.False(Shown("ResultUI(Clone)"));
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
        Assert.Equal(ShoesOperationType.none, Mode);
        Assert.Null(Shoes);
        Assert.True(Shown("MainUI(Clone)/BuyShoesBtn"));
    }

    [Fact]
    public void PartIndexEndsPastTheLastPartAndNextColourThenEndsWithTheLaserDone()
    {
        Buy(0);
        GameTest.Set(Shoes, "currentColorExectIndex", 3);
        Assert.True(Shoes.SetColorPart());
        Assert.False((bool)GameTest.Get(Shoes, "isColorFinish"));
        // With the laser done, the index goes past the last part and the end show starts.
        GameTest.Set(Shoes, "isLaserFinish", true);
        Shoes.SetNextShoesColor();
        Assert.Equal(4, GameTest.Get(Shoes, "currentColorExectIndex"));
        Assert.True((bool)GameTest.Get(Shoes, "isColorFinish"));
        Assert.False(Shown("ColorShoesUI(Clone)"));
    }

    [Fact]
    public void NextLaserPutsIndexBackWhileColourUnfinished()
    {
        Buy(0);
        // Switching tabs stops only the tab's own fill, not the top bar's fade.
        bool faded = false;
        UIManager.Instance.SendMessage(UIType.top, 2, null, 0.2f, 0f, 0f, (System.Action)(() => faded = true));
        Host.Click("Tabs/ScrawlBtn");
        Wait("0.3");
        Assert.True(faded);
        Assert.Equal(ShoesOperationType.Laser, Mode);
        Assert.Equal(1, GameTest.Get(Shoes, "currentLaserExectIndex"));
        GameTest.Set(Shoes, "currentLaserExectIndex", 2);
        Shoes.SetNextShoesLaser();
        Assert.Equal(2, GameTest.Get(Shoes, "currentLaserExectIndex"));
        Assert.True((bool)GameTest.Get(Shoes, "isLaserFinish"));
        Assert.Equal(ShoesOperationType.Color, Mode);
        Assert.True(On(Colour.colorPanel));
    }

    [Fact]
    public void AResetUndoesAFinishedTaskAndColourCanEndTheShow()
    {
        Buy(0);
        ToLaser();
        Host.Click("Tabs/ColorBtn");
        Wait("2.5");
        ResetClears("ColorPanel", "2.5", "ShangSe", "ShangSe/ShoesBoard");
        Host.Click("Tabs/ScrawlBtn");
        Wait("1.2");
        for (int i = 0; i < 2; i++) { Paint(); Next("1.2"); }
        // The engraving is done but the colour is not: no end show, back to colour.
        Assert.True(Shown("ColorShoesUI(Clone)"));
        Assert.True(On(Colour.colorPanel));
        Assert.Equal(ShoesOperationType.Color, Mode);
        Wait("1.3");
        ToLaser();
        // Colour ends the show; a touch over the shoe during the tour, with the brush gone, is harmless.
        Assert.False(Shown("ColorShoesUI(Clone)"));
        Host.Run("drag 540 900 540 1000 0.5");
        Assert.False(GameTest.Logged("[Exception]"));
    }

    [Fact]
    public void LeavingMidTaskReturnsThePensAndStopsTheBlink()
    {
        Shop();
        Host.Click("BuyShowesUI(Clone)/BuyBtn");
        Wait("1.3");
        GameObject pen = GameObject.Find("Bi(Clone)");
        Assert.NotEqual(-1, Shoes.tintId);
        ProduceController.Instance.SendMessage(ProduceType.buy, 10);
        Assert.Null(Shoes);
        Assert.Equal("ObjectPool", pen.transform.parent.name);
        Wait("1.5");
        Assert.False(GameTest.Logged("[Exception]"));
        // Releasing every shoe twice hands none to the pool twice.
        ShoesController.Instance.CreateShoes(Constr.shoesObject, null, 0);
        ShoesController.Instance.Release();
        ShoesController.Instance.Release();
        Assert.NotSame(ClassManager.Instance.CreateScript<Shoes>(), ClassManager.Instance.CreateScript<Shoes>());
    }

    [Fact]
    public void MoShiUpdateTurnsTheSphereOnAndOff()
    {
        Buy(0);
        BuyShoesProduce p = Produce;
        void Is(bool on) { p.MoShiUpdate(); Assert.Equal(on, On(Sphere)); }
        Is(true);
        // Colour mode while the mask blinks leaves the sphere as it was, on or off.
        Shoes.tintId = 5;
        Is(true);
        p.isAnim = true;
        Is(false);
        p.isAnim = false;
        Is(false);
        Shoes.currentOperationType = ShoesOperationType.Laser;
        Is(true);
    }
}
