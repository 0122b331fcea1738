/*
 * Runs scene-level checks for cameras, tile puzzles, a thrown ball and visual effects. Each test
 * builds a small world of GameObjects inside Build, advances time with Frame or RunFor, and feeds
 * in pointer, touch and key input. It then asserts on transforms, component state and static
 * fields. The puzzle tests share the side and board fields, which Puzzle sets and Slot, Find, At,
 * Id and Picture read, so Puzzle must run first. The constructor and Dispose reset static game
 * state so one test's settings do not leak into the next.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.PlayerLoop;

// J18-J21: camera modes, tile puzzles, ball throw and effects, each in a small world built as its scene would hold it.
public class VisualTests : GameTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every test: it puts the game
    /// back in setup mode and clears any UI object selected by an earlier test.
    /// </summary>
    public VisualTests() { BradevioGameManager.g_eMode = GameMode.GameMode_Setup; UICamera.selectedObject = null; }

    /// <summary>
    /// Restores the place scale, which the effects test sets to 2, and the AR flag, which the
    /// small-visuals test sets to 0, before the base class tears down the world.
    /// </summary>
    public override void Dispose() { GlobalConstant.g_fPlaceScale = 1f; ServiceManager.ms_iOpenAR = 1; base.Dispose(); }

    /// <summary>
    /// The parent is set before the position, so pos is a world position, not a local one. Only
    /// pitch about X is applied; for example, 90 looks straight down, as the puzzle camera does.
    /// </summary>
    static GameObject Obj(string name, Vector3 pos, Transform parent = null, float pitch = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.position = pos;
        g.transform.rotation = Quaternion.Euler(pitch, 0, 0);
        return g;
    }

    /// <summary>
    /// Point and Tap project through Camera.main, so these tests expect that to resolve to the
    /// camera made here.
    /// </summary>
    static Camera Cam(Vector3 pos, float pitch) => Obj("Main Camera", pos, null, pitch).AddComponent<Camera>();
    /// <summary>
    /// Only sets the pointer state and does not advance a frame; the caller decides when frames
    /// run.
    /// </summary>
    static void Point(Vector3 world, bool down) => Input.SetPointer(Camera.main.WorldToScreenPoint(world), down);
    /// <summary>
    /// Press and release each get their own frame, so a click always costs two frames.
    /// </summary>
    static void Click(Vector2 screen) { Input.SetPointer(screen, true); Frame(); Input.SetPointer(screen, false); Frame(); }
    static void Tap(Vector3 w) => Click(Camera.main.WorldToScreenPoint(w));
    /// <summary>
    /// Compares by distance rather than per axis and puts both vectors in the failure message; the
    /// default tolerance is 0.05.
    /// </summary>
    static void Near(Vector3 a, Vector3 b, float tol = 0.05f) => Assert.True((a - b).magnitude < tol, a + " vs " + b);

    [Fact]
    public void Camera_FollowsBehindTarget_DragPausesIt_SwitchesToPlacedCameraNearTarget()
    {
        // The hero stands at the origin. Cam0 at (0,4,-4) has no CameraTypeValue, and Cam1 at x=20
        // is marked JustAngle, so moving the hero to x=20 later should switch modes.
        Camera cam = null; Transform hero = null, cam0 = null;
        Build(() =>
        {
            cam = Cam(new Vector3(0, 8, -8), 30);
            hero = Obj("Hero", Vector3.zero).transform;
            new GameObject("ActorController").AddComponent<ActorController>();
            var mgr = new GameObject("CameraManager").AddComponent<CameraManager>(); mgr.m_kTarget = hero;
            cam0 = Obj("Cam0", new Vector3(0, 4, -4), mgr.transform, 45).transform;
            Obj("Cam1", new Vector3(20, 4, -4), mgr.transform, 45).AddComponent<CameraTypeValue>().cameraType = CameraType.JustAngle;
            // A yaw of 350 degrees sits next to 0 degrees, so the next check shows which way the
            // rotation turns.
            cam.transform.rotation = Quaternion.Euler(30, 350, 0);
        });
        RunFor(1.5f);
        Assert.True(cam.transform.forward.z > 0.5f); // eases the short way from 350 to 0 degrees
        // After 5 s in total, the camera is expected to be in Follow mode and to have fully taken
        // on Cam0's rotation and distance.
        RunFor(3.5f);
        Assert.Equal(CameraType.Follow, CameraManager.m_eCurCameType);
        Assert.True(Quaternion.Angle(cam.transform.rotation, cam0.rotation) < 0.5f);
        Near(cam.transform.position, new Vector3(0, 4.5f, -4), 0.2f); // zoom = Cam0's distance, plus the 0.5 lift

        // A single moved touch of 300 px sideways, cleared after one frame, stands in for a drag.
        Input.SetTouches(new Touch(Vector2.zero, TouchPhase.Moved, new Vector2(300, 0)));
        Frame(); Input.SetTouches();
        Vector3 dragged = cam.transform.position;
        Assert.True(CameraBase.ms_bDraging && Mathf.Abs(dragged.x) > 0.5f);
        // For 0.5 s the camera must hold still, then within 3 more seconds it must win back more
        // than half of the sideways offset.
        RunFor(0.5f);
        Near(cam.transform.position, dragged); // following waits a second after a drag
        RunFor(3f);
        Assert.True(Mathf.Abs(cam.transform.position.x) < Mathf.Abs(dragged.x) * 0.5f);

        // Moving the hero beside Cam1 should switch the mode to JustAngle within 0.2 s and aim the
        // camera at the hero within 1 degree.
        hero.position = new Vector3(20, 0, 0);
        RunFor(0.2f);
        Assert.Equal(CameraType.JustAngle, CameraManager.m_eCurCameType);
        Assert.True(Vector3.Angle(cam.transform.forward, hero.position - cam.transform.position) < 1f);
    }

    [Fact]
    public void Camera_FirstChildPicksKeyboardMove_ArrowsMove_NoTargetLeavesFollowOff()
    {
        Camera cam = null; CameraManager mgr = null;
        // With no target and no child cameras, the mode stays None and the camera does not move.
        Build(() => { cam = Cam(new Vector3(0, 5, -5), 45); new GameObject("CameraManager").AddComponent<CameraManager>().ProcessEnable = true; });
        RunFor(0.5f);
        Assert.Equal(CameraType.None, CameraManager.m_eCurCameType);
        Near(cam.transform.position, new Vector3(0, 5, -5));

        // Clears the first world, so the second build starts without the earlier manager and
        // camera.
        Reset();
        Build(() =>
        {
            cam = Cam(new Vector3(0, 5, -5), 45);
            mgr = new GameObject("CameraManager").AddComponent<CameraManager>(); mgr.ProcessEnable = true;
            mgr.m_kTarget = Obj("Hero", Vector3.zero).transform;
            Obj("Cam0", new Vector3(0, 4, -4), mgr.transform).AddComponent<CameraTypeValue>().cameraType = CameraType.KeyboardMove;
            Obj("Cam1", new Vector3(8, 4, -5), mgr.transform).AddComponent<CameraTypeValue>().cameraType = CameraType.Follow2; // passed with no target
        });
        Frame();
        // Although m_kTarget is set, a first child marked KeyboardMove is expected to leave
        // GetTargetObject null.
        Assert.True(CameraManager.m_eCurCameType == CameraType.KeyboardMove && mgr.GetTargetObject() == null);
        // One second of right arrow and half a second of up arrow. The expected end point,
        // (10,5,-5) plus 5 along the camera's up, means 10 units per second on each axis.
        Input.SetKey(KeyCode.RightArrow, true); RunFor(1f);
        Input.SetKey(KeyCode.RightArrow, false); Input.SetKey(KeyCode.UpArrow, true); RunFor(0.5f);
        Near(cam.transform.position, new Vector3(10, 5, -5) + cam.transform.up * 5f, 0.1f);
    }

    [Fact]
    public void SetupMode_HandsCameraTargetActorToController_FloorClickSendsItThere()
    {
        Actor actor = null;
        Build(() =>
        {
            Cam(new Vector3(0, 10, -10), 45);
            // The 20x1x20 box centred at y=-0.5 has its top face at y=0, so taps on the ground
            // plane hit it.
            var floor = Obj("Floor", new Vector3(0, -0.5f, 0));
            floor.layer = 13;
            floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
            actor = Obj("Hero", Vector3.zero).AddComponent<Actor>();
            actor.gameObject.AddComponent<Animation>();
            new GameObject("CameraManager").AddComponent<CameraManager>().m_kTarget = actor.transform;
            new GameObject("ActorController").AddComponent<ActorController>();
            // Puts the manager's own game-mode field into setup mode, which the controller
            // hand-off below depends on.
            SetField(new GameObject("GameManager").AddComponent<BradevioGameManager>(), "eGameMode", GameMode.GameMode_Setup);
        });
        Frame();
        // After one frame, the controller's target is expected to be the same actor the camera
        // manager targets.
        Assert.Same(actor, SingletonMono<ActorController>.Instance.GetTarget());
        Click(new Vector2(360, 1270)); // the sky: no floor under it
        Assert.Equal(UNITSTATE.STATE_IDLE, actor.GetCurState());
        // The tap lands on the floor at (3,0,2). After 1.5 s the actor need not have arrived, only
        // moved more than 0.5 units within 5 degrees of that direction.
        Tap(new Vector3(3, 0, 2));
        RunFor(1.5f);
        Vector3 walked = actor.transform.position;
        Assert.True(walked.magnitude > 0.5f && Vector3.Angle(walked, new Vector3(3, 0, 2)) < 5f, walked.ToString());
    }

    // ---- J19: tile puzzles, seen from straight above ----
    int side;
    /// <summary>
    /// The PuzzleType transform whose children are the tiles; side is the number of tiles along one
    /// edge.
    /// </summary>
    Transform board;

    /// <summary>
    /// Registers the tile prefab and builds a top-down camera plus the PlaceNode, Generator,
    /// PuzzleType and PuzzleOri hierarchy. T is added last, after the generator and manager, and
    /// setup can configure it inside the same Build.
    /// </summary>
    void Puzzle<T>(int n, System.Action<T> setup = null) where T : MonoBehaviour
    {
        side = n;
        RegisterPrefab("Prefabs/CubeTile", BuildTemplate(() => { var t = new GameObject("CubeTile"); t.AddComponent<CubeTile>(); return t; }));
        Build(() =>
        {
            Cam(new Vector3(0, 10, 0), 90);
            var gen = Obj("Generator", Vector3.zero, new GameObject("PlaceNode").transform);
            board = Obj("PuzzleType", Vector3.zero, gen.transform).transform;
            Obj("PuzzleOri", Vector3.zero, gen.transform);
            gen.AddComponent<CubeTileGenerator>();
            new GameObject("CubeTileManager").AddComponent<CubeTileManager>();
            T p = gen.AddComponent<T>();
            setup?.Invoke(p);
        });
        RunFor(2f); // the shuffled tiles slide to their slots
    }

    /// <summary>
    /// Maps a slot index, row by row, to the centre of a unit cell on a board centred at the
    /// origin. For side 3, slot 0 gives (-1,0,-1), slot 4 gives (0,0,0) and slot 5 gives (1,0,0);
    /// for side 2, slot 3 gives (0.5,0,0.5).
    /// </summary>
    Vector3 Slot(int s) => new Vector3(s % side - side / 2f + 0.5f, 0, s / side - side / 2f + 0.5f);
    /// <summary>
    /// Scans the board's children in order and returns the first tile that matches, or null if none
    /// does.
    /// </summary>
    CubeTile Find(System.Func<CubeTile, bool> f) { foreach (Transform t in board) if (f(t.GetComponent<CubeTile>())) return t.GetComponent<CubeTile>(); return null; }
    /// <summary>
    /// At looks a tile up by the slot it is heading to; Id looks it up by its own index, which
    /// stays fixed through swaps.
    /// </summary>
    CubeTile At(int slot) => Find(c => c.GetTileDestIndex() == slot);
    CubeTile Id(int id) => Find(c => c.GetTileIndex() == id);
    /// <summary>
    /// The first tile's material name identifies the current picture, so a rebuilt board can be
    /// told apart.
    /// </summary>
    string Picture => board.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.name;
    /// <summary>
    /// Press, one frame, move onto the target, two frames, then release and one more frame: four
    /// frames in all.
    /// </summary>
    static void Drag(Vector3 from, Vector3 to) { Point(from, true); Frame(); Point(to, true); Frame(); Frame(); Point(to, false); Frame(); }

    [Fact]
    public void Puzzle1_TapTwoTilesSwaps_TapOnNoTileIsIgnored()
    {
        Puzzle<PuzzleType1>(3);
        // A 3x3 board gives nine tiles, and a freshly shuffled board must not already count as
        // cleared.
        Assert.True(board.childCount == 9 && !SingletonMono<CubeTileManager>.Instance.IsClear_Type1());
        Assert.StartsWith("TileMat", Picture);
        CubeTile a = At(0), b = At(4);
        // (5,0,5) is outside the board, which spans -1.5 to 1.5, so the tap must be ignored and
        // the next two taps still pair slot 0 with slot 4.
        Tap(new Vector3(5, 0, 5));
        Tap(Slot(0));
        Tap(Slot(4));
        // Destination indices swap at once, while the positions only catch up over the next two
        // seconds.
        Assert.True(a.GetTileDestIndex() == 4 && b.GetTileDestIndex() == 0);
        RunFor(2f);
        Near(a.transform.position, Slot(4));
        SingletonMono<CubeTileManager>.Instance.SwapTile(0, 4); // by slot, as the shuffle swaps
        Assert.True(a.GetTileDestIndex() == 0 && b.GetTileDestIndex() == 4);
    }

    [Fact]
    public void Puzzle2_DragOntoTileSwaps_ReleaseWithoutTargetOrSourceChangesNothing()
    {
        Puzzle<PuzzleType2>(3);
        CubeTile a = At(0), b = At(1);
        Tap(Slot(0)); // picked and released with no tile under it
        Tap(new Vector3(5, 0, 5)); // released with no tile picked
        RunFor(2f);
        // After both ignored releases, the tile keeps its slot and slides back to it.
        Assert.Equal(0, a.GetTileDestIndex());
        Near(a.transform.position, Slot(0));

        // Dragging from slot 0 onto slot 1 swaps the two neighbours.
        Drag(Slot(0), Slot(1));
        Assert.True(a.GetTileDestIndex() == 1 && b.GetTileDestIndex() == 0);
        RunFor(2f);
        Near(a.transform.position, Slot(1));
    }

    [Fact]
    public void Puzzle3_TwoByTwoDragSwaps_SolvedBoardPlaysEndFxAndRebuildsAfterThreeSeconds()
    {
        // The effect template is handed to the puzzle through setup, and the test looks for its
        // clone once the board is solved.
        GameObject fx = BuildTemplate(() => new GameObject("EndFX"));
        Puzzle<PuzzleType3>(2, p => p.endFX = fx);
        Assert.Equal(4, board.childCount);
        string pic = Picture;
        CubeTile a = At(0), b = At(3);
        Drag(Slot(0), Slot(3));
        // After a swap, the moved tile's collider must be enabled again so it can still be picked.
        Assert.True(a.GetTileDestIndex() == 3 && b.GetTileDestIndex() == 0 && a.GetComponent<BoxCollider>().enabled);

        // Keeps the tile with id 0 so its destruction can be seen when the board rebuilds.
        CubeTile first = Id(0);
        // Each pass waits for slides to finish, then drags tile s into slot s. The tile it
        // displaces comes from slot s and goes to a slot after s, so slots already filled stay
        // put. This makes at most four passes, stopping early once the board is clear.
        for (int s = 0; s < 4 && !SingletonMono<CubeTileManager>.Instance.IsClear_Type1(); s++)
        {
            RunFor(2f);
            if (Id(s).GetTileDestIndex() != s) Drag(Slot(Id(s).GetTileDestIndex()), Slot(s));
        }
        Assert.NotNull(GameObject.Find("EndFX(Clone)"));
        // After 2 s the old tiles are still there; by 3.2 s they are gone and the picture has
        // changed.
        RunFor(2f);
        Assert.True(first != null);
        RunFor(1.2f);
        Assert.True(first == null && pic != Picture);
    }

    [Fact]
    public void Ball_SpawnsWherePressBegan_WithCappedDragForce_ExtraGravityAndSpin()
    {
        // The ball template needs a Rigidbody so velocity and spin can be read off the clone.
        RegisterPrefab("Prefabs/BaseBall", BuildTemplate(() => { var t = new GameObject("BaseBall"); t.AddComponent<Rigidbody>(); t.AddComponent<BaseBall>(); return t; }));
        // The camera at (0,1,-5) with pitch 0 looks along +z, which v0 below starts from.
        Build(() => { Cam(new Vector3(0, 1, -5), 0); new GameObject("Baseball").AddComponent<BaseballManager>(); });
        Frame();
        // Press at y=320, move to y=620 while held, then release: a 300 px upward drag over two
        // frames.
        foreach (var (y, down) in new[] { (320, true), (620, true), (620, false) }) { Input.SetPointer(new Vector2(540, y), down); Frame(); }

        GameObject ball = GameObject.Find("BaseBall(Clone)");
        // Expected spawn point: (0,1,-5) + (0.875,-0.875,0) = (0.875,0.125,-5).
        Near(ball.transform.position, new Vector3(0, 1, -5) + new Vector3(0.25f, -0.25f, 0) * 3.5f);
        Rigidbody rb = ball.GetComponent<Rigidbody>();
        // 300 px in 2 frames is past the cap: (900 + 1000) * fixed step, tilted up 10 + 3 degrees.
        Vector3 v0 = Quaternion.AngleAxis(13f, Vector3.left) * Vector3.forward * 1900f * Time.fixedDeltaTime;
        Near(rb.velocity, v0);
        Near(rb.angularVelocity, Vector3.Cross(Vector3.right - ball.transform.position, v0)); // past the default cap of 7
        RunFor(1f);
        // After one second, the only change expected is 800 times the fixed step taken off the
        // upward speed, within 0.1.
        Near(rb.velocity, v0 - Vector3.up * 800f * Time.fixedDeltaTime, 0.1f);
    }

    // ---- J21: effects and small visuals ----
    // Particles end 1.3 s after the effect is made (childLifetime: a child system ending at 1 s + childLifetime).
    static GameObject Fx(string name, bool loop, bool onlyDeactivate, float childLifetime = 0f) => BuildTemplate(() =>
    {
        var t = new GameObject(name);
        var ps = t.AddComponent<ParticleSystem>().main;
        // A duration of 1 s with a particle lifetime of 0.3 s gives the 1.3 s end.
        ps.loop = loop; ps.duration = 1f; ps.startLifetime = 0.3f;
        if (childLifetime > 0f)
        {
            var child = Obj("Child", Vector3.zero, t.transform).AddComponent<ParticleSystem>().main;
            child.loop = false; child.duration = 1f; child.startLifetime = childLifetime;
        }
        // OnlyDeactivate chooses between hiding the finished effect and destroying it.
        t.AddComponent<AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        return t;
    });

    [Fact]
    public void Effects_ByIndexScaledToPlace_OutOfRangeIgnored_EndWhenParticlesEnd()
    {
        GlobalFXManager fx = null;
        Transform hand = null;
        Build(() =>
        {
            fx = new GameObject("GlobalFXManager").AddComponent<GlobalFXManager>();
            // Index 1 is null and the list has five entries, so indices -1, 1 and 5 below must all
            // be ignored.
            fx.m_listFX = new System.Collections.Generic.List<GameObject> { Fx("Spark", false, false), null, Fx("Glow", false, true), Fx("Rain", true, false), Fx("Burst", false, false, 0.6f) };
            hand = Obj("Hand", new Vector3(0, 2, 0)).transform;
        });
        // Set before playing, so the spawned effects come out at scale 2.
        GlobalConstant.g_fPlaceScale = 2f;
        fx.PlayFX_Pos(0, new Vector3(1, 2, 3));
        fx.PlayFX_Attach(2, hand);
        fx.PlayFX_PosRot(3, Vector3.zero, Quaternion.identity);
        fx.PlayFX_Pos(4, Vector3.zero);
        foreach (int i in new[] { -1, 1, 5 }) fx.PlayFX_Pos(i, Vector3.zero);
        // Only the four valid plays (0, 2, 3 and 4) may have made an effect.
        Assert.Equal(4, Object.FindObjectsOfType<AutoDestructShuriken>().Length);

        GameObject spark = GameObject.Find("Spark(Clone)"), glow = GameObject.Find("Glow(Clone)");
        Near(spark.transform.position, new Vector3(1, 2, 3)); Near(spark.transform.localScale, Vector3.one * 2f);
        Assert.Equal(ParticleSystemScalingMode.Hierarchy, spark.GetComponent<ParticleSystem>().main.scalingMode);
        Assert.Same(hand, glow.transform.parent); Near(glow.transform.position, hand.position);
        // Checked twice a second: gone at the first check after the particles (and a child's) end.
        GameObject multi = GameObject.Find("Burst(Clone)");
        // At 1.6 s, Spark (ended at 1.3 s) is destroyed and Glow is only hidden. Burst's child
        // ends at 1.6 s, so Burst is still there.
        RunFor(1.6f);
        Assert.True(spark == null && !glow.activeSelf && multi != null);
        // At 2.1 s Burst is gone, while the looping Rain never ends.
        RunFor(0.5f);
        Assert.True(multi == null && GameObject.Find("Rain(Clone)") != null);

        // A new ParticleSystem starts with a speed of 5 and a size of 1. The expected 20 and 4
        // mean each of the two calls doubles both, while only the first scales the root and moves
        // the child from x=1 to x=2.
        var burst = new GameObject("Burst").transform;
        var core = Obj("Core", new Vector3(1, 0, 0), burst).AddComponent<ParticleSystem>();
        GameUtil.ParticleScale(burst, 2f);
        GameUtil.ParticleScale2(burst, 2f, false); // sizes and speeds only: no root scale, no positions
        Near(burst.localScale, Vector3.one * 2f); Near(core.transform.localPosition, new Vector3(2, 0, 0));
        Assert.True(core.main.startSpeedMultiplier == 20f && core.main.startSizeMultiplier == 4f);
    }

    [Fact]
    public void EffectBase_WaitsItsDelay_TweensThenDestroysOrHidesOrLoops()
    {
        EffectBase once = null, hidden = null, loop = null;
        Build(() =>
        {
            // Each effect waits 0.5 s, then tweens its position up to y=2 and its colour to red.
            EffectBase Make(string n)
            {
                var g = new GameObject(n);
                g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("FX"));
                var e = g.AddComponent<EffectBase>();
                e.m_initialDelay = 0.5f; e.m_endPosition = new Vector3(0, 2, 0); e.m_endColor = Color.red;
                return e;
            }
            once = Make("Once"); hidden = Make("Hidden"); hidden.m_dontDestroy = true;
            loop = Make("Loop"); loop.m_loopingMode = EffectBase.Style.Loop;
        });
        MeshRenderer r = once.GetComponent<MeshRenderer>();
        // At 0.3 s the delay has not passed, so the renderer is still off.
        RunFor(0.3f);
        Assert.False(r.enabled);
        RunFor(0.7f);
        Assert.True(r.enabled);
        // Halfway through the tween, the height and the green channel of the tint sit strictly
        // between their start and end values.
        Assert.InRange(once.transform.localPosition.y, 0.2f, 1.8f);
        Assert.InRange(r.material.GetColor("_TintColor").g, 0.01f, 0.99f);
        // At 1.6 s the plain effect is destroyed and the m_dontDestroy one is only hidden. At 3.6
        // s the looping one is still alive and active.
        RunFor(0.6f);
        Assert.True(once == null && !hidden.gameObject.activeSelf);
        RunFor(2f);
        Assert.True(loop != null && loop.gameObject.activeSelf);
    }

    [Fact]
    public void Materials_FadeToHideShaderAndRevert_CollectionSharesByName_FactoryCaches()
    {
        Shader std = Shader.Find("Standard");
        var body = new Material(std) { name = "Body", color = Color.red };
        SimpleMaterialControl smc = null; MaterialCollection mc = null; Renderer arm = null, post = null;
        Build(() =>
        {
            var g = new GameObject("Toy");
            g.AddComponent<MeshRenderer>().sharedMaterial = body;
            (arm = Obj("Arm", Vector3.zero, g.transform).AddComponent<MeshRenderer>()).sharedMaterial = new Material(std) { name = "Body" };
            smc = g.AddComponent<SimpleMaterialControl>();
        });
        // A fade below 1 swaps the shader for the named alpha shader, and setting 1 swaps it back.
        smc.SetAlpha(0.5f);
        Assert.Equal("Mobile/HalfDiffuse Alpha", body.shader.name);
        Assert.Same(std, arm.sharedMaterial.shader); // same name: only the first material is kept
        smc.SetAlpha(1f);
        Assert.Same(std, body.shader);
        // After ChangeShader, fading uses Outline instead of the default alpha shader.
        smc.ChangeShader("Outline");
        smc.SetAlpha(0.5f);
        Assert.Equal("Outline", body.shader.name);
        smc.SetMatColor(Color.blue);
        // Restore undoes both the shader change and the blue colour, back to Standard and red.
        smc.Restore();
        Assert.True(body.shader == std && body.color == Color.red);

        var wood = new Material(std) { name = "Wood", color = Color.green };
        Build(() =>
        {
            var g = new GameObject("Fence");
            g.AddComponent<MeshRenderer>().sharedMaterial = wood;
            (post = Obj("Post", Vector3.zero, g.transform).AddComponent<MeshRenderer>()).sharedMaterials = new[] { new Material(wood), new Material(std) { name = "Paint" } };
            mc = g.AddComponent<MaterialCollection>();
        });
        // The list's first entry is the post's first material itself, not the root's wood.
        Assert.Same(mc.GetMaterialList()[0], post.sharedMaterial);
        mc.SetMatAlpha(0.3f);
        mc.ChangeShader("Ghost");
        // Fading and the shader change hit the post's copies while wood keeps full alpha.
        Assert.True(post.sharedMaterial.color.a < 0.31f && post.sharedMaterial.shader.name == "Ghost" && wood.color.a == 1f);
        Assert.True(post.sharedMaterials[1].color.a < 0.31f && post.sharedMaterials[1].shader.name == "Ghost"); // every slot
        // Restore puts back the Standard shader and the copy's original green.
        mc.RestoreMaterial();
        Assert.True(post.sharedMaterial.shader == std && post.sharedMaterial.color == Color.green);

        var factory = new UnityEngine.PostProcessing.MaterialFactory();
        Material blur = factory.Get("Hidden/Post FX/Blur");
        // The same shader name returns the same cached material.
        Assert.True(blur == factory.Get("Hidden/Post FX/Blur") && blur.name == "PostFX - Blur");
        // After Dispose and one frame, the old material compares equal to null, and Get builds a
        // new one.
        factory.Dispose(); Frame();
        Assert.True(blur == null && factory.Get("Hidden/Post FX/Blur") != null);
    }

    [Fact]
    public void SmallVisuals_RunByTheLoop()
    {
        // The scene the AR button leads to is registered here with a SceneChanger in it.
        RegisterScene("Empty", () => new GameObject("SceneChanger").AddComponent<SceneChanger>());
        Transform sign = null, fan = null, wheelT = null, cloud = null; Wheel wheel = null; UITexture tex = null; UILabel help = null;
        Rigidbody spin = null; MeshRenderer blur = null; CommonBar bar = null; UIPanel panel = null;
        Build(() =>
        {
            Cam(new Vector3(0, 0, -10), 0);
            (sign = Obj("Sign", new Vector3(3, 0, 0)).transform).gameObject.AddComponent<BillboardSetting>();
            (fan = new GameObject("Fan").transform).gameObject.AddComponent<ModelRotate>().speed = 90f;
            wheel = (wheelT = new GameObject("Wheel").transform).gameObject.AddComponent<Wheel>();
            var car = new GameObject("Car"); spin = car.AddComponent<Rigidbody>();
            (blur = car.AddComponent<MeshRenderer>()).sharedMaterial = new Material(Shader.Find("Blur"));
            var ctl = car.AddComponent<ExampleWheelController>(); ctl.acceleration = 10f; ctl.motionVectorRenderer = blur;
            (tex = new GameObject("Sky").AddComponent<UITexture>()).gameObject.AddComponent<UITextureUV>().xspeed = 0.5f;
            var h = new GameObject("Help"); help = h.AddComponent<UILabel>(); h.AddComponent<TweenPosition>(); h.AddComponent<HelpLabel>();
            (cloud = new GameObject("Cloud").transform).gameObject.AddComponent<Scroller>();
            var b = new GameObject("Bar");
            Obj("BG", Vector3.zero, b.transform).AddComponent<UISprite>();
            Obj("Bar", Vector3.zero, b.transform).AddComponent<UISprite>().height = 40;
            bar = b.AddComponent<CommonBar>();
            (panel = new GameObject("List").AddComponent<UIPanel>()).gameObject.AddComponent<ScrollViewKeeper>();
        });
        Frame();
        // The sign at (3,0,0) and the camera at (0,0,-10) differ by (3,0,10), which the
        // billboard's forward should line up with.
        Assert.True(Vector3.Angle(sign.forward, new Vector3(3, 0, 10)) < 0.5f);
        Assert.Equal(StringManager.GetString(20200046), help.text);
        wheel.TurnLeft();
        // Holding up for one second drives the car's wheel spin.
        Input.SetKey(KeyCode.UpArrow, true);
        Rect uv = tex.uvRect; Vector3 c0 = cloud.localPosition; Quaternion f0 = fan.rotation;
        RunFor(1f);
        Input.SetKey(KeyCode.UpArrow, false);
        // The fan's speed of 90 gives 90 degrees in one second.
        Assert.Equal(90f, Quaternion.Angle(f0, fan.rotation), 1);
        // In one second, the UV offset moves by the 0.5 x speed and by 1 in y.
        Near(new Vector3(tex.uvRect.x - uv.x, tex.uvRect.y - uv.y, 0), new Vector3(0.5f, 1f, 0), 0.01f);
        Near(cloud.localPosition - c0, new Vector3(5, 5, 0), 0.01f);
        Assert.True(spin.angularVelocity.x < -1f);
        // The blur material's motion amount is expected to track the spin: minus the x angular
        // velocity over 100.
        Assert.Equal(-spin.angularVelocity.x / 100f, blur.material.GetFloat("_MotionAmount"), 4);
        RunFor(1.1f);
        // By 2.1 s the wheel's right axis is (cos 30°, 0, 0.5), that is, yawed 30 degrees.
        Near(wheelT.right, new Vector3(Mathf.Cos(30 * Mathf.Deg2Rad), 0, 0.5f), 0.01f); // steered 30 degrees left

        RunFor(30f); // the help text turns over at 32 s; the cloud turns back after about 28 s
        Assert.Equal(StringManager.GetString(20200047), help.text);
        // After about 32 s the cloud, moving 5 units per second in x, is expected to have turned
        // back and sit between 100 and 140.
        Assert.InRange(cloud.localPosition.x, 100f, 140f);

        // Expected widths: half gives 326, zero stays at 90, and 2 is held at 653.
        foreach (var (per, width) in new[] { (0.5f, 326), (0f, 90), (2f, 653) }) { bar.SetPercent(per); Assert.Equal(width, GameObject.Find("Bar/Bar").GetComponent<UISprite>().width); }

        // The first panel's position and clip offset are changed and a frame runs, then a new
        // panel with a keeper is expected to start with the same values.
        panel.transform.position = new Vector3(1, 2, 0); panel.clipOffset = new Vector2(0, -50);
        Frame();
        var again = new GameObject("List2").AddComponent<UIPanel>(); again.gameObject.AddComponent<ScrollViewKeeper>();
        Assert.True(again.transform.position == new Vector3(1, 2, 0) && again.clipOffset == new Vector2(0, -50));

        // With the AR flag at 0, GoAR is expected to destroy the help label and switch the active
        // scene to World_Toy_AOS within 2 s. Dispose puts the flag back.
        ServiceManager.ms_iOpenAR = 0;
        var gone = new GameObject("Help2"); gone.AddComponent<UILabel>(); gone.AddComponent<HelpLabel>();
        new GameObject("Buttons").AddComponent<ButtonHandler_House01>().OnClick_GoAR();
        RunFor(2f);
        Assert.True(gone == null && ActiveScene == "World_Toy_AOS");
    }
}
