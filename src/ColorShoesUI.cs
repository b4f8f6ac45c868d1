/*
 * Runs the shoe-colouring screen in colour or graffiti mode and relays the player's actions to
 * ProduceController as ProduceType.buy events. OnShow takes a Color array, paints the swatches,
 * selects the first one, resets the progress bar and asks for colour mode. SendMessage takes event
 * 1 to update progress or event 2 to switch mode. Mode switches animate typeProcess and only act
 * on a real change, so repeating the current mode does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ColorShoesUI : Window
{

    private int moshi;
    private ColorShoesPanel panel;
    /// <summary>
    /// Killed before each new switch and on close, so a stale OnComplete can't show the wrong
    /// finish marker.
    /// </summary>
    private Tween changeTween;
    public override void OnAwake()
    {
        base.OnAwake();

        panel = content.GetComponent<ColorShoesPanel>();
        moshi = 1;
        panel.colorBtn.onClick.AddListener(() => { SetColorOrGraffity(true); });
        panel.scrawlBtn.onClick.AddListener(() => { SetColorOrGraffity(false); });

        for (int i = 0; i < panel.colorGrid.childCount; i++)
        {
            // Copies the loop variable so each swatch's listener keeps its own index.
            int index = i;
            panel.colorGrid.GetChild(i).GetComponent<Button>().onClick.AddListener(()=> { ChangeColor(index); });
        }

        // The next button sends event 4. The reset buttons send event 5 with 0 for colour and 1
        // for graffiti.
        panel.nextBtn.onClick.AddListener(()=> {
            MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 4);
        });

        panel.colorResetBtn.onClick.AddListener(()=> {
            MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 5, null, 0);
        });

        panel.graffityResetBtn.onClick.AddListener(() => {
            MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 5, null, 1);
        });

    }

    /// <summary>
    /// Event 1 carries a float rate, and event 2 carries a bool that is true for colour mode. Other
    /// ids are ignored, and an item of the wrong type makes the unboxing throw.
    /// </summary>
    public override void SendMessage(int eventId, SendUIMessageCallBack callBack , params object[] items)
    {
        if (eventId == 1)
        {
            float rate = (float)items[0];
            SetColorRate(rate);
            return;
        }

        if (eventId == 2)
        {
            bool isColorPanel = (bool)items[0];
            SetColorOrGraffity(isColorPanel);
            return;
        }
    }

    public override void OnShow(params object[] items)
    {
        base.OnShow(items);

        panel.yanseFinish.SetActive(true);
        panel.zhuangShiFinish.SetActive(false);


        Color[] colorList = items[0] as Color[];

        InitColorBtn(colorList);


        //填充条
        panel.processFill.fillAmount = 0;
        panel.nextBtn.gameObject.SetActive(false);


        // If colorPanel is still active from the last showing, this call returns without animating
        // or sending event 3.
        SetColorOrGraffity(true);
    }

    public void InitColorBtn(Color[] colorList)
    {
        // Colours beyond the number of swatches are dropped. Swatches beyond the colours keep
        // their old colour and selection.
        for (int i = 0; i < colorList.Length; i++)
        {
            if (i >= panel.colorGrid.childCount)
            {
                break;
            }
            Transform temp = panel.colorGrid.GetChild(i);
            Color tempColor = colorList[i];
            temp.GetComponent<Image>().color = tempColor;

            // The first swatch starts selected and its colour is sent as event 2, so a colour is
            // in effect before any click.
            if (i == 0)
            {
                temp.Find("Select").gameObject.SetActive(true);
                MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 2, null, temp.GetComponent<Image>().color);
            }
            else
            {
                temp.Find("Select").gameObject.SetActive(false);
            }
        }
    }

    public void ChangeColor(int index)
    {
        // Marks only the clicked swatch and sends its colour as event 2.
        for (int i = 0; i < panel.colorGrid.childCount; i++)
        {
            Transform temp = panel.colorGrid.GetChild(i);
            if (index == i)
            {
                temp.Find("Select").gameObject.SetActive(true);
                MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 2, null, temp.GetComponent<Image>().color);
            }
            else
            {
                temp.Find("Select").gameObject.SetActive(false);
            }
        }
    }

    public void SetColorOrGraffity(bool isColorPanel)
    {
        if (isColorPanel)
        {
            if (!panel.colorPanel.gameObject.activeSelf)
            {
                panel.colorPanel.gameObject.SetActive(true);
                panel.graffityPanel.gameObject.SetActive(false);

                panel.colorBtn.GetComponent<Image>().sprite = panel.selectSprite;
                panel.scrawlBtn.GetComponent<Image>().sprite = panel.normalSprite;
                panel.zhuangShiFinish.SetActive(false);

                // The two modes fill typeProcess from opposite origins, 1 for colour and 0 for
                // graffiti.
                panel.typeProcess.fillOrigin = 1;
                panel.typeProcess.fillAmount = 0;

                if (changeTween != null)
                {
                    changeTween.Kill();
                    changeTween = null;
                }
                changeTween = panel.typeProcess.DOFillAmount(1, 0.5f).OnComplete(()=> {
                    // The colour finish marker appears only when the 0.5 second fill completes.
                    panel.yanseFinish.SetActive(true);
                });

                // Event 3 reports the mode: 0 for colour and 1 for graffiti.
                MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 3, null, 0);
            }
        }
        else
        {
            if (panel.colorPanel.gameObject.activeSelf)
            {
                panel.colorPanel.gameObject.SetActive(false);
                panel.graffityPanel.gameObject.SetActive(true);

                panel.colorBtn.GetComponent<Image>().sprite = panel.normalSprite;
                panel.scrawlBtn.GetComponent<Image>().sprite = panel.selectSprite;

                panel.yanseFinish.SetActive(false);
                panel.typeProcess.fillOrigin = 0;
                panel.typeProcess.fillAmount = 0;

                if (changeTween != null)
                {
                    changeTween.Kill();
                    changeTween = null;
                }
                changeTween = panel.typeProcess.DOFillAmount(1, 0.5f).OnComplete(() => {
                    panel.zhuangShiFinish.SetActive(true);
                });

                MonoSingleton<ProduceController>.Instance.SendMessage(ProduceType.buy, 3, null, 1);
            }
        }
    }


    public void SetColorRate(float rate)
    {
        // At 0.8 or more the bar snaps to full and the next button shows, so 0.85 shows a full
        // bar. Below that, the bar shows the raw rate and the button is hidden.
        if (rate >= 0.8f)
        {
            panel.nextBtn.gameObject.SetActive(true);
            panel.processFill.fillAmount = 1;
            return;
        }

        panel.nextBtn.gameObject.SetActive(false);
        panel.processFill.fillAmount = rate;
    }

    public override void OnClose()
    {
        base.OnClose();
        // Stops a running fill so its OnComplete can't toggle a finish marker after close.
        if (changeTween != null)
        {
            changeTween.Kill();
            changeTween = null;
        }
    }
}
