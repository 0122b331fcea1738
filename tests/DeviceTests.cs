/*
 * Drives the game's sound manager, native connector, record buttons and voice button through the
 * player loop, and checks what they play, send and show. Each test builds its scene objects inside
 * PlayerLoop.Build. It then advances time with Frame, RunFor or RunUntil, so that connector
 * replies, tweens and countdowns have happened before the assertions run. Connector replies come
 * on later frames, which is why most checks wait about 0.2 s after a call. Only the sound test
 * starts a local game server and points bundle loading at it, and Dispose stops that server and
 * clears its address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrostweepGames.Plugins.GoogleCloud.SpeechRecognition;
using UnityEngine;
using Xunit;

// Sound (J10), the native connector (J11), the record buttons (J12) and the voice command (J13).
public class DeviceTests : GameTest
{
    /// <summary>
    /// Only the sound test sets this. The other tests leave it null, which is why Dispose checks it
    /// before stopping it.
    /// </summary>
    Server.GameServer m_server;

    /// <summary>
    /// Stops the server and clears STUB_SERVER_URL before the base class resets the loop and
    /// deletes the data folder, so a later test never reaches a stopped server.
    /// </summary>
    public override void Dispose()
    {
        if (m_server != null) m_server.Stop();
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", null);
        base.Dispose();
    }

    static ServiceManager Service => SingletonMonoDontDestroy<ServiceManager>.Instance;
    static SoundManager Sound => SingletonMonoDontDestroy<SoundManager>.Instance;
    static AudioSource Source(string name) => GameObject.Find(name).GetComponent<AudioSource>();
    static string Text(long id) => StringManager.GetString(id);

    /// <summary>
    /// Attaches the given component types to the new node in the order they are listed.
    /// </summary>
    static GameObject Node(string name, Transform parent, params Type[] comps)
    {
        GameObject go = Host.Scenes.Node(name, parent);
        foreach (Type t in comps) go.AddComponent(t);
        return go;
    }

    // A character as Actor looks its parts up: its sound object, controller and a "Model" child with the animation.
    static Actor BuildActor(int index)
    {
        Actor actor = null;
        BradevioGameManager.g_eMode = GameMode.GameMode_Setup;
        // ActorManager is static, so it is cleared before each build to keep a character from an
        // earlier test out of it.
        ActorManager.Clear();
        PlayerLoop.Build(() =>
        {
            GameObject go = Node("Actor" + index, null, typeof(SoundObject), typeof(CharacterController));
            Node("Model", go.transform, typeof(Animation));
            // Actor is attached last, after its sound object, controller and Model child exist, so
            // the parts it looks up are already there.
            actor = go.AddComponent<Actor>();
            actor.ActorIndex = index;
        });
        return actor;
    }

    [Fact]
    public void Sound_LocalAndBundledMusic_UISoundVoicesAnd3D()
    {
        m_server = new Server.GameServer();
        string url = m_server.Start();
        Environment.SetEnvironmentVariable("STUB_SERVER_URL", url);
        // Bundles are fetched from the local server's game/bundle path.
        BundleManager.ms_strURL = url + "game/bundle";
        StringManager.InitManager();
        PlayerLoop.Build(Host.Scenes.Persistent);
        SoundManager.m_fBGMVolume = 1f;

        Assert.True(Sound.PlayBGM("bgm01", true));
        AudioSource music = Source("MusicAudioSource");
        Assert.Equal("bgm01", music.clip.name);
        // With the volume setting at 1 the music source plays at 0.5. The same halving shows
        // later, where a setting of 0.4 reads back as 0.2.
        Assert.Equal(0.5f, music.volume);
        Assert.True(music.isPlaying && music.loop);
        // Asking again for the clip that is already playing returns false.
        Assert.False(Sound.PlayBGM("bgm01", true));

        BundleManager.instance.StartCoroutine(BundleManager.instance.Initialize());
        AssetBundleManager.LoadAssetBundle("bgm");
        AssetBundleManager.LoadAssetBundle(SoundManager.ms_strBundleVoiceStart + "cmd");
        // Waits up to 5 s until both the bgm bundle and the cmd voice bundle are loaded. bgm02 and
        // the voices below come from them.
        Assert.True(PlayerLoop.RunUntil(() => AssetBundleManager.m_LoadedAssetBundles.Count == 2, 5f));

        Assert.True(Sound.PlayBGM("bgm02"));
        Assert.Equal("bgm02", Sound.GetBGMClip().name);
        Sound.SetBGMVolume(0.4f);
        Assert.Equal(0.2f, Sound.GetBGMVolume(), 4);
        Sound.PauseBGM();
        Assert.False(music.isPlaying);
        // BGMReplay resumes the paused music, and StopBGM then stops it.
        Sound.BGMReplay();
        Assert.True(music.isPlaying);
        Sound.StopBGM();
        Assert.False(music.isPlaying);

        // The host's UI click lasts 0.1 s: a second request while it plays does not restart it.
        AudioSource ui = Source("UIAudioSource");
        Sound.PlayUISound(0);
        PlayerLoop.RunFor(0.05f);
        Sound.PlayUISound(0);
        // After 0.05 s the clip time is past 0.04 s, so the second request did not send it back to
        // the start.
        Assert.True(ui.isPlaying && ui.time > 0.04f);
        PlayerLoop.RunFor(0.1f);
        // Another 0.1 s takes the 0.1 s click past its end.
        Assert.False(ui.isPlaying);

        Sound.InitVoiceFromBundle();
        Sound.PlayVoiceRandom();
        // The voices come from the cmd voice bundle, so the random pick is one of six clips named
        // 1 to 6.
        Assert.Contains(Source("VoiceAudioSource").clip.name, new[] { "1", "2", "3", "4", "5", "6" });

        // 3D effect and voice on a character's sound object; a voice the resources lack plays nothing.
        Actor actor = BuildActor(3);
        // One frame runs before sounds are played on the new character.
        PlayerLoop.Frame();
        AudioClip hit = AudioClip.Create("hit", 44100, 1, 44100, false);
        // The effect list is replaced with a single clip, so index 0 in PlaySFX picks it.
        Sound.m_listSFXClip = new List<AudioClip> { hit };
        Sound.PlaySFX(0, actor);
        AudioSource fx = actor.transform.Find("SoundObject").GetComponents<AudioSource>()[0];
        // The effect plays on the first AudioSource of the character's SoundObject child, fully 3D
        // with linear rolloff.
        Assert.True(fx.isPlaying && fx.clip == hit && fx.spatialBlend == 1f && fx.rolloffMode == AudioRolloffMode.Linear);
        // The hearing range is 40 units scaled by GlobalConstant.g_fPlaceScale.
        Assert.Equal(40f * GlobalConstant.g_fPlaceScale, fx.maxDistance, 4);
        // The voice is registered under ms_strVoiceDir, then the character index 3, then the clip
        // name, matching the character built above.
        ResourceManager.AddResource(SoundManager.ms_strVoiceDir + "/3/13_Hi", AudioClip.Create("13_Hi", 44100, 1, 44100, false));
        Sound.PlayActorOriginVoice("13_Hi", actor, false);
        // With false, the voice plays on the same source as flat 2D with spatialBlend 0, and the
        // sound object reports that it is playing.
        Assert.True(fx.clip.name == "13_Hi" && fx.spatialBlend == 0f && actor.GetSoundObject().IsPlay());
        Sound.PlayActorOriginVoice("no_such_voice", actor, true);
        // The missing voice leaves the previous clip on the source.
        Assert.Equal("13_Hi", fx.clip.name);
        // ResourceManager is static, so the registered voice is removed here before later tests
        // run.
        ResourceManager.Clear();
    }

    [Fact]
    public void Connector_AnswersOnceOnALaterFrame_JoinsChunks_RunsErrorCallbacks_ShowsToasts()
    {
        int done = 0, failed = 0;
        // No callback runs during the request itself. The success callback runs on a later frame,
        // within 0.2 s.
        Service.NativeInit(() => done++, () => failed++);
        Assert.Equal("{\"action\":\"NativeInit\"}", Connector.Requests.Last());
        Assert.Equal(0, done);
        PlayerLoop.RunFor(0.2f);
        Assert.Equal(1, done);
        // A second reply to a request that was already answered runs no callback, so done stays at
        // 1.
        Service.onResonseComplete("{\"action\":\"NativeInit\",\"result\":{}}");
        Assert.Equal(1, done);

        // Replies of 1000-byte chunks: a shorter chunk ends the message, a whole last chunk waits for the flush.
        foreach (int total in new[] { 1500, 2000 })
        {
            Boomlagoon.JSON.JSONObject login = null;
            Service.Login(r => login = r, null);
            string head = "{\"action\":\"Login\",\"result\":{\"token\":\"", tail = "\"}}";
            // The token pads the reply to exactly total characters. For 1500 that gives chunks of
            // 1000 and 500, and for 2000 it gives two chunks of 1000.
            string token = new string('t', total - head.Length - tail.Length), reply = head + token + tail;
            Service.onResonseComplete2(reply.Substring(0, 1000));
            Service.onResonseComplete2(reply.Substring(1000));
            // The 500-character chunk is short, so it ends the message at once. Two full chunks
            // leave the reply unfinished until onResonseComplete3 flushes it with an empty string.
            if (total == 2000)
            {
                Assert.Null(login);
                Service.onResonseComplete3("");
            }
            Assert.Equal(token, login.GetString("token"));
        }

        Service.ScreenShot("shot.png", () => done++, () => failed++);
        Assert.Equal("{\"action\":\"ScreenShot\",\"uri\":\"shot.png\"}", Connector.Requests.Last());
        PlayerLoop.RunFor(0.2f);
        // Setting Connector.StandInFail to an action name turns that action's reply into a
        // failure. So ShareMovie runs its failure callback while ScreenShot counts as done.
        Connector.StandInFail = "ShareMovie";
        Service.ShareMovie("a.mp4", () => done++, () => failed++);
        PlayerLoop.RunFor(0.2f);
        // done counts NativeInit and ScreenShot, and the Login calls never touch it.
        Assert.Equal(2, done);
        Assert.Equal(1, failed);

        Connector.StandInFail = "VoiceInputStart";
        Boomlagoon.JSON.JSONObject heard = null, error = null;
        Service.VoiceInputStart(r => heard = r, e => error = e);
        PlayerLoop.RunFor(0.2f);
        // A failed voice input passes the error JSON to the second callback and never calls the
        // first.
        Assert.True(heard == null && error != null);

        Service.PermissionRequest("android.permission.RECORD_AUDIO", () => done++, () => failed++);
        Assert.Equal("{\"action\":\"PermissionRequest\",\"param1\":\"android.permission.RECORD_AUDIO\"}", Connector.Requests.Last());
        Service.Toast("hello", 1);
        // Parameters go out as param1 and param2, with strings quoted and numbers bare.
        Assert.Equal("{\"action\":\"Toast\",\"param1\":\"hello\",\"param2\":1}", Connector.Requests.Last());
        Assert.Equal("hello", Connector.LastToast);
        // The ARCore toast helper reaches the same connector, so it also shows up in LastToast.
        GameUtil.ShowAndroidToastMessageFromARCore("no plane");
        Assert.Equal("no plane", Connector.LastToast);
    }

    // The record button as the stage scenes hold it, beside the top menu and the watermark; the AR one slides with the character menu.
    static T BuildRecorder<T>(out GameObject top, out GameObject mark, out Transform menu) where T : MonoBehaviour
    {
        T rec = null;
        GameObject t = null, m = null, c = null;
        PlayerLoop.Build(() =>
        {
            t = Node("TopMenu", null, typeof(TopMenu));
            m = Node("WaterMark", null, typeof(WaterMark));
            c = Node("CharMenuRoot", null);
            GameObject go = Node("Record", null);
            Node("Label", go.transform, typeof(UILabel));
            Node("Voice", go.transform, typeof(UISprite), typeof(UIButton), typeof(TweenScale));
            foreach (GameObject slid in new[] { go, c })
            {
                // The record button and the character menu each get a disabled slide of 200 units
                // down over 0.5 s, which the AR test expects to play while recording.
                TweenPosition slide = slid.AddComponent<TweenPosition>();
                slide.to = new Vector3(0f, -200f, 0f);
                slide.duration = 0.5f;
                slide.enabled = false;
            }
            c.AddComponent<CharMenuRoot>();
            rec = go.AddComponent<T>();
        });
        // Out parameters cannot be used inside a lambda, so the nodes are held in locals and
        // copied out after Build.
        top = t; mark = m; menu = c.transform;
        PlayerLoop.Frame();
        return rec;
    }

    [Fact]
    public void RecordButton_StartStop_PauseAfterSave_FailedStop()
    {
        Singleton<RecvGlobalData>.Instance.m_bPreview = false;
        RecordUI rec = BuildRecorder<RecordUI>(out GameObject top, out GameObject mark, out _);
        UILabel label = rec.transform.Find("Label").GetComponent<UILabel>();
        UISprite icon = rec.transform.Find("Voice").GetComponent<UISprite>();
        Func<bool> recording = () => Singleton<RecvGlobalData>.Instance.m_bRecord;
        // The watermark stays hidden until a recording starts.
        Assert.False(mark.activeSelf);

        // The label changes at once to string 20200011, and RecordingStart goes out with an mp4
        // file name made of word characters and source 1. The recording flag only turns on when
        // the reply arrives.
        rec.OnRecordButtonClick();
        Assert.Equal(Text(20200011), label.text);
        Assert.Matches("^\\{\"action\":\"RecordingStart\",\"uri\":\"\\w+\\.mp4\",\"source\":1\\}$", Connector.Requests.Last());
        PlayerLoop.RunFor(0.2f);
        Assert.True(recording());
        Assert.Equal(Text(20200010), label.text);
        // While recording, the stop icon shows, the top menu hides and the watermark appears.
        Assert.True(icon.spriteName == "common_btn_recordstop" && !top.activeSelf && mark.activeSelf);

        // Stopping switches back at once to string 20200009, the record icon, the top menu and no
        // watermark. String 20200012 and the cleared flag follow the reply.
        rec.OnRecordButtonClick();
        Assert.Equal(Text(20200009), label.text);
        Assert.True(icon.spriteName == "common_btn_record" && top.activeSelf && !mark.activeSelf);
        PlayerLoop.RunFor(0.2f);
        Assert.Equal(Text(20200012), label.text);
        Assert.False(recording());

        // A click right after a save sends no request, and about 3 s later the label is back to
        // 20200009.
        int sent = Connector.Requests.Count;
        rec.OnRecordButtonClick();
        Assert.Equal(sent, Connector.Requests.Count);
        PlayerLoop.RunFor(3f);
        Assert.Equal(Text(20200009), label.text);

        rec.OnRecordButtonClick();
        PlayerLoop.RunFor(0.2f);
        // Even when RecordingStop fails, the label shows 20200013 and the recording flag is
        // cleared.
        Connector.StandInFail = "RecordingStop";
        rec.OnRecordButtonClick();
        PlayerLoop.RunFor(0.2f);
        Assert.Equal(Text(20200013), label.text);
        Assert.False(recording());
    }

    [Fact]
    public void ARRecordButton_SlidesPanelAndCharacterMenuAwayWhileRecording()
    {
        RecordUIAR rec = BuildRecorder<RecordUIAR>(out GameObject top, out GameObject mark, out Transform menu);
        rec.OnRecordButtonClick();
        // One second covers the 0.5 s slides, so the button and the character menu both end at
        // −200.
        PlayerLoop.RunFor(1f);
        Assert.True(Singleton<RecvGlobalData>.Instance.m_bRecord && !top.activeSelf && mark.activeSelf);
        Assert.Equal(-200f, rec.transform.localPosition.y, 3);
        Assert.Equal(-200f, menu.localPosition.y, 3);

        rec.OnRecordButtonClick();
        PlayerLoop.RunFor(1f);
        Assert.Equal(Text(20200012), rec.transform.Find("Label").GetComponent<UILabel>().text);
        Assert.True(top.activeSelf && !mark.activeSelf);
        // Stopping slides both of them back to 0.
        Assert.Equal(0f, rec.transform.localPosition.y, 3);
        Assert.Equal(0f, menu.localPosition.y, 3);

        // Back while recording stops the recording first, then leaves for the main menu.
        PlayerLoop.RunFor(3f);
        // The earlier 3 s wait outlasts the pause after the save, so this click starts a new
        // recording.
        rec.OnRecordButtonClick();
        PlayerLoop.RunFor(0.2f);
        TopMenu.Instance.OnClickBack();
        // The stop request is the last one sent while Back is handled.
        Assert.StartsWith("{\"action\":\"RecordingStop\"", Connector.Requests.Last());
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "MainMenu", 1f));
        Assert.False(Singleton<RecvGlobalData>.Instance.m_bRecord);
    }

    [Fact]
    public void VoiceButton_RecordsThreeSeconds_CallsTheNamedCharacter_OrShowsTheFailure()
    {
        // The character that the phrase should call is built before the voice button.
        Actor friend = BuildActor((int)ACTORINDEX.A_EDDY);
        VoiceUI voice = null;
        PlayerLoop.Build(() =>
        {
            Node("GCSpeechRecognition", null, typeof(GCSpeechRecognition));
            GameObject go = Node("VoiceUI", null, typeof(TweenScale));
            Node("Label", go.transform, typeof(UILabel));
            Node("Count", go.transform, typeof(UILabel));
            voice = go.AddComponent<VoiceUI>();
        });
        UILabel label = voice.transform.Find("Label").GetComponent<UILabel>(), count = voice.transform.Find("Count").GetComponent<UILabel>();
        PlayerLoop.Frame();

        GCSpeechRecognition.Hear("에디 이리 와");
        voice.OnVoiceButtonClick();
        // The label switches to string 20200004 as soon as the button is clicked.
        Assert.Equal(Text(20200004), label.text);
        PlayerLoop.RunFor(0.5f);
        // Half a second in, the countdown shows 2.
        Assert.Equal("2", count.text);
        PlayerLoop.RunFor(2.4f);
        // At 2.9 s the three seconds are not yet over and the character has not been called.
        // Within the next 0.5 s, the heard phrase appears on the label and the call flag is set.
        Assert.False(friend.GetVoiceCall());
        Assert.True(PlayerLoop.RunUntil(() => label.text == "에디 이리 와", 0.5f));
        Assert.True(friend.GetVoiceCall());

        // A second recording ends within 3.2 s with string 20200003 on the label instead of a
        // phrase.
        voice.OnVoiceButtonClick();
        PlayerLoop.RunFor(3.2f);
        Assert.Equal(Text(20200003), label.text);
    }
}
