// AR stage placement (J14) and AR test-actor placement (J15): worlds built as the AR scenes hold them, driven through Update with pointer/touch input.
using System;
using System.IO;
using GoogleARCore;
using UnityEngine;
using Xunit;
using N = Host.Scenes;

public class ARTests : GameTest
{
    /// <summary>
    /// Center is the screen point whose ray, per the Camera comment, meets the floor at (0,-1,1).
    /// Near is lower on the screen, so its ray dips more steeply and lands closer to the camera.
    /// Sky is near the top, so its ray misses the 2×2 plane and gives a press that hits nothing.
    /// </summary>
    static readonly Vector2 Center = new Vector2(360, 640), Near = new Vector2(360, 500), Sky = new Vector2(360, 1270);
    /// <summary>
    /// Handles filled in by ToyWorld, Stage and the builds inside the tests, so each test can reach
    /// the nodes it asserts on; actor and prop belong to stage 0.
    /// </summary>
    Transform[] stages; Actor actor; ActorProp prop; GameObject ui, balloon; BackMenuItem[] items; CommonButtonHandler buttons; UISlider slider; TrackPlaneManager planes; Server.GameServer server;

    /// <summary>
    /// xUnit makes a new instance for each test, so the actor registry is cleared and the strings
    /// are loaded before every test; the balloon and toast checks compare against
    /// StringManager.GetString.
    /// </summary>
    public ARTests()
    {
        ActorManager.Clear();
        StringManager.InitManager();
    }

