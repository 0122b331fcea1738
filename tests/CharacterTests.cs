/*
 * Builds small toy worlds laid out the way the AR scenes hold them, and drives characters in them
 * through frames, pointer input and the layout files. ToyWorld.Begin and End bracket each test:
 * Begin captures Console output, clears the actor registry, sets the game mode and adds a main
 * camera 10 m above the origin looking straight down. End restores the statics and Console and
 * fails if any captured text contains "Exception". Toy, Actor and Prop each build their nodes
 * inside PlayerLoop.Build, and CharacterTests calls Begin in its constructor and End in Dispose.
 */
using System;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

// A toy world as the AR scenes hold it (Toy/{ToyRoot, Props, Actors, Floor}), seen by a camera looking straight down.
public static class ToyWorld
{
    /// <summary>
    /// Output captured between Begin and End, and the writer to restore; both are static, so Begin
    /// and End have to be called in pairs.
    /// </summary>
    static StringWriter s_log;
    static TextWriter s_out;

    /// <summary>
    /// Rotating 90° about x points the camera down the -y axis with its up along +z, so screen x
    /// follows world x and screen y follows world z. ms_bFirstNaverPosition is switched off here
    /// and back on in End.
    /// </summary>
    public static void Begin(GameMode mode)
    {
        s_out = Console.Out;
        Console.SetOut(s_log = new StringWriter());
        ActorManager.Clear();
        BradevioGameManager.g_eMode = mode;
        ARController_Toy_Base.ms_bFirstNaverPosition = false;
        GameObject cam = new GameObject("Main Camera");
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 10, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
    }

    /// <summary>
    /// The statics and Console are restored before the assertion, so a failing check still leaves
    /// them reset for the next test.
    /// </summary>
    public static void End()
    {
        BradevioGameManager.g_eMode = GameMode.GameMode_Setup;
        ARController_Toy_Base.ms_bFirstNaverPosition = true;
        ActorManager.Clear();
        Console.SetOut(s_out);
        Assert.DoesNotContain("Exception", s_log.ToString()); // no script threw during a frame
    }

    /// <summary>
    /// The parent setter keeps the world position, so the local position is zeroed afterwards to
    /// put the node at its parent's origin. Props under a Toy2 placed at (0,0,5), for example,
    /// would otherwise get local (0,0,-5).
    /// </summary>
    public static GameObject Node(string name, Transform parent, int layer = 0)
    {
        GameObject g = new GameObject(name) { layer = layer };
        g.transform.parent = parent;
        g.transform.localPosition = Vector3.zero;
        return g;
    }

    /// <summary>
    /// Every clip is 0.5 s long. A name whose text occurs in the list string loops (idle, walk,
    /// floating); the rest, such as drop or spawn, play once.
    /// </summary>
    static void Anim(GameObject g, string names)
    {
        Animation a = g.AddComponent<Animation>();
        foreach (string n in names.Split(' '))
            a.AddClip(new AnimationClip { name = n, length = 0.5f, wrapMode = "idle walk swim drag loop floating sit_idle".Contains(n) ? WrapMode.Loop : WrapMode.Once }, n);
    }

    /// <summary>
    /// The box is centred y above the node's origin, and size is its full extent.
    /// </summary>
    static void Box(GameObject g, float y, Vector3 size, bool trigger = false)
    {
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.center = new Vector3(0, y, 0); b.size = size; b.isTrigger = trigger;
    }

    /// <summary>
    /// Makes n one-second mono clips (44100 samples at 44100 Hz), named after the node, and sets
    /// them as the SoundObject's clips.
    /// </summary>
    static void Sound(GameObject g, int n)
    {
        AudioClip[] a = new AudioClip[n];
        for (int i = 0; i < n; i++) a[i] = AudioClip.Create(g.name + i, 44100, 1, 44100, false);
        PlayerLoop.SetField(g.AddComponent<SoundObject>(), "clips", a);
    }

    /// <summary>
    /// Reads the audio sources from a child named SoundObject.
    /// </summary>
    public static AudioSource[] Sources(Component c) => c.transform.Find("SoundObject").GetComponents<AudioSource>();

    /// <summary>
    /// A 0.3×1×0.3 trigger box placed at local under parent.
    /// </summary>
    public static GameObject Trigger(string name, Transform parent, Vector3 local)
    {
        GameObject g = Node(name, parent);
        g.transform.localPosition = local;
        Box(g, 0, new Vector3(0.3f, 1, 0.3f), true);
        return g;
    }

