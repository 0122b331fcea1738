/*
 * Exercises prop behaviour in a toy world that each test builds from ToyWorld helpers and drives
 * frame by frame through PlayerLoop. The constructor starts the toy world in one AR game mode, and
 * Dispose ends it before the base cleanup. Each test places a toy, props and actors, moves them
 * with drags and pointer presses, and then checks four things: which node each object is parented
 * to, the state machines, the animations and audio sources, and the values written to the unit
 * save file.
 */
using UnityEngine;
using Xunit;

// Props (J17): seats, play animations and sounds, prop paths and force triggers, in the toy world of CharacterTests.cs.
public class PropTests : GameTest
{
    public PropTests() { ToyWorld.Begin(GameMode.GameMode_ARWorld_2); }
    /// <summary>
    /// The try/finally makes the base Dispose run even when ending the toy world throws, so the
    /// base cleanup is never skipped.
    /// </summary>
    public override void Dispose() { try { ToyWorld.End(); } finally { base.Dispose(); } }

    /// <summary>
    /// Actor 1 stands at (-1,0,-1), attach prop 5 at (1,0,0) and moveable prop 6 at (-1,0,1). The
    /// actor is dragged onto prop 5, the ride is checked, and then the actor is dragged off again.
    /// </summary>
    [Fact]
    public void AttachPropSeatsACharacterPlaysWhileRiddenAndRefusesPicksByItsRules()
    {
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero);
        Actor actor = ToyWorld.Actor(toy, 1, new Vector3(-1, 0, -1));
        ActorProp prop = ToyWorld.Prop(toy, 5, new Vector3(1, 0, 0), ActorPropType.Prop_Attach);
        ActorProp locked = ToyWorld.Prop(toy, 6, new Vector3(-1, 0, 1), ActorPropType.Prop_Moveable);
        // Both pick flags are cleared. Prop 6 then refuses any pick, and prop 5 refuses picks
        // while someone rides it. The two pointer presses further down check both rules.
        locked.PickEnable = prop.ActorOnPickEnable = false;
        ToyWorld.Controller();
        // One frame passes before the first drag, so every object built above has been through an
        // update.
        PlayerLoop.Frame();

        // The drag starts 0.6 above the actor's base and releases at (1.2,0,0.1), next to the prop
        // at (1,0,0), so the actor is dropped onto the prop.
        ToyWorld.Drag(new Vector3(-1, 0.6f, -1), new Vector3(1.2f, 0, 0.1f));
        Transform seat = prop.transform.Find("Dummy/Seat");
        Assert.Same(prop, actor.GetActorProp());
        Assert.Same(seat, actor.transform.parent);
        Assert.True(ToyWorld.Near(seat.position, actor.transform.position));
        Assert.Equal(1, prop.GetActorCount());
        // Saved reads the entry for toy 1, id 1 from unit.000 in DataDir. The ridden prop's id, 5,
        // is stored there under attachprop.
        Assert.Equal(5.0, ToyWorld.Saved(DataDir, "unit.000", 1, 1).GetNumber("attachprop"));
        // RunUntil returns false when its time runs out, so the sit clip must start within half a
        // second for the assert to pass.
        Assert.True(PlayerLoop.RunUntil(() => ToyWorld.Playing(actor, "sit"), 0.5f));
        Assert.Equal(UNITSTATE.STATE_ONPROP, actor.GetCurState());
        // The prop reaches its play state some time after the actor sits, so this waits up to 1.5
        // s instead of a single frame.
        Assert.True(PlayerLoop.RunUntil(() => prop.GetCurState() == PROPSTATE.STATE_PLAY, 1.5f));
        Assert.True(ToyWorld.Playing(prop, "play"));
        AudioSource sound = ToyWorld.Sources(prop)[0];
        // The prop's first audio source plays clip Prop51 and keeps looping for as long as the
        // ride lasts.
        Assert.True(sound.isPlaying && sound.loop && sound.clip.name == "Prop51");

        // Ridden while that is not allowed, and refusing picks: neither is taken.
        ToyWorld.Pointer(new Vector3(0.7f, 0.3f, 0.3f), true, 2);
        // This press lands on the ridden prop. Because ActorOnPickEnable is false, the prop is not
        // graded.
        Assert.False(prop.GetGraded());
        ToyWorld.Pointer(new Vector3(-1, 0.3f, 1), true, 2);
        Assert.False(locked.GetGraded());
        // Releasing the pointer here means the next drag begins with a fresh press.
        ToyWorld.Pointer(Vector3.zero, false);

