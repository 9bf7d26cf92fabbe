/*
 * Drives the one booted game through the shared fixture: Play picks a mission and level and waits
 * for the level timer to start, Do sends player commands such as aim, tap, click and wait, and
 * Until steps the engine in 1/30 s frames until a condition holds. Checks then read scene objects
 * found by name and static state on Model, Timer, GameManager and the HUD. Because every test in
 * the collection uses the same boot, saved progress, achievements, PlayerPrefs and Timer callbacks
 * carry over between tests, so tests set back what they change, such as Timer.OnChange and the
 * sound setting.
 */
using System.Linq;
using GhostBuster;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;
using Xunit;

// Jobs 5 to 10 and 12: playing the levels in the GhostBusterAR scene, the Win and Fail scenes.
[Collection("Game")]
public class GameTests
{
    readonly GameFixture game;

    /// <summary>
    /// xUnit hands every class in the "Game" collection the same fixture instance, so this test
    /// sees the game exactly as earlier tests left it.
    /// </summary>
    public GameTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// Recomputed on every read, so a loop that shoots Alive[0] sees the next living ghost after
    /// each kill; ToArray fixes the order within one expression.
    /// </summary>
    static Ghost[] Alive
    {
        get { return Object.FindObjectsOfType<Ghost>().Where(g => g.alive).ToArray(); }
    }

    static HUDManager Hud
    {
        // Looked up by name on each read, so it finds the HUD of whichever GhostBusterAR scene is
        // loaded now, even after the scene has been reloaded.
        get { return GameObject.Find("HUD Canvas").GetComponent<HUDManager>(); }
    }

    // Aims at a living ghost and fires, as the player's aim and tap do.
    void Shoot(Ghost ghost)
    {
        // The aim command takes the name of the ghost's parent object, not the ghost's own; the
        // 0.4 s wait lets the shot land before Alive is read again.
        game.Do("aim " + ghost.transform.parent.name, "tap", "wait 0.4");
    }

    [Fact]
    public void KillingEveryGhostWinsAndSavesTheScore()
    {
        game.Play(0, 0);
        Level level = Model.CurrentMission.CurrentLevel;
        // The first level of the first mission starts with two living ghosts and one indicator
        // under Dots for each of them.
        Assert.Equal(2, Alive.Length);
        Assert.Equal(2, GameObject.Find("Dots").transform.childCount);
        Assert.Equal(level.MaxTime, Timer.Max);
        // The cap of 20 shots keeps the loop bounded if a ghost never dies; the test then fails on
        // the Until timeout instead of hanging.
        for (int i = 0; i < 20 && Alive.Length > 0; i++)
        {
            Shoot(Alive[0]);
        }
        game.Until(() => GameFixture.Scene == "Win");
        // The test reads TempScore / 100 as whole time units left, using integer division: a
        // TempScore of 1500 gives 15, which must lie between 1 and MaxTime - 1.
        int left = level.TempScore / 100;
        Assert.InRange(left, 1, level.MaxTime - 1);
        Assert.True(level.Completed);
        // FinalScore holds the best score, so an earlier run of this level in the same process can
        // leave it higher than this run's TempScore.
        Assert.True(level.FinalScore >= level.TempScore);
        Assert.Equal(100, Social.Achievements[Achievements.GHOST_KILLER]);
        // Gives the Win scene time to submit the total score and fill its labels and stars before
        // they are read.
        game.Do("wait 2.5");
        Assert.Equal(Model.GetTotalScore(), Social.Scores.Last().Value);
        Assert.Equal(level.TempScore.ToString(), GameObject.Find("Score").GetComponent<Text>().text);
        Assert.Equal("Total Score: " + Model.GetTotalScore(), GameObject.Find("TotalScore").GetComponent<Text>().text);
        Assert.Equal(level.Stars, Object.FindObjectsOfType<StarScript>().Count(s => s.Filled));
        game.Do("click Next", "wait 3");
        Assert.Equal("GhostBusterAR", GameFixture.Scene);
        // From a level that has a successor, Next plays that level of the same mission.
        Assert.Same(level.Next, Model.CurrentMission.CurrentLevel);
    }

