using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start for the whole run, as on a device: a fresh PlayerPrefs file, the game server stand-in on a free
/// loopback port, then play's Boot and the three seconds of the splash scene.
/// </summary>
public class GameFixture : IDisposable
{
    public static string Root;
    public static string ServerUrl;
    public static string PrefsPath;
    Process server;

    public GameFixture()
    {
        foreach (var meta in typeof(GameFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
            if (meta.Key == "RepoRoot") Root = Path.GetFullPath(meta.Value);
        PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", PrefsPath);
        PlayerPrefs.SetString("pref_me", "{\"name\":\"Tester_01\",\"coin\":1234}");

        int port = Game.FreePort();
        var info = new ProcessStartInfo("node", Path.Combine(Root, "stubs", "server", "server.js"))
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["PORT"] = port.ToString();
        server = Process.Start(info);
        server.OutputDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        for (int i = 0; i < 100 && !Listening(port); i++) Thread.Sleep(100);
        ServerUrl = "http://127.0.0.1:" + port;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerUrl);

        Host.Boot();
        Loop.Run(4);
    }

    static bool Listening(int port)
    {
        try
        {
            using (var client = new TcpClient()) { client.Connect(IPAddress.Loopback, port); return true; }
        }
        catch (SocketException) { return false; }
    }

    public void Dispose()
    {
        try { server.Kill(); } catch (Exception) { }
        File.Delete(PrefsPath);
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

/// <summary>Steps the tests share: scene changes through the game's own scene manager, clicks through play.</summary>
public static class Game
{
    public static void GoTo(EScene scene)
    {
        MySceneManager.Instance.ChangeScene(scene);
        for (int i = 0; i < 600 && MySceneManager.Instance.isChangeScene; i++) Loop.Step();
        Loop.Run(0.1f);
    }

    public static string Do(string command)
    {
        return Host.Execute(command);
    }

    /// <summary>A second start: play as its own process with these settings and commands; what it printed.</summary>
    public static string Play(string commands, params (string Name, string Value)[] settings)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Play.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        foreach (var setting in settings) info.Environment[setting.Name] = setting.Value;
        using (var play = Process.Start(info))
        {
            play.StandardInput.Write(commands);
            play.StandardInput.Close();
            string output = play.StandardOutput.ReadToEnd();
            Assert.True(play.WaitForExit(60000));
            return output;
        }
    }

    /// <summary>A loopback port where nothing listens.</summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
