/*
 * Shows a horizontal strip of shoe items, steps through them with left and right buttons and
 * reports the selected one to ProduceController. OnShow expects a List<ShoesMessage> as its first
 * item, spawns one pooled BuyItem per entry and files each under its 0-based position in
 * shoesDics. FanYe moves selectIndex by one and slides both the grid and the huaKuai marker, and
 * Buy sends the entry at selectIndex. OnClose undoes all of this, so the next show starts at index
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyShowesUI : Window
{
    private BuyShoesPanel buyShoesPanel;

    /// <summary>
    /// The key is the item's grid position, the same value selectIndex holds, so ContainsKey also
    /// serves as a range check.
    /// </summary>
    private Dictionary<int, ShoesMessage> shoesDics = new Dictionary<int, ShoesMessage>();//用来插入数据，取出的对应的数据。i--->ShoesMessage

    private int selectIndex;//当前选择的鞋子

    /// <summary>
    /// Captured in OnAwake before any paging. Page offsets are measured from it, and OnClose
    /// restores it.
    /// </summary>
    private Vector2 gridLocalPos;//grid初始位置
    private float spacing;//像素

    private Tween tween;
    public override void OnAwake()
    {
        base.OnAwake();
        buyShoesPanel = content.GetComponent<BuyShoesPanel>();

        // Direction 1 steps to index +1 and direction 2 to index -1. FanYe ignores any other
        // value.
        buyShoesPanel.rightBtn.onClick.AddListener(delegate { FanYe(1); });
        buyShoesPanel.leftBtn.onClick.AddListener(delegate { FanYe(2); });
        buyShoesPanel.buyBtn.onClick.AddListener(Buy);


        gridLocalPos = buyShoesPanel.grid.GetComponent<RectTransform>().anchoredPosition;
    }
    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        List<ShoesMessage> messages = items[0] as List<ShoesMessage>;
        // Puts the marker where FanYe places index 0, which is numGrid's x minus one spacing.
        buyShoesPanel.huaKuai.GetComponent<RectTransform>().anchoredPosition = new Vector2(buyShoesPanel.numGrid.GetComponent<RectTransform>().anchoredPosition.x - buyShoesPanel.numGrid.spacing, 0);
        ShowBuyShoes(messages);
    }

    /// <summary>
    /// 显示商品信息
    /// </summary>
    public void ShowBuyShoes(List<ShoesMessage> messages)
    {
        for (int i = 0; i < messages.Count; i++)
        {
            ShoesMessage temp = messages[i];
            GameObject item = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.uiPrefabLoadPath + "BuyItem.prefab", buyShoesPanel.grid, true);
            item.transform.Find("Name").GetComponent<Text>().text = temp.shoesName;
            item.transform.Find("Icon").GetComponent<Image>().sprite = temp.sprite;
            item.transform.Find("Icon").GetComponent<Image>().SetNativeSize();
            item.transform.Find("SaleBoard/Num").GetComponent<Text>().text = temp.money.ToString();

            Button returnBtn = item.transform.Find("Return").GetComponent<Button>();
            // Clears any listeners a reused pooled item may still carry before adding this one.
            returnBtn.onClick.RemoveAllListeners();
            returnBtn.onClick.AddListener(() => {
                MonoSingleton<UIManager>.Instance.CloseWindow(UIType.buyShoes);
                //像主界面发送消息，进桌子
                MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 10);
            });
            // Set again for each item, so paging uses the last item's width. For example, 300 wide
            // plus 20 spacing gives 320 per step.
            spacing = item.GetComponent<RectTransform>().sizeDelta.x + buyShoesPanel.grid.GetComponent<HorizontalLayoutGroup>().spacing;
            
            shoesDics.Add(selectIndex, temp);
            selectIndex++;
        }
        // Reset so the first item starts selected. An empty list leaves shoesDics empty, and then
        // paging and Buy do nothing.
        selectIndex = 0;
    }
   
    /// <summary>
    /// 翻页
    /// </summary>
    /// <param name="direction"></param>
    public void FanYe(int direction)
    {
        int currentIndex = selectIndex;
        if (direction == 1)
        {
            currentIndex++;
        }
        else if(direction == 2)
        {
            currentIndex--;
        }else
        {
            return;
        }

        // Stepping before index 0 or past the last item finds no key and changes nothing.
        if (!shoesDics.ContainsKey(currentIndex))
        {
            return;
        }
        // For example, start x 0, spacing 320 and index 2 give x = -640.
        float result = (gridLocalPos.x - currentIndex * spacing);
        if (tween != null)
        {
            tween.Kill();
        }
        tween = buyShoesPanel.grid.GetComponent<RectTransform>().DOAnchorPos(new Vector2(result, gridLocalPos.y), 0.5f);

        Vector2 temp = buyShoesPanel.numGrid.GetComponent<RectTransform>().anchoredPosition;
        float spac = buyShoesPanel.numGrid.spacing;
        float cellWidth = ((RectTransform)buyShoesPanel.numGrid.transform.GetChild(0)).sizeDelta.x;
        // For example, numGrid x 0, spacing 10, a first cell 40 wide and index 2 give 0 - 10 + 2 *
        // 50 = 90.
        buyShoesPanel.huaKuai.GetComponent<RectTransform>().DOAnchorPos(new Vector2(temp.x - spac + currentIndex * (cellWidth + spac)  ,temp.y),0.5f);

        selectIndex = currentIndex;
    }

    /// <summary>
    /// 购买
    /// </summary>
    public void Buy()
    {
        ShoesMessage message = null;
        if (!shoesDics.TryGetValue(selectIndex, out message))
        {
            return;
        }
        //像主界面发送消息
        MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 1, null, message);
        //关闭页面
        MonoSingleton<UIManager>.Instance.CloseWindow(UIType.buyShoes);
    }

    public override void OnClose()
    {
        base.OnClose();
        // Kills the slide so it can't move the grid after the position is restored below.
        if (tween != null)
        {
            tween.Kill();
        }
        //恢复grid位置
        buyShoesPanel.grid.GetComponent<RectTransform>().anchoredPosition = gridLocalPos;

        //清空内存
        shoesDics.Clear();

        //清空pool
        for (int i = buyShoesPanel.grid.childCount - 1; i >= 0; i--)
        {
            // Walks from the last child down, so releases that detach children don't shift the
            // indices still to visit.
            MonoSingleton<ObjectManager>.Instance.ReleaseObject(buyShoesPanel.grid.GetChild(i).gameObject);
        }
        selectIndex = 0;
    }
}
