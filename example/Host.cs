using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace GameHost;

/// <summary>
/// Plays the Unity player's part: starts the boot scene, runs frames, and turns typed commands into
/// pointer, key and tilt input. Every line it prints goes through Engine.output.
/// </summary>
public sealed class Host
{
    /// <summary>How long the start (launch page, loading screen) plays before the first command is read.</summary>
    public const float StartSeconds = 10f;
    /// <summary>Frames run after each input command so the game answers it before the next one.</summary>
    public const float SettleSeconds = 0.5f;
    /// <summary>Frames run at the end of the input when no quit came.</summary>
    public const float EndSeconds = 2f;

    const int MoveFrames = 10;           // a drag goes from PATH to TO in this many frames
    const float CirclePixels = 15f;      // then keeps moving on a circle of this radius around TO
    const int CircleFrames = 30;         // one turn every half second

    static void Print(string line) => Engine.output(line);

    /// <summary>Points the engine at the scene and prefab builders.</summary>
    public static void Setup()
    {
        Engine.sceneBuilder = Scenes.Build;
        Engine.prefabBuilder = Scenes.BuildPrefab;
    }

    /// <summary>Loads the boot scene and lets the game start for the given time.</summary>
    public void Start(float seconds = StartSeconds)
    {
        Setup();
        SceneManager.LoadSceneAsync(Scenes.Boot, LoadSceneMode.Single);
        Engine.Run(seconds);
    }

    /// <summary>
    /// Runs the commands in order; without a quit, runs a couple more seconds at the end. Then the
    /// player exits, writing the PlayerPrefs as Unity does on quit.
    /// </summary>
    public void Run(IEnumerable<string> lines)
    {
        if (lines.All(Execute))
            Engine.Run(EndSeconds);
        PlayerPrefs.Save();
    }

