/*
 * Plays a scripted conversation as chat bubbles, one ChatItem per mouse click. It follows each
 * item's daoxiang1 link or, at a choice, the daoxiang value of the picked button. OnShow takes a
 * talk id, a ChatGroup and a list of already-shown indexes. InitShowMessage replays those indexes
 * as bubbles without reporting them, and later clicks continue from wherever the replay left
 * currentTalkIndex. Each new item is reported to ProduceController with the talk id and its index,
 * and isSelecting blocks clicks while choice buttons are up.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChatUI : Window
{
    private ChatPanel panel;

    /// <summary>
    /// 桌子、聊天内容的id
    /// </summary>
    private int talkId;
    /// <summary>
    /// ShowMessage and FindChatItem search these items by their index field, not by list position.
    /// </summary>
    private ChatGroup group;

    /// <summary>
    /// Index of the next item to show, matched against ChatItem.index. ShowMessage advances it and
    /// SelectResult sets it from a choice.
    /// </summary>
    private int currentTalkIndex = 1;
    /// <summary>
    /// True while the choice board is open, so OnUpdate ignores clicks until a choice is made.
    /// </summary>
    private bool isSelecting;
    /// <summary>
    /// 气泡超过这么多字，就会换行
    /// </summary>
    private float maxCharCount = 13;

    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<ChatPanel>();

        panel.returnBtn.onClick.AddListener(() => {
            MonoSingleton<UIManager>.Instance.CloseWindow(UIType.chat);
        });
    }

   
    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        // Items must come in the order id, ChatGroup, index list. The int unboxing throws if item
        // 0 is of another type.
        talkId = (int)items[0];
        group = items[1] as ChatGroup;
        //恢复进度
        InitShowMessage(items[2] as List<int>);
    }


    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="groups"></param>
    public void InitShowMessage(List<int> groups)
    {
        for (int i = 0; i < groups.Count; i++)
        {
            Debug.Log(groups[i]+ " index");
            // After the loop, currentTalkIndex is the last replayed item's daoxiang1, or that
            // item's own index if it was a choice.
            currentTalkIndex = groups[i];
            ShowMessage(true);//恢复进度只显示气泡，不发送消息
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        //显示信息
        if (MonoSingleton<InputController>.Instance.IsMouseDown())
        {
            // A click advances the chat only when no choice is pending.
            if(!isSelecting)
            ShowMessage(false);
        }
    }


    public void ShowMessage(bool isRecode)
    {
        ChatItem item = null;
        // If no item carries currentTalkIndex, nothing is shown, and every later click returns
        // here as well.
        for (int i = 0; i < group.items.Count; i++)
        {
            if (group.items[i].index == currentTalkIndex)
            {
                item = group.items[i];
                break;
            }
        }
        if(item==null)
        {
            return;
        }

        GameObject create = null;
        // Own lines use TalkMe. The other side uses TalkHe for text and TalkHeImage for pictures.
        // Any other talkType gives no bubble.
        if (item.talkType == TalkType.me)
        {
            create=MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.uiPrefabLoadPath + "TalkMe.prefab", panel.grid, true);
        }
        else if (item.talkType == TalkType.he)
        {
            if (!item.isSprite)
            {
                create = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.uiPrefabLoadPath + "TalkHe.prefab", panel.grid, true);
            }
            else
            {
                create = MonoSingleton<ObjectManager>.Instance.InstantiateObject(Constr.uiPrefabLoadPath + "TalkHeImage.prefab", panel.grid, true);
            }
        }
        if (create == null)
        {
            return;
        }
        if (item.isSprite)
        {
            Transform iconborad = create.transform.Find("IconBoard/TalkBoard");
            Transform image = iconborad.Find("Image");
            image.GetComponent<Image>().sprite = item.sprite;
            image.GetComponent<Image>().SetNativeSize();
            RectTransform rec = image.GetComponent<RectTransform>();

            // An image bubble is the sprite's native size plus 80 in width and 20 in height, and
            // the row takes the sprite's height.
            iconborad.GetComponent<RectTransform>().sizeDelta = new Vector2(rec.sizeDelta.x + 80, rec.sizeDelta.y + 20);
            create.GetComponent<RectTransform>().sizeDelta = new Vector2(100, rec.sizeDelta.y);
        }
        else
        {
            //计算气泡大小
            int chineseCount = 0;
            // Characters above code 127 count as full width, and all others as half width.
            int englishCount = 0;
            for (int i = 0; i < item.talkMessage.Length; i++)
            {
                if (item.talkMessage[i] > 127)
                {
                    chineseCount++;
                }
                else
                {
                    englishCount++;
                }
            }

            Transform board = create.transform.Find("IconBoard/TalkBoard");
            Transform boardtalk = board.Find("Talk");

            float fontSize = boardtalk.GetComponent<Text>().fontSize;
            // The width is clamped to maxCharCount full-width characters. For example, font 30
            // with 5 wide and 6 narrow characters gives 150 + 90 = 240, under the 390 cap.
            float xLength = Mathf.Clamp(chineseCount * fontSize + englishCount * fontSize /2, 0, maxCharCount*fontSize) ;
            // The height is two font sizes per started 13-character line. For example, 20
            // characters at font 30 give Ceil(1.54) * 60 = 120.
            float yLength = Mathf.Ceil(item.talkMessage.Length /maxCharCount)*fontSize*2; 
            // Text of 13 characters or fewer gets 50 extra height, and longer text gets 10.
            float yOffset = item.talkMessage.Length / maxCharCount > 1 ? 10 : 50;

            float posX = Mathf.Abs(boardtalk.GetComponent<RectTransform>().anchoredPosition.x);
            board.GetComponent<RectTransform>().sizeDelta = new Vector2(posX+ xLength + fontSize, yLength +yOffset);
            boardtalk.GetComponent<RectTransform>().sizeDelta = new Vector2(xLength, yLength+ yOffset);

            boardtalk.GetComponent<Text>().text = item.talkMessage;
            // The row height is 100 plus one font size per complete 13-character block, so 20
            // characters at font 30 give 130.
            create.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100+ Mathf.Floor(item.talkMessage.Length / maxCharCount)*fontSize);
        }

        // Replayed bubbles are not reported again. New ones send event 2 of ProduceType.chat with
        // the talk id and this index.
        if (!isRecode)
        {
            MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.chat, 2, null, talkId, currentTalkIndex);
        }
        // A choice item leaves currentTalkIndex unchanged. The next index comes only from
        // SelectResult.
        if (item.isSelectXuan)
        {
            isSelecting = true;
            panel.selectBoard.gameObject.SetActive(true);
            // A replayed choice that was already answered leaves no listeners behind.
            panel.select1.onClick.RemoveAllListeners();
            panel.select2.onClick.RemoveAllListeners();
            // An empty option text hides its button, so a choice can offer one or two buttons.
            if (string.IsNullOrEmpty(item.xuan1))
            {
                panel.select1.gameObject.SetActive(false);
            }
            else
            {
                panel.select1.gameObject.SetActive(true);

                panel.select1.GetComponentInChildren<Text>().text = item.xuan1;

                panel.select1.onClick.AddListener(() => {
                    SelectResult(item.daoxiang1);
                });
            }
            if (string.IsNullOrEmpty(item.xuan2))
            {
                panel.select2.gameObject.SetActive(false);
            }
            else
            {
                panel.select2.gameObject.SetActive(true);
                panel.select2.GetComponentInChildren<Text>().text = item.xuan2;

                panel.select2.onClick.AddListener(() => {
                    SelectResult(item.daoxiang2);
                });
            }
        }
        else
        {
            isSelecting = false;
            panel.selectBoard.gameObject.SetActive(false);
            // A plain item moves the next click on to its daoxiang1.
            currentTalkIndex = item.daoxiang1;
        }

        // Scrolls to the bottom through a 0.01 second countdown rather than at once, after the new
        // bubble has joined the grid.
        MonoSingleton<CountDownManager>.Instance.AddCountEvent(0.01f, null, (int countId, object param1, object param2, object param3) => {
            panel.scroll.normalizedPosition = Vector2.zero;
        });
    }


    public void SelectResult(int index)
    {
        // Drops both listeners first, so a second click can't choose again.
        panel.select1.onClick.RemoveAllListeners();
        panel.select2.onClick.RemoveAllListeners();

        panel.selectBoard.gameObject.SetActive(false);
        // Looks up the item that offered the choice before currentTalkIndex moves to the chosen
        // branch.
        ChatItem item = FindChatItem(currentTalkIndex);
        currentTalkIndex = index;
        isSelecting = false;
        // Shows and reports the chosen branch at once, without waiting for a click.
        ShowMessage(false);
        // Event 3 is sent only when the answered choice item has isStartWash set, after the new
        // bubble is shown.
        if (item !=null&&item.isStartWash)
        {
            MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.chat, 3);
        }
    }

    /// <summary>
    /// 通过index寻找chatitem
    /// </summary>
    /// <returns></returns>
    public ChatItem FindChatItem(int index)
    {
        // Uses the same search as ShowMessage and returns null when no item carries this index.
        for (int i = 0; i < group.items.Count; i++)
        {
            if (group.items[i].index == index)
            {
                return group.items[i];
            }
        }

        return null;
    }

    public override void OnClose()
    {
        base.OnClose();
        panel.select1.onClick.RemoveAllListeners();
        panel.select2.onClick.RemoveAllListeners();

        // Releases from the last child down, so a release that detaches a child doesn't shift the
        // indices still to visit.
        for (int i = panel.grid.childCount - 1; i >= 0; i--)
        {
            MonoSingleton<ObjectManager>.Instance.ReleaseObject(panel.grid.GetChild(i).gameObject);
        }
    }
}
