/*
 * Wires the six settings-panel buttons so that each one opens the same personal privacy settings
 * window of LGPersonalPrivacySettingService. The buttons are told apart only by their names;
 * pressing any of them has the same effect, and showing the window adds nothing beyond the base
 * behaviour.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ByteDance.Union.PersonalPrivacySetting;
using ByteDance.Union;
public class SettingUI : Window
{
    public SetPanel setPanel;
    public override void OnAwake()
    {
        base.OnAwake();
        setPanel = content.GetComponent<SetPanel>();
        setPanel.sdkBtn.onClick.AddListener(ShowSDk);
        setPanel.systemBtn.onClick.AddListener(ShowSystem);
        setPanel.yinsiBtn.onClick.AddListener(ShowYinSi);
        setPanel.fuwuBtn.onClick.AddListener(ShowFuWu);
        setPanel.xieyiBtn.onClick.AddListener(ShowXieYi);
        setPanel.shoujiBtn.onClick.AddListener(ShowXinxi);
    }
    public override void OnShow(params object[] items)
    {
        base.OnShow(items);
    }
    /// <summary>
    /// Each Show method below makes the same single call, so every button leads to one window.
    /// </summary>
    public void ShowSDk()
    {
        LGPersonalPrivacySettingService.Instance.OpenPersonalPrivacySettingsWindow();
    }
    public void ShowSystem()
    {
        LGPersonalPrivacySettingService.Instance.OpenPersonalPrivacySettingsWindow();
    }
    public void ShowXinxi()
    {
        LGPersonalPrivacySettingService.Instance.OpenPersonalPrivacySettingsWindow();
    }
    public void ShowYinSi()
    {
        LGPersonalPrivacySettingService.Instance.OpenPersonalPrivacySettingsWindow();
    }
    public void ShowFuWu()
    {
        LGPersonalPrivacySettingService.Instance.OpenPersonalPrivacySettingsWindow();
    }
    public void ShowXieYi()
    {
        LGPersonalPrivacySettingService.Instance.OpenPersonalPrivacySettingsWindow();
    }
}