    [Fact]
    public void NextGoesOnToTheNextMissionThenPlaysTheLastLevelAgain()
    {
        // Sets the last of the three levels of the first mission without playing it, then opens
        // Win directly.
        Model.SetCurrentMissionIndex(0);
        Model.CurrentMission.SetCurrentLevel(2);
        game.Open("Win");
        game.Do("click Next");
        Assert.Equal(1, Model.CurrentMissionIndex);
        Assert.Same(Model.Missions[1].Levels[0], Model.CurrentMission.CurrentLevel);
        // The second mission is the last one, so from its last level the button turns into Play
        // Again and replays that same level.
        Model.CurrentMission.SetCurrentLevel(2);
        game.Open("Win");
        Assert.Equal("Play Again", GameObject.Find("Next").GetComponentInChildren<Text>().text);
        game.Do("click Next", "wait 3");
        Assert.Same(Model.Missions[1].Levels[2], Model.CurrentMission.CurrentLevel);
        Assert.Equal("GhostBusterAR", GameFixture.Scene);
    }

    [Fact]
    public void RunningOutOfTimeLoses()
    {
        game.Play(0, 0);
        int max = Timer.Max;
        game.Do("wait 10");
        // After 10 s the whole-second value may sit one either side of max - 10, allowing for the
        // 1/30 s frame steps.
        Assert.InRange(Timer.ValueInt, max - 11, max - 9);
        // A further max seconds overruns whatever remains, so the timer must have hit zero and
        // opened Fail.
        game.Do("wait " + max);
        Assert.Equal("Fail", GameFixture.Scene);
        Assert.Equal(0, Timer.Value);
        game.Do("click Retry", "wait 3");
        Assert.Equal("GhostBusterAR", GameFixture.Scene);
        // Fail is opened directly before each button so that every button starts from the same
        // scene.
        game.Open("Fail");
        game.Do("click Levels", "wait 2");
        Assert.Equal("LevelSelection", GameFixture.Scene);
        game.Open("Fail");
        game.Do("click Home", "wait 2");
        Assert.Equal("MainMenu", GameFixture.Scene);
    }

    [Fact]
    public void BitesHurtDownToTheFloorAndLose()
    {
        game.Play(0, 2);
        Slider health = GameObject.Find("HealthBar").GetComponent<Slider>();
        // The third level of the first mission has ghosts that bite; up to 30 s is allowed for the
        // first one.
        game.Until(() => Model.Health < 100, 30);
        Assert.True(Hud.blood.alpha > 0);
        game.Until(() => !GameManager.gameStarted, 40);
        // Health stops at a floor of 6 instead of reaching zero; gameStarted turning false marks
        // that floor being reached.
        Assert.Equal(6, Model.Health);
        Assert.True(health.value < 100);
        Assert.True(Timer.Paused);
        // The half second lets the surround attack animation begin before the switch to Fail.
        game.Do("wait 0.5");
        Assert.Contains(Object.FindObjectsOfType<Animator>(), a => a.GetCurrentAnimatorStateInfo(0).IsName("SurroundAttack"));
        game.Until(() => GameFixture.Scene == "Fail", 10);
    }

    [Fact]
    public void TheBloodFloorIsSix()
    {
        game.Play(0, 0);
        // From full health, two bites of 50 would reach 0 but stop at the floor of 6; the third
        // leaves it at 6.
        Hud.ShowBlood(50);
        Hud.ShowBlood(50);
        Assert.Equal(6, Model.Health);
        Hud.ShowBlood(50);
        Assert.Equal(6, Model.Health);
        // Calling ShowBlood directly does not end the game at once; Fail still follows within 8 s.
        Assert.True(GameManager.gameStarted);
        game.Until(() => GameFixture.Scene == "Fail", 8);
    }

