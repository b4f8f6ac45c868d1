/// <summary>
/// 负责场景管理，可提供场景加载进度，异步
/// </summary>

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public partial class SceneController : MonoSingleton<SceneController>
{
    //所有的场景
    [Header("需要用到的场景列表")]
    public List<SceneItem> sceneList = new List<SceneItem>();

    [Header("空场景名称")]
    public string emptySceneName;

    //当前的场景
    SceneCondition currentActiveScene;
    /// <summary>
    /// Holds one SceneCondition per SceneType, created on the first load and reused afterwards, so
    /// a scene object keeps its fields across visits and InitScene runs only once.
    /// </summary>
    Dictionary<SceneType, SceneCondition> sceneDic = new Dictionary<SceneType, SceneCondition>();

    AsyncOperation operation;

    //是否在加,用以限制加载场景过程中不会执行其他的调用
    private bool isLoading;

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <typeparam name="Scene"></typeparam>
    /// <param name="sceneType"></param>
    public void LoadSceneAsync<Scene>(SceneType sceneType) where Scene : SceneCondition, new()
    {
        //有加载场景，不重复执行
        if (isLoading)
        {
            Debug.Log("场景此时正在加载，请等待该场景加载完毕后再执行下次加载！！");
            return;
        }
        //获取当前需要处理的场景的对象
        SceneItem? item = FindSceneItem(sceneType);
        // FindSceneItem has already logged a missing type; nothing changes here, not even
        // isLoading.
        if (item == null)
        {
            return;
        }
        SceneCondition scene = null;
        //该场景是否已创建，若为空则创建字典中该场景
        if (!sceneDic.TryGetValue(sceneType, out scene))
        {
            scene = new Scene();
            scene.InitScene();
            sceneDic.Add(sceneType, scene);
        }
        //退出之前场景

        if (currentActiveScene != null)
        {
            // The old scene is exited before the loading window opens and before the empty scene
            // replaces it.
            currentActiveScene.ExitScene();
        }
        isLoading = true;
        MonoSingleton<UIManager>.Instance.ShowWindow<LoadingUI>(UIType.loading);
        //加载空场景
        SceneManager.LoadScene(emptySceneName);
        MonoSingleton<ObjectManager>.Instance.ClearAll(true,true,true,true);
        //异步加载目标场景
        StartCoroutine(AsyncLoadScene(item.Value));
    }

    /// <summary>
    /// 异步加场景资源，最后的场景相当于一个距离较近的场景，可预加载一下
    /// </summary>
    /// <param name="sceneItem"></param>
    /// <returns></returns>
    IEnumerator AsyncLoadScene(SceneItem sceneItem)
    {
        operation = SceneManager.LoadSceneAsync(sceneItem.sceneName);
        // Unity stops progress at 0.9 while activation is held, so the loop below decides when to
        // activate. Example: at progress 0.5, p is 0.5 and activation stays off; at 0.9, p becomes
        // 1, which is above 0.9, so activation is allowed and isDone can turn true.
        operation.allowSceneActivation = false;
        float p = 0;
        //场景异步加载的时候，对每一个gameObject 上的monobehaviour 上的start 的函数保持不执行
        while (!operation.isDone)
        {
            if (operation.progress < 0.9f)
            {
                p = operation.progress;
            }
            else
            {
                p = 1f;
            }

            //此处发送事件
            if (p > 0.9f)
            {
                operation.allowSceneActivation = true;
            }
            // The loading window receives operation.progress rather than p.
            MonoSingleton<UIManager>.Instance.SendMessage(UIType.loading, (int)LoadEvent.loading, null, operation.progress);
            yield return null;
        }
        // LoadSceneAsync added this entry before starting the coroutine, so the lookup cannot
        // miss; EnterScene runs only after the new scene has activated and the loading window has
        // closed.
        currentActiveScene = sceneDic[sceneItem.type];
        MonoSingleton<UIManager>.Instance.CloseWindow(UIType.loading);
        currentActiveScene.EnterScene();
        isLoading = false;
        operation = null;
    }
    public void Update()
    {
        if (currentActiveScene != null)
        {
            currentActiveScene.UpdateScene();
        }
    }
    public void LateUpdate()
    {
        if (currentActiveScene != null)
        {
            currentActiveScene.LaterUpdateScene();
        }
    }
    /// <summary>
    /// 获取对应的场景Item
    /// </summary>
    /// <param name="sceneType"></param>
    /// <returns></returns>
    private SceneItem? FindSceneItem(SceneType sceneType)
    {
        List<SceneItem> items = sceneList;
        //此类多增加了一个null的可能，因此加?
        SceneItem? item = null;
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].type == sceneType)
            {
                // The first matching entry wins; later duplicates are only logged.
                if (item == null)
                {
                    item = items[i];
                }
                else
                {
                    Debug.LogError("配置表中有重复的Type设置： " + sceneType.ToString() + " 请检查Scene上得配置信息!");
                }
            }
        }
        // A null result makes LoadSceneAsync return without loading.
        if (item == null)
        {
            Debug.LogError("待查找的Scene为空，请检查Scene上得配置信息： " + sceneType.ToString());
        }
        return item;
    }

}
