/*
 * Fills a grid with one message board for each entry in the PhoneMessage passed as items[0],
 * showing its icon, name and text. Clicking a board sends sendClickMessage with that entry's id to
 * the chat produce. Closing the window removes the listeners and hands every board back to
 * ObjectManager.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PhoneUI : Window
{
    private PhonePanel panel;

    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<PhonePanel>();
    }

    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        // items[0] must be a PhoneMessage; with any other type the as cast yields null and reading
        // items throws.
        var list = (items[0] as PhoneMessage).items;
        for (int i = 0; i < list.Count; i++)
        {
            // Declared inside the loop, so each click lambda captures its own entry and id.
            var message = list[i];
            var obj = ObjectManager.Instance.InstantiateObject(Constr.uiPrefabLoadPath + "UserMessageBoard.prefab", panel.grid.transform, true);
            obj.transform.Find("Icon/IconImage").GetComponent<Image>().sprite = message.icon;
            obj.transform.Find("Name").GetComponent<Text>().text = message.characterName;
            obj.transform.Find("Introduce").GetComponent<Text>().text = message.messageCondition;
            obj.GetComponent<Button>().onClick.AddListener(() => { ClickPhoneItem(message.id); });
        }
    }
    private void ClickPhoneItem(int id)
    {
        ProduceController.Instance.SendMessage(ProduceType.chat, (int)ChatProduceMessage.sendClickMessage, null,id);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    public override void OnClose()
    {
        base.OnClose();
        // Runs backwards so the indices still to be visited stay valid if releasing a board takes
        // it out of the grid.
        for (int i = panel.grid.childCount - 1; i >= 0; i--)
        {
            panel.grid.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
            ObjectManager.Instance.ReleaseObject(panel.grid.GetChild(i).gameObject);
        }
    }
}
