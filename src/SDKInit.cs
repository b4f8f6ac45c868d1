using UnityEngine;
using ByteDance.Union;
using Cinemachine;
using ByteDance.Union.LGSDKDevKit;

/// <summary>
/// Starts the publisher SDK and, once it is up, registers the anti-addiction callback and polls the
/// device's real-name status.
/// </summary>
public class SDKInit : MonoSingleton<SDKInit>
{

    private float time = 0;

    private static LGAndroidRealName android;

    public void StartSdk()
    {
        Debug.Log("开始初始化SDK");
        LGSDKCore.Init(InitSuccess, FailCallBack);
    }


    private void FailCallBack(int code, string msg)
    {
        Debug.Log("初始化SDK失败");
        Debug.Log(code);
        Debug.Log(msg);
    }

    private static void InitSuccess(LGInitSuccessInfo lgInitSuccessInfo)
    {
        Debug.Log("SDK初始化成功");

        Debug.Log(lgInitSuccessInfo.ToString());
        // Created once the SDK is up, so Update asks for nothing before.
        android = new LGAndroidRealName();
        AntiAddiction();
    }

    private static void AntiAddiction()
    {
        Debug.Log("注册防沉迷回调");
        LGAbsRealName.GlobalAntiAddictionCallback = LGBResult;
    }

    /// <summary>
    /// Asks for the real-name check every frame, once the SDK is up, until a success callback
    /// reports a real name; after that Constr.isRealName stops the polling.
    /// </summary>
    public void Update()
    {
        if (Constr.isRealName || android == null)
            return;

        android.CheckDeviceRealName(RegisterSuccess, RegisterFail);
    }

    public void RegisterSuccess(bool isAdult, bool realName)
    {
        if (realName)
        {
            Constr.isRealName = true;
        }
    }

    public void RegisterFail(int code, string msg)
    {
        Debug.Log(msg + "错误");
    }

    /// <summary>
    /// Quits only when the SDK has already shown its own popup; otherwise the game keeps running.
    /// </summary>
    public static void LGBResult(LGAntiAddictionResult result)
    {
        Log.D(string.Format("TriggerAntiAddiction 是否已经自动弹窗：{0}", result.AutoPopup));

        Debug.Log("反沉迷回调执行");
        if (result.AutoPopup)
        {
            Debug.Log("防沉迷弹窗已自动弹出，游戏可关闭应用");

            Application.Quit();
        }
    }

    public void OpenUserProtocol()
    {
        Debug.Log("用户协议");
        DevKitBaseService.OpenUserProtocol();
    }


}
