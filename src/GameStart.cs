/*
 * Entry singleton that survives scene loads. Awake starts the SDK. Start initializes the asset
 * bundle, resource, thread and production managers in that order, then opens the start window and
 * adds the follow and dolly cameras. Update and LateUpdate forward each frame to
 * ProduceController, and quitting clears all threads.
 */
using UnityEngine;

public class GameStart : MonoSingleton<GameStart>
{

    public bool isGamePaulse = false;

    public override void Awake()
    {
        // The base Awake runs first, before the object is marked persistent and the SDK is
        // started.
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
        SDKInit.Instance.StartSdk();
    }

	// Use this for initialization
	void Start ()
    {
        AssetBundleManager.Instance.Init();
        ResourceManager.Instance.Init();
        //线程初始化
        ThreadManager.instance.Init();
        //生产速度初始化
        ProduceController.instance.Init();
        UIManager.instance.ShowWindow<StartUI>(UIType.start);
        //增加开始页面摄像头
        CameraController.instance.AddFollowCamera(CameraTag.personal, null, 70, 10);
        CameraController.instance.AddDollyCamera(CameraTag.dollyShoes);
    }
	
	// Update is called once per frame
	void Update ()
    {
        ProduceController.instance.Update();
    }

    private void LateUpdate()
    {
        ProduceController.instance.LaterUpdate();
    }

    private void OnApplicationQuit()
    {
        // Called on quit so threads kept by ThreadManager are cleared before the application
        // exits.
        ThreadManager.instance.ClearAllThread();
    }
}