    /// <summary>
    /// Layout: Toy{index}/ToyRoot/Model, plus FX with an fx clip when fx is set, with Props, Actors
    /// and Floor as siblings of ToyRoot, all pointing to the same ToyRoot. The floor is on layer 13
    /// with a 4×0.1×4 box centred at -0.05, so its top face is at y 0, where actors and props
    /// stand.
    /// </summary>
    public static ToyRoot Toy(int index, Vector3 pos, bool fx = false)
    {
        ToyRoot toy = null;
        PlayerLoop.Build(() =>
        {
            GameObject top = Node("Toy" + index, null), root = Node("ToyRoot", top.transform);
            top.transform.position = pos;
            Node("Model", root.transform);
            if (fx) Anim(Node("FX", root.transform), "fx");
            toy = root.AddComponent<ToyRoot>();
            PlayerLoop.SetField(toy, "ToyIndex", index);
            Node("Props", top.transform).AddComponent<PropRoot>().toyRoot = toy;
            Node("Actors", top.transform).AddComponent<ActorRoot>().toyRoot = toy;
            GameObject floor = Node("Floor", top.transform, 13);
            Box(floor, -0.05f, new Vector3(4, 0.1f, 4));
            floor.AddComponent<PropFloor>().toyRoot = toy;
        });
        return toy;
    }

    // As its prefab has it: box and body on the actor layer, a Model with the clips, a bone collider four levels down.
    public static Actor Actor(ToyRoot toy, int index, Vector3 local, bool water = false)
    {
        Actor actor = null;
        PlayerLoop.Build(() =>
        {
            // The actor is on layer 12 under the toy's actor root. Its box is centred 0.3 up with
            // height 0.6, so it spans y 0 to 0.6, and a pointer aimed 0.6 above its origin meets
            // the top face.
            GameObject g = Node("Actor" + index, toy.GetActorRoot(), 12), model = Node("Model", g.transform);
            g.transform.localPosition = local;
            Box(g, 0.3f, new Vector3(0.4f, 0.6f, 0.4f));
            g.AddComponent<Rigidbody>();
            Sound(g, 1);
            // Only water actors get the buoyancy component, which the swimming test needs.
            if (water) g.AddComponent<BuoyancyToolkit.BuoyancyForce>();
            Anim(model, "drop idle walk idle_1 idle_2 drag sit lie lie_idle sit_idle floating swim dance angry love happy");
            GameObject bone = Node("Bone", Node("Spine", Node("Hips", model.transform).transform).transform);
            bone.tag = "Actor";
            Box(bone, 0.3f, Vector3.one * 0.2f);
            actor = g.AddComponent<Actor>();
            actor.ActorIndex = index;
        });
        return actor;
    }

    // A prop with a seat; 'more' may add children or the ActorProp itself before it wakes.
    public static ActorProp Prop(ToyRoot toy, int index, Vector3 local, ActorPropType type, Action<GameObject> more = null)
    {
        ActorProp prop = null;
        PlayerLoop.Build(() =>
        {
            // The prop is on layer 14 with a kinematic body and a 1×0.3×1 box standing on y 0; its
            // seat is at (0.3, 0.3, 0) under a Dummy root.
            GameObject g = Node("Prop" + index, toy.GetActorPropRoot(), 14);
            g.transform.localPosition = local;
            Box(g, 0.15f, new Vector3(1, 0.3f, 1));
            g.AddComponent<Rigidbody>().isKinematic = true;
            Sound(g, 2);
            Anim(Node("Model", g.transform), "idle play start loop end spawn");
            Node("Seat", Node("Dummy", g.transform).AddComponent<PropDummyPosRoot>().transform).AddComponent<PropDummyPos>().transform.localPosition = new Vector3(0.3f, 0.3f, 0);
            // more runs before the ActorProp is fetched, so if more added one, that component is
            // configured and no second one is added; PropKind is always Prop_Sit.
            more?.Invoke(g);
            prop = g.GetComponent<ActorProp>() ?? g.AddComponent<ActorProp>();
            prop.PropType = type;
            prop.PropKind = ActorPropKind.Prop_Sit;
            PlayerLoop.SetField(prop, "ActorPropIndex", index);
        });
        return prop;
    }

