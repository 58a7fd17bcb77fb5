// Test helpers: a fresh Android player with the host's scenes, Main loaded, and the stand-in web
// server started once in-process with HttpClient's proxy pointed at it, as README's setting does.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using ObveZa.Scene.LocalQuestList;
using ObveZa.Scene.Main;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    private static WebApplication server;

    /// <summary>
    /// Points the game's requests at the stand-in server: the one the http_proxy setting names (as
    /// .ci/run starts it), else one started here once.
    /// </summary>
    public static void Server()
    {
        if (server == null && Environment.GetEnvironmentVariable("http_proxy") == null)
        {
            server = global::Server.EggServer.Start(0);
            HttpClient.DefaultProxy = new WebProxy(server.Urls.First());
        }
    }

    /// <summary>A fresh player on Android with every scene registered, its saved data in a new folder, and Main loaded.</summary>
    public static void Boot(bool main = true)
    {
        Server();
        Engine.Reset();
        Application.platform = RuntimePlatform.Android;
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N")));
        Environment.SetEnvironmentVariable("DEVICE_ID", "test-device");
        Environment.SetEnvironmentVariable("DEVICE_COUNTRY", "jp");
        com.obveza.unityplugin.DialogManager.Dialogs.Clear();
        com.obveza.unityplugin.MediationAdManager.Banner = null;
        ObveZa.Android.AndroidManager.waitTime = 0f;
        LocalQuestStage.Data = null;
        SaveAndLoad.GetUserData().attackCount = 0;
        Scenes.Register();
        if (main)
        {
            Engine.LoadScene("Main");
        }
    }

    /// <summary>Loads a scene as the host's scene command does and plays until nothing is in flight.</summary>
    public static void Open(string name)
    {
        SceneManager.Scene scene;
        if (Enum.TryParse(name, out scene) && SceneManager.Instance != null)
        {
            SceneManager.SceneChange(scene, SceneManager.Effect.FadeInOut);
        }
        else
        {
            Application.LoadLevelAsync(name);
        }
        Engine.Wait();
        Assert.Equal(name, Application.loadedLevelName);
    }

    /// <summary>What the host example prints for the commands, its requests sent to the proxy named.</summary>
    public static string Host(string proxy, params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["http_proxy"] = proxy;
        start.Environment["PLAYERPREFS_DIR"] = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));
        using (Process host = Process.Start(start))
        {
            host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    public static GameObject Find(string path) { return GameObject.Find(path); }

    public static T Get<T>(string path) where T : Component { return GameObject.Find(path).GetComponent<T>(); }

    /// <summary>The active objects of a name, in the order they were made.</summary>
    public static GameObject[] All(string name) { return Engine.Objects.Where(go => go.name == name && go.activeInHierarchy).ToArray(); }
}
