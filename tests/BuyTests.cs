using System.Collections.Generic;
using System.Reflection;
using PaintIn3D;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The buy stage: the shop, a show-only shoe, colour, engraving and the end, through the Player's start; then its rules.
public class BuyTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
    static object Get(object o, string f) => o.GetType().GetField(f, Any).GetValue(o);
    static void Set(object o, string f, object v) => o.GetType().GetField(f, Any).SetValue(o, v);
    static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 0.05f, a + " vs " + b);
    static void Wait(string s) => Host.Run("wait " + s);
    static bool Shown(string path) => GameObject.Find(path) != null;
    static bool On(Component c) => c.gameObject.activeSelf;
    static ShoesOperationType Mode => ShoesController.Instance.GetShoesOperationType();

    static Shoes Shoes => ShoesController.Instance.currentShoes;
    static Transform Root => Constr.shoesObject.transform.Find("CameraRoot");
    static ColorShoesPanel Colour => Object.FindObjectOfType<ColorShoesPanel>();
    static P3dPaintSphere Sphere => (P3dPaintSphere)Get(PaintController.Instance, "paintSphere");
    static BuyShoesProduce Produce => (BuyShoesProduce)((Dictionary<ProduceType, BaseProduce>)Get(ProduceController.Instance, "produceDic"))[ProduceType.buy];
    static float Ratio(string op) => Constr.shoesObject.transform.Find("Operation/" + op).GetComponentInChildren<P3dChannelCounter>().RatioA;
    static Color ColorAt(int i) => Object.FindObjectOfType<ShoesColorMessage>().colors[i];

    // The camera root turned to the part's or pattern's euler angles.
    static void Faces(float x, float y) => Near(Root.forward, Quaternion.Euler(x, y, 0) * Vector3.forward);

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

    [Fact]
    public void ShopShowsPagesAndReturns()
    {
        Shop();
        RectTransform grid = (RectTransform)Object.FindObjectOfType<BuyShoesPanel>().grid;
        Assert.Equal(3, grid.childCount);
        Transform item = grid.GetChild(1);
        Assert.Equal("Street Runner", item.Find("Name").GetComponent<Text>().text);
        Assert.Equal("ShoesB", item.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.Equal("200", item.Find("SaleBoard/Num").GetComponent<Text>().text);
        Page("LeftBtn", 1);
        Near(grid.anchoredPosition, new Vector2(0, 100));
        Page("RightBtn", 3);
        Near(grid.anchoredPosition, new Vector2(-840, 100));
        Page("LeftBtn", 3);
        Near(grid.anchoredPosition, new Vector2(0, 100));
        Assert.True(Host.Click("BuyItem(Clone)/Return"));
        Assert.False(Shown("BuyShowesUI(Clone)"));
        Assert.Equal(0, grid.childCount);
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
        Assert.True(Shown("MainUI(Clone)/BuyShoesBtn"));
    }

    [Fact]
    public void ShowOnlyShoeHasCameraAndNoColourWindow()
    {
        Buy(2);
        Assert.Equal("ShoesShow(Clone)", Constr.shoesObject.name);
        Assert.True(CameraController.Instance.GetFollowCameraMessage(CameraTag.personal, out PersonFollowCamera cam));
        Assert.Same(Root, cam.virtualCamera.Follow);
        Assert.Equal(11, cam.virtualCamera.Priority);
        Near(Camera.main.transform.position, Root.position - Root.forward * cam.CameraDistance);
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
        // Part 2 counts only its own mask: its bar starts empty and fills by painting it.
        Assert.Equal(0, Ratio("ShangSe/ShoesBoard"));
        Assert.Equal(0, c.processFill.fillAmount);
        Assert.False(On(c.nextBtn));
        Host.Click("ColorGrid/Color2");
        Assert.Equal(ColorAt(1), Sphere.Color);
        Assert.Equal(ColorAt(1), GameObject.Find("Bi(Clone)").transform.Find("Bi/Tou").GetComponent<MeshRenderer>().material.GetColor("_Color"));
        Assert.True(On(c.colorGrid.Find("Color2/Select")));
        Assert.False(On(c.colorGrid.Find("Color1/Select")));
        Paint();
        Assert.True(Ratio("ShangSe/ShoesBoard") >= 0.8f);
        Assert.Equal(1, c.processFill.fillAmount);
        // The reset clears the paint and goes back to part 1.
        Host.Click("ColorPanel/ResetBtn");
        Wait("2.5");
        Assert.Equal(0, Ratio("ShangSe") + Ratio("ShangSe/ShoesBoard"));
        Assert.Equal(0, c.processFill.fillAmount);
        Assert.Equal(1, Get(Shoes, "currentColorExectIndex"));
        Faces(25, -90);
        ToLaser();
        Assert.False(On(c.colorPanel));
        Assert.True(On(c.graffityPanel));
        Assert.Equal(ShoesOperationType.Laser, Mode);
    }

    [Fact]
    public void EngravingFollowsTheChain()
    {
        Buy(0);
        ToLaser();
        ColorShoesPanel c = Colour;
        Near(Root.localPosition, new Vector3(0.8f, 0.8f, 0));
        Faces(30, -45);
        Assert.False(Shown("Bi(Clone)"));
        Assert.True(Shown("JiGuangBi(Clone)/Pos"));
        Assert.Equal(0, Ratio("JiGuang"));
        Paint();
        Assert.True(Ratio("JiGuang") >= 0.8f);
        Assert.Equal(1, c.processFill.fillAmount);
        Next();
        Near(Root.localPosition, new Vector3(-0.8f, 0.8f, 0));
        Faces(30, 45);
        // Pattern 2 counts only its own texture: its bar starts empty and fills by painting it.
        Assert.Equal(0, Ratio("JiGuang/LaserWave"));
        Assert.Equal(0, c.processFill.fillAmount);
        Paint();
        Assert.True(Ratio("JiGuang/LaserWave") >= 0.8f);
        Assert.Equal(1, c.processFill.fillAmount);
        Host.Click("GraffityPanel/ResetBtn");
        Wait("1.2");
        Assert.Equal(0, Ratio("JiGuang") + Ratio("JiGuang/LaserWave"));
        Assert.Equal(0, c.processFill.fillAmount);
        Near(Root.localPosition, new Vector3(0.8f, 0.8f, 0));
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
        Assert.False(success.isPlaying);
        Wait("4");
        Assert.True(success.isPlaying);
        Assert.True(Produce.isEnd);
        Assert.True(Host.Click("ResultUI(Clone)/SellBtn"));
        Wait("2.5");
        Assert.False(Shown("ResultUI(Clone)"));
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
        Assert.Equal(ShoesOperationType.none, Mode);
        Assert.True(Shown("MainUI(Clone)/BuyShoesBtn"));
    }

    [Fact]
    public void PartIndexEndsPastTheLastPart()
    {
        Buy(0);
        Set(Shoes, "currentColorExectIndex", 3);
        Assert.True(Shoes.SetColorPart());
        Assert.False((bool)Get(Shoes, "isColorFinish"));
        Set(Shoes, "currentColorExectIndex", 4);
        Assert.False(Shoes.SetColorPart());
        Assert.True((bool)Get(Shoes, "isColorFinish"));
    }

    [Fact]
    public void NextColourPutsIndexBackWhileLaserUnfinished()
    {
        Buy(0);
        Set(Shoes, "currentColorExectIndex", 3);
        Shoes.SetNextShoesColor();
        Assert.Equal(3, Get(Shoes, "currentColorExectIndex"));
        Assert.Equal(ShoesOperationType.Laser, Mode);
        Assert.True(On(Colour.graffityPanel));
        // With the laser done too, the index goes past the end and the end show starts.
        Set(Shoes, "isLaserFinish", true);
        Shoes.SetNextShoesColor();
        Assert.Equal(4, Get(Shoes, "currentColorExectIndex"));
        Assert.False(Shown("ColorShoesUI(Clone)"));
    }

    [Fact]
    public void NextLaserPutsIndexBackWhileColourUnfinished()
    {
        Buy(0);
        Host.Click("Tabs/ScrawlBtn");
        Assert.Equal(ShoesOperationType.Laser, Mode);
        Assert.Equal(1, Get(Shoes, "currentLaserExectIndex"));
        Set(Shoes, "currentLaserExectIndex", 2);
        Shoes.SetNextShoesLaser();
        Assert.Equal(2, Get(Shoes, "currentLaserExectIndex"));
        Assert.True((bool)Get(Shoes, "isLaserFinish"));
        Assert.Equal(ShoesOperationType.Color, Mode);
        Assert.True(On(Colour.colorPanel));
    }

    [Fact]
    public void MoShiUpdateTurnsTheSphereOnAndOff()
    {
        Buy(0);
        BuyShoesProduce p = Produce;
        void Is(bool on) { p.MoShiUpdate(); Assert.Equal(on, On(Sphere)); }
        Is(true);
        p.isAnim = true;
        Is(false);
        p.isAnim = false;
        p.isEnd = true;
        Is(false);
        p.isEnd = false;
        // Colour mode while the mask blinks leaves the sphere as it was.
        Shoes.tintId = 5;
        Is(false);
        Shoes.currentOperationType = ShoesOperationType.Laser;
        Is(true);
    }

    [Fact]
    public void ShopPagingStopsAtTheEndsWithItsOffsets()
    {
        Shop();
        BuyShowesUI w = (BuyShowesUI)((Dictionary<UIType, Window>)Get(UIManager.Instance, "windowDic"))[UIType.buyShoes];
        BuyShoesPanel p = Object.FindObjectOfType<BuyShoesPanel>();
        RectTransform grid = (RectTransform)p.grid, hua = (RectTransform)p.huaKuai;
        // The slider starts one spacing left of the number grid (-60 - 20).
        Near(hua.anchoredPosition, new Vector2(-80, 0));
        // A page is an item's width plus the grid's spacing, 400 + 20; a slider step a dot's width plus spacing, 40 + 20.
        float[] gridX = { 0, -420, -840 }, huaX = { -80, -20, 40 };
        int[] moves = { 2, 1, 1, 1, 3, 2, 2, 2 }, index = { 0, 1, 2, 2, 2, 1, 0, 0 };
        for (int i = 0; i < moves.Length; i++)
        {
            w.FanYe(moves[i]);
            Wait("0.6");
            Assert.Equal(index[i], Get(w, "selectIndex"));
            Near(grid.anchoredPosition, new Vector2(gridX[index[i]], 100));
            Near(hua.anchoredPosition, new Vector2(huaX[index[i]], 0));
        }
        Assert.Equal(420f, Get(w, "spacing"));
    }
}
