using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The [chat] issue: the phone's contacts, the chats with their choices, and the hand-over to washing.
public class ChatTests
{
    static void Tap(int times = 1) { for (int i = 0; i < times; i++) Host.Run("tap 540 960"); }

    static void OpenPhone()
    {
        GameTest.EnterMain();
        Assert.True(Host.Click("MyPhoneBtn"));
    }

    static Transform Grid(string ui) => GameTest.Find(ui + "(Clone)/Scroll/Grid")?.transform;

    static Transform Child(Transform t, int i) => t.GetChild(i);

    // What each bubble of the open chat shows: its text, or the picture's name in brackets.
    static List<string> Lines()
    {
        List<string> lines = new List<string>();
        foreach (Transform b in Grid("ChatUI"))
        {
            Transform board = b.Find("IconBoard/TalkBoard");
            Transform talk = board.Find("Talk");
            lines.Add(talk != null ? talk.GetComponent<Text>().text : "[" + board.Find("Image").GetComponent<Image>().sprite.name + "]");
        }
        return lines;
    }

    static bool Choosing => GameTest.Find("ChatUI(Clone)/SelectBoard") != null;

    static string Choice(int i) => GameTest.Find("SelectBoard/Select" + i).GetComponentInChildren<Text>().text;

    static List<int> Used(int id)
    {
        object dic = typeof(ProduceController).GetField("produceDic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ProduceController.Instance);
        object chat = ((Dictionary<ProduceType, BaseProduce>)dic)[ProduceType.chat];
        var used = (Dictionary<int, List<int>>)typeof(ChatProduce).GetField("alreadyUseTalkDic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chat);
        return used.TryGetValue(id, out List<int> list) ? list : null;
    }

    [Fact]
    public void PhoneButtonClosesMainAndListsContacts()
    {
        GameTest.EnterMain();
        Assert.NotNull(GameTest.Find("UI/MainUI(Clone)"));
        Assert.True(Host.Click("MyPhoneBtn"));
        Assert.Null(GameTest.Find("UI/MainUI(Clone)"));
        Assert.Equal(ProduceType.chat, ProduceController.Instance.GetCurrentProduceType());
        Transform grid = Grid("PhoneUI");
        Assert.Equal(Object.FindObjectOfType<PhoneMessage>().items.Count, grid.childCount);
        string[] names = { "Lily", "Max" }, intros = { "My white sneakers got muddy!", "Looking for new running shoes" };
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(names[i], Child(grid, i).Find("Name").GetComponent<Text>().text);
            Assert.Equal(intros[i], Child(grid, i).Find("Introduce").GetComponent<Text>().text);
            Assert.Equal("Avatar" + names[i], Child(grid, i).Find("Icon/IconImage").GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void ContactOpensChatLineByLineWithChoices()
    {
        OpenPhone();
        Child(Grid("PhoneUI"), 1).GetComponent<Button>().onClick.Invoke(); // Max
        Host.Run("wait 0.1");
        Assert.Equal(new[] { "Hey, do you sell running shoes?" }, Lines());
        Tap(2);
        Assert.Equal(new[] { "Hey, do you sell running shoes?", "We do, in lots of colours!", "[OldRunners]" }, Lines());
        Transform me = Child(Grid("ChatUI"), 1), picture = Child(Grid("ChatUI"), 2);
        Assert.Equal("TalkMe(Clone)", me.name);
        Assert.Equal(new Vector2(180, 120), ((RectTransform)picture.Find("IconBoard/TalkBoard")).sizeDelta);
        Assert.False(Choosing);
        Tap();
        Assert.True(Choosing);
        Assert.Equal("Try our new pair", Choice(1));
        Assert.Equal("Paint your own!", Choice(2));
        Tap(3);
        Assert.Equal(4, Lines().Count);
        Assert.True(Host.Click("SelectBoard/Select2"));
        Assert.False(Choosing);
        Assert.Equal("Buy a pair and paint them your way!", Lines().Last());
        Tap();
        Assert.Equal("Sounds fun, see you at the shop!", Lines().Last());
        Tap();
        Assert.Equal(6, Lines().Count);
    }

    [Fact]
    public void ReturnClosesChatAndReopeningReplaysWithoutReporting()
    {
        OpenPhone();
        Assert.True(Host.Click("UserMessageBoard(Clone)")); // Lily
        Tap(3);
        Assert.True(Host.Click("SelectBoard/Select1"));
        List<string> seen = Lines();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Used(1));
        Assert.True(Host.Click("ChatUI(Clone)/Top/ReturnBtn"));
        Assert.Null(GameTest.Find("UI/ChatUI(Clone)"));
        Assert.NotNull(GameTest.Find("UI/PhoneUI(Clone)"));
        Assert.True(Host.Click("UserMessageBoard(Clone)"));
        Assert.Equal(seen, Lines());
        Assert.False(Choosing);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Used(1));
        // The talk goes on from where it was left, and the replayed choice presses nothing.
        Tap();
        Assert.Equal("Great! Can you wash them now?", Lines().Last());
        Assert.True(Host.Click("SelectBoard/Select1"));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 8 }, Used(1));
        Assert.False(GameTest.Logged("该流程不是当前运行的流程"));
    }

