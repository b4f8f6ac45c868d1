// Stand-in for the publisher's SDK (sign-in and ads): init succeeds at once, the device is real-named as an adult.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public class LGInitSuccessInfo { }

    public static class LGSDKCore
    {
        public static void Init(Action<LGInitSuccessInfo> success, Action<int, string> fail) { success(new LGInitSuccessInfo()); }
    }

    public class LGAntiAddictionResult
    {
        public bool AutoPopup;
    }

    public class LGAbsRealName
    {
        // Raised by no one here but a test.
        public static Action<LGAntiAddictionResult> GlobalAntiAddictionCallback;
    }

    public class LGAndroidRealName : LGAbsRealName
    {
        public void CheckDeviceRealName(Action<bool, bool> success, Action<int, string> fail) { success(true, true); }
    }

    public static class Log
    {
        public static void D(string message) { Debug.Log(message); }
    }
}

namespace ByteDance.Union.LGSDKDevKit
{
    public static class DevKitBaseService
    {
        public static void OpenUserProtocol() { Debug.Log("User protocol opened"); }
    }
}

namespace ByteDance.Union.PersonalPrivacySetting
{
    public class LGPersonalPrivacySettingService
    {
        public static readonly LGPersonalPrivacySettingService Instance = new LGPersonalPrivacySettingService();

        public void OpenPersonalPrivacySettingsWindow() { Debug.Log("Personal privacy settings window opened"); }
    }
}
