using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public enum MainButtonType
{
    send,
    phone,
    shop,
    exchange

}
public class MainUI : Window
{
    MainPanel panel;
    bool isSetChat;
    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<MainPanel>();
        panel.myPhoneBtn.onClick.AddListener(ShowPhones);
        panel.buyShoesBtn.onClick.AddListener(ShowBuyShoes);
    }
    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        // Showing the main window always closes the loading window.
        UIManager.Instance.CloseWindow(UIType.start);
        isSetChat = false;
    }
    public void ShowPhones()
    {
        if (!isSetChat)
        {
            ProduceController.Instance.SetProduce(ProduceType.chat);
        }
        else
        {
            ProduceController.Instance.SetProduce(ProduceType.main);
        }
        // Each press flips between the chat and main produce, so the phone button acts as a
        // toggle; showing the main window clears the flag, so the first press after it opens chat.
        isSetChat = !isSetChat;
    }
    public void ShowBuyShoes()
    {
        ProduceController.Instance.SetProduce(ProduceType.buy);
    }
    public override void OnUpdate()
    {
    }


}
