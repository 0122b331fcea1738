/*
 * Checks two things about scenes and one about strings. Scene changes pass through the Empty
 * scene, and singletons keep their first instance within a scene and across reloads. For strings,
 * StringManager chooses, saves and serves a language from the saved key and the server's language
 * mask, and each test sets those before InitManager reads them. Scenes are built by builder
 * callbacks registered per test.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneChangeTests : GameTest
{
    [Fact]
    public void ChangeScene_PassesThroughEmptyForAtLeastASecond()
    {
        int emptyBuilds = 0;
        // emptyBuilds counts how often Empty is built. Its builder adds the SceneChanger that
        // carries the change on to the target.
        PlayerLoop.RegisterScene("Empty", () => { emptyBuilds++; new GameObject("SceneChanger").AddComponent<SceneChanger>(); });
        PlayerLoop.RegisterScene("X", () => new GameObject("InX"));
        SceneManager.LoadScene("Start");
        PlayerLoop.Frame();

        SceneChanger.ChangeScene("X");
        PlayerLoop.Frame();
        Assert.Equal("Empty", ActiveScene);
        // The scene is still Empty at 0.9 s, and X follows within the next second.
        PlayerLoop.RunFor(0.9f);
        Assert.Equal("Empty", ActiveScene);
        Assert.True(PlayerLoop.RunUntil(() => ActiveScene == "X", 1f));
        Assert.NotNull(GameObject.Find("InX"));

        // Changing to X while X is active keeps X and never builds Empty again, so emptyBuilds
        // stays at 1.
        SceneChanger.ChangeScene("X");
        PlayerLoop.RunFor(0.5f);
        Assert.Equal("X", ActiveScene);
        Assert.Equal(1, emptyBuilds);
    }

    [Fact]
    public void SingletonsKeepTheFirstCopy_InASceneAndAcrossReloads()
    {
        // A scene singleton met twice more: each later copy goes.
        CubeTileManager first = new GameObject("Tiles").AddComponent<CubeTileManager>();
        new GameObject("Tiles2").AddComponent<CubeTileManager>();
        PlayerLoop.Frame();
        new GameObject("Tiles3").AddComponent<CubeTileManager>();
        PlayerLoop.Frame();
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<CubeTileManager>()));

        // A persistent one that each load of its scene builds again: the first stays alone.
        PlayerLoop.RegisterScene("X", () => new GameObject("FX").AddComponent<GlobalFXManager>());
        // X is loaded three times, and each load builds a GlobalFXManager, yet only one remains.
        for (int i = 0; i < 3; i++) { SceneManager.LoadScene("X"); PlayerLoop.RunFor(0.1f); }
        Assert.Single(Object.FindObjectsOfType<GlobalFXManager>());
    }
}

public class StringTableTests : GameTest
{
    [Fact]
    public void SavedLanguageIsLoaded()
    {
        PlayerPrefs.SetInt(StringManager.REG_LANGUAGE_KEY, (int)SystemLanguage.Korean);
        StringManager.InitManager();
        Assert.Equal(SystemLanguage.Korean, StringManager.g_eCurrLanguage);
        Assert.Equal("장난감 집", StringManager.GetString(20100001));
    }

    [Fact]
    public void LanguageOutsideServerMaskFallsBackToEnglishAndIsSaved()
    {
        PlayerPrefs.SetInt(StringManager.REG_LANGUAGE_KEY, (int)SystemLanguage.Korean);
        // The saved Korean lies outside mask 1, so English is chosen and written back.
        ServiceManager.ms_iLanguageEnable = 1;
        StringManager.InitManager();
        Assert.Equal(SystemLanguage.English, StringManager.g_eCurrLanguage);
        Assert.Equal((int)SystemLanguage.English, PlayerPrefs.GetInt(StringManager.REG_LANGUAGE_KEY));
        Assert.Equal("Toy House", StringManager.GetString(20100001));
    }

    [Fact]
    public void MissingIdGivesEmptyOrTheId()
    {
        // An unknown id gives an empty string, or the id as text when the second argument is true.
        Assert.Equal("", StringManager.GetString(99999999));
        Assert.Equal("99999999", StringManager.GetString(99999999, true));
    }
}
