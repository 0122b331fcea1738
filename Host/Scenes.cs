// The scenes and prefabs as the editor would have saved them: objects, children (named as the scripts find them), components and serialized fields.
using System.Collections.Generic;
using CodeStage.AdvancedFPSCounter;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds each scene and popup in code. Changing a node's name or parent here changes the path
    /// at which the game scripts find it.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Ties each scene name to its builder, so SceneManager.LoadScene with any of these three
        /// names runs the matching method; Main calls this before it loads Logo.
        /// </summary>
        public static void Register()
        {
            PlayerLoop.RegisterScene("Logo", Logo);
            PlayerLoop.RegisterScene("Empty", Empty);
            PlayerLoop.RegisterScene("MainMenu", MainMenu);
        }

        // Run inside a scene load or PlayerLoop.Build, so Awake comes after the fields are set.
        public static void Logo()
        {
            // Persistent comes first so the shared objects are made even when Logo is the first
            // scene; in later scenes it returns at once.
            Persistent();
            Transform root = UIRootObject();

            GameObject logo = Node("Logo", root);
            // The logo fades from fully transparent to opaque over one second.
            TweenAlpha fade = logo.AddComponent<TweenAlpha>();
            fade.from = 0f;
            fade.to = 1f;
            fade.duration = 1f;
            Node("GoogleAuth", logo.transform).AddComponent<UIButton>();
            Node("LoadingLabel", logo.transform).AddComponent<UILabel>();
            // The version label sits two levels down, on the inner of two nested nodes both named
            // ver.
            Node("ver", Node("ver", logo.transform).transform).AddComponent<UILabel>();
            CommonBar gauge = Bar("LoadingGauge", logo.transform);

            LogoLogic logic = logo.AddComponent<LogoLogic>();
            // LogoLogic's LoadingGauge field is given the gauge's transform, not the CommonBar
            // component itself.
            PlayerLoop.SetField(logic, "LoadingGauge", gauge.transform);
        }

        public static void Empty()
        {
            Persistent();
            Transform root = UIRootObject();

            // Unlike LogoLogic, SceneChanger's bar field gets the CommonBar component rather than
            // its transform.
            CommonBar bar = Bar("LoadingBar", root);
            SceneChanger changer = Node("SceneChanger", root).AddComponent<SceneChanger>();
            PlayerLoop.SetField(changer, "bar", bar);
        }

        public static void MainMenu()
        {
            Persistent();
            Transform root = UIRootObject();

            GameObject logic = Node("MainMenuLogic", root);
            logic.AddComponent<CommonWebPacketProcess>();
            logic.AddComponent<MainMenuLogic>();
            Node("TopMenu", root).AddComponent<TopMenu>();

            Transform cards = Node("Cards", root).transform;
            // Makes Card1 to Card7. Cards 1 and 2 are ECT_FREE, and 3 to 7 take the enum value
            // cast from 1. Cards 6 and 7 are also marked AR, so Card6 gets type 1 with isAR true.
            for (int i = 1; i <= 7; ++i)
                Card(cards, i, i <= 2 ? eMainMenuCardType.ECT_FREE : (eMainMenuCardType)1, i >= 6);
        }

        // The objects that live across scenes; made once, in whichever scene comes first.
        public static void Persistent()
        {
            // A WindowManager that already exists means the shared set was made by an earlier
            // scene, so nothing is built twice.
            if (Object.FindObjectOfType<WindowManager>() != null)
                return;

            WindowManager windows = Node("WindowManager", null).AddComponent<WindowManager>();
            // Each popup is built once as a template and stored in WindowManager by field name.
            // The lambdas wrap Dialogue so that BuildTemplate gets a parameterless builder, like
            // the other three.
            PlayerLoop.SetField(windows, "okPopup", PlayerLoop.BuildTemplate(() => Dialogue("Popup_OK", false)));
            PlayerLoop.SetField(windows, "yesnoPopup", PlayerLoop.BuildTemplate(() => Dialogue("Popup_YesNo", true)));
            PlayerLoop.SetField(windows, "buyPopup", PlayerLoop.BuildTemplate(BuyPopup));
            PlayerLoop.SetField(windows, "settingWindow", PlayerLoop.BuildTemplate(SettingWindow));
            PlayerLoop.SetField(windows, "policyPopup", PlayerLoop.BuildTemplate(PolicyPopup));

            SoundManager sound = Node("SoundManager", null).AddComponent<SoundManager>();
            // The single UI clip, ui_click, is 4410 mono samples at 44100 Hz, which is 0.1
            // seconds.
            sound.m_listUIAudioClip = new List<AudioClip> { AudioClip.Create("ui_click", 4410, 1, 44100, false) };

            GameObject fps = Node("AFPSCounter", null);
            fps.AddComponent<AFPSCounter>();
            // Only the counter gets an explicit DontDestroyOnLoad in this method.
            Object.DontDestroyOnLoad(fps);
        }

        // Each scene has its own UI root; UIRootSetter hands it and its camera to WindowManager.
        public static Transform UIRootObject()
        {
            // A new UI Root is made on every scene load; it is not passed to DontDestroyOnLoad.
            GameObject root = Node("UI Root", null);
            root.AddComponent<UIRoot>();
            GameObject cam = Node("Camera", root.transform);
            cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            root.AddComponent<UIRootSetter>();
            return root.transform;
        }

        /// <summary>
        /// Builds Popup_OK or Popup_YesNo. Both have MainDesc and Desc labels under Window and a
        /// Price label under Button_Yes; withNo also adds Button_No with its own Price.
        /// </summary>
        public static GameObject Dialogue(string name, bool withNo)
        {
            GameObject popup = Node(name, null);
            Transform window = Node("Window", popup.transform).transform;
            Node("MainDesc", window).AddComponent<UILabel>();
            Node("Desc", window).AddComponent<UILabel>();
            Node("Price", Node("Button_Yes", popup.transform).transform).AddComponent<UILabel>();
            if (withNo)
                Node("Price", Node("Button_No", popup.transform).transform).AddComponent<UILabel>();
            popup.AddComponent<DialoguePopup>();
            return popup;
        }

        /// <summary>
        /// Unlike Dialogue, both buttons sit under a Button node. The window also holds an AppIcon
        /// with an Icon sprite, an AppName label under LabelBG and a Price label under LabelPrice.
        /// </summary>
        public static GameObject BuyPopup()
        {
            GameObject popup = Node("BuyPopup", null);
            Transform window = Node("Window", popup.transform).transform;
            Transform icon = Node("AppIcon", window).transform;
            Node("Icon", icon).AddComponent<UISprite>();
            Node("AppName", Node("LabelBG", icon).transform).AddComponent<UILabel>();
            Node("Price", Node("LabelPrice", window).transform).AddComponent<UILabel>();
            Node("MainDesc", window).AddComponent<UILabel>();
            Node("Desc", window).AddComponent<UILabel>();
            Transform buttons = Node("Button", popup.transform).transform;
            Node("Price", Node("Button_Yes", buttons).transform).AddComponent<UILabel>();
            Node("Price", Node("Button_No", buttons).transform).AddComponent<UILabel>();
            popup.AddComponent<BuyPopup>();
            return popup;
        }

        public static GameObject SettingWindow()
        {
            GameObject popup = Node("SettingWindow", null);
            Transform body = Node("Body", Node("Window", popup.transform).transform).transform;
            Node("Label", Node("GoogleAuth", body).transform).AddComponent<UILabel>();
            Node("Token", body).AddComponent<UILabel>();
            // FirebaseLogin is a bare node with no component.
            Node("FirebaseLogin", body);
            Node("ver", Node("ver", body).transform).AddComponent<UILabel>();
            UISlider bgm = Node("BGM", body).AddComponent<UISlider>();
            UISlider sfx = Node("SFX", body).AddComponent<UISlider>();
            UISlider drag = Node("Drag", body).AddComponent<UISlider>();
            UISlider quality = Node("Quality", body).AddComponent<UISlider>();
            GameObject policy = Node("Policy", body);
            policy.AddComponent<UIButton>();
            GameObject language = Node("Language", body);
            Node("PopupList", language.transform).AddComponent<UIPopupList>();
            language.AddComponent<LanguageSetting>();

            // The four sliders and the Policy transform are set by field name. Language keeps its
            // own LanguageSetting, with a UIPopupList on its PopupList child.
            SettingWindow setting = popup.AddComponent<SettingWindow>();
            PlayerLoop.SetField(setting, "bgmSlider", bgm);
            PlayerLoop.SetField(setting, "sfxSlider", sfx);
            PlayerLoop.SetField(setting, "dragSlider", drag);
            PlayerLoop.SetField(setting, "qualitySlider", quality);
            PlayerLoop.SetField(setting, "policyButton", policy.transform);
            return popup;
        }

        public static GameObject PolicyPopup()
        {
            GameObject popup = Node("PolicyPopup", null);
            Node("Sprite_BG", popup.transform).AddComponent<UISprite>();
            GameObject web = Node("WebViewBG", popup.transform);
            // The web view area gets a UIWidget sized 600 wide by 800 high.
            web.AddComponent<UIWidget>().SetDimensions(600, 800);
            web.AddComponent<WebViewObject>();
            Node("Label", web.transform).AddComponent<UILabel>();
            // The toggle lives at Group_Button/Toggle_Check and has its own Label child.
            GameObject toggle = Node("Toggle_Check", Node("Group_Button", popup.transform).transform);
            toggle.AddComponent<UIToggle>();
            Node("Label", toggle.transform).AddComponent<UILabel>();
            popup.AddComponent<Panel_Policy>();
            return popup;
        }

        // A main menu card: icon with its badges, name label, and the fade played on tap.
        public static MainMenuCard Card(Transform parent, int index, eMainMenuCardType type, bool isAR)
        {
            // The card's name comes from the index, so index 3 gives Card3.
            GameObject card = Node("Card" + index, parent);
            Transform icon = Node("Icon", card.transform).transform;
            icon.gameObject.AddComponent<UISprite>();
            // Free, Premium and AR are bare badge nodes with no component.
            Node("Free", icon);
            Node("Premium", icon);
            Node("AR", icon);
            Node("Line", icon).AddComponent<UISprite>();
            Node("BG", icon).AddComponent<UISprite>();
            GameObject textBG = Node("TextBG", card.transform);
            textBG.AddComponent<UISprite>();
            Node("Label", textBG.transform).AddComponent<UILabel>();
            TweenAlpha tween = card.AddComponent<TweenAlpha>();
            // The fade starts disabled so it does not play on load; the card's tween field gets
            // this same component.
            tween.enabled = false;

            MainMenuCard script = card.AddComponent<MainMenuCard>();
            PlayerLoop.SetField(script, "m_iIndex", index);
            PlayerLoop.SetField(script, "eType", type);
            PlayerLoop.SetField(script, "isAR", isAR);
            PlayerLoop.SetField(script, "tween", tween);
            return script;
        }

        // A gauge as CommonBar finds it: BG, Bar and an optional Label.
        public static CommonBar Bar(string name, Transform parent)
        {
            GameObject bar = Node(name, parent);
            Node("BG", bar.transform).AddComponent<UISprite>();
            // Only the Bar sprite gets a size: 653 by 30.
            Node("Bar", bar.transform).AddComponent<UISprite>().SetDimensions(653, 30);
            Node("Label", bar.transform).AddComponent<UILabel>();
            // CommonBar is added last, after BG, Bar and Label exist, and it is the value
            // returned.
            return bar.AddComponent<CommonBar>();
        }

        public static GameObject Node(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            // With a null parent the object stays at the scene root.
            if (parent != null)
                go.transform.parent = parent;
            return go;
        }
    }
}