    /// <summary>
    /// Projects through Camera.main, the camera Begin made; converting to Vector2 drops the depth.
    /// </summary>
    public static Vector2 Screen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary>
    /// The pointer state stays set across all frames, so frames = 2 shows the same press for two
    /// frames.
    /// </summary>
    public static void Pointer(Vector3 world, bool down, int frames = 1)
    {
        Input.SetPointer(Screen(world), down);
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
    }

    /// <summary>
    /// Press held for two frames at from, one frame moved to to, then a release frame there.
    /// </summary>
    public static void Drag(Vector3 from, Vector3 to) { Pointer(from, true, 2); Pointer(to, true); Pointer(to, false); }

    /// <summary>
    /// Checks the first Animation among the children, which for actors and props built here is the
    /// Model's.
    /// </summary>
    public static bool Playing(Component c, string clip) => c.GetComponentInChildren<Animation>().IsPlaying(clip);

    public static bool Near(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 1e-3f;

    /// <summary>
    /// Parses the file as a JSON array and returns the first entry with the given type and id, or
    /// null if there is none; these tests read actors as type 1 with their index as id.
    /// </summary>
    public static JSONObject Saved(string dir, string file, int type, int id)
    {
        JSONArray a = JSONArray.Parse(File.ReadAllText(Path.Combine(dir, file)));
        for (int i = 0; i < a.Length; i++)
            if ((int)a[i].Obj.GetNumber("type") == type && (int)a[i].Obj.GetNumber("id") == id) return a[i].Obj;
        return null;
    }

    public static void Controller() => PlayerLoop.Build(() => Node("ActorController", null).AddComponent<ActorController>());
}

// Characters (J16): states, pointer control in AR world 2, layout file, animation panel and character menu.
public class CharacterTests : GameTest
{
    /// <summary>
    /// Begin runs before each test, since xUnit makes a new instance per test. End runs inside try,
    /// so base.Dispose still runs when End's exception check fails.
    /// </summary>
    public CharacterTests() { ToyWorld.Begin(GameMode.GameMode_ARWorld_2); }
    public override void Dispose() { try { ToyWorld.End(); } finally { base.Dispose(); } }

    [Fact]
    public void ActorAndPropWaitForTheirToysFxThenSpawnAndIdle()
    {
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero, fx: true);
        Actor actor = ToyWorld.Actor(toy, 1, Vector3.zero);
        ActorProp prop = ToyWorld.Prop(toy, 1, new Vector3(1, 0, 1), ActorPropType.Prop_Moveable);
        PlayerLoop.Frame();

        // FXPlay starts the toy's 0.5 s fx clip, and the state resets send the actor and prop to
        // spawn.
        toy.FXPlay();
        ActorManager.SetAllStateReset(UNITSTATE.STATE_SPAWN, 1);
        ActorManager.SetAllPropStateReset(PROPSTATE.STATE_SPAWN, 1);
        Rigidbody body = actor.GetComponent<Rigidbody>();
        // The actor's body is kinematic while it waits and spawns, and must be dynamic again once
        // the actor idles.
        Assert.True(body.isKinematic);
        PlayerLoop.RunFor(0.4f);
        // At 0.4 s the prop has not begun spawn; it must begin within the next 0.3 s, as the FX
        // ends, and then idle.
        Assert.False(ToyWorld.Playing(prop, "spawn"));
        Assert.True(PlayerLoop.RunUntil(() => ToyWorld.Playing(prop, "spawn"), 0.3f)); // the FX lasts 0.5 s
        Assert.Equal(PROPSTATE.STATE_IDLE, prop.GetCurState());
        Assert.True(PlayerLoop.RunUntil(() => ToyWorld.Playing(prop, "idle"), 1f));
        PlayerLoop.RunFor(1.2f); // the actor waits 2 s + 0.4 s per index more
        Assert.False(ToyWorld.Playing(actor, "drop"));
        Assert.True(PlayerLoop.RunUntil(() => ToyWorld.Playing(actor, "drop"), 1f));
        Assert.True(PlayerLoop.RunUntil(() => actor.GetCurState() == UNITSTATE.STATE_IDLE, 1f));
        Assert.False(body.isKinematic);

        // Placed again: the FX plays once more and the model shows when it ends.
        toy.FXPlay();
        Transform model = toy.transform.Find("Model");
        Assert.False(model.gameObject.activeSelf);
        Assert.True(PlayerLoop.RunUntil(() => model.gameObject.activeSelf, 1f));
    }

