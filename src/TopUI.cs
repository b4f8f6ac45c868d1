/*
 * Runs the top overlay. Message 1 flashes a white mask and then calls back with true; message 2
 * fades a black mask in and out with given timings and an optional end action. The settings button
 * toggles the settings window, and closing this window also closes settings.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class TopUI : Window
{
    public TopPanel panel;
    public bool isOpenSet;
    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<TopPanel>();
        panel.setBtn.onClick.AddListener(Set);
    }
    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        isOpenSet = false;
        panel.mask.color = new Color(1f, 1f, 1f, 0);
    }
    public override void SendMessage(int eventId, SendUIMessageCallBack callBack, params object[] items)
    {
        base.SendMessage(eventId, callBack, items);
        if (eventId == 1)
        {
            Shan(callBack);
        }
        else if (eventId == 2)
        {
            Action endAction = null;
            // items[0] to items[2] are unboxed as float, so they must be boxed floats, not ints or
            // doubles; items[3] is optional and must be an Action to be used.
            if (items.Length > 3)
            {
                endAction = items[3] as Action;
            }
            SetBlackMask((float)items[0], (float)items[1], (float)items[2], endAction);
        }
    }

    public void Shan(SendUIMessageCallBack callBack)
    {
        // Two chained 0.2 s countdown events: alpha is set to currentTimer/maxTimer on each tick
        // of the first and to one minus that in the second, and callBack(true) runs after the
        // second finishes.
        CountDownManager.Instance.AddCountEvent(0.2f, (countId, maxTimer, currentTimer) => { panel.mask.color = new Color(1f, 1f, 1f, currentTimer / maxTimer); }, (countId, param1, param2, param3) =>
        {
            CountDownManager.Instance.AddCountEvent(0.2f, (countId2, maxTimer, currentTimer) => { panel.mask.color = new Color(1f, 1f, 1f, 1f - (currentTimer / maxTimer)); }, (countId3, param4, param5, param6) =>
            {
                callBack(true);
            });
        });

    }

    public void SetBlackMask(float changeTimer, float delayBlackTime, float keepBlackTime, Action endAction)
    {
        // Each fade takes half of changeTimer. With (1, 0.5, 2) the mask starts at 0.5 s, is black
        // at 1.0 s, holds until 3.0 s, is clear at 3.5 s, and then endAction runs.
        panel.blackMask.DOColor(new Color(0, 0, 0, 1), changeTimer / 2).SetDelay(delayBlackTime).OnComplete(() =>
        {
            panel.blackMask.DOColor(new Color(0, 0, 0, 0), changeTimer / 2).SetDelay(keepBlackTime).OnComplete(()=> { endAction?.Invoke(); });
        });
    }


    public override void OnClose()
    {
        base.OnClose();
        UIManager.Instance.CloseWindow(UIType.set);
    }


    public void Set()
    {
        if (!isOpenSet)
        {
            UIManager.Instance.ShowWindow<SettingUI>(UIType.set);

        }
        else
        {
            UIManager.Instance.CloseWindow(UIType.set);
        }
        // OnShow resets the flag to false, so the first press after showing always opens settings.
        isOpenSet = !isOpenSet;
    }
}
