/*
 * Runs the start/loading window. While it is open, panel.xie bobs up and down, and the fill bar
 * grows only once Constr.isRealName is true. A refresh message replaces the fill text. When the
 * bar passes 0.95, the start text replaces the bar, and the back button loads the main scene
 * exactly once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class StartUI : Window
{
    public StartLoadPanel panel;
    bool isExect;
    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<StartLoadPanel>();
        panel.backBtn.onClick.AddListener(EnterGame);
    }

    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        panel.fillImage.fillAmount = 0;
        isExect = true;
        // Starts an endless tween loop that never stops on its own.
        Act(70);
    }
    public override void SendMessage(int eventId, SendUIMessageCallBack callBack, params object[] items)
    {
        base.SendMessage(eventId, callBack, items);
        if(eventId == (int)StartProduceMessage.refresh)
        {

            // items[0] must be a string; any other type puts null into the text.
            panel.fillTxt.text = items[0] as string;
        }
    }



    public void Act(float targetY)
    {
        panel.xie.DOAnchorPos3DY(targetY, 2).SetEase(Ease.Linear).OnComplete(() =>
       {
           // Any target above 50 was the top, so the next leg goes to 0; otherwise it returns to
           // 70, 2 s per leg.
           if (targetY > 50)
           {
               Act(0);
           }
           else
           {
               Act(70);
           }
       });
    }
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (panel.fillImage.fillAmount < 0.95f)
        {
            panel.startGameTxt.SetActive(false);
            panel.fillParent.SetActive(true);
        }
        else
        {
            panel.startGameTxt.SetActive(true);
            panel.fillParent.SetActive(false);
        }
        if(Constr.isRealName)
        {
            // Grows at 0.25 per second, so going from 0 to 0.95 takes 3.8 s.
            panel.fillImage.fillAmount += Time.deltaTime * 0.25f;
        }


    }



    public void EnterGame()
    {
        if(!isExect)
        {
            return;
        }
        if (panel.fillImage.fillAmount > 0.95f)
        {
            SceneController.Instance.LoadSceneAsync<MainScene>(SceneType.main, UnityEngine.SceneManagement.LoadSceneMode.Single);
            // Cleared after the load starts, so further clicks return early until OnShow sets it
            // again.
            isExect = false;
        }

    }

}
