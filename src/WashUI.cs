/*
 * Shows washing progress. Message 1 carries a boxed float rate, which fills the bar and, from 0.8
 * upward, shows the next button. Pressing that button sends message 1 to the wash produce.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class WashUI : Window
{
    WashPanel panel;

    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<WashPanel>();
        panel.nextBtn.onClick.AddListener(NextOperation);

    }

    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        panel.nextBtn.gameObject.SetActive(false);
        panel.fillProcessImage.fillAmount = 0;
    }

    public override void SendMessage(int eventId, SendUIMessageCallBack callBack, params object[] items)
    {
        if(eventId == 1)
        {      
            // The unbox requires a float in items[0]; a double or int throws InvalidCastException.
            var rate = (float)items[0];
            SetColorRate(rate);
        }
        
    }

    public void SetColorRate(float rate)
    {
        // 0.5 fills the bar halfway with the button hidden; 0.85 snaps the bar to full and shows
        // the button.
        if (rate >= 0.8f)
        {
            panel.nextBtn.gameObject.SetActive(true);
            panel.fillProcessImage.fillAmount = 1;
        }
        else
        {
            panel.nextBtn.gameObject.SetActive(false);
            panel.fillProcessImage.fillAmount = rate;
        }
    }

    public void NextOperation()
    {
        ProduceController.Instance.SendMessage(ProduceType.wash, 1);
    }
}
