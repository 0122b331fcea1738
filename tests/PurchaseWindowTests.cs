/*
 * Covers the stage purchase flow, dialog and window management, the settings window, the policy
 * panels and the language picker, all against scenes built in code. The constructor unsets the
 * server URL variable, clears the global data singleton, loads the string tables, and registers
 * builders for Demo03 (a stage) and MainMenu. Dispose stops the server that StartServer may have
 * begun and resets the volume and drag-speed statics that the settings test changes. Small helpers
 * load scenes, find UI objects and labels, capture console output around an action, and sign the
 * player in.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// J7 purchase and preview, J8 windows and dialogs, J9 settings window, the J3 language picker.
public class PurchaseWindowTests : GameTest
{
    /// <summary>
    /// Only StartServer sets this field. When it is still null, Dispose has no server to stop.
    /// </summary>
    Server.GameServer m_server;
    /// <summary>
    /// Taken after Clear. The tests use it as shorthand for RecvGlobalData.Instance.
    /// </summary>
    readonly RecvGlobalData g;

    public PurchaseWindowTests()
    {
        // Unset, so tests that never call StartServer run without a server URL.
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", null);
        RecvGlobalData.Instance.Clear();
        g = RecvGlobalData.Instance;
        StringManager.InitManager(); // the Logo has loaded the tables before any of these windows
        // From here on, loading Demo03 or MainMenu runs Scene to build its content.
        PlayerLoop.RegisterScene("Demo03", () => Scene(true));
        PlayerLoop.RegisterScene("MainMenu", () => Scene(false));
    }

    public override void Dispose()
    {
        // The base cleanup runs first, then the server stops, then the statics and global data are
        // reset.
        base.Dispose();
        if (m_server != null) m_server.Stop();
        // These are the values the settings sliders change; they go back to 1 for both volumes and
        // 0.15 for drag speed.
        SoundManager.m_fBGMVolume = SoundManager.m_fUISoundVolume = 1f;
        CameraBase.ms_fDragSpeed = 0.15f;
        RecvGlobalData.Instance.Clear();
    }

    // A stage (or the main menu: no balloon, no record button) as TopMenu and RecordUI look them up.
    static void Scene(bool stage)
    {
        Host.Scenes.Persistent();
        Transform root = Host.Scenes.UIRootObject();
        N("Packets", root).AddComponent<CommonWebPacketProcess>();
        GameObject top = N("TopMenu", root);
        // The main menu gets only the packet processor and TopMenu. A stage also gets the balloon
        // with its labels and the record UI.
        if (stage)
        {
            Transform balloon = N("Balloon", top.transform).transform;
            N("Description", balloon).AddComponent<UILabel>();
            N("Label", N("BuyButton", balloon).transform).AddComponent<UILabel>();
            GameObject rec = N("RecordUI", root);
            N("Label", rec.transform).AddComponent<UILabel>();
            GameObject voice = N("Voice", rec.transform);
            voice.AddComponent<UISprite>(); voice.AddComponent<UIButton>(); voice.AddComponent<TweenScale>().enabled = false;
            // RecordUI is added after its Label and Voice children exist, and TopMenu is added
            // last, so whatever they look up is already in place.
            rec.AddComponent<RecordUI>();
        }
        top.AddComponent<TopMenu>();
    }

    static GameObject N(string name, Transform parent) => Host.Scenes.Node(name, parent);
    /// <summary>
    /// After loading, 0.07 s of frames run so the new scene's objects have started.
    /// </summary>
    static void Load(string scene) { SceneManager.LoadScene(scene); PlayerLoop.RunFor(0.07f); }
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    static string Text(Component c, string path) => c.transform.Find(path).GetComponent<UILabel>().text;
    static DialoguePopup Dlg => Object.FindObjectOfType<DialoguePopup>();
    /// <summary>
    /// Reads the main text of whichever dialog popup FindObjectOfType returns.
    /// </summary>
    static string Desc => Text(Dlg, "Window/MainDesc");

    /// <summary>
    /// Redirects Console.Out to a StringWriter while the action runs and restores it in a finally,
    /// even if the action throws. Returns everything written in the meantime.
    /// </summary>
    static string Logged(Action run)
    {
        TextWriter old = Console.Out, w = new StringWriter();
        Console.SetOut(w);
        try { run(); } finally { Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>
    /// Starts the game server, keeps it for Dispose, and publishes the base URL it returns through
    /// STUB_SERVER_URL.
    /// </summary>
    void StartServer() => Environment.SetEnvironmentVariable("STUB_SERVER_URL", (m_server = new Server.GameServer()).Start());
    /// <summary>
    /// Authenticates with an empty callback, then runs 0.1 s so the sign-in result arrives.
    /// </summary>
    static void SignIn() { Social.localUser.Authenticate((bool ok) => { }); PlayerLoop.RunFor(0.1f); }

    /// <summary>
    /// Stage 3 is played with a 30 s preview. A countdown runs in the balloon, the buy popup opens
    /// at the limit, the store declines a Yes, and No returns to MainMenu.
    /// </summary>
    [Fact]
    public void Preview_CountdownThenBuyPopup_Declined_No()
    {
        g.Init();
        g.m_fMaxPreview = 30f;
        Load("Demo03");
        // Starting a purchase before InitIAP has run sends the game back to MainMenu.
        g.PurchaseStart(); // store not ready yet
        PlayerLoop.Frame();
        Assert.Equal("MainMenu", ActiveScene);

        g.InitIAP();
        PlayerLoop.Frame();
        // After InitIAP, the store's price for stage 3 is $0.99.
        Assert.Equal("$0.99", g.GetStagePrice(3));

        g.ChoiseStage(3);
        Load("Demo03");
        UILabel desc = TopMenu.Instance.transform.Find("Balloon/Description").GetComponent<UILabel>();
        Assert.False(RecordUI.Instance.gameObject.activeSelf);
        // After 10 s the label reads 20 of 30 left. 25 more seconds, 35 in all, pass the 30 s
        // limit: one buy popup is up and the count stays at 0.
        PlayerLoop.RunFor(10f);
        Assert.Equal("Free preview: 20 of 30 seconds left", desc.text);
        PlayerLoop.RunFor(25f);
        Assert.Single(All<BuyPopup>());
        Assert.Equal("Free preview: 0 of 30 seconds left", desc.text);

        BuyPopup popup = All<BuyPopup>()[0];
        Assert.Equal("3", popup.transform.Find("Window/AppIcon/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("Ball Game", Text(popup, "Window/AppIcon/LabelBG/AppName"));
        Assert.Equal("$0.99", Text(popup, "Window/LabelPrice/Price"));

        // Yes closes the popup for the store round trip. Within 0.3 s the decline brings it back,
        // and the item is still not owned.
        popup.OnClickYes();
        PlayerLoop.Frame();
        Assert.Empty(All<BuyPopup>());
        PlayerLoop.RunFor(0.3f); // declined
        Assert.Single(All<BuyPopup>());
        Assert.False(g.CheckItem());

        All<BuyPopup>()[0].OnClickNo();
        PlayerLoop.Frame();
        Assert.Equal("MainMenu", ActiveScene);
    }

    /// <summary>
    /// The store approves but the server refuses. A dialog shows "0" and a fixed description; after
    /// its OK the buy popup returns, and the store confirms the pending purchase only after a
    /// delay.
    /// </summary>
    [Fact]
    public void Approved_ServerRefuses_DialogThenBuyPopup_ConfirmIn5s()
    {
        StartServer();
        g.Init();
        g.InitIAP();
        g.m_strID = "buyer";
        g.ChoiseStage(3);
        Load("Demo03"); // preview 0: the buy popup opens at once
        // The login packet goes to the running server. A non-zero m_lIdx marks that the server has
        // answered.
        CommonWebPacketProcess.Instance.Send_Packet_Login();
        Assert.True(PlayerLoop.RunUntil(() => g.m_lIdx != 0, 2f));
        Assert.Single(All<BuyPopup>());

        StandInStore.ApproveNextPurchase();
        All<BuyPopup>()[0].OnClickYes();
        Assert.True(PlayerLoop.RunUntil(() => Dlg != null, 3f));
        Assert.Equal("0", Desc);
        Assert.Equal(StringManager.GetString(20200031), Text(Dlg, "Window/Desc"));

        Dlg.OnButtonYes();
        // Nothing is confirmed 4 s after OK, but the log holds the confirmation for the current
        // product id 1.2 s later. The confirmation therefore falls between 4 and 5.2 s after OK.
        string log = Logged(() => PlayerLoop.RunFor(4f));
        Assert.Single(All<BuyPopup>());
        Assert.DoesNotContain("confirmed pending", log);
        log = Logged(() => PlayerLoop.RunFor(1.2f));
        Assert.Contains("Store confirmed pending purchase " + g.m_strNowProductID, log);
        Assert.False(g.CheckItem());
    }

    /// <summary>
    /// A purchase that the store reports as a duplicate is confirmed within 0.3 s without any
    /// server, and the sign packet is still sent.
    /// </summary>
    [Fact]
    public void Duplicate_ConfirmsAndSendsSign()
    {
        g.Init();
        g.InitIAP();
        // A 100 s preview keeps the popup closed during the test, so OnClickBuyPopup opens it.
        // m_lIdx 1 counts as logged in.
        g.m_fMaxPreview = 100f;
        g.m_lIdx = 1; // logged in; no server answers here
        g.ChoiseStage(4);
        Load("Demo03");
        TopMenu.Instance.OnClickBuyPopup();
        PlayerLoop.Frame();
        StandInStore.DuplicateNextPurchase();
        All<BuyPopup>()[0].OnClickYes();
        string log = Logged(() => PlayerLoop.RunFor(0.3f));
        Assert.Contains("Store confirmed pending purchase " + g.m_strNowProductID, log);
        // Packet_IAPSign was sent: it fails here and after its retries the internet dialog replaces the buy popup.
        Assert.True(PlayerLoop.RunUntil(() => Dlg != null, 3f));
        Assert.Equal(StringManager.GetString(20200015), Desc);
    }

    /// <summary>
    /// Stage 1 is owned, so no balloon is shown. Back while recording stops the recording before
    /// leaving. On MainMenu, Back opens the quit dialog and Escape toggles it.
    /// </summary>
    [Fact]
    public void Back_AfterRecordingStops_QuitDialog_Escape()
    {
        g.Init();
        g.ChoiseStage(1); // owned
        Load("Demo03");
        Assert.False(TopMenu.Instance.transform.Find("Balloon").gameObject.activeSelf);
        RecordUI.Instance.OnRecordButtonClick();
        Assert.True(PlayerLoop.RunUntil(() => g.m_bRecord, 1f));

        // Back does not leave in the same frame. The scene is still Demo03 after one frame,
        // MainMenu follows within a second, and recording is off by then.
        TopMenu.Instance.OnClickBack();
        PlayerLoop.Frame();
        Assert.Equal("Demo03", ActiveScene);
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "MainMenu", 1f));
        Assert.False(g.m_bRecord);

        PlayerLoop.Frame();
        TopMenu.Instance.OnClickBack();
        Assert.Equal(StringManager.GetString(20200001), Desc);
        Assert.Equal(StringManager.GetString(20200018), Text(Dlg, "Window/Desc"));
        // One Escape press is the key down for one frame and then up for one frame.
        Action escape = () => { Input.SetKey(KeyCode.Escape, true); PlayerLoop.Frame(); Input.SetKey(KeyCode.Escape, false); PlayerLoop.Frame(); };
        escape(); // closes the dialog only
        Assert.Empty(All<DialoguePopup>());
        escape(); // nothing open: Back asks again
        Assert.Single(All<DialoguePopup>());
    }

    /// <summary>
    /// Checks the WindowManager rules: one dialog at a time, Back and ClearAll, windows destroyed
    /// behind its back, single settings, buy and policy windows, the cheat alert, and parenting to
    /// the UI root of the current scene.
    /// </summary>
    [Fact]
    public void Windows_Dialogs_OpenOnce_Back_ClearAll_Cheat_UIRoot()
    {
        SignIn(); // a closed setting window sends a signed-out player to Logo
        g.Init();
        g.ChoiseStage(1);
        Load("MainMenu");
        WindowManager wm = WindowManager.Instance;
        int yes = 0, no = 0;
        // The second dialog is not opened while the first is up. Only one exists, and its Yes adds
        // 1; the 10 from the OK callback never arrives.
        wm.OpenDialogPopup(ePopupType.Popup_Yesno, 20200001, () => yes++, () => no++, 20200018);
        wm.OpenDialogPopup(ePopupType.Popup_OK, 20200015, () => yes += 10);
        Assert.Single(All<DialoguePopup>());
        Dlg.OnButtonYes();
        PlayerLoop.Frame();
        Assert.Equal((1, 0), (yes, no));
        Assert.Empty(All<DialoguePopup>());

        wm.OpenDialogPopup(ePopupType.Popup_Yesno, "Q", null, () => yes++, () => no++);
        Assert.True(wm.CloseForBack());
        PlayerLoop.Frame();
        Assert.Equal((1, 1), (yes, no)); // closed without a button counts as No
        // Back on an OK dialog leaves it open, yet CloseForBack still returns true.
        wm.OpenDialogPopup(ePopupType.Popup_OK, "Info", null, () => yes++, () => no++);
        Assert.True(wm.CloseForBack());
        PlayerLoop.Frame();
        Assert.Single(All<DialoguePopup>()); // Back leaves an OK dialog open
        // ClearAll closes the OK dialog and fires its No callback, raising no to 2. It returns
        // true when something was closed and false when nothing is open.
        Assert.True(wm.ClearAll());
        PlayerLoop.Frame();
        Assert.Equal((1, 2), (yes, no));
        Assert.False(wm.ClearAll());
        wm.OpenDialogPopup(ePopupType.Popup_OK, "Info", null, null);
        Object.Destroy(Dlg.gameObject); // gone with the AR scene, which then forgets its windows
        PlayerLoop.Frame();
        // After the dialog's object is destroyed directly, ClearAllJustNull makes the manager
        // forget it, so CloseForBack finds nothing and returns false.
        wm.ClearAllJustNull();
        Assert.False(wm.CloseForBack());

        // Opening settings twice gives one window. Opening the buy popup removes the settings
        // window, and a second OpenBuyPopup adds no further popup.
        wm.OpenSettingWindow();
        wm.OpenSettingWindow();
        Assert.Single(All<SettingWindow>());
        wm.OpenBuyPopup();
        wm.OpenBuyPopup();
        PlayerLoop.Frame();
        Assert.Empty(All<SettingWindow>());
        Assert.Single(All<BuyPopup>());
        // CloseForBack returns true, but CloseBuyPopup still finds the popup open and closes it.
        // After that, Back has nothing left to close.
        Assert.True(wm.CloseForBack());
        Assert.True(wm.CloseBuyPopup());
        Assert.False(wm.CloseForBack());

        // In a dev build CheatDetect only logs the analytics event. With m_bIsDev false it also
        // opens a dialog.
        string log = Logged(() => ServiceManager.Instance.CheatDetect());
        Assert.Contains("FirebaseAnalytics event CheatDetect", log);
        Assert.Empty(All<DialoguePopup>()); // dev build: logged only
        g.m_bIsDev = false;
        ServiceManager.Instance.CheatDetect();
        Assert.Equal("Cheat Dectect !!", Desc); // its OK quits; not pressed here
        wm.ClearAll();

        // OpenPolicyPopup keeps a single panel and shows ms_strPolicyURL2 in its web view.
        // ClosePolicyPopup returns true once and false when the panel is already gone.
        ServiceManager.ms_strPolicyURL2 = "policy2";
        wm.OpenPolicyPopup(null);
        wm.OpenPolicyPopup(null);
        Assert.Single(All<Panel_Policy>());
        Assert.Equal(ServiceManager.ms_strPolicyURL2, All<WebViewObject>()[0].Url);
        Assert.True(wm.ClosePolicyPopup());
        Assert.False(wm.ClosePolicyPopup());

        Load("Demo03"); // the new scene's UI root is handed over
        wm.OpenSettingWindow();
        Assert.Same(GameObject.Find("UI Root").transform, All<SettingWindow>()[0].transform.parent);
    }

    /// <summary>
    /// A two-toggle policy panel is built by hand under the UI root. Its callback must run exactly
    /// once, when both boxes are ticked.
    /// </summary>
    [Fact]
    public void Policy2_CallbackOnceBothTicked()
    {
        Load("MainMenu");
        GameObject p = N("Policy2", GameObject.Find("UI Root").transform);
        N("Sprite_BG", p.transform).AddComponent<UISprite>();
        Transform group = N("Group_Button", p.transform).transform;
        UIToggle[] ticks = new UIToggle[2];
        WebViewObject[] webs = new WebViewObject[2];
        for (int i = 0; i < 2; ++i)
        {
            ticks[i] = N("Toggle_Check_" + (i + 1), group).AddComponent<UIToggle>();
            GameObject web = N("WebViewBG_" + (i + 1), p.transform);
            web.AddComponent<UIWidget>().SetDimensions(600, 400);
            webs[i] = web.AddComponent<WebViewObject>();
        }
        Panel_Policy2 panel = p.AddComponent<Panel_Policy2>();
        // The panel takes the UI camera from WindowManager.
        panel.m_kCamera = WindowManager.Instance.GetUICamera();
        int agreed = 0;
        panel.SetUIPolicy("terms", "privacy", () => agreed++);
        Assert.True(webs[0].GetVisibility());

        // tap flips a toggle and calls the handler that matches it, as a click would.
        Action<int> tap = i => { ticks[i].value = !ticks[i].value; if (i == 0) panel.OnChangeToggle_1(ticks[0]); else panel.OnChangeToggle_2(ticks[1]); };
        // Ticking the first box saves 1 under REG_POLICY_CHECK + "1" but does not call back yet.
        tap(0);
        Assert.Equal((0, 1), (agreed, PlayerPrefs.GetInt(GameUtil.REG_POLICY_CHECK + "1")));
        // Ticking the second box while the first is ticked calls back once, hides the first web
        // view and blanks the second.
        tap(1);
        Assert.Equal(1, agreed);
        Assert.False(webs[0].GetVisibility());
        Assert.Equal("about:blank", webs[1].Url);
        // Unticking and then ticking the second box again does not call back a second time.
        tap(1);
        tap(1);
        Assert.Equal(1, agreed);
    }

    /// <summary>
    /// The settings window is shown against a running server. Sliders are read from and written to
    /// PlayerPrefs and statics, and Google sign-in and sign-out are driven through the Firebase
    /// user and the global login flags.
    /// </summary>
    [Fact]
    public void Settings_Sliders_GoogleLoginLogout()
    {
        StartServer();
        // Saved preferences are seeded before the window opens. A saved quality level of 1 shows
        // as slider value 0.5.
        PlayerPrefs.SetFloat("bgm", 0.2f); PlayerPrefs.SetFloat("sfx", 0.3f); PlayerPrefs.SetFloat("drag", 0.4f); PlayerPrefs.SetInt("quality", 1);
        Load("MainMenu");
        TopMenu.Instance.OnClickSetting();
        SettingWindow w = All<SettingWindow>()[0];
        Assert.Equal((0.2f, 0.3f, 0.4f, 0.5f), (w.bgmSlider.value, w.sfxSlider.value, w.dragSlider.value, w.qualitySlider.value));
        Assert.False(w.policyButton.gameObject.activeSelf); // English

        w.bgmSlider.value = 0.8f; w.OnSliderChange_BGM();
        w.sfxSlider.value = 0.6f; w.OnSliderChange_SFX();
        w.dragSlider.value = 1f; w.OnSliderChange_CameraSpeed();
        Assert.Equal((0.8f, 0.8f), (PlayerPrefs.GetFloat("bgm"), SoundManager.m_fBGMVolume));
        Assert.Equal((0.6f, 0.6f), (PlayerPrefs.GetFloat("sfx"), SoundManager.m_fUISoundVolume));
        // A drag slider value of 1 is saved as 1, while the camera drag speed becomes 0.3.
        Assert.Equal((1f, 0.3f), (PlayerPrefs.GetFloat("drag"), CameraBase.ms_fDragSpeed));
        // Slider 0 gives quality level 0 and a target frame rate of 50.
        w.qualitySlider.value = 0f; w.OnSliderChange_Quality();
        Assert.Equal((0, 0, 50), (PlayerPrefs.GetInt("quality"), QualitySettings.GetQualityLevel(), Application.targetFrameRate));

        // 1.1 s passes before each OnClickGoogle.
        PlayerLoop.RunFor(1.1f);
        Transform mark = w.transform.Find("Window/Body/FirebaseLogin");
        Assert.Equal("Google Login", Text(w, "Window/Body/GoogleAuth/Label"));
        Assert.False(mark.gameObject.activeSelf);
        w.OnClickGoogle();
        Assert.True(PlayerLoop.RunUntil(() => Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser != null, 3f));
        // Firebase answers on a worker thread, as on the device; its result waits for the main thread.
        System.Threading.Thread.Sleep(100);
        // Right after the worker answers, neither the Firebase flag nor the mark is set yet.
        Assert.False(g.m_bLoginedFirebase || mark.gameObject.activeSelf);
        Assert.True(PlayerLoop.RunUntil(() => g.m_lIdx != 0 && g.m_bLoginedFirebase, 3f));
        PlayerLoop.Frame(); // the window's Update shows the mark
        Assert.True(mark.gameObject.activeSelf);
        Assert.Equal(("local-user", "Google Logout"), (Text(w, "Window/Body/Token"), Text(w, "Window/Body/GoogleAuth/Label")));
        Assert.NotNull(Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser);

        PlayerLoop.RunFor(1.1f);
        // The second click signs out. m_lIdx returns to 0, the flag and mark go off, and there is
        // no current user.
        w.OnClickGoogle();
        Assert.Equal(0L, (long)g.m_lIdx);
        Assert.False(g.m_bLoginedFirebase || mark.gameObject.activeSelf);
        Assert.Null(Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser);
        w.OnClickClose(); // signed out: back to Logo
        PlayerLoop.Frame();
        Assert.Equal("Logo", ActiveScene);
    }

    /// <summary>
    /// With Korean strings loaded and language mask 3, the policy button shows and opens
    /// ms_strPolicyURL2. Switching to English asks for a restart, and its Yes goes to Logo.
    /// </summary>
    [Fact]
    public void Settings_KoreanPolicy_LanguageChangeToLogo()
    {
        SignIn();
        StringManager.LoadStrings(SystemLanguage.Korean);
        ServiceManager.ms_iLanguageEnable = 3;
        ServiceManager.ms_strPolicyURL2 = "policy2";
        Load("MainMenu");
        WindowManager.Instance.OpenSettingWindow();
        SettingWindow w = All<SettingWindow>()[0];
        Assert.True(w.policyButton.gameObject.activeSelf);
        w.OnClickPolicy();
        Assert.Equal(ServiceManager.ms_strPolicyURL2, Application.LastOpenedURL);

        // The new language takes effect when the window closes. A notice appears and the scene
        // stays MainMenu until the notice's Yes.
        w.GetComponentInChildren<UIPopupList>().value = "English";
        w.OnClickClose();
        PlayerLoop.Frame();
        Assert.Equal("The language has changed. The game will start again.", Desc);
        Assert.Equal("MainMenu", ActiveScene);
        Dlg.OnButtonYes();
        PlayerLoop.Frame();
        Assert.Equal("Logo", ActiveScene);
    }

    /// <summary>
    /// LanguageSetting builds its list from the mask, while its value stays on the current
    /// language. Choosing an item saves it, switches the current language and reloads the strings.
    /// </summary>
    [Fact]
    public void LanguagePicker_MaskCurrentPick()
    {
        ServiceManager.ms_iLanguageEnable = 2; // Korean only
        GameObject picker = new GameObject("Language");
        UIPopupList list = N("PopupList", picker.transform).AddComponent<UIPopupList>();
        picker.AddComponent<LanguageSetting>();
        Assert.Equal(new[] { "Korean" }, list.items.ToArray());
        Assert.Equal("English", list.value);

        list.value = "Korean";
        Assert.Equal((int)SystemLanguage.Korean, PlayerPrefs.GetInt(StringManager.REG_LANGUAGE_KEY));
        Assert.Equal(SystemLanguage.Korean, StringManager.g_eCurrLanguage);
        Assert.Equal("장난감 집", StringManager.GetString(20100001));
    }
}
