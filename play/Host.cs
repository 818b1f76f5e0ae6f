// The player app: loads the first scene, builds each scene as it loads, runs the loop and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static bool booted;

    /// <summary>Once per process: hook scene loads, load SPLASH and step once.</summary>
    public static void Boot()
    {
        if (booted) return;
        booted = true;
        // The game's fixed server address is never called: unset, the setting points at the server stand-in here.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:8558");
        // No game server accepting a connection there is the device offline.
        var server = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL"));
        try { using (var client = new System.Net.Sockets.TcpClient()) client.Connect(server.Host, server.Port); }
        catch (System.Net.Sockets.SocketException) { Application.internetReachability = NetworkReachability.NotReachable; }
        // DEVELOPMENT_BUILD=1 runs as a development build would: the debug console and the debug-only paths.
        if (Environment.GetEnvironmentVariable("DEVELOPMENT_BUILD") == "1") Debug.isDebugBuild = true;
        // The project's layer collision matrix: bullets don't touch the player or the camera's view.
        Physics2D.IgnoreLayerCollision(Scenes.BulletLayer, Scenes.PlayerLayer);
        Physics2D.IgnoreLayerCollision(Scenes.BulletLayer, Scenes.CameraLayer);
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadSceneAsync("SPLASH");
        Loop.Step();
    }

    public static void Main(string[] args)
    {
        Boot();
        string line;
        while (!Loop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            Console.Write(Execute(line));
        }
    }

    /// <summary>Runs one command and one frame after it; returns what it prints.</summary>
    public static string Execute(string line)
    {
        line = line.Trim();
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp);
        string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        string output = "";
        GameObject go;
        switch (cmd)
        {
            case "wait":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    return "error: wait needs seconds\n";
                Loop.Run(seconds);
                break;
            case "click":
                if ((go = Target(arg, out output)) != null) Loop.Click(go);
                break;
            case "press":
            case "release":
                if (TryKey(arg, out KeyCode key))
                {
                    if (cmd == "press") Loop.PressKey(key); else Loop.ReleaseKey(key);
                }
                else if ((go = Target(arg, out output)) != null)
                {
                    if (cmd == "press") Loop.PointerDown(go); else Loop.PointerUp(go);
                }
                break;
            case "type":
                int sp2 = arg.IndexOf(' ');
                string name = sp2 < 0 ? arg : arg.Substring(0, sp2);
                if ((go = Target(name, out output)) == null) break;
                InputField input = go.GetComponent<InputField>();
                if (input == null) { output = "error: " + name + " has no InputField\n"; break; }
                input.text = sp2 < 0 ? "" : arg.Substring(sp2 + 1);
                break;
            case "screen":
                output = Screen();
                break;
            default:
                return "error: unknown command '" + cmd + "' (wait, click, press, release, type, screen)\n";
        }
        Loop.Step();
        return output;
    }

    /// <summary>The scene name, the open dialogs and every active Text.</summary>
    public static string Screen()
    {
        var sb = new StringBuilder();
        sb.Append("scene: ").Append(SceneManager.GetActiveScene().name).Append('\n');
        var dialogs = new List<string>();
        GameObject canvas = GameObject.Find("MainCanvas");
        if (canvas != null)
            foreach (var b in canvas.GetComponentsInChildren<MonoBehaviour>())
                if (IsDialog(b.GetType()) && !dialogs.Contains(b.gameObject.name)) dialogs.Add(b.gameObject.name);
        sb.Append("dialogs: ").Append(dialogs.Count == 0 ? "none" : string.Join(", ", dialogs)).Append('\n');
        foreach (var go in Loop.SceneObjects())
        {
            if (!go.activeInHierarchy) continue;
            Text t = go.GetComponent<Text>();
            if (t != null && t.enabled) sb.Append(go.name).Append(": ").Append((t.text ?? "").Replace("\n", " / ")).Append('\n');
        }
        return sb.ToString();
    }

    static bool IsDialog(Type t)
    {
        for (; t != null; t = t.BaseType)
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(BaseDialog<,>)) return true;
        return false;
    }

    /// <summary>An active scene object by name or "Parent/Child" path; "name#n" picks the n-th (from 1) of several.</summary>
    public static GameObject Find(string name)
    {
        int n = 1;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k)) { n = k; name = name.Substring(0, hash); }
        string[] parts = name.Split('/');
        foreach (var go in Loop.SceneObjects())
        {
            if (!go.activeInHierarchy || !PathMatches(go.transform, parts)) continue;
            if (--n == 0) return go;
        }
        return null;
    }

    static bool PathMatches(Transform t, string[] parts)
    {
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.gameObject.name != parts[i]) return false;
        return true;
    }

    /// <summary>The named object, else the button showing that text (e.g. a level number), else an error line.</summary>
    static GameObject Target(string name, out string error)
    {
        error = "";
        GameObject go = Find(name);
        if (go != null) return go;
        foreach (var o in Loop.SceneObjects())
        {
            Text t = o.activeInHierarchy ? o.GetComponent<Text>() : null;
            if (t == null || t.text != name) continue;
            for (Transform p = o.transform; p != null; p = p.parent)
                if (p.GetComponent<Button>() != null) return p.gameObject;
        }
        error = "error: no active object '" + name + "'\n";
        return null;
    }

    static bool TryKey(string name, out KeyCode key)
    {
        key = default;
        return name.Length > 0 && char.IsLetter(name[0]) && Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key);
    }
}