    [Fact]
    public void SkyGhostGivesBirthAndItsDeathGivesTheSecondAchievement()
    {
        game.Play(0, 1);
        Ghost[] first = Alive;
        Ghost sky = first.Single(g => g.transform.parent.name == "ghost2");
        // ghost1 speeds up while in view, without changing the level's data.
        game.Do("aim ghost1", "wait 0.5");
        Assert.Equal(0.05f, Model.CurrentMission.CurrentLevel.Ghosts[1].speed);
        // Waits for the sky ghost to spawn its children; the Except below then picks out exactly
        // the new ghosts.
        game.Until(() => Alive.Length > 3, 12);
        Ghost[] children = Alive.Except(first).ToArray();
        Assert.Equal(2, children.Length);
        // Each child's path starts within one unit of the sky ghost's parent position.
        Assert.All(children, c => Assert.True(Vector3.Distance(c.path[0], sky.transform.parent.position) < 1));
        // Its children come out in front of it, so they may take the first shots.
        for (int i = 0; i < 8 && sky.alive; i++)
        {
            Shoot(sky);
        }
        Assert.False(sky.alive);
        Assert.Equal(100, Social.Achievements[Achievements.MASTER_KILLER]);
    }

    [Fact]
    public void TutorialShowsTiltThenShootOnTheFirstLevelOnly()
    {
        game.Play(0, 0);
        Text instructions = GameObject.Find("Instructions").GetComponent<Text>();
        Assert.Equal(Model.Tutorial.Items["TILT"], instructions.text);
        // The popup is 740 wide and 40 taller than the preferred height of its text.
        Assert.Equal(new Vector2(740, instructions.preferredHeight + 40), GameObject.Find("Popup").GetComponent<RectTransform>().sizeDelta);
        game.Do("aim " + Alive[0].transform.parent.name, "wait 1");
        Assert.Equal(Model.Tutorial.Items["SHOOT"], instructions.text);
        // Get gives null for an item that has already been shown, so SHOOT does not appear a
        // second time.
        Assert.Null(Model.Tutorial.Get("SHOOT"));
        for (int i = 0; i < 20 && Alive.Length > 0; i++)
        {
            Shoot(Alive[0]);
        }
        game.Do("wait 0.5");
        Assert.True(GameObject.Find("Instructions") == null);
        game.Until(() => GameFixture.Scene == "Win");
        game.Play(0, 1);
        // Playing the second level shows no instructions at all.
        Assert.True(GameObject.Find("Instructions") == null);
    }

    [Fact]
    public void HudPausesResumesAndLeaves()
    {
        game.Play(0, 0);
        RectTransform panel = Hud.PausePanel;
        game.Do("click Pause", "wait 1");
        Assert.True(GameManager.Paused && Timer.Paused);
        // The pause panel slides to y 0 when shown and back to -350 on resume.
        Assert.Equal(0, panel.anchoredPosition.y);
        float time = Timer.Value;
        Vector3 where = Alive[0].transform.position;
        game.Do("wait 1");
        // While paused, neither the timer value nor ghost positions change over a second of
        // frames.
        Assert.Equal(time, Timer.Value);
        Assert.Equal(where, Alive[0].transform.position);
        game.Do("click Resume", "wait 1");
        Assert.False(GameManager.Paused || Timer.Paused);
        Assert.Equal(-350, panel.anchoredPosition.y);

        bool on = Model.Sound.On;
        Color color = Hud.ARModeButtonImage.color;
        // Sound in the pause menu flips the sound setting, changes the AR mode button colour and
        // leaves the game unpaused.
        game.Do("click Pause", "wait 1", "click Sound", "wait 1");
        Assert.NotEqual(on, Model.Sound.On);
        Assert.NotEqual(color, Hud.ARModeButtonImage.color);
        Assert.False(GameManager.Paused);
        // Puts the sound setting back so later tests in the shared game start from it.
        Model.Sound.On = on;

        game.Do("click Pause", "wait 1", "click Settings", "wait 1");
        Assert.True(GenericOverlay.isShowing && GameManager.Paused);
        game.Do("click Close", "wait 1");
        Assert.False(GenericOverlay.isShowing || GameManager.Paused);

        // A point near the top-left corner falls on the HUD buttons; the point (960, 540) does
        // not.
        Assert.True(Hud.isTouchInButtons(new Vector3(100, 1020, 0)));
        Assert.False(Hud.isTouchInButtons(new Vector3(960, 540, 0)));
        game.Do("click Back", "wait 2");
        Assert.Equal("LevelSelection", GameFixture.Scene);
        // Back has left the level, so a fresh one is started to test Home from the pause menu.
        game.Play(0, 0);
        game.Do("click Pause", "wait 1", "click Home", "wait 2");
        Assert.Equal("MainMenu", GameFixture.Scene);
    }

