/*
 * Checks the menus of the shared booted game: the first test reads the state the boot left behind,
 * and the others open a scene with Open and press named buttons with the click, slide and drag
 * commands. Changes saved to PlayerPrefs, level scores and achievements stay for later tests,
 * while the settings test's Reset wipes them again. The last test builds a MenuManager by hand
 * from bare objects instead of a scene, and destroys it afterwards.
 */
using System.Linq;
using GhostBuster;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 2, 3, 4, 15 and 17: the menus, settings, level selection, sound and the panel menu.
[Collection("Game")]
public class MenuTests
{
    readonly GameFixture game;

    public MenuTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void StartUpShowsTheSplashThenTheMainMenu()
    {
        Assert.NotNull(GlobalGameObject.self);
        foreach (string part in new[] { "SoundManager", "PermissionManager", "Purchaser" })
        {
            Assert.NotNull(GameObject.Find(part));
        }
        Assert.NotNull(GameObject.FindGameObjectWithTag("Purchaser"));
        // Both the build version and debug mode are read from the model that the boot filled in.
        Assert.Equal("1.0.0", Model.BuildVersion);
        Assert.True(Model.DebugMode);
        Assert.Equal(new[] { "Tiny Spirits", "Deadly Ghosts" }, Model.Missions.Select(m => m.Name));
        Assert.All(Model.Missions, m => Assert.Equal(3, m.Levels.Length));
        // Levels are chained through Next, so the second level of the first mission follows its
        // first.
        Assert.Same(Model.Missions[0].Levels[1], Model.Missions[0].Levels[0].Next);
        // BootTime is the game time when boot finished, so the splash stage took between 4 and 8
        // seconds of engine time.
        Assert.InRange(game.BootTime, 4, 8);
        Assert.True(Model.MainScreenOpened);
        Assert.True(Model.ModelInitialized);
    }

    [Fact]
    public void MainMenuOpensPopupsAndTheSocialPlatform()
    {
        game.Open("MainMenu");
        game.Do("wait 1.5", "click Credits", "wait 1");
        Assert.True(GenericOverlay.isShowing);
        // The overlay holds the popup it shows as its first child.
        Assert.Equal("CreditsPopup", GenericOverlay.self.transform.GetChild(0).name);
        game.Do("click Close", "wait 1");
        Assert.False(GenericOverlay.isShowing);
        Assert.True(GameObject.Find("CreditsPopup") == null);
        Assert.True(Social.localUser.authenticated);
        game.Do("click Achievements", "click Leaderboards");
        // These two buttons are checked only through the log lines they write.
        Assert.Contains(game.Log, l => l.StartsWith("Achievements:"));
        Assert.Contains(game.Log, l => l.StartsWith("Leaderboards:"));
        game.Do("click Play", "wait 2");
        Assert.Equal("LevelSelection", GameFixture.Scene);
        game.Do("click Back", "wait 2");
        Assert.Equal("MainMenu", GameFixture.Scene);
        // A new scene that wakes before the old one is destroyed keeps its queue.
        GameObject old = GameObject.FindGameObjectWithTag("Scene");
        // Duplicates the Scene object and destroys the original; after a second an entry returning
        // null is queued on SceneBase, and Open still has to reach MainMenu with nothing left
        // stuck.
        Object.Instantiate(old);
        Object.Destroy(old);
        game.Do("wait 1");
        SceneBase.Add(() => null);
        game.Open("MainMenu");
    }

