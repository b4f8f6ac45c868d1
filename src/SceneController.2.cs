using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public enum SceneType
{
    start,
    main

}
public class SceneController : MonoSingleton<SceneController>
{
    public delegate void SceneStop(SceneType type);

    public SceneStop sceneStop;

    public void LoadSceneAsync<T>(SceneType type, LoadSceneMode mode = UnityEngine.SceneManagement.LoadSceneMode.Single) where T : WindowRoot
    {
        Debug.Log("开始加载" + type);
        if (sceneStop != null)
        {
            sceneStop(type);
        }
        UIManager.Instance.ShowWindow<StartUI>(UIType.start, (state, items)=> 
        {
            if (state)
            {
                ProduceController.Instance.SendMessage(ProduceController.Instance.GetCurrentProduceType(), (int)StartProduceMessage.finishLoad);
            }
        });
        // Every tween and countdown is stopped before the new scene loads so callbacks do not
        // touch destroyed objects; the loading window is shown first.
        DOTween.KillAll();
        CountDownManager.Instance.AllCountEndClear();
        DG.Tweening.DOTween.KillAll();

        SceneReader.Instance.ChangeScene<T>(type, mode);
    }

}