    /// <summary>Runs one command line. Returns false on quit.</summary>
    public bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith('#'))
            return true;
        Print("> " + line);
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var args = words.Skip(1).ToArray();
        try
        {
            switch (words[0].ToLowerInvariant())
            {
                case "tap": Tap(Target(Arg(args, 0))); break;
                case "drag": Drag(Target(Arg(args, 0)), Target(Arg(args, 1)), args.Length > 2 ? Number(args[2]) : 0); break;
                case "hold": Hold(Target(Arg(args, 0)), Number(Arg(args, 1))); break;
                case "key": Key(Arg(args, 0)); break;
                case "tilt": Tilt(Number(Arg(args, 0))); break;
                case "wait": Engine.Run(Number(Arg(args, 0))); break;
                case "ls": List(args.Length > 0 ? args[0] : null); break;
                case "prefs": Prefs(); break;
                case "quit": return false;
                default: Print("error: unknown command " + words[0]); break;
            }
        }
        catch (CommandException e)
        {
            Print("error: " + e.Message);
        }
        return true;
    }

    sealed class CommandException(string message) : Exception(message);

    static string Arg(string[] args, int i) =>
        i < args.Length ? args[i] : throw new CommandException("missing argument " + (i + 1));

    static float Number(string s) =>
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : throw new CommandException("not a number: " + s);

    // ---- input ----

    static void Tap(Vector2 p)
    {
        Input.SetPointer(p, true);
        Engine.Step();
        Input.SetPointer(p, false);
        Engine.Step();
        Engine.Run(SettleSeconds);
    }

    static void Drag(Vector2 from, Vector2 to, float seconds)
    {
        Input.SetPointer(from, true);
        Engine.Step();
        for (int i = 1; i <= MoveFrames; i++)
        {
            Input.SetPointer(from + (to - from) * ((float)i / MoveFrames), true);
            Engine.Step();
        }
        int frames = (int)(seconds * 60);
        for (int i = 1; i <= frames; i++)
        {
            float a = 2 * MathF.PI * i / CircleFrames;
            Input.SetPointer(to + new Vector2(MathF.Sin(a), 1 - MathF.Cos(a)) * CirclePixels, true);
            Engine.Step();
        }
        Input.SetPointer(to, true);
        Engine.Step();
        Input.SetPointer(to, false);
        Engine.Step();
        Engine.Run(SettleSeconds);
    }

    static void Hold(Vector2 p, float seconds)
    {
        Input.SetPointer(p, true);
        Engine.Step();
        Engine.Run(seconds);
        Input.SetPointer(p, false);
        Engine.Step();
        Engine.Run(SettleSeconds);
    }

    static void Key(string name)
    {
        if (!Enum.TryParse<KeyCode>(name, true, out var key))
            throw new CommandException("unknown key " + name);
        Input.PressKey(key);
        Engine.Step();
        Engine.Run(SettleSeconds);
    }

    static void Tilt(float x)
    {
        var a = Input.acceleration;
        a.x = x;
        Input.SetAcceleration(a);
        Engine.Step();
        Engine.Run(SettleSeconds);
    }

    // ---- paths and points ----

    /// <summary>The screen point of PATH's centre.</summary>
    static Vector2 Point(string path) =>
        ScreenPoint(Find(path) ?? throw new CommandException("no object at " + path));

    /// <summary>A PATH, or "x,y" in world units (any point argument: tap, drag from and to, hold).</summary>
    static Vector2 Target(string to)
    {
        var xy = to.Split(',');
        if (xy.Length == 2 && !to.Contains('/'))
            return WorldToScreen(new Vector3(Number(xy[0]), Number(xy[1]), 0));
        return Point(to);
    }

    /// <summary>Screen point of an object's centre: RectTransform, renderer or collider bounds, else its position.</summary>
    public static Vector2 ScreenPoint(GameObject go) => WorldToScreen(Centre(go));

    public static Vector3 Centre(GameObject go)
    {
        if (go.GetComponent<RectTransform>() is { } rt && rt)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            return (corners[0] + corners[2]) * 0.5f;
        }
        if (go.GetComponent<Renderer>() is { } r && r)
            return r.bounds.center;
        if (go.GetComponent<Collider2D>() is { } c && c)
            return c.bounds.center;
        return go.transform.position;
    }

    static Vector2 WorldToScreen(Vector3 world)
    {
        var cam = Camera.main;
        if (cam == null)
            throw new CommandException("no main camera");
        return cam.WorldToScreenPoint(world);
    }

    /// <summary>
    /// The object at a hierarchy path, in any loaded scene (newest first) or kept across loads; an
    /// shown match (active, not scaled to nothing) is preferred, else any. "/A/B" starts at a root named A; "A/B" may
    /// start anywhere.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (names.Length == 0)
            return null;
        var starts = path.StartsWith('/') ? Roots().Select(r => r.transform) : Roots().SelectMany(r => Descendants(r.transform));
        return (Find(starts, names, true) ?? Find(starts, names, false))?.gameObject;
    }

    static Transform Find(IEnumerable<Transform> starts, string[] names, bool shownOnly) =>
        starts.Select(t => Walk(t, names, 0, shownOnly)).FirstOrDefault(t => t != null);

    /// <summary>t if its name is names[i] and the rest of the names lead down from it.</summary>
    static Transform Walk(Transform t, string[] names, int i, bool shownOnly)
    {
        if (t.name != names[i] || (shownOnly && !(t.gameObject.activeInHierarchy && t.lossyScale.x != 0 && t.lossyScale.y != 0)))
            return null;
        if (i == names.Length - 1)
            return t;
        for (int c = 0; c < t.childCount; c++)
            if (Walk(t.GetChild(c), names, i + 1, shownOnly) is { } found)
                return found;
        return null;
    }

    static IEnumerable<Transform> Descendants(Transform t)
    {
        yield return t;
        for (int c = 0; c < t.childCount; c++)
            foreach (var d in Descendants(t.GetChild(c)))
                yield return d;
    }

    /// <summary>Root objects: each loaded scene's (newest scene first), then the active ones kept across loads.</summary>
    static IEnumerable<GameObject> Roots()
    {
        var seen = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
            foreach (var go in SceneManager.GetSceneAt(i).GetRootGameObjects())
                if (seen.Add(go))
                    yield return go;
        foreach (var go in KeptRoots())
            if (seen.Add(go))
                yield return go;
    }

    /// <summary>Active roots that belong to no loaded scene (DontDestroyOnLoad).</summary>
    static IEnumerable<GameObject> KeptRoots()
    {
        var inScenes = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        for (int i = 0; i < SceneManager.sceneCount; i++)
            inScenes.UnionWith(SceneManager.GetSceneAt(i).GetRootGameObjects());
        var kept = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        foreach (var t in Object.FindObjectsOfType<Transform>())
        {
            var root = t;
            while (root.parent != null)
                root = root.parent;
            if (!inScenes.Contains(root.gameObject) && kept.Add(root.gameObject))
                yield return root.gameObject;
        }
    }

    // ---- ls, prefs ----

    static void List(string path)
    {
        if (path != null)
        {
            var go = Find(path) ?? throw new CommandException("no object at " + path);
            List(go.transform, 0);
            return;
        }
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            var scene = SceneManager.GetSceneAt(i);
            Print("scene " + scene.name);
            foreach (var go in scene.GetRootGameObjects())
                if (go.activeSelf)
                    List(go.transform, 1);
        }
        Print("kept across scenes");
        foreach (var go in KeptRoots())
            List(go.transform, 1);
    }

    static void List(Transform t, int depth)
    {
        var components = t.GetComponents<Component>().Select(c => c.GetType().Name);
        Print(new string(' ', 2 * depth) + t.name + " [" + string.Join(", ", components) + "]");
        for (int c = 0; c < t.childCount; c++)
            if (t.GetChild(c).gameObject.activeSelf)
                List(t.GetChild(c), depth + 1);
    }

    /// <summary>
    /// Prints the saved PlayerPrefs, one "key = value" a line. The prefs are written first, as the
    /// player does when the app goes to the background.
    /// </summary>
    static void Prefs()
    {
        PlayerPrefs.Save();
        var file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
        var prefs = File.Exists(file) ? JsonSerializer.Deserialize<SortedDictionary<string, string[]>>(File.ReadAllText(file)) : null;
        if (prefs == null || prefs.Count == 0)
            Print("(no PlayerPrefs)");
        else
            foreach (var (key, value) in prefs)
                Print(key + " = " + value[^1]);
    }
}