    [Fact]
    public void ActorIsPickedDraggedReleasedThenRotatedAndEachReleaseSavesTheLayout()
    {
        Actor actor = ToyWorld.Actor(ToyWorld.Toy(1, Vector3.zero), 1, Vector3.zero);
        ToyWorld.Controller();
        PlayerLoop.Frame();
        // Aimed at the top of the actor's box (y 0.6) for two frames, the pointer picks the actor
        // up: it is grabbed, in STATE_DRAG and playing drag.
        ToyWorld.Pointer(new Vector3(0, 0.6f, 0), true, 2);
        Assert.True(actor.GetGraded());
        Assert.Equal(UNITSTATE.STATE_DRAG, actor.GetCurState());
        Assert.True(ToyWorld.Playing(actor, "drag"));
        // The ray from the top-down camera meets the floor top at y 0, so the actor follows the
        // pointer to (1,0,-2).
        ToyWorld.Pointer(new Vector3(1, 0, -2), true);
        Assert.True(ToyWorld.Near(new Vector3(1, 0, -2), actor.transform.position));
        // The release drops the actor, sets editor mode to 1 and saves the layout, whose z is now
        // -2.
        ToyWorld.Pointer(new Vector3(1, 0, -2), false);
        Assert.False(actor.GetGraded());
        Assert.Equal(1, actor.GetEditorMode());
        Assert.Equal(-2.0, ToyWorld.Saved(DataDir, "unit.000", 1, 1).GetNumber("z"), 2);

        // Picked again in rotate mode: the pointer's motion turns it in place.
        PlayerLoop.Frame();
        Vector3 at = new Vector3(1, 0.6f, -2);
        ToyWorld.Pointer(at, true, 2);
        // With the actor held again, a 30-pixel move to the right turns it 30° about y while x
        // stays 1, and the release saves fy 30.
        Input.SetPointer(ToyWorld.Screen(at) + new Vector2(30, 0), true);
        PlayerLoop.Frame();
        Assert.Equal(30f, Vector3.Angle(Vector3.forward, actor.transform.forward), 0);
        Assert.Equal(1f, actor.transform.position.x, 3);
        ToyWorld.Pointer(at, false);
        Assert.Equal(30.0, ToyWorld.Saved(DataDir, "unit.000", 1, 1).GetNumber("fy"), 0);
    }

