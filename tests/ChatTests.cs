/*
 * Exercises the chat job end to end. GameTest helpers enter the main or chat stage and tap, Host
 * clicks objects by their scene path, and the checks read the spawned PhoneUI and ChatUI clones.
 * Lines turns the open chat's grid into the text of its bubbles. Used reads the chat stage's
 * private per-conversation list of used line indexes by reflection.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The chat job: the phone's contacts, the chats with their choices, and the hand-over to washing.
public class ChatTests
{
    /// <summary>
    /// Gives null when that UI is not open, since the path then finds nothing.
    /// </summary>
    static Transform Grid(string ui) => GameObject.Find(ui + "(Clone)/Scroll/Grid")?.transform;

    // What each bubble of the open chat shows: its text, or the picture's name in brackets.
    static List<string> Lines()
    {
        List<string> lines = new List<string>();
        // Grid gives null when no chat is open, so this loop needs ChatUI to be present.
        foreach (Transform b in Grid("ChatUI"))
        {
            Transform board = b.Find("IconBoard/TalkBoard");
            Transform talk = board.Find("Talk");
            lines.Add(talk != null ? talk.GetComponent<Text>().text : "[" + board.Find("Image").GetComponent<Image>().sprite.name + "]");
        }
        return lines;
    }

    static bool Choosing => GameObject.Find("ChatUI(Clone)/SelectBoard") != null;

    /// <summary>
    /// i counts from 1, as in the names Select1 and Select2.
    /// </summary>
    static string Choice(int i) => GameObject.Find("SelectBoard/Select" + i).GetComponentInChildren<Text>().text;

    static List<int> Used(int id)
    {
        var used = (Dictionary<int, List<int>>)GameTest.Get(GameTest.Produce<ChatProduce>(ProduceType.chat), "alreadyUseTalkDic");
        // Gives null, not an empty list, for a conversation that has never recorded a line.
        return used.TryGetValue(id, out List<int> list) ? list : null;
    }

    [Fact]
    public void PhoneButtonClosesMainAndListsContacts()
    {
        GameTest.EnterMain();
        Assert.NotNull(GameObject.Find("UI/MainUI(Clone)"));
        Assert.True(Host.Click("MyPhoneBtn"));
        Assert.Null(GameObject.Find("UI/MainUI(Clone)"));
        Assert.Equal(ProduceType.chat, ProduceController.Instance.GetCurrentProduceType());
        Transform grid = Grid("PhoneUI");
        // There is one contact row per PhoneMessage item, in item order, so rows 0 and 1 are Lily
        // and Max.
        Assert.Equal(Object.FindObjectOfType<PhoneMessage>().items.Count, grid.childCount);
        string[] names = { "Lily", "Max" }, intros = { "My white sneakers got muddy!", "Looking for new running shoes" };
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(names[i], grid.GetChild(i).Find("Name").GetComponent<Text>().text);
            Assert.Equal(intros[i], grid.GetChild(i).Find("Introduce").GetComponent<Text>().text);
            Assert.Equal("Avatar" + names[i], grid.GetChild(i).Find("Icon/IconImage").GetComponent<Image>().sprite.name);
        }
    }

    [Fact]
    public void ContactOpensChatLineByLineWithChoices()
    {
        GameTest.OpenPhone();
        Assert.True(Host.Click("UserMessageBoard(Clone)#2")); // Max
        // The short wait lets the first line appear before any tap.
        Host.Run("wait 0.1");
        Assert.Equal(new[] { "Hey, do you sell running shoes?" }, Lines());
        GameTest.Tap(2);
        Assert.Equal(new[] { "Hey, do you sell running shoes?", "We do, in lots of colours!", "[OldRunners]" }, Lines());
        Transform me = Grid("ChatUI").GetChild(1), picture = Grid("ChatUI").GetChild(2);
        Assert.Equal("TalkMe(Clone)", me.name);
        Assert.Equal(new Vector2(180, 120), ((RectTransform)picture.Find("IconBoard/TalkBoard")).sizeDelta);
        Assert.False(Choosing);
        // After the picture, one more tap brings up the choice board.
        GameTest.Tap();
        Assert.True(Choosing);
        Assert.Equal("Try our new pair", Choice(1));
        Assert.Equal("Paint your own!", Choice(2));
        // Three taps add only one bubble, because the talk waits while the choice board is up.
        GameTest.Tap(3);
        Assert.Equal(4, Lines().Count);
        Assert.True(Host.Click("SelectBoard/Select2"));
        Assert.False(Choosing);
        // The chosen answer becomes the next bubble, and the board goes away.
        Assert.Equal("Buy a pair and paint them your way!", Lines().Last());
        GameTest.Tap();
        Assert.Equal("Sounds fun, see you at the shop!", Lines().Last());
        GameTest.Tap();
        // The count stays at 6, so this talk has ended.
        Assert.Equal(6, Lines().Count);
    }

    [Fact]
    public void ReturnClosesChatAndReopeningReplaysWithoutReporting()
    {
        GameTest.OpenPhone();
        Assert.True(Host.Click("UserMessageBoard(Clone)")); // Lily
        GameTest.Tap(3);
        Assert.True(Host.Click("SelectBoard/Select1"));
        List<string> seen = Lines();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Used(1));
        Assert.True(Host.Click("ChatUI(Clone)/Top/ReturnBtn"));
        Assert.Null(GameObject.Find("UI/ChatUI(Clone)"));
        Assert.NotNull(GameObject.Find("UI/PhoneUI(Clone)"));
        Assert.True(Host.Click("UserMessageBoard(Clone)"));
        // Reopening rebuilds the same bubbles without the choice board and leaves the used list
        // unchanged.
        Assert.Equal(seen, Lines());
        Assert.False(Choosing);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Used(1));
        // The talk goes on from where it was left, and the replayed choice presses nothing.
        GameTest.Tap();
        Assert.Equal("Great! Can you wash them now?", Lines().Last());
        Assert.True(Host.Click("SelectBoard/Select1"));
        // This path adds 7 and 8, while the second choice in EnterWash adds 7 and then 9.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 8 }, Used(1));
        // The message that MessageToAStageNotRunningIsDropped expects for a stage that is not
        // running must not appear here.
        Assert.False(GameTest.Logged("该流程不是当前运行的流程"));
    }

    [Fact]
    public void StartWashChoiceClosesChatAndPhoneAndEntersWash()
    {
        GameTest.EnterWash(); // Lily's chat, its second choice marked isStartWash
        Assert.Null(GameObject.Find("UI/ChatUI(Clone)"));
        Assert.Null(GameObject.Find("UI/PhoneUI(Clone)"));
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 9 }, Used(1));
    }

    [Fact]
    public void ContactWithoutChatLogsAndOpensNothing()
    {
        GameTest.EnterMain();
        // Id 9 has no chat group, so its row, the third one, opens no chat.
        Object.FindObjectOfType<PhoneMessage>().items.Add(new PhoneItem { id = 9, characterName = "Nobody" });
        Assert.True(Host.Click("MyPhoneBtn"));
        Assert.True(Host.Click("UserMessageBoard(Clone)#3"));
        Host.Run("wait 0.1");
        Assert.True(GameTest.Logged("未找到对应的对话信息 9"));
        Assert.Null(GameObject.Find("UI/ChatUI(Clone)"));
        Assert.Null(Used(9));
    }

    [Fact]
    public void UsedLinesAreKeptPerConversationWithoutRepeats()
    {
        GameTest.OpenPhone();
        ProduceController pc = ProduceController.Instance;
        // Code 1 opens a conversation and records its first line; code 2 adds one line to the
        // named conversation, so Used(2) becomes 1 then 4.
        pc.SendMessage(ProduceType.chat, 1, null, 1);
        pc.SendMessage(ProduceType.chat, 2, null, 1, 2);
        // A repeated line is not added again, and lines stay in the order they were recorded.
        pc.SendMessage(ProduceType.chat, 2, null, 1, 2);
        pc.SendMessage(ProduceType.chat, 2, null, 1, 3);
        pc.SendMessage(ProduceType.chat, 1, null, 2);
        pc.SendMessage(ProduceType.chat, 2, null, 2, 4);
        Assert.Equal(new[] { 1, 2, 3 }, Used(1));
        Assert.Equal(new[] { 1, 4 }, Used(2));
        // Unknown id 7 only logs, and no list is made for it.
        pc.SendMessage(ProduceType.chat, 2, null, 7, 1);
        Assert.True(GameTest.Logged("找不到对应的对话信息 7"));
        Assert.Null(Used(7));
    }

    [Fact]
    public void BubbleIsSizedFromItsText()
    {
        GameTest.OpenPhone();
        string longLine = string.Concat(Enumerable.Repeat("你好", 10));
        Object.FindObjectOfType<ChatMessage>().items.Add(new ChatGroup { id = 5, items = new List<ChatItem> {
            new ChatItem { index = 1, talkType = TalkType.he, talkMessage = "Hi", daoxiang1 = 2 },
            new ChatItem { index = 2, talkType = TalkType.me, talkMessage = longLine } } });
        ProduceController.Instance.SendMessage(ProduceType.chat, 1, null, 5);
        GameTest.Tap();
        Assert.Equal(new[] { "Hi", longLine }, Lines());
        // Short: 2 half-width characters of size 30 on one line; long: 20 full-width ones, capped at 13 a row, on two.
        RectTransform R(int i, string path) => (RectTransform)(path == "" ? Grid("ChatUI").GetChild(i) : Grid("ChatUI").GetChild(i).Find(path));
        // The talk board is 20 + text width + 30 wide and as tall as its Talk text: 110 for one
        // row, 130 for two; the long line's width is 13 × 30 = 390.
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
        // While the main stage runs, a chat message is logged with its stage name and dropped.
        Assert.True(GameTest.Logged("该流程不是当前运行的流程 chat"));
        Assert.Null(GameObject.Find("UI/ChatUI(Clone)"));
        Assert.Equal(ProduceType.main, ProduceController.Instance.GetCurrentProduceType());
    }
}
