/*
 * Drives a loading slider. OnShow resets it to 0, and every message sets it to the float in its
 * first item, whatever the event id.
 */
using DG.Tweening;
using UnityEngine;

public class LoadingUI : Window {
    private LoadingPanel panel;

    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<LoadingPanel>();
    }

    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        panel.loadProcess.value = 0;
    }

    public override void SendMessage(int eventId, SendUIMessageCallBack callBack, params object[] items)
    {
        base.SendMessage(eventId, callBack, items);
        float rate = (float)items[0];
        panel.loadProcess.value = rate;
    }
}