        // Picked off the seat: back under its actor root, the prop stops.
        ToyWorld.Drag(seat.position + Vector3.up * 0.3f, new Vector3(0, 0, -1));
        Assert.Null(actor.GetActorProp());
        Assert.Same(toy.GetActorRoot(), actor.transform.parent);
        Assert.True(ToyWorld.Near(new Vector3(0, 0, -1), actor.transform.position));
        Assert.Equal(0, prop.GetActorCount());
        // Leaving the seat writes 0 back under attachprop.
        Assert.Equal(0.0, ToyWorld.Saved(DataDir, "unit.000", 1, 1).GetNumber("attachprop"));
        // The prop only returns to idle and silences its loop on the following frame, which is why
        // this extra frame comes before the checks.
        PlayerLoop.Frame();
        Assert.Equal(PROPSTATE.STATE_IDLE, prop.GetCurState());
        Assert.False(sound.isPlaying);
    }

    /// <summary>
    /// Toy 2 sits five units along z from toy 1. Physics prop 7 on toy 1 gets actor 2 placed 0.3
    /// above it, and RunUntil waits until the actor has settled on the prop by itself.
    /// </summary>
    [Fact]
    public void PropMovedOntoAnotherToysFloorChangesItsRootAndCarriesItsRider()
    {
        ToyRoot toy2 = ToyWorld.Toy(2, new Vector3(0, 0, 5)), toy1 = ToyWorld.Toy(1, Vector3.zero);
        ActorProp prop = ToyWorld.Prop(toy1, 7, Vector3.zero, ActorPropType.Prop_Physics);
        Actor actor = ToyWorld.Actor(toy1, 2, new Vector3(0.3f, 0.3f, 0));
        Rigidbody body = prop.GetComponent<Rigidbody>();
        // The body starts non-kinematic. This lets the checks below see that a pick makes it
        // kinematic and that the release restores the original false.
        body.isKinematic = false;
        ToyWorld.Controller();
        Assert.True(PlayerLoop.RunUntil(() => actor.GetActorProp() == prop, 0.5f));

        ToyWorld.Pointer(new Vector3(-0.3f, 0.3f, 0.3f), true, 2);
        Assert.True(prop.GetGraded() && body.isKinematic);
        // The prop is moved over toy 2's origin at (0,0,5) and released there.
        ToyWorld.Pointer(new Vector3(0, 0, 5), true);
        ToyWorld.Pointer(new Vector3(0, 0, 5), false);
        Assert.False(prop.GetGraded() || body.isKinematic); // its own kinematic flag is given back
        // When dropped on toy 2's floor, the prop moves under toy 2's prop root and its rider
        // moves under toy 2's actor root, still sitting at the seat.
        Assert.Same(toy2.GetActorPropRootComponent(), prop.GetPropRoot());
        Assert.Same(toy2.GetActorRoot(), actor.transform.parent);
        Assert.True(ToyWorld.Near(prop.transform.Find("Dummy/Seat").position, actor.transform.position));
        // Prop 7's save entry now lies under toy 2 and records 2 as its toyroot.
        Assert.Equal(2.0, ToyWorld.Saved(DataDir, "unit.000", 2, 7).GetNumber("toyroot"));
        Assert.Equal("Prop70", ToyWorld.Sources(prop)[0].clip.name); // the release sound
    }

    /// <summary>
    /// Prop 1 uses the step animation type and prop 2 the start/end type, and prop 2 also sets
    /// PlaySoundOnce. Each prop gets an actor dropped 0.3 above it; the actors are later dragged
    /// off.
    /// </summary>
    [Fact]
    public void StepAndStartEndPropsPlayTheirClipsAndEndThemWhenTheRiderLeaves()
    {
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero);
        // The last argument configures the prop object: here it adds the ActorProp and sets its
        // animation type.
        ActorProp step = ToyWorld.Prop(toy, 1, new Vector3(-1, 0, 0), ActorPropType.Prop_Moveable, g => g.AddComponent<ActorProp>().AniType = ActorPropAniType.Prop_Ani_PlayStep);
        ActorProp startEnd = ToyWorld.Prop(toy, 2, new Vector3(1, 0, 0), ActorPropType.Prop_Moveable, g =>
        {
            ActorProp p = g.AddComponent<ActorProp>();
            p.AniType = ActorPropAniType.Prop_Ani_PlayStartEnd;
            p.PlaySoundOnce = true;
        });
        ToyWorld.Actor(toy, 1, new Vector3(-1, 0.3f, 0));
        ToyWorld.Actor(toy, 3, new Vector3(1, 0.3f, 0));
        ToyWorld.Controller();
        Assert.True(PlayerLoop.RunUntil(() => step.GetCurState() == PROPSTATE.STATE_PLAY && startEnd.GetCurState() == PROPSTATE.STATE_PLAY, 2f));
        Assert.True(ToyWorld.Playing(step, "start") && ToyWorld.Playing(startEnd, "start"));
        // Prop 1 loops its sound, while prop 2 does not, because of PlaySoundOnce.
        Assert.True(ToyWorld.Sources(step)[0].loop);
        Assert.False(ToyWorld.Sources(startEnd)[0].loop);
        // After 0.6 s of play, the step prop has moved on from its start clip to its loop clip.
        PlayerLoop.RunFor(0.6f);
        Assert.True(ToyWorld.Playing(step, "loop"));

        // Both riders are dragged 0.9 above their props' bases and dropped at z -1.5. On the next
        // frame both props play their end clip and the step prop's looping sound stops.
        ToyWorld.Drag(new Vector3(-1, 0.9f, 0), new Vector3(-1, 0, -1.5f));
        ToyWorld.Drag(new Vector3(1, 0.9f, 0), new Vector3(1, 0, -1.5f));
        PlayerLoop.Frame();
        Assert.True(ToyWorld.Playing(step, "end") && ToyWorld.Playing(startEnd, "end"));
        Assert.False(ToyWorld.Sources(step)[0].isPlaying);
        // Within a second, both props settle into their idle clip.
        Assert.True(PlayerLoop.RunUntil(() => ToyWorld.Playing(step, "idle") && ToyWorld.Playing(startEnd, "idle"), 1f));
    }

    /// <summary>
    /// A three-point path is hung next to the toy. The ridden physics prop walks it, waits at the
    /// middle point, turns idle at the end, and then plays in place while its rider stays on.
    /// </summary>
    [Fact]
    public void RiddenPropWalksItsPathAndWaitsAtEachPoint()
    {
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero);
        ActorProp prop = ToyWorld.Prop(toy, 3, Vector3.zero, ActorPropType.Prop_Physics, g =>
        {
            // The path node sits under the toy's parent, not under the toy.
            GameObject path = ToyWorld.Node("Path", toy.transform.parent);
            for (int i = 0; i < 3; i++)
            {
                GameObject p = ToyWorld.Node("P" + i, path.transform);
                p.transform.localPosition = new Vector3(0, 0, i);
                // Points lie at z 0, 1 and 2. Only P1 has a stay time, of 1 s; the two end points
                // have 0.
                p.AddComponent<PropWayPoint>().stayTime = i == 1 ? 1f : 0f;
            }
            // SetField fills the prop's WayPointPath field with the path component built above.
            PlayerLoop.SetField(g.AddComponent<ActorProp>(), "WayPointPath", path.AddComponent<PropWayPointPath>());
            g.GetComponent<Rigidbody>().isKinematic = false;
        });
        Actor rider = ToyWorld.Actor(toy, 1, new Vector3(0.3f, 0.3f, 0));
        Assert.True(PlayerLoop.RunUntil(() => prop.GetCurState() == PROPSTATE.STATE_PATH_MOVE, 2f));
        Assert.True(ToyWorld.Playing(prop, "play"));
        // The prop first has to reach z 1 within 3 s.
        Assert.True(PlayerLoop.RunUntil(() => prop.transform.position.z >= 1f, 3f));
        PlayerLoop.RunFor(0.8f);
        // 0.8 s after reaching z 1, the prop is still inside its 1 s stay, so z must equal 1 to
        // three decimal places. The rider stays at the seat all the while.
        Assert.Equal(1f, prop.transform.position.z, 3); // staying at the middle point
        Assert.True(ToyWorld.Near(prop.transform.Find("Dummy/Seat").position, rider.transform.position));
        Assert.True(PlayerLoop.RunUntil(() => prop.transform.position.z >= 2f, 3f));
        PlayerLoop.Frame();
        // At the last point the prop turns idle, stops its play clip and gets its non-kinematic
        // body back.
        Assert.Equal(PROPSTATE.STATE_IDLE, prop.GetCurState());
        Assert.False(ToyWorld.Playing(prop, "play"));
        Assert.False(prop.GetComponent<Rigidbody>().isKinematic);

        // At the route's end with the rider still on: it plays in place, its sound started once.
        AudioSource sound = ToyWorld.Sources(prop)[0];
        int starts = 0;
        bool was = false;
        // The predicate counts rising edges of isPlaying and always returns false, so RunUntil
        // runs the full 2.5 s. For example, off, on, on, off gives one start.
        PlayerLoop.RunUntil(() => { if (sound.isPlaying && !was) starts++; was = sound.isPlaying; return false; }, 2.5f);
        Assert.Equal(1, starts);
        Assert.Equal(PROPSTATE.STATE_PLAY, prop.GetCurState());
    }

    /// <summary>
    /// Game mode ARWorld_1 is set before anything is built, so the actor starts without a
    /// rigidbody. The slope prop tilts its rider by OnActorXAngle, here 20 degrees.
    /// </summary>
    [Fact]
    public void CharacterWithoutABodyLeansOnATiltedPropAndStepsOff()
    {
        BradevioGameManager.g_eMode = GameMode.GameMode_ARWorld_1; // characters drop their rigidbody at start
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero);
        ActorProp slope = ToyWorld.Prop(toy, 2, Vector3.zero, ActorPropType.Prop_Attach, g => g.AddComponent<ActorProp>().OnActorXAngle = 20f);
        Actor actor = ToyWorld.Actor(toy, 1, new Vector3(0, 0.3f, 0));
        ToyWorld.Controller();
        Assert.True(PlayerLoop.RunUntil(() => actor.GetActorProp() == slope, 2f));
        PlayerLoop.Frame();
        Assert.Null(actor.GetComponent<Rigidbody>());
        // The rider's x angle matches the prop's 20 degree tilt to one decimal place.
        Assert.Equal(20f, actor.transform.eulerAngles.x, 1);
        // Moving the actor straight to (2,0,2), away from the prop, must detach it within a second
        // even without a body, and the prop's actor count falls to 0.
        actor.transform.position = new Vector3(2, 0, 2);
        Assert.True(PlayerLoop.RunUntil(() => actor.GetActorProp() == null, 1f));
        Assert.Equal(0, slope.GetActorCount());
    }

    /// <summary>
    /// A force trigger child of prop 8 pushes a released actor along +x, switches it to the slide
    /// state, plays its voice, and plays the trigger's sound on the prop.
    /// </summary>
    [Fact]
    public void ForceTriggerPushesAndVoicesACharacterInsideIt()
    {
        ToyRoot toy = ToyWorld.Toy(1, Vector3.zero);
        // Both clips are one second long: mono, 44100 samples at 44100 Hz. The second clip carries
        // the name that voiceName asks for.
        AudioClip whoosh = AudioClip.Create("whoosh", 44100, 1, 44100, false), voice = AudioClip.Create("05_Slide", 44100, 1, 44100, false);
        ActorProp slide = ToyWorld.Prop(toy, 8, new Vector3(1, 0, 0), ActorPropType.Prop_Moveable, g =>
        {
            // The trigger sits 1.5 ahead of the prop on z and is turned 90 degrees about y. The
            // velocity check below expects motion along +x with no z part.
            GameObject t = ToyWorld.Trigger("Force", g.transform, new Vector3(0, 0, 1.5f));
            t.transform.localRotation = Quaternion.Euler(0, 90, 0);
            ForceTrigger f = t.AddComponent<ForceTrigger>();
            f.forceSound = whoosh;
            f.voiceName = "05_Slide";
        });
        Actor actor = ToyWorld.Actor(toy, 1, new Vector3(-1, 0, -1));
        ToyWorld.Controller();
        // The voice as the game loads it without bundles.
        BundleManager.ms_bUseBundle = false;
        ResourceManager.Clear();
        ResourceManager.AddResource(SoundManager.ms_strVoiceDir + "/1/05_Slide", voice);
        try
        {
            PlayerLoop.Frame();
            Rigidbody body = actor.GetComponent<Rigidbody>();
            // The actor is picked and carried into the trigger. The press stays held, so no push
            // is applied yet.
            ToyWorld.Pointer(new Vector3(-1, 0.6f, -1), true, 2);
            ToyWorld.Pointer(new Vector3(1, 0, 1.5f), true, 2);
            Assert.Equal(Vector3.zero, body.velocity); // not while held
            // On release inside the trigger, the slide state must come within 0.2 s.
            ToyWorld.Pointer(new Vector3(1, 0, 1.5f), false);
            Assert.True(PlayerLoop.RunUntil(() => actor.GetCurState() == UNITSTATE.STATE_PLAYSLIDE, 0.2f));
            Assert.True(body.velocity.x > 0 && Mathf.Abs(body.velocity.z) < 1e-4f);
            Assert.True(ToyWorld.Playing(actor, "sit_idle"));
            // The voice plays on the actor's second audio source, and the whoosh is set on the
            // prop's first source.
            Assert.Same(voice, ToyWorld.Sources(actor)[1].clip);
            Assert.True(ToyWorld.Sources(actor)[1].isPlaying);
            Assert.Same(whoosh, ToyWorld.Sources(slide)[0].clip);
        }
        finally { BundleManager.ms_bUseBundle = true; ResourceManager.Clear(); }
    }
}
