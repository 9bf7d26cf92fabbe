/*
 * Checks the level rules without scenes: each Level is built straight from a JSON string with a
 * throwaway Mission, whose key also prefixes the PlayerPrefs keys that its levels save under.
 * Saves are written on the next engine step, so the tests step the engine once before building a
 * fresh Level to read progress back.
 */
using GhostBuster;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The rules that the levels rest on: the JSON reading of a levels file, stars and saved progress.
[Collection("Game")]
public class ModelTests
{
    readonly GameFixture game;

    public ModelTests(GameFixture game)
    {
        this.game = game;
    }

    /// <summary>
    /// One sky ghost with a nested child; keys such as willAttack and xConstraint are left out on
    /// purpose to test the defaults.
    /// </summary>
    const string LevelJson = @"{""maxTime"": 40, ""speed"": 1.5, ""StarsThresholdPoints"": {""one"": 0, ""two"": 10, ""three"": 20},
        ""ghosts"": [{""type"": 4, ""speed"": 0.02, ""health"": 100, ""distanceConstraint"": [6, 9],
            ""children"": [{""type"": 1, ""randomPath"": true, ""xConstraint"": [-1, 1]}]}]}";

    static Level MakeLevel(string key, int index = 0)
    {
        Mission mission = new Mission(7, JSON.Parse("{\"key\": \"" + key + "\", \"name\": \"Test\"}"));
        return new Level(index, mission, JSON.Parse(LevelJson));
    }

    [Fact]
    public void LevelsFileIsReadWithMissingKeysAndNestedChildren()
    {
        // A missing boolean reads as false and a missing array as an empty one, both on the ghost
        // and on its child.
        Level level = MakeLevel("json");
        Assert.Equal(40, level.MaxTime);
        Assert.Equal(new[] { 0, 10, 20 }, level.StarThresholdPoints);
        GhostBuster.Ghost sky = Assert.Single(level.Ghosts);
        Assert.Equal(4, sky.type);
        Assert.Equal(new[] { 6, 9 }, sky.distanceConstraint);
        Assert.False(sky.willAttack);
        Assert.Empty(sky.xConstraint);
        GhostBuster.Ghost child = Assert.Single(sky.Children);
        Assert.True(child.randomPath);
        Assert.Equal(new[] { -1, 1 }, child.xConstraint);
        Assert.Empty(child.Children);
        Assert.Null(JSON.Parse(""));
    }

    [Fact]
    public void StarsComeFromTheTimeLeft()
    {
        Level level = MakeLevel("stars");
        // Thresholds are 0, 10 and 20: -3 and 9 both give one star, so one star is the least; 10
        // gives two and 35 gives three.
        Assert.Equal(1, level.GetStarsForScore(-3));
        Assert.Equal(1, level.GetStarsForScore(9));
        Assert.Equal(2, level.GetStarsForScore(10));
        Assert.Equal(3, level.GetStarsForScore(35));
    }

    [Fact]
    public void ProgressIsSavedOnceAFrameAndReadBack()
    {
        // PlayerPrefs outlive a single test in the shared game, so the key is cleared before
        // checking a fresh level.
        PlayerPrefs.DeleteKey("saved_level_0");
        Level level = MakeLevel("saved");
        Assert.False(level.Completed);
        level.SetFinalScore(1500, 15);
        // Two scores in one frame are saved as one write on the next step, keeping the later 2500.
        level.SetFinalScore(2500, 25);
        Engine.Step(1 / 30f);
        Level again = MakeLevel("saved");
        Assert.True(again.Completed);
        Assert.Equal(2500, again.FinalScore);
        Assert.Equal(3, again.Stars);

        // The same score again on a completed level keeps the first time.
        again.SetFinalScore(2500, 1);
        Engine.Step(1 / 30f);
        Assert.Equal(25, MakeLevel("saved").TimeTook);
    }

    [Fact]
    public void OnlineListenersHearOnlyChanges()
    {
        // Setting the current value again raises nothing, so of the four calls only the two real
        // changes reach the listener.
        bool before = Model.Online;
        int heard = 0;
        System.Action<bool> listener = value => heard++;
        Model.OnOnlineChange += listener;
        Model.SetOnline(before);
        Model.SetOnline(!before);
        Model.SetOnline(!before);
        Model.SetOnline(before);
        Model.OnOnlineChange -= listener;
        Assert.Equal(2, heard);
    }
}
