// The host: plays Unity's part. It builds the bundles, loads the start scene and carries out typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    static bool built;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // As Unity's Build and Run: the bundles are built, then the start scene is loaded.
    public static void Start()
    {
        if (!built) { BundleEditor.Build(); built = true; }
        Engine.Reset();
        Object.Instantiate(PrefabReader.Load(Application.dataPath + "/MyController/GameStart.prefab"));
        Engine.Step();
    }

    public static void Frames(float seconds)
    {
        int n = Math.Max(1, (int)Math.Ceiling(seconds / Engine.FrameTime - 0.001f));
        for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Step();
    }

    // Carries out one command; false when it asks the program to end.
    public static bool Run(string line)
    {
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return true;
        float F(int i) => float.Parse(a[i], Inv);
        switch (a[0])
        {
            case "wait": Frames(F(1)); break;
            case "click": Click(a[1]); break;
            case "tap": Touches(1, new Vector2(F(1), F(2)), new Vector2(F(1), F(2)), 0, 0); break;
            case "drag": Touches(1, new Vector2(F(1), F(2)), new Vector2(F(3), F(4)), 0, F(5)); break;
            case "pinch": Touches(2, Vector2.zero, Vector2.zero, F(1), F(2)); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Engine.Step(); break;
            case "screen": Engine.Step(); Console.Write(Engine.DescribeScreen()); break;
            case "add": Add(a); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("Unknown command: " + a[0]); Engine.Step(); break;
        }
        return !Engine.quitRequested;
    }

    // PATH#N presses the N-th of the matching buttons (from 1), as when several share a name.
    public static bool Click(string path)
    {
        int hash = path.LastIndexOf('#'), n = hash < 0 ? 1 : int.Parse(path.Substring(hash + 1));
        if (hash >= 0) path = path.Substring(0, hash);
        Button button = Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy && PathOf(b.transform).EndsWith(path)).Skip(n - 1).FirstOrDefault();
        if (button == null) Console.WriteLine("No active button at " + path);
        else button.onClick.Invoke();
        Engine.Step();
        return button != null;
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    // One finger goes from one point to the other, or two fingers about the centre, 380 px apart at first, change their distance by spread.
    static void Touches(int fingers, Vector2 from, Vector2 to, float spread, float seconds)
    {
        int n = Math.Max(1, (int)Math.Ceiling(seconds / Engine.FrameTime - 0.001f));
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        for (int i = 0; i <= n; i++)
        {
            float k = (float)i / n;
            TouchPhase phase = i == 0 ? TouchPhase.Began : i == n ? TouchPhase.Ended : TouchPhase.Moved;
            Vector2 p = Vector2.Lerp(from, to, k);
            Vector2 half = new Vector2((380 + spread * k) / 2, 0);
            Input.SetTouches(fingers == 1
                ? new[] { new Touch { position = p, phase = phase } }
                : new[] { new Touch { position = centre - half, phase = phase }, new Touch { fingerId = 1, position = centre + half, phase = phase } });
            Engine.Step();
            if (fingers == 1 && seconds == 0) break;
        }
        Input.SetTouches();
        Engine.Step();
    }

    static void Add(string[] a)
    {
        Type type = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(a[1])).FirstOrDefault(t => t != null);
        if (type == null) { Console.WriteLine("No type " + a[1]); Engine.Step(); return; }
        // As in a prefab, the fields are set before the component wakes.
        GameObject go = new GameObject(a[1]);
        go.SetActive(false);
        Component c = go.AddComponent(type);
        foreach (string pair in a.Skip(2))
        {
            int eq = pair.IndexOf('=');
            PrefabReader.Set(c, pair.Substring(0, eq), pair.Substring(eq + 1));
        }
        go.SetActive(true);
        Engine.Step();
    }
}