    [Fact]
    public void StartWashChoiceClosesChatAndPhoneAndEntersWash()
    {
        OpenPhone();
        Assert.True(Host.Click("UserMessageBoard(Clone)"));
        Tap(3);
        Assert.True(Host.Click("SelectBoard/Select1"));
        Tap();
        Assert.Equal(ProduceType.chat, ProduceController.Instance.GetCurrentProduceType());
        Assert.True(Host.Click("SelectBoard/Select2"));
        Assert.Equal(ProduceType.wash, ProduceController.Instance.GetCurrentProduceType());
        Assert.Null(GameTest.Find("UI/ChatUI(Clone)"));
        Assert.Null(GameTest.Find("UI/PhoneUI(Clone)"));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 9 }, Used(1));
    }

    [Fact]
    public void ContactWithoutChatLogsAndOpensNothing()
    {
        GameTest.EnterMain();
        Object.FindObjectOfType<PhoneMessage>().items.Add(new PhoneItem { id = 9, characterName = "Nobody" });
        Assert.True(Host.Click("MyPhoneBtn"));
        Child(Grid("PhoneUI"), Grid("PhoneUI").childCount - 1).GetComponent<Button>().onClick.Invoke();
        Host.Run("wait 0.1");
        Assert.True(GameTest.Logged("未找到对应的对话信息 9"));
        Assert.Null(GameTest.Find("UI/ChatUI(Clone)"));
        Assert.Null(Used(9));
        Assert.True(Host.Click("UserMessageBoard(Clone)"));
        Assert.Single(Lines());
    }

    [Fact]
    public void UsedLinesAreKeptPerConversationWithoutRepeats()
    {
        OpenPhone();
        ProduceController pc = ProduceController.Instance;
        pc.SendMessage(ProduceType.chat, 1, null, 1);
        pc.SendMessage(ProduceType.chat, 2, null, 1, 2);
        pc.SendMessage(ProduceType.chat, 2, null, 1, 2);
        pc.SendMessage(ProduceType.chat, 2, null, 1, 1);
        pc.SendMessage(ProduceType.chat, 2, null, 1, 3);
        pc.SendMessage(ProduceType.chat, 1, null, 2);
        pc.SendMessage(ProduceType.chat, 2, null, 2, 4);
        Assert.Equal(new[] { 1, 2, 3 }, Used(1));
        Assert.Equal(new[] { 1, 4 }, Used(2));
        pc.SendMessage(ProduceType.chat, 2, null, 7, 1);
        Assert.True(GameTest.Logged("找不到对应的对话信息 7"));
        Assert.Null(Used(7));
    }

    [Fact]
    public void BubbleIsSizedFromItsText()
    {
        OpenPhone();
        string longLine = string.Concat(Enumerable.Repeat("你好", 10));
        Object.FindObjectOfType<ChatMessage>().items.Add(new ChatGroup { id = 5, items = new List<ChatItem> {
            new ChatItem { index = 1, talkType = TalkType.he, talkMessage = "Hi", daoxiang1 = 2 },
            new ChatItem { index = 2, talkType = TalkType.me, talkMessage = longLine } } });
        ProduceController.Instance.SendMessage(ProduceType.chat, 1, null, 5);
        Tap();
        Assert.Equal(new[] { "Hi", longLine }, Lines());
        // Short: 2 half-width characters of size 30 on one line; long: 20 full-width ones, capped at 13 a row, on two.
        RectTransform R(int i, string path) => (RectTransform)(path == "" ? Child(Grid("ChatUI"), i) : Child(Grid("ChatUI"), i).Find(path));
        Assert.Equal(new Vector2(20 + 30 + 30, 60 + 50), R(0, "IconBoard/TalkBoard").sizeDelta);
        Assert.Equal(new Vector2(30, 110), R(0, "IconBoard/TalkBoard/Talk").sizeDelta);
        Assert.Equal(new Vector2(100, 100), R(0, "").sizeDelta);
        Assert.Equal(new Vector2(20 + 390 + 30, 120 + 10), R(1, "IconBoard/TalkBoard").sizeDelta);
        Assert.Equal(new Vector2(390, 130), R(1, "IconBoard/TalkBoard/Talk").sizeDelta);
        Assert.Equal(new Vector2(100, 130), R(1, "").sizeDelta);
    }

    [Fact]
    public void MessageToAStageNotRunningIsDropped()
    {
        GameTest.EnterMain();
        ProduceController.Instance.SendMessage(ProduceType.chat, 1, null, 1);
        Host.Run("wait 0.1");
        Assert.True(GameTest.Logged("该流程不是当前运行的流程 chat"));
        Assert.Null(GameTest.Find("UI/ChatUI(Clone)"));
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
    }
}
