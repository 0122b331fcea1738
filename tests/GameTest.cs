using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh engine stand-in and an empty data folder; the scripts keep static state.
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    static readonly string s_gameServer = URLDefine.g_strGameServerDomain;

    protected GameTest()
    {
        URLDefine.g_strGameServerDomain = s_gameServer;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", null);
        PlayerLoop.RealTime = false;
        PlayerLoop.Reset();
        StringManager.g_eCurrLanguage = SystemLanguage.Unknown;
        ServiceManager.ms_iLanguageEnable = 0;
        ServiceManager.ms_bCDNLoaded = false;
        // GameUtil keeps the data folder of its first file access; each test has its own.
        typeof(GameUtil).GetField("s_strFilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
    }

    protected static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public virtual void Dispose()
    {
        PlayerLoop.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