    [Fact]
    public void TimerCountsDownPausesAndClamps()
    {
        game.Play(0, 0);
        // Stops the running level timer so engine steps during the test don't change the value
        // that is set next.
        Timer.Stop(false);
        int steps = 0;
        Timer.Set(3);
        Timer.OnChange = step => steps += step;
        // From 3, a change of -1.6 leaves 1.4, so ValueInt is 1 and the whole-second steps crossed
        // add up to -2 in OnChange; Update returns true while time remains.
        Assert.True(Timer.Update(-1.6f));
        Assert.Equal(1, Timer.ValueInt);
        Assert.Equal(-2, steps);
        // A change of -5 runs past zero: Update returns false and the value stays at 0.
        Assert.False(Timer.Update(-5));
        Assert.Equal(0, Timer.Value);
        Timer.Set(3);
        Timer.Run();
        Timer.TogglePause();
        game.Do("wait 1");
        // While paused, a second of frames leaves the value at 3; after unpausing, one second
        // brings ValueInt to 2.
        Assert.Equal(3, Timer.Value);
        Timer.TogglePause();
        game.Do("wait 1");
        Assert.Equal(2, Timer.ValueInt);
        Timer.OnChange = null;
    }

    [Fact]
    public void PathsStartFromTheConstraintsAndEndAtTheOrigin()
    {
        game.Play(0, 0);
        // Resets the camera rotation so the path points come out unrotated and can be compared
        // exactly.
        Camera.main.transform.rotation = Quaternion.identity;
        Vector3[] path = Pathfinder.GetPath(new[] { 5, 5 }, new[] { 1, 1 }, new[] { 2, 2 }, false, true);
        // With fixed constraints the start takes x = 1 and y = 2 from the x and y constraints and
        // z = 5 from the distance; the final flag set to true ends the path at the origin.
        Assert.Equal(new Vector3(1, 2, 5), path[0]);
        Assert.Equal(Vector3.zero, path[1]);
        // With the final flag false the path ends at (1, 2, 0), the start's x and y at zero depth.
        Assert.Equal(new Vector3(1, 2, 0), Pathfinder.GetPath(new[] { 5, 5 }, new[] { 1, 1 }, new[] { 2, 2 }, false, false)[1]);
        Vector3[] random = Pathfinder.GetPath(new[] { 5, 6 }, new[] { 0, 0 }, new[] { -1, 1 }, true, true);
        Assert.Equal(3, random.Length);
        Assert.Equal(Vector3.zero, random[1]);
        // Random paths have three points with the origin in the middle; both ends lie in front (z
        // ≥ 0), inside the y range -1 to 1 and within 5.01 of the origin.
        Assert.All(new[] { random[0], random[2] }, p => Assert.True(p.z >= 0 && p.y >= -1 && p.y <= 1 && p.magnitude <= 5.01f));
    }

    [Fact]
    public void ArCameraComesWithThePermissionAndSwitchesDirection()
    {
        // The grant command gives the camera permission before the level is played.
        game.Do("grant");
        // The camera direction is read from PlayerPrefs when the level starts, so it is stored
        // before Play.
        PlayerPrefs.SetInt("CameraSelected", (int)CameraDevice.CameraDirection.CAMERA_FRONT);
        game.Play(0, 0);
        Assert.NotNull(GameObject.FindGameObjectWithTag("ARCamera"));
        Assert.Equal(CameraClearFlags.Depth, Camera.main.clearFlags);
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.GetCameraDirection());
        Assert.True(Hud.SwitchCameraButton.interactable);
        game.Do("click SwitchCamera", "wait 0.2");
        Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());
        // Switching to the back camera stores its direction in PlayerPrefs as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("CameraSelected"));
        // Removing the saved permission makes the next level start with no AR camera and a
        // disabled switch button.
        PlayerPrefs.DeleteKey("ANDROID_CAMERA_PERMISSION");
        game.Play(0, 0);
        Assert.Null(GameObject.FindGameObjectWithTag("ARCamera"));
        Assert.False(Hud.SwitchCameraButton.interactable);
    }
}
