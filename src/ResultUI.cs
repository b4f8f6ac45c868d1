/*
 * Runs the result screen: the panel pops in, the two money texts pulse one after the other, and
 * every grid cell rolls a column of numbers. When the last cell settles, the fanBei badge and its
 * effects appear. The result button plays an effect and, two seconds later, sends gameOver to the
 * current produce. Closing the window releases the settled numbers and re-arms the button.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ResultUI : Window
{
    private ResultPanel panel;
    private int maxGunCount = 5;
    private int maxCount;
    private bool isPutEnd;
    public override void OnAwake()
    {
        base.OnAwake();
        panel = content.GetComponent<ResultPanel>();
        panel.resultBtn.onClick.AddListener(ResultBtn);
    }
    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
        maxCount = panel.grid.childCount;
        panel.fanBei.gameObject.SetActive(false);
        ContentShow();
        ShuZiGunDong();
    }
    public void ContentShow()
    {
        content.localScale = Vector3.zero;
        // Scales from zero up to 1.1 and then back to 1 over 0.2 s each, and only then starts the
        // money pulses.
        content.DOScale(Vector3.one * 1.1f, 0.2f).OnComplete(() =>
        {
            content.DOScale(Vector3.one, 0.2f).OnComplete(() => { ShowNums(panel.rushouMoney.transform); });
        });
    }
    public void ShowNums(Transform numTxt)
    {
        numTxt.DOScale(Vector3.one * 1.2f, 0.2f).OnComplete(delegate {
            numTxt.DOScale(Vector3.one, 0.2f).OnComplete(() =>
            {
                // Only the rushouMoney pulse chains on to lirunMoney; once lirunMoney finishes,
                // the chain stops.
                if (numTxt == panel.rushouMoney.transform)
                {
                    ShowNums(panel.lirunMoney.transform);
                }
            });

        });
    }
    public void ShuZiGunDong()
    {
        for (int i = 0; i < maxCount; i++)
        {
            var index = i;
            // Cells are staggered by 0.2 s, so cell 3 spawns its first number with a 0.6 s delay.
            GunAnim(index,0,index*0.2f, 0);
        }
    }
    public void GunAnim(int index,int times,float delay,int num)
    {
        var numObj = ObjectManager.Instance.InstantiateObject(Constr.uiPrefabLoadPath + "Num.prefab", null, true);
        numObj.transform.SetParent(panel.grid.GetChild(index),false);
        var numRect = numObj.GetComponent<RectTransform>();
        numRect.anchoredPosition = new Vector2(0, -60);
        numObj.GetComponent<Text>().text = num.ToString();
        // Only the first five cells count up: num is shown and then increased, so call t shows t
        // and the tenth call shows 9. Later cells always show 0 in the other colour.
        if (index < maxGunCount)
        {
            numObj.GetComponent<Text>().color = new Color(243 / 255f, 74 / 255f, 115 / 255f);
            num++;
        }
        else
        {
            numObj.GetComponent<Text>().color = new Color(1f, 197 / 255f, 114 / 255f);
        }
        // Calls with times 0 to 8 slide up, are released, and schedule the next call 0.1 s later
        // (plus any delay); the tenth call, with times 9, slides to the centre and stays.
        if (times < 9f)
        {
            numRect.DOAnchorPos(new Vector2(0, 60), 0.15f).SetDelay(delay).OnComplete(() => { ObjectManager.Instance.ReleaseObject(numObj); });
            CountDownManager.Instance.AddCountEvent(0.1f+delay, null, (coundId, param1, param2, param3) =>
            {
                times++;
                GunAnim(index, times,0,num);
            });
        }
        else
        {
            numRect.DOAnchorPos(Vector2.zero, 0.5f);
            if (index == maxCount - 1)
            {
                SetFanBei();
                ParticleController.PlayParticle(panel.caiDaiEffect);
            }
        }
    }
    public void SetFanBei()
    {
        var fanBeiNum = panel.fanBei.Find("BeiLv");
        fanBeiNum.gameObject.SetActive(false);
        panel.fanBei.gameObject.SetActive(true);
        panel.fanBei.localScale = Vector3.one * 6;
        panel.fanBei.DOScale(Vector3.one, 0.5f).SetEase(Ease.InSine).OnComplete(()=> 
        {
            fanBeiNum.gameObject.SetActive(true);
            fanBeiNum.localScale = Vector3.one * 6;
            fanBeiNum.DOScale(Vector3.one, 0.5f).SetEase(Ease.InSine);
            ParticleController.PlayParticle(panel.fanBeiEffect);
        });
    }

    public void ResultBtn()
    {
        // isPutEnd blocks repeat presses until OnClose clears it.
        if (isPutEnd)
        {
            return;
        }
        isPutEnd = true;
        ParticleController.PlayParticle(panel.saleEffect);
        CountDownManager.Instance.AddCountEvent(2, null,(countId, param1, param2, param3)=> {
            ProduceController.Instance.SendMessage(ProduceController.Instance.GetCurrentProduceType(), (int)PlayProduceMessage.gameOver);
        });
    }
    public override void OnClose()
    {
        base.OnClose();
        // Only child 0 is released, because each earlier number of a cell has already been
        // released when its slide ended.
        for (int i = 0; i < panel.grid.childCount; i++)
        {
            var childTrans = panel.grid.GetChild(i);
            if(childTrans.childCount>0)
            {
                ObjectManager.Instance.ReleaseObject(childTrans.GetChild(0).gameObject);
            }
            
        }
        isPutEnd = false;
    }
}