    [Fact]
    public void SettingsSaveAndApplyVolumesAndResetWipesProgress()
    {
        game.Open("MainMenu");
        // The music source is the one that is both playing and looping.
        AudioSource music = Model.Sound.gameObject.GetComponents<AudioSource>().First(s => s.isPlaying && s.loop);
        game.Do("click Settings", "wait 1");
        Assert.Equal("1.0.0", GameObject.Find("Version").GetComponent<Text>().text);
        // Slider values are percentages: Music 40 becomes 0.4, which is saved under IS_MUSIC_ON
        // and applied to the playing music, and SFX 70 becomes 0.7.
        game.Do("slide Music 40", "slide SFX 70");
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("IS_MUSIC_ON"), 3);
        Assert.Equal(0.4f, music.volume, 3);
        Assert.Equal(0.7f, Model.Sound.SFXVolume, 3);
        // Saves a score so Reset has progress to wipe; the 0.1 s wait lets the once-a-frame save
        // happen before Reset.
        Model.Missions[0].Levels[0].SetFinalScore(100, 1);
        game.Do("wait 0.1", "click Reset", "click Close", "wait 1");
        // Save keys are the mission key, "_level_" and the level index, so the first level of
        // tiny_spirits is tiny_spirits_level_0.
        Assert.False(PlayerPrefs.HasKey("tiny_spirits_level_0"));
        Assert.False(PlayerPrefs.HasKey("IS_MUSIC_ON"));
        // After Reset the music volume returns to 1 and the achievement progress to 0.
        Assert.Equal(1, Model.Sound.MusicVolume);
        Assert.Equal(0, Social.Achievements[Achievements.GHOST_KILLER]);
    }

    static Button LevelButton(string mission, int level)
    {
        // Buttons are named from 1 up, so Level1 belongs to Levels[0]; the parent object has the
        // mission's key as its name.
        return GameObject.Find(mission).transform.FindChild("Level" + level).GetComponent<Button>();
    }

    [Fact]
    public void LevelSelectionLocksLevelsAndMovesBetweenMissions()
    {
        Level[] tiny = Model.Missions[0].Levels;
        // Adding 100 to the saved score with a time of 30 completes the first level whatever
        // earlier tests left behind.
        tiny[0].SetFinalScore(tiny[0].FinalScore + 100, 30);
        game.Open("LevelSelection");
        game.Do("wait 1");
        Assert.Equal(tiny[0].Stars, LevelButton("tiny_spirits", 1).GetComponentInChildren<Stars3Script>().stars.Count(s => s.Filled));
        // The first level's button is always open.
        Assert.True(LevelButton("tiny_spirits", 1).interactable);
        for (int i = 1; i < 3; i++)
        {
            // Button i + 1 opens exactly when level i - 1, the one before it, has been completed.
            Assert.Equal(tiny[i - 1].Completed, LevelButton("tiny_spirits", i + 1).interactable);
        }
        // The second mission stays locked until the first is complete.
        Assert.Equal(tiny[2].Completed, LevelButton("deadly_ghosts", 1).interactable);
        Assert.Equal(tiny[2].Completed && Model.Missions[1].Levels[0].Completed, LevelButton("deadly_ghosts", 2).interactable);

        RectTransform content = (RectTransform)GameObject.Find("ScrollContent").transform;
        game.Do("click Left", "wait 0.5");
        game.Do("click Right", "wait 0.5", "click Right", "wait 0.5");
        // After the Right clicks the content sits at -1500 and the Right button is gone; one Left
        // then brings it back to 0.
        Assert.Equal(-1500, content.anchoredPosition.x);
        Assert.True(GameObject.Find("Right") == null);
        game.Do("click Left", "wait 0.5");
        Assert.Equal(0, content.anchoredPosition.x);
        game.Do("drag Scroll -700");
        // A drag saves the content position under POSITION.
        Assert.Equal(-700, PlayerPrefs.GetFloat("POSITION"));
        game.Open("LevelSelection");
        game.Do("wait 0.5");
        // Reopening restores the saved -700, unless the current mission is complete and the next
        // mission's first level is not, in which case the content jumps to -1500.
        bool next = Model.CurrentMission.Completed() && Model.NextMission != null && !Model.NextMission.Levels[0].Completed;
        Assert.Equal(next ? -1500 : -700, ((RectTransform)GameObject.Find("ScrollContent").transform).anchoredPosition.x);

        // While the first mission is incomplete, the second mission's button is locked and a click
        // on it stays on LevelSelection.
        if (!tiny[2].Completed)
        {
            game.Do("click deadly_ghosts/Level1", "wait 2");
            Assert.Equal("LevelSelection", GameFixture.Scene);
        }
        game.Do("click tiny_spirits/Level1", "wait 3");
        Assert.Equal("GhostBusterAR", GameFixture.Scene);
        Assert.Same(tiny[0], Model.CurrentMission.CurrentLevel);
    }

    [Fact]
    public void SoundPlaysSceneMusicAndPoolsEffects()
    {
        game.Open("MainMenu");
        SoundManager sound = Model.Sound;
        AudioSource theme = sound.BackgroundAudio();
        Assert.Equal("Main_Theme", theme.clip.name);
        // Asking for the clip that is already playing on the music channel returns that same
        // source instead of a new one.
        Assert.Same(theme, sound.Play("music", sound.mainThemeMusic, true));
        sound.ButtonAudio();
        game.Do("wait 0.1");
        // The button sound is over within 0.1 s, so nothing is left playing on the sfx channel.
        Assert.False(sound.Playing("sfx"));
        int sources = sound.gameObject.GetComponents<AudioSource>().Length;
        sound.PopupAudio();
        // The popup sound reuses an existing AudioSource, so the count of sources on the sound
        // object doesn't grow.
        Assert.Equal(sources, sound.gameObject.GetComponents<AudioSource>().Length);

        game.Play(0, 0);
        AudioSource loop = sound.gameObject.GetComponents<AudioSource>().First(s => s.isPlaying && s.loop);
        Assert.Equal("Ghost bg loop02_mixdown", loop.clip.name);
        Assert.Equal("Master", loop.outputAudioMixerGroup.name);
        // The GhostBusterAR scene brings its own looping music and stops the main theme.
        Assert.False(theme.isPlaying);
        float volume = loop.volume;
        sound.FadeOut("music");
        // FadeOut stops reporting the channel as playing at once, lowers the volume over the next
        // frames and stops the source within 0.6 s.
        Assert.False(sound.Playing("music"));
        game.Do("wait 0.1");
        Assert.True(loop.volume < volume);
        game.Do("wait 0.5");
        Assert.False(loop.isPlaying);
    }

    [Fact]
    public void PanelMenuSwitchesBetweenItsMenus()
    {
        // The object is kept inactive while its menus are assigned, because Unity runs a
        // component's Awake only once its object is activated.
        GameObject go = new GameObject("Menus");
        go.SetActive(false);
        MenuManager manager = go.AddComponent<MenuManager>();
        manager.mainMenu = new GameObject("Main").AddComponent<BaseMenu>();
        manager.settingsMenu = new GameObject("MenuSettings").AddComponent<BaseMenu>();
        manager.settingsMenu.gameObject.SetActive(false);
        go.SetActive(true);
        game.Do("wait 0.1");
        Assert.True(manager.mainMenu.gameObject.activeSelf);
        manager.SettingsHandler();
        Assert.False(manager.mainMenu.gameObject.activeSelf);
        Assert.True(manager.settingsMenu.gameObject.activeSelf);
        manager.CloseSettingsHandler();
        Assert.True(manager.mainMenu.gameObject.activeSelf);
        Assert.False(manager.settingsMenu.gameObject.activeSelf);
        // Start loads a scene named Game, which the build cannot load, so the only trace is
        // Unity's error in the log.
        manager.StartHandler();
        game.Do("wait 0.1");
        Assert.Contains(game.Log, l => l.Contains("'Game' couldn't be loaded"));
        // Destroys the hand-made menus so they don't stay in the shared game.
        Object.Destroy(go);
    }
}
