/*
 * Starts a scene load. It calls any sceneStop subscribers, shows the start window, and asks that
 * window to send finishLoad to the current produce when it reports success. It then drops all
 * tweens and countdown events and hands off to LoadSceneAsync<T>(type).
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public enum SceneType
{
    start,
    main

}
public partial class SceneController : MonoSingleton<SceneController>
{
    public delegate void SceneStop(SceneType type);

    public SceneStop sceneStop;

    public void LoadSceneAsync<T>(SceneType type, LoadSceneMode mode = UnityEngine.SceneManagement.LoadSceneMode.Single) where T : SceneCondition, new()
    {
        Debug.Log("开始加载" + type);
        if (sceneStop != null)
        {
            sceneStop(type);
        }
        UIManager.Instance.ShowWindow<StartUI>(UIType.start, (SendUIMessageCallBack)((state, items)=> 
        {
            if (state)
            {
                ProduceController.Instance.SendMessage(ProduceController.Instance.GetCurrentProduceType(), (int)StartProduceMessage.finishLoad);
            }
        }));
        // All DOTween tweens and countdown events of the outgoing scene are killed here, so none
        // of their callbacks run after the switch.
        DOTween.KillAll();
        CountDownManager.Instance.AllCountEndClear();
        DG.Tweening.DOTween.KillAll();

        LoadSceneAsync<T>(type);
    }

}
