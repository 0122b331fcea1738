/*
 * Runs the game's start in the Logo scene against a local game server. The server serves a
 * per-test copy of the www folder, so tests can edit, move or delete served files. The constructor
 * copies the tree, starts the server, publishes its URL through STUB_SERVER_URL, sends console
 * output into m_log and registers the scene builders; Dispose undoes these and deletes the copy.
 * Run advances frames like RunUntil while recording each new patch gauge caption. Count and
 * Bundles let the tests check downloads, cache clearing, sign-in and retries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J1: the start in scene "Logo" (Host.Scenes builders) against a server stand-in serving this test's own copy of www/.
public class StartTests : GameTest
{
    /// <summary>
    /// A fresh GUID gives each test instance its own temp folder.
    /// </summary>
    readonly string m_strWww = Path.Combine(Path.GetTempPath(), "www-" + Guid.NewGuid().ToString("N"));
    readonly Server.GameServer m_server;
    readonly string m_strBase;
    readonly StringWriter m_log = new StringWriter();
    readonly TextWriter m_out = Console.Out;
    readonly List<string> m_captions = new List<string>();

    public StartTests()
    {
        // Directories are created first so every file copy has its target folder. Each path is
        // mapped by replacing the source root with m_strWww.
        foreach (string dir in Directory.GetDirectories(Path.Combine(AppContext.BaseDirectory, "www"), "*", SearchOption.AllDirectories))
            Directory.CreateDirectory(dir.Replace(Path.Combine(AppContext.BaseDirectory, "www"), m_strWww));
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "www"), "*", SearchOption.AllDirectories))
            File.Copy(file, file.Replace(Path.Combine(AppContext.BaseDirectory, "www"), m_strWww));
        m_server = new Server.GameServer(m_strWww);
        m_strBase = m_server.Start();
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", m_strBase);
        // Sign-in is accepted unless a test sets StandInRefuse.
        Social.StandInRefuse = false;
        // Console output goes to m_log for Count; Dispose restores m_out.
        Console.SetOut(m_log);
        Host.Scenes.Register();
    }

    public override void Dispose()
    {
        base.Dispose();
        Console.SetOut(m_out);
        m_server.Stop();
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", null);
        Directory.Delete(m_strWww, true);
    }

    static LogoLogic Logo => UnityEngine.Object.FindObjectOfType<LogoLogic>();
    /// <summary>
    /// Loaded plus downloading bundles. A result of 0 means no download has started.
    /// </summary>
    static int Bundles => AssetBundleManager.m_LoadedAssetBundles.Count + AssetBundleManager.m_DownloadingWWWs.Count;
    /// <summary>
    /// Regex.Escape makes the line match literally, so any dots or brackets in it are not treated
    /// as patterns.
    /// </summary>
    int Count(string logLine) => Regex.Matches(m_log.ToString(), Regex.Escape(logLine)).Count;

    // Runs frames; records each new caption the patch gauge shows.
    bool Run(Func<bool> until, float seconds = 30f)
    {
        return PlayerLoop.RunUntil(() =>
        {
            LogoLogic logo = Logo;
            // Captions are read only while the gauge is active. A caption equal to the last one
            // recorded is skipped, so "1 / 2" shown for many frames is recorded once.
            if (logo != null && logo.LoadingGauge.gameObject.activeInHierarchy)
            {
                string caption = logo.LoadingGauge.Find("Label").GetComponent<UILabel>().text;
                if (m_captions.Count == 0 || m_captions[m_captions.Count - 1] != caption)
                    m_captions.Add(caption);
            }
            return until();
        }, seconds);
    }

    void Start()
    {
        SceneManager.LoadScene("Logo");
        // One frame after loading lets Logo start.
        PlayerLoop.Frame();
    }

    [Fact]
    public void LogoDownloadsEveryBundleAndReachesMainMenuLoggedIn()
    {
        Start();
        // A positive m_lIdx means the server login has completed.
        Assert.True(Run(() => ActiveScene == "MainMenu" && (long)Singleton<RecvGlobalData>.Instance.m_lIdx > 0));

        Assert.Equal(m_strBase, URLDefine.g_strGameServerDomain);
        Assert.Equal(m_strBase + "game/bundle", BundleManager.ms_strURL);
        Assert.True(AssetBundleManager.m_LoadedAssetBundles.ContainsKey("bgm"));
        Assert.True(AssetBundleManager.m_LoadedAssetBundles.ContainsKey("english_cmd"));
        // Two bundles are patched, one caption each.
        Assert.Equal(new[] { "1 / 2", "2 / 2" }, m_captions);
    }

    [Fact]
    public void CleanVerClearsOnceAndTryVerReachedKeepsGaugeHidden_AlsoOnReturnToLogo()
    {
        Start();
        Assert.True(Run(() => ActiveScene == "MainMenu"));
        // The first run clears the cache once and saves CleanVer 1 and TryVer 1.
        Assert.Equal(1, Count("Caching: cache cleared"));
        Assert.Equal(1, PlayerPrefs.GetInt("CachingCleanVer", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("BundleTryVer", 0));

        // Back to Logo (as the language change does): the settings are kept, nothing is cleared, the gauge stays hidden.
        m_captions.Clear();
        Start();
        Assert.Equal("Logo", ActiveScene);
        Assert.True(Run(() => ActiveScene == "MainMenu"));
        Assert.Equal(1, Count("Caching: cache cleared"));
        Assert.Empty(m_captions);

        // A higher CleanVer on the server clears once more.
        File.WriteAllText(Path.Combine(m_strWww, "game/info/info_bundle3.xml"),
            File.ReadAllText(Path.Combine(m_strWww, "game/info/info_bundle3.xml")).Replace("CleanVer=\"1\"", "CleanVer=\"2\""));
        Start();
        Assert.True(Run(() => ActiveScene == "MainMenu"));
        Assert.Equal(2, Count("Caching: cache cleared"));
        Assert.Equal(2, PlayerPrefs.GetInt("CachingCleanVer", 0));
        Assert.Empty(m_captions);
    }

    [Fact]
    public void RefusedSignInShowsLoginButton_TapAfterSignInPatches_EscapeAsksToQuit()
    {
        // Sign-in is refused: the login button appears and no patch starts, and the Escape checks
        // follow.
        Social.StandInRefuse = true;
        Start();
        Transform button = Logo.transform.Find("GoogleAuth");
        Assert.True(Run(() => button.gameObject.activeSelf));
        Assert.False(Logo.transform.Find("LoadingLabel").gameObject.activeSelf);
        // 3 s later, no bundle has been loaded or requested and the game is still on Logo.
        PlayerLoop.RunFor(3f);
        Assert.Equal(0, Bundles);
        Assert.Equal("Logo", ActiveScene);

        // Back on Logo with nothing open: the yes/no quit dialog; Back again closes it.
        Input.SetKey(KeyCode.Escape, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        PlayerLoop.Frame();
        DialoguePopup dialog = UnityEngine.Object.FindObjectOfType<DialoguePopup>();
        Assert.NotNull(dialog);
        // The Button_No child marks this as the yes/no dialog.
        Assert.NotNull(dialog.transform.Find("Button_No"));
        Assert.Equal(StringManager.GetString(20200001), dialog.transform.Find("Window/MainDesc").GetComponent<UILabel>().text);
        Input.SetKey(KeyCode.Escape, true);
        PlayerLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        PlayerLoop.RunFor(0.2f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<DialoguePopup>());

        // Once sign-in is accepted, tapping the button shows the loading label and patches on to
        // MainMenu.
        Social.StandInRefuse = false;
        Logo.OnClickGoogleLogin();
        Assert.True(Logo.transform.Find("LoadingLabel").gameObject.activeSelf);
        Assert.True(Run(() => ActiveScene == "MainMenu"));
        Assert.False(button.gameObject.activeSelf);
        Assert.True(AssetBundleManager.m_LoadedAssetBundles.ContainsKey("bgm"));
    }

    [Fact]
    public void KoreanFirstRunFallsBackToEnglishOutsideServerMask_ElseWaitsForPolicyConsent()
    {
        // Settings enabling English only: the start saves English, asks no consent and loads the English voices.
        Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "Korean");
        string info = Path.Combine(m_strWww, "info/info_android_noar3.xml");
        string xml = File.ReadAllText(info);
        File.WriteAllText(info, xml.Replace("lang=\"3\"", "lang=\"1\""));
        Start();
        // Waiting for either outcome lets the next assert show which one came.
        Assert.True(Run(() => ActiveScene == "MainMenu" || UnityEngine.Object.FindObjectOfType<Panel_Policy>() != null));
        Assert.Equal("MainMenu", ActiveScene);
        Assert.Equal((int)SystemLanguage.English, PlayerPrefs.GetInt(StringManager.REG_LANGUAGE_KEY));
        Assert.Equal("Toy House", StringManager.GetString(20100001));
        Assert.True(AssetBundleManager.m_LoadedAssetBundles.ContainsKey("english_cmd"));

        // A new install against settings enabling Korean.
        File.WriteAllText(info, xml);
        PlayerLoop.Reset();
        File.Delete(Path.Combine(DataDir, "prefs.txt"));
        ServiceManager.ms_bCDNLoaded = false;
        Host.Scenes.Register();
        Start();
        Assert.True(Run(() => UnityEngine.Object.FindObjectOfType<Panel_Policy>() != null));
        Panel_Policy policy = UnityEngine.Object.FindObjectOfType<Panel_Policy>();
        Assert.Equal(m_strBase + "policy/privacy.html", policy.GetComponentInChildren<WebViewObject>().Url);
        UIToggle toggle = policy.GetComponentInChildren<UIToggle>();
        Assert.Equal("동의합니다", toggle.transform.Find("Label").GetComponent<UILabel>().text);
        Assert.Equal("서비스 이용약관", policy.transform.Find("WebViewBG/Label").GetComponent<UILabel>().text);

        // Without consent, 5 s pass with no bundle.
        PlayerLoop.RunFor(5f);
        Assert.Equal(0, Bundles);

        // Ticking consent saves 1 under REG_POLICY_CHECK. Bundles start, the panel closes, and the
        // Korean voice bundle is loaded.
        toggle.value = true;
        policy.OnChangeToggle(toggle);
        Assert.Equal(1, PlayerPrefs.GetInt(GameUtil.REG_POLICY_CHECK, 0));
        Assert.True(Run(() => Bundles > 0));
        Assert.Null(UnityEngine.Object.FindObjectOfType<Panel_Policy>());
        Assert.True(Run(() => ActiveScene == "MainMenu"));
        Assert.True(AssetBundleManager.m_LoadedAssetBundles.ContainsKey("korean_cmd"));
    }

    [Fact]
    public void PatchListAndBundleFailingOnceAreFetchedAgain()
    {
        // The patch list missing at first: the internet popup asks, and its OK fetches it again.
        string list = Path.Combine(m_strWww, "game/info/info_bundle3.xml");
        // The patch list is hidden so its first fetch fails.
        File.Move(list, list + "_gone");
        Start();
        Assert.True(Run(() => UnityEngine.Object.FindObjectOfType<DialoguePopup>() != null));
        DialoguePopup dialog = UnityEngine.Object.FindObjectOfType<DialoguePopup>();
        Assert.Equal(StringManager.GetString(20200015), dialog.transform.Find("Window/MainDesc").GetComponent<UILabel>().text);
        File.Move(list + "_gone", list);

        string bgm = Path.Combine(m_strWww, "game/bundle/bgm");
        // The bgm bundle folder is hidden before the OK. The list then loads, but the first bundle
        // fails.
        Directory.Move(bgm, bgm + "_gone");
        dialog.OnButtonYes();
        // The failed bundle shows a caption that starts with 1 / 2(retry) and contains 404.
        Assert.True(Run(() => m_captions.Exists(c => c.StartsWith("1 / 2(retry)"))));
        Assert.Contains("404", m_captions.Find(c => c.Contains("(retry)")));
        Assert.Equal("Logo", ActiveScene);

        // Once the folder is back, the retry loads bgm and the last caption is 2 / 2.
        Directory.Move(bgm + "_gone", bgm);
        Assert.True(Run(() => ActiveScene == "MainMenu"));
        Assert.True(AssetBundleManager.m_LoadedAssetBundles.ContainsKey("bgm"));
        Assert.Equal("2 / 2", m_captions[m_captions.Count - 1]);
    }

    [Fact]
    public void ClosedServiceShowsClosedPopupAndDownloadsNothing()
    {
        string info = Path.Combine(m_strWww, "info/info_android_noar3.xml");
        // Marking the service as closed in the served info shows its popup, downloads nothing and
        // never starts sign-in.
        File.WriteAllText(info, File.ReadAllText(info).Replace("open=\"1\"", "open=\"0\""));
        Start();
        PlayerLoop.RunFor(5f);

        DialoguePopup dialog = UnityEngine.Object.FindObjectOfType<DialoguePopup>();
        Assert.NotNull(dialog);
        Assert.Equal(StringManager.GetString(20200021), dialog.transform.Find("Window/MainDesc").GetComponent<UILabel>().text);
        Assert.Equal(0, Bundles);
        Assert.Equal(0, Count("Sign-in"));
        Assert.Equal("Logo", ActiveScene);
    }

    [Fact]
    public void VersionCheckComparesMinThenWeakVersion()
    {
        // Only the persistent objects are built; the test calls LoadCDNString directly.
        PlayerLoop.Build(Host.Scenes.Persistent);
        string xml = File.ReadAllText(Path.Combine(m_strWww, "info/info_android_noar3.xml"));
        // check rewrites the minimum and weak versions in the served info, parses it into
        // ServiceManager and returns ms_iVersionCheck.
        Func<string, string, int> check = (min, weak) =>
        {
            ServiceManager.ms_strCDNString = xml.Replace("minversion=\"1.0.0\"", "minversion=\"" + min + "\"")
                .Replace("weakversion=\"1.0.0\"", "weakversion=\"" + weak + "\"");
            Assert.True(ServiceManager.LoadCDNString());
            return ServiceManager.ms_iVersionCheck;
        };
        // The results place the running version at 1.0.0 or above and below 1.0.1. A minimum above
        // it gives 1, even with weak 0.0.0, so the minimum is checked first. A weak version above
        // it gives 2, and neither gives 0.
        Assert.Equal(1, check("1.0.1", "1.0.1"));
        Assert.Equal(1, check("2.0.0", "0.0.0"));
        Assert.Equal(2, check("1.0.0", "1.1.0"));
        Assert.Equal(2, check("0.9.9", "1.0.1"));
        Assert.Equal(0, check("1.0.0", "1.0.0"));
        Assert.Equal(0, check("0.9.9", "0.10.0"));

        // The preview length reads the same on a device whose decimal separator is a comma.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // Under de-DE, preview 0.5 must still be read as 0.5. The finally restores the culture for
        // later tests.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            xml = xml.Replace("preview=\"30\"", "preview=\"0.5\"");
            check("1.0.0", "1.0.0");
            Assert.Equal(0.5f, (float)Singleton<RecvGlobalData>.Instance.m_fMaxPreview);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
