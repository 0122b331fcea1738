// Main menu (J4), stage start (J5) and server packets with retries (J6), after a start against the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Each test gets its own local server. The constructor starts it and Dispose stops it.
    /// </summary>
    readonly Server.GameServer m_server = new Server.GameServer();
    readonly TextWriter m_console = Console.Out;
    /// <summary>
    /// Collects the game's console output, which Tries searches for logged attempts.
    /// </summary>
    readonly StringWriter m_log = new StringWriter();

    public MainMenuTests()
    {
        // The synchronized writer keeps writes coming from several threads from interleaving in
        // the log.
        Console.SetOut(TextWriter.Synchronized(m_log));
        // The scripts read the server address from STUB_SERVER_URL.
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", m_server.Start());
        RecvGlobalData.Instance.Clear();
        Host.Scenes.Register();
        // Each stage scene loads as a single Stage object, which is enough for checks on which
        // scene became active.
        foreach (string scene in new[] { "Demo01", "Demo02", "World_Toy_AOS2" })
            PlayerLoop.RegisterScene(scene, () => new GameObject("Stage"));
    }

    public override void Dispose()
    {
        m_server.Stop();
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", null);
        // The console is restored only after the server stops.
        Console.SetOut(m_console);
        base.Dispose();
    }

    // Logo → MainMenu; returns before MainMenuLogic starts.
    static void StartUp()
    {
        SceneManager.LoadScene("Logo");
        // Waits up to 60 s of loop time for Logo to hand over to MainMenu.
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "MainMenu", 60f));
    }

    static RecvGlobalData Data => RecvGlobalData.Instance;
    static T Find<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();
    /// <summary>
    /// Finds a component below the card named Card plus the number. For example,
    /// Part&lt;UILabel&gt;(3, "TextBG/Label") is the label of Card3.
    /// </summary>
    static T Part<T>(int card, string path) where T : Component => GameObject.Find("Card" + card).transform.Find(path).GetComponent<T>();
    static MainMenuCard Card(int i) => Find<MainMenuCard>("Card" + i);
    static DialoguePopup Dialog => UnityEngine.Object.FindObjectOfType<DialoguePopup>();

    // The tries the game logged for one protocol ("<protocol> …\n<try> / <max>").
    string Tries(string protocol) => string.Join(",", Regex.Matches(m_log.ToString(), protocol + " [^\n]*\n(\\d) / 3").Select(m => m.Groups[1].Value));

    /// <summary>
    /// Restarts on the same port, so the address in STUB_SERVER_URL stays valid.
    /// </summary>
    void RestartServer() => m_server.Start(new Uri(m_server.BaseUrl).Port);

    [Fact]
    public void MainMenu_LogsInSignsInToFirebaseAndShowsCards()
    {
        StartUp();
        // Login has finished once m_lIdx is non-zero, and this first login gets index 1.
        Assert.True(PlayerLoop.RunUntil(() => Data.m_lIdx != 0, 5f));
        // The sign-in answers on a worker thread, as on the device; the flag is set on the main thread.
        Assert.True(PlayerLoop.RunUntil(() => Data.m_bLoginedFirebase, 1f));
        Assert.Equal(1L, (long)Data.m_lIdx);
        Assert.NotNull(Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser);

        // The first card's title is the string with id 20100001, which the loop then checks along
        // with the six other cards.
        Assert.Equal("Toy House", Part<UILabel>(1, "TextBG/Label").text);
        for (int i = 1; i <= 7; ++i)
        {
            Assert.Equal(StringManager.GetString(20100000 + i), Part<UILabel>(i, "TextBG/Label").text);
            Assert.Equal(i.ToString(), Part<UISprite>(i, "Icon").spriteName);
        }
        // Cards 1, 3 and 6 use the free, premium and AR styles, and the AR card shows both the
        // Premium and the AR badge.
        Assert.Equal(new[] { "main_label_bg_01free", "FreeLine", "bg_free" }, Sprites(1));
        Assert.Equal(new[] { "main_label_bg_02premium", "PremiumLine", "bg_premium" }, Sprites(3));
        Assert.Equal(new[] { "main_label_bg_03ar", "ARLine", "bg_ar" }, Sprites(6));
        Assert.Equal(new[] { true, false, false }, Badges(1));
        Assert.Equal(new[] { false, true, false }, Badges(3));
        Assert.Equal(new[] { false, true, true }, Badges(6));
        Assert.Equal(new Color(167f / 255f, 0f, 59f / 255f), Part<UILabel>(3, "TextBG/Label").effectColor);
        Assert.Equal(new Color(50f / 255f, 103f / 255f, 0f), Part<UILabel>(6, "TextBG/Label").effectColor);

        Find<MainMenuLogic>("MainMenuLogic").ClickBanner();
        // The banner opens banner.html on the game server.
        Assert.Equal(m_server.BaseUrl + "banner.html", Application.LastOpenedURL);
    }

    static string[] Sprites(int i) => new[] { "TextBG", "Icon/Line", "Icon/BG" }.Select(p => Part<UISprite>(i, p).spriteName).ToArray();
    static bool[] Badges(int i) => new[] { "Free", "Premium", "AR" }.Select(p => Part<Transform>(i, "Icon/" + p).gameObject.activeSelf).ToArray();

    [Fact]
    public void MainMenu_HidesArCardsAndHandlesSignedOutUser()
    {
        StartUp();
        Assert.True(PlayerLoop.RunUntil(() => Data.m_lIdx != 0, 5f));

        // openar="0": AR cards are hidden.
        ServiceManager.ms_iOpenAR = 0;
        // ms_iOpenAR is static, so finally resets it to 1 even when an assertion fails.
        try
        {
            SceneManager.LoadScene("MainMenu");
            PlayerLoop.Frame();
            // Hidden cards are reached through Cards and transform.Find, because GameObject.Find
            // does not return inactive objects.
            Assert.False(GameObject.Find("Cards").transform.Find("Card6").gameObject.activeSelf);
            Assert.False(GameObject.Find("Cards").transform.Find("Card7").gameObject.activeSelf);
            Assert.True(GameObject.Find("Card5").activeSelf);
        }
        finally { ServiceManager.ms_iOpenAR = 1; }

        // Signed out with the default type: login without social sign-in, under the test id.
        PlayGamesPlatform.Instance.SignOut();
        Data.g_eLoginSocialType = eSocialDefine.Social_None;
        Data.SocialLogin(eSocialDefine.Social_None);
        // Clearing m_lIdx lets the wait below detect the new login, which gets index 2.
        Data.m_lIdx = 0;
        SceneManager.LoadScene("MainMenu");
        Assert.True(PlayerLoop.RunUntil(() => Data.m_lIdx != 0, 5f));
        Assert.Equal(2L, (long)Data.m_lIdx);
        Assert.Equal("MainMenu", ActiveScene);

        // Signed out with Google chosen: back to Logo.
        Data.g_eLoginSocialType = eSocialDefine.Social_Google;
        SceneManager.LoadScene("MainMenu");
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "Logo", 2f));
    }

    [Fact]
    public void CardTap_StartsStageThroughServerAndLocksCards()
    {
        StartUp();
        // Only the first tap counts. The tap on card 3 while the first stage is starting leaves
        // m_iNowStage at 1.
        Card(1).OnClick();
        Card(3).OnClick();
        Assert.Equal(1, (int)Data.m_iNowStage);
        // The stage loads by way of the Empty scene, and the log records GameStart for index 1.
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "Empty", 5f));
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "Demo01", 5f));
        Assert.Contains("GameStart idx=1", m_log.ToString());
    }

    [Fact]
    public void CardTap_ArCardAndUncheckedStageSkipTheServer()
    {
        StartUp();
        Card(7).OnClick();
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "Empty", 5f));
        // The AR card plays bgm05 while the Empty scene is active.
        Assert.Equal("bgm05", GameObject.Find("MusicAudioSource").GetComponent<AudioSource>().clip.name);
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "World_Toy_AOS2", 5f));

        // check="0": straight to the stage, with the server gone.
        Data.m_bCheck = false;
        SceneManager.LoadScene("MainMenu");
        PlayerLoop.Frame();
        // The server stops after the menu has loaded, so only the card tap runs without it. With
        // m_bCheck off, the tap reaches Demo02 with no dialog.
        m_server.Stop();
        Card(2).OnClick();
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "Demo02", 5f));
        Assert.Null(Dialog);
    }

    [Fact]
    public void Login_RetriesThenAsksAndSucceedsAfterServerReturns()
    {
        StartUp();
        m_server.Stop();
        Assert.True(PlayerLoop.RunUntil(() => Dialog != null, 5f));
        // With the server gone, Packet_Login is tried three times before the dialog shows string
        // 20200015.
        Assert.Equal("1,2,3", Tries("Packet_Login"));
        Assert.Equal(StringManager.GetString(20200015), Dialog.transform.Find("Window/MainDesc").GetComponent<UILabel>().text);
        // Another second adds no tries while the dialog waits, and no login index is set.
        PlayerLoop.RunFor(1f);
        Assert.Equal("1,2,3", Tries("Packet_Login"));
        Assert.Equal(0L, (long)Data.m_lIdx);

        RestartServer();
        // Yes after the restart sends the login again, which succeeds and closes the dialog.
        Dialog.OnButtonYes();
        Assert.True(PlayerLoop.RunUntil(() => Data.m_lIdx != 0, 5f));
        Assert.Null(Dialog);
    }

    [Fact]
    public void EveryPacket_RetriesThenAsksAndOkSendsAgain()
    {
        StartUp();
        Assert.True(PlayerLoop.RunUntil(() => Data.m_lIdx != 0, 5f));
        m_server.Stop();
        var packets = new (string protocol, Action send)[]
        {
            ("Packet_StageStart", () => CommonWebPacketProcess.Instance.Send_Packet_StageStart()),
            ("Packet_IAP", () => CommonWebPacketProcess.Instance.Send_Packet_Packet_IAP("sign")),
            ("Packet_IAPSign", () => CommonWebPacketProcess.Instance.Send_Packet_IAPSign()),
        };
        foreach (var (protocol, send) in packets)
        {
            // For each packet: three tries, then a dialog. Yes sends three more tries and the
            // dialog appears again, so the log reads 1,2,3,1,2,3. Closing the dialog clears the
            // way for the next protocol.
            send();
            Assert.True(PlayerLoop.RunUntil(() => Dialog != null, 5f), protocol);
            Assert.Equal("1,2,3", Tries(protocol));
            Dialog.OnButtonYes();
            PlayerLoop.Frame();
            Assert.True(PlayerLoop.RunUntil(() => Dialog != null, 5f), protocol);
            Assert.Equal("1,2,3,1,2,3", Tries(protocol));
            WindowManager.Instance.CloseDialoguePopup();
            PlayerLoop.Frame();
        }

        // Back online, OK on a stage start reaches the stage.
        Data.m_iNowStage = 1;
        CommonWebPacketProcess.Instance.Send_Packet_StageStart();
        Assert.True(PlayerLoop.RunUntil(() => Dialog != null, 5f));
        RestartServer();
        Dialog.OnButtonYes();
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "Demo01", 5f));
    }
}
