/*
 * Holds Inspector references for a chat view: back button, user name, choice board with two
 * buttons, scroll view and message parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatPanel : MonoBehaviour
{
    public Button returnBtn;//返回键
    public Text useName;//用户的名字
    public Transform selectBoard;//展示选择框
    public Button select1;//选择键
    public Button select2;
    public ScrollRect scroll;//对话滚动框
    public Transform grid;//对话框父类,这里要注意，每次返回场景的时候都会destroy掉，如果使用again，则每次好友对话全部隐藏
}
