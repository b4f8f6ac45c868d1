using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Starts the game the way the Player does, for the tests of its jobs.
public static class GameTest
{
    public static List<string> logs = new List<string>();

    static GameTest()
    {
        Engine.onLog += line => { lock (logs) logs.Add(line); };
    }

    // A fresh start: the static state that a new launch of the game would not have is cleared first.
    public static void Boot()
    {
        Constr.isRealName = false;
        Constr.shoesObject = null;
        typeof(Singleton<ShoesController>).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        lock (logs) logs.Clear();
        Host.Start();
    }

    // Boots, waits for the start screen's bar, presses Start and waits for the main stage.
    public static void EnterMain()
    {
        Boot();
        Host.Run("wait 4.5");
        Host.Click("StartUI(Clone)/BackBtn");
        Host.Run("wait 1");
    }

    public static GameObject Find(string path) => GameObject.Find(path);

    public static bool Logged(string part)
    {
        lock (logs) return logs.Exists(l => l.Contains(part));
    }
}
