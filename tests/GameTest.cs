using System;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Net;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the example's own scenes, one test at a time, on a new save file.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string SaveFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".txt");
    public const int CountersPort = 18771;

    protected GameTest()
    {
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + CountersPort);
        ClearRecords();
    }

    protected static void ClearRecords()
    {
        string records = Path.Combine(Application.dataPath, "Resources", "records");
        if (Directory.Exists(records)) Directory.Delete(records, true);
    }

    /// <summary>Writes saved values before the start, as an earlier run would have left them.</summary>
    protected void Saved(params (string key, object value)[] values)
    {
        PlayerPrefs.Open(SaveFile);
        foreach (var (key, value) in values)
        {
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else if (value is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)value);
        }
        PlayerPrefs.Save();
    }

    protected void Start(int frames = 100)
    {
        Scenes.Start(SaveFile);
        Host.Frames(frames);
    }

    /// <summary>A new save with a bought car, then track's race up to the end of its countdown.</summary>
    protected void StartRace(int track = 1, params (string, object)[] saved)
    {
        Saved(saved.Concat(new (string, object)[] { ("car_selected", "VING 2004"), ("VING 2004_buy", 1) }).Prepend(("level", 1)).ToArray());
        Start();
        Do("GameManager.PlayOffline");
        Host.Frames(1);
        Do("click ui_maps_container " + (track - 1));
        Host.Frames(260);
    }

    protected static string Do(string line) => Host.Do(line);
    protected static string Text(string name) => Host.Text(name);
    protected static bool Shown(string name) => Host.Shown(name);
    protected static T Find<T>() where T : class => UnityEngine.Object.FindObjectOfType<T>();

    public void Dispose()
    {
        if (File.Exists(SaveFile)) File.Delete(SaveFile);
    }
}