    [Fact]
    public void ActorTouchingAWayPointWalksThePathToItsEnd()
    {
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero);
        Vector3 end = new Vector3(1, 0, 1);
        // A path under the Toy1 node: WP0 is a trigger at the actor's spawn point, WP1 is at
        // (1,0,0) and WP2 at end. The others get their WayPoint after WP0, in child order.
        PlayerLoop.Build(() =>
        {
            GameObject path = ToyWorld.Node("Path", toy.transform.parent);
            path.AddComponent<WayPointPath>();
            PlayerLoop.SetField(ToyWorld.Trigger("WP0", path.transform, Vector3.zero).AddComponent<WayPoint>(), "parentIsProp", false);
            ToyWorld.Node("WP1", path.transform).transform.localPosition = Vector3.right;
            ToyWorld.Node("WP2", path.transform).transform.localPosition = end;
            foreach (Transform p in path.transform) if (p.name != "WP0") PlayerLoop.SetField(p.gameObject.AddComponent<WayPoint>(), "parentIsProp", false);
        });
        Actor actor = ToyWorld.Actor(toy, 1, Vector3.zero);
        // Touching WP0 starts path movement and the walk clip; reaching z 0.5 with x near 1 shows
        // the actor went through WP1 before turning towards WP2.
        Assert.True(PlayerLoop.RunUntil(() => actor.GetCurState() == UNITSTATE.STATE_PATH_MOVE, 0.5f));
        Assert.True(PlayerLoop.RunUntil(() => ToyWorld.Playing(actor, "walk"), 0.5f));
        Assert.True(PlayerLoop.RunUntil(() => actor.transform.position.z > 0.5f, 5f));
        Assert.InRange(actor.transform.position.x, 0.95f, 1.05f); // turned at the middle point
        // The path count reaches zero, and a second later the actor is idle within 5 cm of the
        // end.
        Assert.True(PlayerLoop.RunUntil(() => actor.GetPathCount() == 0, 5f));
        PlayerLoop.RunFor(1f);
        Assert.Equal(UNITSTATE.STATE_IDLE, actor.GetCurState());
        Assert.True(Vector3.Distance(actor.transform.position, end) < 0.05f);
    }

    [Fact]
    public void ActorInWaterWandersAndSwimsThenIdlesAgain()
    {
        PlayerLoop.Build(() => ToyWorld.Node("GlobalFXManager", null).AddComponent<GlobalFXManager>());
        Actor actor = ToyWorld.Actor(ToyWorld.Toy(1, Vector3.zero), 1, Vector3.zero, water: true);
        PlayerLoop.Frame();
        // A water actor floats at once and starts wandering within 21 s with y frozen as well as
        // rotation. It swims off the origin at y -0.1, then idles again within 20 s, when only
        // rotation stays frozen.
        Assert.True(ToyWorld.Playing(actor, "floating"));
        Assert.True(PlayerLoop.RunUntil(() => actor.GetCurState() == UNITSTATE.STATE_WANDER, 21f));
        Rigidbody body = actor.GetComponent<Rigidbody>();
        Assert.Equal(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY, body.constraints);
        PlayerLoop.RunFor(0.5f);
        Assert.True(ToyWorld.Playing(actor, "swim"));
        Vector3 p = actor.transform.position;
        Assert.True(new Vector2(p.x, p.z).magnitude > 0.01f);
        Assert.Equal(-0.1f, p.y, 3); // held at its water level
        Assert.True(PlayerLoop.RunUntil(() => actor.GetCurState() == UNITSTATE.STATE_IDLE, 20f));
        Assert.Equal(RigidbodyConstraints.FreezeRotation, body.constraints);
    }

    [Fact]
    public void LayoutLoadsBackWhatWasSavedAndAnEmptyDefaultIsSavedAsTheInitialOne()
    {
        // Toy2 sits 5 m along z, so moving the actor and prop there changes their parents.
        ToyRoot toy1 = ToyWorld.Toy(1, Vector3.zero), toy2 = ToyWorld.Toy(2, new Vector3(0, 0, 5));
        Actor actor = ToyWorld.Actor(toy1, 1, new Vector3(1, 0, -1));
        ActorProp prop = ToyWorld.Prop(toy1, 4, new Vector3(-1, 0, 0), ActorPropType.Prop_Moveable);
        actor.transform.eulerAngles = new Vector3(0, 90, 0);
        PlayerLoop.Frame();
        // No initial layout yet: the reset's load changes nothing; no session layout: the current one becomes the initial one.
        ActorManager.Load(ActorManager.ms_unitInitFileName);
        Assert.Equal(0, new FileInfo(Path.Combine(DataDir, "unit_init.000")).Length);
        ActorManager.Load();
        Assert.Equal(-1.0, ToyWorld.Saved(DataDir, "unit_init.000", 1, 1).GetNumber("z"), 3);

        // After Save, the actor and prop are moved to toy 2 and the actor is turned; Load must
        // return each to toy 1 with its saved local position, and the actor to its 90° yaw.
        ActorManager.Save();
        actor.transform.parent = toy2.GetActorRoot();
        actor.transform.localPosition = new Vector3(0.5f, 0, 0.5f);
        actor.transform.eulerAngles = Vector3.zero;
        prop.transform.parent = toy2.GetActorPropRoot();
        prop.SetPropRoot(toy2.GetActorPropRootComponent());
        ActorManager.Load();
        Assert.Same(toy1.GetActorRoot(), actor.transform.parent);
        Assert.True(ToyWorld.Near(new Vector3(1, 0, -1), actor.transform.localPosition));
        Assert.Equal(90f, actor.transform.eulerAngles.y, 2);
        Assert.Same(toy1.GetActorPropRootComponent(), prop.GetPropRoot());
        Assert.True(ToyWorld.Near(new Vector3(-1, 0, 0), prop.transform.localPosition));
    }

    [Fact]
    public void CharMenuChoosesACharacterThePanelPlaysItsActionAndCloseHidesThePanel()
    {
        BradevioGameManager.g_eMode = GameMode.GameMode_ARWorld_1;
        Actor actor = ToyWorld.Actor(ToyWorld.Toy(1, Vector3.zero), (int)CODE_ACTOR_INDEX.ACTOR_CRONG, Vector3.zero);
        var items = new System.Collections.Generic.List<AniPanelItem>();
        CharMenuItem menu = null;
        AniPanelItem_Delete close = null;
        AniPanel panel = null;
        PlayerLoop.Build(() =>
        {
            // An animation panel with four items and a close button of type 1, and a character
            // item with sprite char_2 for Crong.
            GameObject p = ToyWorld.Node("AniPanel", null), m = ToyWorld.Node("CharItem", null);
            for (int i = 0; i < 4; i++)
            {
                GameObject g = ToyWorld.Node("Item" + i, p.transform);
                g.AddComponent<UISprite>();
                items.Add(g.AddComponent<AniPanelItem>());
                items[i].iIndex = i;
            }
            (panel = p.AddComponent<AniPanel>()).items = items;
            (close = ToyWorld.Node("Close", p.transform).AddComponent<AniPanelItem_Delete>()).iType = 1;
            m.AddComponent<UISprite>().spriteName = "char_2";
            (menu = m.AddComponent<CharMenuItem>()).itemIndex = (int)CODE_ACTOR_INDEX.ACTOR_CRONG;
        });
        PlayerLoop.Frame();
        // Choosing the character appends _sel to its sprite, sets ARController.ms_iChoiseActor to
        // 2 and gives the panel's first item Crong's dance sprite.
        menu.OnClick();
        Assert.Equal("char_2_sel", menu.GetComponent<UISprite>().spriteName);
        Assert.Equal(2, ARController.ms_iChoiseActor);
        Assert.Equal("crong_dance", items[0].GetComponent<UISprite>().spriteName);

        // Item 0 plays dance through the actor's animation state, and item 2 then plays angry.
        items[0].OnClick();
        Assert.Equal(eActorAnimationState.ACTOR_ANISTATE_DANCE, actor.GetCurAniState().GetState());
        Assert.True(ToyWorld.Playing(actor, "dance"));
        items[2].OnClick(); // replaces the first action rather than stacking on it
        Assert.True(ToyWorld.Playing(actor, "angry"));

        // Close clears the remembered item, restores char_2, sets the choice back to -1 and slides
        // the panel to x 100 within 0.3 s.
        close.OnClick();
        Assert.Null(CharMenuItem.m_OldItem);
        Assert.Equal("char_2", menu.GetComponent<UISprite>().spriteName);
        Assert.Equal(-1, ARController.ms_iChoiseActor);
        PlayerLoop.RunFor(0.3f);
        Assert.Equal(100f, panel.transform.localPosition.x, 2);

        // A clip asked for every frame at speed 0 (played at 1x) is started once.
        ActorAniStateBase state = actor.GetCurAniState();
        Assert.NotNull(state.DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_WALK, 0f));
        Assert.Null(state.DoAnimationLegacy(eActorAnimationDefine.ACTOR_ANI_WALK, 0f));
    }

    [Fact]
    public void ChosenCharacterWalksToATappedPointAndBendsAroundAnotherOnTheWay()
    {
        // Setup mode, with a CameraManager and the controller; menu item 1 makes the actor with
        // index 1 the controller's target.
        BradevioGameManager.g_eMode = GameMode.GameMode_Setup;
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero);
        // other stands at x 0.2, just beside the straight line from the walker at z -1.5 to the
        // goal at z 1.5.
        Actor walker = ToyWorld.Actor(toy, 1, new Vector3(0, 0, -1.5f)), other = ToyWorld.Actor(toy, 3, new Vector3(0.2f, 0, 0));
        CharMenuItem menu = null;
        PlayerLoop.Build(() =>
        {
            ToyWorld.Node("CameraManager", null).AddComponent<CameraManager>();
            GameObject m = ToyWorld.Node("Char", null);
            m.AddComponent<UISprite>();
            (menu = m.AddComponent<CharMenuItem>()).itemIndex = 1;
        });
        ToyWorld.Controller();
        PlayerLoop.Frame();
        menu.OnClick();
        Assert.Same(walker, ActorController.Instance.GetTarget());

        Vector3 goal = new Vector3(0, 0, 1.5f);
        ToyWorld.Pointer(goal, true);
        ToyWorld.Pointer(goal, false);
        float minX = 0;
        // minX keeps the walker's lowest x during the walk. It must swing past -0.1, away from
        // other, and end idle beyond z 1 within waypointDistance of the goal, with other left
        // where it was.
        Assert.True(PlayerLoop.RunUntil(() => { minX = Math.Min(minX, walker.transform.position.x); return walker.GetCurState() == UNITSTATE.STATE_IDLE && walker.transform.position.z > 1; }, 8f));
        Assert.True(minX < -0.1f, "moved aside by " + minX);
        Assert.True(Vector3.Distance(walker.transform.position, goal) < walker.waypointDistance);
        Assert.True(ToyWorld.Near(new Vector3(0.2f, 0, 0), other.transform.position));
    }
}