    /// <summary>
    /// Puts back the server, environment variable and statics these tests touch, so a later test
    /// starts from the defaults in whatever order xUnit runs them.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        if (server != null) server.Stop();
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", null);
        BradevioGameManager.g_eMode = GameMode.GameMode_Setup;
        GlobalConstant.g_fPlaceScale = 1f;
        GlobalConstant.ShowPlane(true);
        ARControllerOld.ms_iChoiseActor = -1;
    }

    // The AR camera looks 45° down from the origin: the screen centre hits (0,-1,1); the top of the screen passes beyond the 2×2 floor plane.
    static void Camera() { N.Node("ARCamera", null).AddComponent<Camera>().transform.rotation = Quaternion.Euler(45, 0, 0); }
    /// <summary>
    /// One 2×2 tracked plane centred where the Center ray lands, so Center and Near hit it and Sky
    /// misses.
    /// </summary>
    static TrackedPlane Floor() { return StandInPlanes.Add(new Vector3(0, -1, 1), new Vector2(2, 2)); }
    /// <summary>
    /// Template for plane visuals: a mesh filter, a renderer with the grid material, and the
    /// visualizer. The tests count the copies under the TrackPlaneManager, or under
    /// ARControllerOld, to see how many planes have a visual.
    /// </summary>
    static GameObject PlaneVisual()
    {
        return PlayerLoop.BuildTemplate(() =>
        {
            GameObject g = new GameObject("Plane", typeof(MeshFilter), typeof(MeshRenderer));
            g.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("ARCore/PlaneGrid"));
            g.AddComponent<MyTrackedPlaneVisualizer>();
            return g;
        });
    }
    /// <summary>
    /// Runs one frame with the pointer at p. Passing down as false gives the release frame that
    /// ends a drag.
    /// </summary>
    static void Press(Vector2 p, bool down = true) { Input.SetPointer(p, down); PlayerLoop.Frame(); }
    /// <summary>
    /// The touch lasts one frame in phase Began and is then cleared, so the next frame does not see
    /// the same tap again.
    /// </summary>
    static void Tap(Vector2 p) { Input.SetTouches(new Touch(p, TouchPhase.Began)); PlayerLoop.Frame(); Input.SetTouches(); }
    static void Near3(Vector3 a, Vector3 b) { Assert.True((a - b).magnitude < 0.01f, a + " != " + b); }
    string Balloon => balloon.transform.Find("Label").GetComponent<UILabel>().text;

    static T Add<T>(string name, Transform parent) where T : Component { return N.Node(name, parent).AddComponent<T>(); }

    // The AR toy scene: camera, plane manager, UI root (scale panel, buttons, balloon, help label, toy panel), light, two stages, controller.
    T ToyWorld<T>(Action<T> set = null) where T : ARController_Toy_Base
    {
        T ctl = null;
        // The whole scene, controller included, is made in one Build callback; ctl and the field
        // handles are assigned there and read after Build returns.
        PlayerLoop.Build(() =>
        {
            Camera();
            N.Persistent();
            PlayerLoop.SetField(Add<BradevioGameManager>("GameManager", null), "eGameMode", GameMode.GameMode_ARWorld_2);
            planes = Add<TrackPlaneManager>("TrackPlaneManager", null);
            planes.m_trackedPlanePrefab = PlaneVisual();
            Transform root = N.UIRootObject();
            ui = root.gameObject;
            // The slider sits under a ScalePanel and is handed to the buttons, whose
            // ChangeScaleSlider reads it in the third test.
            slider = Add<UISlider>("Slider", Add<ScalePanel>("ScalePanel", root).transform);
            buttons = Add<CommonButtonHandler>("Buttons", root);
            buttons.scaleSlider = slider;
            balloon = N.Node("Balloon", root);
            Add<UILabel>("Label", balloon.transform);
            balloon.AddComponent<ARBaloonHelper>();
            Add<UILabel>("HelpLabel", root).gameObject.AddComponent<TweenPosition>().gameObject.AddComponent<HelpLabel>();
            GameObject panel = N.Node("ToyPanel", root);
            // Two stage items, each with a Select child. itemIndex matches the stage index, and
            // the tests check items[1] and its Select marker.
            items = new BackMenuItem[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject it = Add<UISprite>("Item" + i, panel.transform).gameObject;
                N.Node("Select", it.transform);
                items[i] = it.AddComponent<BackMenuItem>();
                items[i].itemIndex = i;
            }
            panel.AddComponent<ToyPanel>();
            Add<MyEnvironmentalLight>("Light", null);
            stages = new[] { Stage(0), Stage(1) };
            // The controller is added after the UI and both stages exist, and it is given them.
            // set runs afterwards in the same build, which the AREnvTest case uses to turn on
            // virtual control and add its collider floor.
            ctl = Add<T>("ARController", null);
            ctl.m_UIRoot = ui;
            ctl.stageObjects = stages;
            if (set != null) set(ctl);
        });
        return ctl;
    }

    // A stage: its toy (model with floors), props root and actors root; stage 0 holds an actor and a prop.
    Transform Stage(int i)
    {
        // Stage i holds toy index i + 1, so stages[0] is toy 1, the toyroot named in the first
        // test's layout file. Both root components point at the same ToyRoot.
        Transform st = N.Node("Stage" + i, null).transform;
        ToyRoot toy = Add<ToyRoot>("Toy", st);
        Add<MeshRenderer>("Floors", N.Node("Model", toy.transform).transform);
        PlayerLoop.SetField(toy, "ToyIndex", i + 1);
        PropRoot props = Add<PropRoot>("Props", st);
        ActorRoot actors = Add<ActorRoot>("Actors", st);
        props.toyRoot = actors.toyRoot = toy;
        // Only stage 0 gets an actor and a prop, and the fields keep those two for the assertions.
        if (i == 0)
        {
            actor = Add<Actor>("Friend", actors.transform);
            prop = Add<ActorProp>("Car", props.transform);
        }
        return st;
    }

    /// <summary>
    /// Sets ARCore's light estimate, runs one frame, then reads back the global shader value
    /// _GlobalLightEstimation.
    /// </summary>
    static float Light(LightEstimateState state, float intensity)
    {
        Frame.LightEstimate = new LightEstimate(state, intensity, Color.white);
        PlayerLoop.Frame();
        return Shader.GetGlobalFloat("_GlobalLightEstimation");
    }

    /// <summary>
    /// Sends Console output to a buffer while run executes and puts the old writer back even if run
    /// throws, so the toast lines printed to the console can be checked.
    /// </summary>
    static string Logged(Action run)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try { run(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void DragOnAPlaneThenReleasePlacesTheStageAndSpawnsItsUnits()
    {
        // A game server is started, and its URL is given through STUB_SERVER_URL and the bundle
        // URL; Dispose stops the server and clears the variable.
        server = new Server.GameServer();
        string url = server.Start();
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", url);
        BundleManager.ms_strURL = url + "game/bundle";
        Directory.CreateDirectory(DataDir);
        // Session layout with one actor (type 1, id 0) at (0.5, 0, 0.25) on toy 1, so stage 0's
        // actor shows the load before any placement.
        File.WriteAllText(Path.Combine(DataDir, "unit.000"), "[{\"type\":1,\"id\":0,\"x\":0.5,\"y\":0,\"z\":0.25,\"fx\":0,\"fy\":90,\"fz\":0,\"attachprop\":0,\"toyroot\":1}]");
        ToyWorld<ARController_Toy_AOS>();
        BundleManager.instance.StartCoroutine(BundleManager.instance.Initialize());
        AssetBundleManager.LoadAssetBundle("bgm");
        // Waits up to 5 s for the bgm bundle; the music asserted at the end comes from it.
        Assert.True(PlayerLoop.RunUntil(() => AssetBundleManager.m_LoadedAssetBundles.ContainsKey("bgm"), 5));
        PlayerLoop.RunFor(0.2f);

        Near3(new Vector3(0.5f, 0, 0.25f), actor.transform.localPosition);
        // Before placement both stages are hidden, stage 0 is the chosen one (ms_iChoiseBack 0),
        // the second item is hidden and the balloon shows its first prompt.
        Assert.All(stages, s => Assert.False(s.gameObject.activeSelf));
        Assert.Equal(0, ARController_Toy_Base.ms_iChoiseBack);
        Assert.False(items[1].gameObject.activeSelf);
        Assert.Equal(StringManager.GetString(20200040), Balloon);

        Floor();
        // A press whose ray hits the plane shows stage 0 at the hit point (0,-1,1), facing forward
        // at scale 0.2, and by then the plane has its one visual.
        Press(Center);
        Assert.True(stages[0].gameObject.activeSelf);
        Near3(new Vector3(0, -1, 1), stages[0].position);
        Near3(Vector3.forward, stages[0].forward);
        Assert.Equal(0.2f, stages[0].localScale.x, 4);
        Assert.Equal(1, planes.transform.childCount);
        // Holding the pointer down and moving it to Near drags the stage towards the camera.
        Press(Near);
        Assert.True(stages[0].position.z < 0.9f);
        Vector3 last = stages[0].position;
        // Held over Sky, the ray hits nothing, so the stage stays at its last hit point; the
        // release then ends placement.
        Press(Sky);
        Press(Sky, false);

        Near3(last, stages[0].position);
        // After the release no stage is chosen, the actor and prop start spawning, the second item
        // appears, the balloon moves on to its next prompt and music from the bgm07 clip plays.
        Assert.Equal(-1, ARController_Toy_Base.ms_iChoiseBack);
        Assert.Equal(UNITSTATE.STATE_SPAWN, actor.GetCurState());
        Assert.Equal(PROPSTATE.STATE_SPAWN, prop.GetCurState());
        Assert.True(items[1].gameObject.activeSelf);
        Assert.Equal(StringManager.GetString(20200041), Balloon);
        AudioSource music = SoundManager.Instance.transform.Find("MusicAudioSource").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Contains("bgm07", music.clip.name);
        Assert.True(PlayerLoop.RunUntil(() => actor.GetCurState() == UNITSTATE.STATE_IDLE, 5));
    }

    [Fact]
    public void PlaneVisualsFollowTheirPlanesTheGridToggleAndTheLightEstimate()
    {
        ToyWorld<ARController_Toy_AOS>();
        PlayerLoop.RunFor(0.2f);
        // A second, 1×1 plane at (3,-1,3), apart from the first; after 0.1 s each plane has its
        // own visual.
        TrackedPlane a = Floor(), b = StandInPlanes.Add(new Vector3(3, -1, 3), new Vector2(1, 1));
        PlayerLoop.RunFor(0.1f);
        Assert.Equal(2, planes.transform.childCount);
        Mesh mesh = planes.transform.GetChild(0).GetComponent<MeshFilter>().mesh;
        // The first visual's mesh has 8 vertices, the first at x -1, half the 2 m extent; widening
        // the plane to 4 moves it to -2 on the next frame.
        Assert.Equal(8, mesh.vertexCount);
        Assert.Equal(-1f, mesh.vertices[0].x, 3);
        a.ExtentX = 4;
        PlayerLoop.Frame();
        Assert.Equal(-2f, mesh.vertices[0].x, 3);
        // Once b is subsumed by a, its visual is gone within one frame.
        b.SubsumedBy = a;
        PlayerLoop.Frame();
        Assert.Equal(1, planes.transform.childCount);

        MeshRenderer shown = planes.transform.GetChild(0).GetComponent<MeshRenderer>();
        // The grid button toggles the plane renderers: off after the first press, on again after
        // the second.
        buttons.OnClick_Grid();
        PlayerLoop.Frame();
        Assert.False(shown.enabled);
        buttons.OnClick_Grid();
        PlayerLoop.Frame();
        Assert.True(shown.enabled);

        // A valid estimate of 0.09 gives 0.4 and one of 0.72 gives 1; an estimate that is not
        // valid gives 1 whatever its intensity.
        Assert.Equal(0.4f, Light(LightEstimateState.Valid, 0.09f), 3);
        Assert.Equal(1f, Light(LightEstimateState.Valid, 0.72f), 3);
        Assert.Equal(1f, Light(LightEstimateState.NotValid, 0.09f), 3);
    }

    [Fact]
    public void SliderFloorResetAndHideActAfterTheFirstPlacement()
    {
        ToyWorld<ARController_Toy_AOS>();
        PlayerLoop.RunFor(0.2f);
        Vector3 start = actor.transform.localPosition, moved = new Vector3(1, 0, 1);
        MeshRenderer floor = stages[0].Find("Toy/Model/Floors").GetComponent<MeshRenderer>();
        // Before any placement, the floor button leaves the floor renderer on and the reset leaves
        // the actor at moved.
        buttons.OnClick_Floor();
        actor.transform.localPosition = moved;
        buttons.OnClick_ResetPos();
        Assert.True(floor.enabled);
        Near3(moved, actor.transform.localPosition);

        Floor();
        Press(Center);
        Press(Center, false);
        // Straight after placement the reset still leaves the actor at moved; in this test it
        // restores the actor only after the 10.5 s run below.
        buttons.OnClick_ResetPos();
        Near3(moved, actor.transform.localPosition);
        // Slider 0.02 gives scale 0.03, checked on stage 1, and slider 0.8 gives 0.4, checked on
        // stage 0.
        slider.value = 0.02f;
        buttons.ChangeScaleSlider();
        Assert.Equal(0.03f, stages[1].localScale.x, 4);
        slider.value = 0.8f;
        buttons.ChangeScaleSlider();
        Assert.Equal(0.4f, stages[0].localScale.x, 4);
        // The balloon is still shown 9.5 s after placement and gone a second later, by which time
        // the scale panel sits at x 100.
        PlayerLoop.RunFor(9.5f);
        Assert.True(balloon.activeSelf);
        PlayerLoop.RunFor(1f);
        Assert.False(balloon.activeSelf);
        Assert.Equal(100f, ScalePanel.Instance.transform.localPosition.x, 1);

        // Now the floor button toggles the floor renderer, and the reset puts the actor back at
        // its loaded position and makes unit.000 equal to unit_init.000.
        buttons.OnClick_Floor();
        Assert.False(floor.enabled);
        buttons.OnClick_Floor();
        Assert.True(floor.enabled);
        buttons.OnClick_ResetPos();
        Near3(start, actor.transform.localPosition);
        Assert.Equal(File.ReadAllText(Path.Combine(DataDir, "unit_init.000")), File.ReadAllText(Path.Combine(DataDir, "unit.000")));

        // Choosing item 1 makes stage 1 the chosen one; Hide clears the choice and hides item 1's
        // Select marker.
        items[1].OnClick();
        Assert.Equal(1, ARController_Toy_Base.ms_iChoiseBack);
        buttons.OnClick_Hide();
        Assert.Equal(-1, ARController_Toy_Base.ms_iChoiseBack);
        Assert.False(items[1].transform.Find("Select").gameObject.activeSelf);
    }

    [Fact]
    public void NothingIsPlacedWithoutAStageAHitOrTracking_AndASessionErrorReturnsToTheMenu()
    {
        N.Register();
        ToyWorld<ARController_Toy_AOS>();
        PlayerLoop.RunFor(0.2f);
        Floor();
        // Clicking item 0 while it is already chosen clears the choice to -1, and a press on the
        // plane then makes no visual.
        items[0].OnClick();
        Assert.Equal(-1, ARController_Toy_Base.ms_iChoiseBack);
        Press(Center);
        Assert.Equal(0, planes.transform.childCount);

        // After item 0 is chosen again, a press and release on Sky hits no plane but leaves one
        // plane visual.
        items[0].OnClick();
        Press(Sky);
        Press(Sky, false);
        Assert.Equal(1, planes.transform.childCount);
        // A press while UICamera has a UI object selected, and a press and release while tracking
        // is lost, together leave stage 0 hidden and still chosen.
        UICamera.selectedObject = items[1].gameObject;
        Press(Center);
        UICamera.selectedObject = null;
        Session.Status = SessionStatus.LostTracking;
        Press(Center);
        Press(Center, false);
        Assert.False(stages[0].gameObject.activeSelf);
        Assert.Equal(0, ARController_Toy_Base.ms_iChoiseBack);

        // A permission error shows its toast exactly once within 0.6 s (the split gives two parts
        // for one occurrence), switches to the Empty scene and reaches MainMenu within 3 s.
        string log = Logged(() => { Session.Status = SessionStatus.ErrorPermissionNotGranted; PlayerLoop.RunFor(0.6f); });
        Assert.Equal(2, log.Split("Toast: " + StringManager.GetString(20200036)).Length);
        Assert.Equal("Empty", ActiveScene);
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "MainMenu", 3));
    }

    [Fact]
    public void IosAndEnvTestControllersPlaceThroughTheirOwnHitTests()
    {
        // The iOS controller also puts Center at (0,-1,1), but dragging to Sky moves the stage
        // beyond z 3, where the first test's controller kept it in place.
        ToyWorld<ARController_Toy_IOS>();
        PlayerLoop.RunFor(0.2f);
        Floor();
        Press(Center);
        Near3(new Vector3(0, -1, 1), stages[0].position);
        Press(Sky);
        Assert.True(stages[0].position.z > 3f);
        Press(Sky, false);
        Assert.Equal(-1, ARController_Toy_Base.ms_iChoiseBack);
        Assert.Equal(UNITSTATE.STATE_SPAWN, actor.GetCurState());

        PlayerLoop.Reset();
        ToyWorld<AREnvTest>(c =>
        {
            c.VirtualARControl = true;
            // With virtual control, hits come from a 4×0.02×4 box on layer 17 whose top face is at
            // -1.01 + 0.01 = -1, the floor height the Center ray meets at (0,-1,1); placement this
            // way keeps scale 1 rather than 0.2.
            BoxCollider ground = Add<BoxCollider>("VirtualFloor", null);
            ground.gameObject.layer = 17;
            ground.size = new Vector3(4, 0.02f, 4);
            ground.transform.position = new Vector3(0, -1.01f, 1);
        });
        PlayerLoop.RunFor(0.2f);
        Assert.False(stages[0].gameObject.activeSelf);
        Press(Center);
        Near3(new Vector3(0, -1, 1), stages[0].position);
        Assert.Equal(1f, stages[0].localScale.x, 4);
        Press(Center, false);
        Assert.Equal(UNITSTATE.STATE_SPAWN, actor.GetCurState());
    }

    [Fact]
    public void ARControllerPlacesTheChosenActorAtTheScreenCentreThenThrowsItToATap()
    {
        ARController ctl = null;
        CharMenuItem pick = null;
        // A minimal scene for ARController: camera, plane manager, a UI root with one character
        // item, and one actor outside any stage, given to the controller as its only test actor.
        PlayerLoop.Build(() =>
        {
            Camera();
            planes = Add<TrackPlaneManager>("TrackPlaneManager", null);
            planes.m_trackedPlanePrefab = PlaneVisual();
            ui = N.UIRootObject().gameObject;
            pick = Add<UISprite>("Char0", ui.transform).gameObject.AddComponent<CharMenuItem>();
            actor = Add<Actor>("Friend", null);
            ctl = Add<ARController>("ARController", null);
            ctl.m_UIRoot = ui;
            ctl.testActors = new[] { actor };
        });
        Floor();
        // A tap with no character chosen shows no actor, though the plane gets its visual.
        Tap(Center);
        Assert.False(actor.gameObject.activeSelf);
        Assert.Equal(1, planes.transform.childCount);

        // After the choice, a frame with tracking lost keeps the actor hidden; the first tracked
        // frame shows it in STATE_IDLE_PLAYING, nearer the camera than the floor centre (z below
        // 1).
        pick.OnClick();
        Session.Status = SessionStatus.LostTracking;
        PlayerLoop.Frame();
        Assert.False(actor.gameObject.activeSelf);
        Session.Status = SessionStatus.Tracking;
        PlayerLoop.Frame();
        Assert.True(actor.gameObject.activeSelf);
        Assert.Equal(UNITSTATE.STATE_IDLE_PLAYING, actor.GetCurState());
        Assert.True(actor.transform.position.z < 1f);
        // A tap on Sky hits no plane, so nothing is thrown. A tap on Center starts the parabola,
        // and the actor must come within 5 cm of (0,-1,1) within 3 s.
        Tap(Sky);
        Assert.False(actor.GetIsParabola());
        Tap(Center);
        Assert.True(actor.GetIsParabola());
        Assert.True(PlayerLoop.RunUntil(() => (actor.transform.position - new Vector3(0, -1, 1)).magnitude < 0.05f, 3));

        // A fatal session error shows its own toast and leaves for the Empty scene.
        string log = Logged(() => { Session.Status = SessionStatus.FatalError; PlayerLoop.RunFor(0.6f); });
        Assert.Contains("Toast: " + StringManager.GetString(20200037), log);
        Assert.Equal("Empty", ActiveScene);
    }

    [Fact]
    public void ARControllerOldDropsTheChosenActorWhereATapHitsAPlane()
    {
        ARControllerOld ctl = null;
        PlayerLoop.Build(() =>
        {
            Camera();
            ui = N.UIRootObject().gameObject;
            actor = Add<Actor>("Friend", null);
            ctl = Add<ARControllerOld>("ARControllerOld", null);
            ctl.m_UIRoot = ui;
            // This controller makes the plane visuals itself from this prefab, so they are counted
            // under the controller.
            ctl.m_trackedPlanePrefab = PlaneVisual();
            ctl.testActors = new[] { actor };
        });
        Floor();
        // Before an actor is chosen, a tap neither shows the actor nor makes a plane visual.
        Tap(Center);
        Assert.False(actor.gameObject.activeSelf);
        Assert.Equal(0, ctl.transform.childCount);

        // Actor 0 is chosen through the static, which Dispose sets back to -1; a tap on Sky still
        // places nothing, but the plane now has a visual.
        ARControllerOld.ms_iChoiseActor = 0;
        Tap(Sky);
        Assert.False(actor.gameObject.activeSelf);
        Assert.Equal(1, ctl.transform.childCount);
        // While tracking is lost a tap places nothing, and Screen.sleepTimeout is expected to be
        // 15.
        Session.Status = SessionStatus.LostTracking;
        Tap(Center);
        Assert.False(actor.gameObject.activeSelf);
        Assert.Equal(15, Screen.sleepTimeout);
        // With tracking back, a tap on Center drops the actor at (0,-1,1), and a later tap on Near
        // throws it.
        Session.Status = SessionStatus.Tracking;
        Tap(Center);
        Assert.True(actor.gameObject.activeSelf);
        Near3(new Vector3(0, -1, 1), actor.transform.position);
        Tap(Near);
        Assert.True(actor.GetIsParabola());
    }
}
