/*
 * Checks the shared helper behaviour of Common, ActionQueue and EffectsManager under the "Game"
 * collection fixture. Pure helpers (time formatting, paths, hashing, templates) are asserted
 * directly. Timed behaviour (coroutines, delays, typing, queues, fades, counters) is driven by
 * Engine.Run and Engine.Step between asserts, so each assert reads the state after a known amount
 * of game time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 18: Common, ActionQueue and EffectsManager's public calls.
[Collection("Game")]
public class UtilityTests
{
    readonly GameFixture game;

    public UtilityTests(GameFixture game)
    {
        this.game = game;
    }

    [Fact]
    public void TimeAndDateConversions()
    {
        // 3725 seconds is 1 h, 2 min and 5 s, which gives "01:02:05"; 90000 seconds is 25 hours,
        // which shows that the hours are not wrapped at 24.
        Assert.Equal("01:02:05", Common.FormatTime(3725));
        Assert.Equal("25:00:00", Common.FormatTime(90000));
        DateTime when = new DateTime(2026, 5, 4, 3, 2, 1, DateTimeKind.Utc);
        Assert.Equal(when, Common.FromUTCBinary(Common.ToUTCBinary(when)).Value.ToUniversalTime());
        Assert.Null(Common.ToUTCBinary(null));
        // A "0" string and a string that does not parse both come back as null rather than
        // throwing.
        Assert.Null(Common.FromUTCBinary("0"));
        Assert.Null(Common.FromUTCBinary("not a time"));
        Assert.Equal(0, Common.RemainingSeconds(null));
        // A time already in the past gives 0, not a negative count.
        Assert.Equal(0, Common.RemainingSeconds(DateTime.UtcNow.AddSeconds(-5)));
        // The range allows for time passing between taking UtcNow and the call.
        Assert.InRange(Common.RemainingSeconds(DateTime.UtcNow.AddSeconds(60)), 59, 60);
    }

    [Fact]
    public void PathsHashesAndTemplates()
    {
        Assert.Equal("a/b", Common.CombinePaths("/a/", "b/"));
        Assert.Equal("file:///data/StreamingAssets/config.json", Common.CombinePaths("file:///data/StreamingAssets", "config.json"));
        // The result stays in 0..4 even for a negative input: -1 gives 4, not the -1 that the %
        // operator would give.
        Assert.Equal(4, Common.Mod(-1, 5));
        Assert.Equal("bundle", Common.BundleName("bundle/image.png"));
        Assert.Equal("plain", Common.BundleName("plain"));
        Assert.Null(Common.BundleName(null));
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Common.CreateMD5("abc"));
        Assert.Equal(new Color(1, 128 / 255f, 0, 1), Common.Color(255, 128, 0, 255));
        int called = 0;
        // A null value renders as "NA", and key "c" does not appear in the template, so its
        // function must never be called.
        string text = Common.Match("{a} and {b}", new Dictionary<string, Func<object>> {
            { "a", () => null }, { "b", () => 2 }, { "c", () => { called++; return "x"; } } });
        Assert.Equal("NA and 2", text);
        Assert.Equal(0, called);
    }

    /// <summary>
    /// Records the current frame number once per frame, so a list that stops growing proves the
    /// coroutine has stopped.
    /// </summary>
    IEnumerator Forever(List<int> ticks)
    {
        while (true)
        {
            ticks.Add(Time.frameCount);
            yield return null;
        }
    }

    [Fact]
    public void KeyedCoroutinesStopTogetherAndDelaysWait()
    {
        List<int> a = new List<int>(), b = new List<int>();
        int stopped = 0;
        // Both coroutines share the key "key", so the single Stop call must end both and run each
        // stop callback.
        Common.Start(() => Forever(a), "key", () => stopped++);
        Common.Start(() => Forever(b), "key", () => stopped++);
        Engine.Run(0.1f);
        Common.Stop("key");
        int seen = a.Count + b.Count;
        Engine.Run(0.1f);
        Assert.Equal(2, stopped);
        Assert.Equal(seen, a.Count + b.Count);
        // Stopping a key that was never started must simply return.
        Common.Stop("no such key");

        bool done = false;
        Common.Delay(0.5f, () => done = true);
        // 0.4 s is short of the 0.5 s delay, and the further 0.2 s crosses it.
        Engine.Run(0.4f);
        Assert.False(done);
        Engine.Run(0.2f);
        Assert.True(done);
    }

    [Fact]
    public void TypeTextTypesOverFramesAndFillsInWhenStopped()
    {
        Text text = new GameObject("Typed").AddComponent<Text>();
        bool finished = false;
        Common.TypeText(text, "abc", () => finished = true, "> ");
        // The prefix and the first character appear at once, before any time passes.
        Assert.Equal("> a", text.text);
        Engine.Run(0.3f);
        Assert.Equal("> abc", text.text);
        Assert.True(finished);

        CoroutineItem item = Common.TypeText(text, "long text", null);
        Engine.Step(0.04f);
        // Stopping partway fills in the whole string; with no prefix given, none is shown.
        item.Stop();
        Assert.Equal("long text", text.text);
        UnityEngine.Object.Destroy(text.gameObject);
    }

    class Item : IActionQueueItem
    {
        public List<string> Log;
        public string Name;
        public bool Stopped;

        public IEnumerator Run()
        {
            Log.Add(Name + " start");
            while (!Stopped)
            {
                yield return null;
            }
            Log.Add(Name + " end");
        }

        public void Stop()
        {
            Stopped = true;
        }
    }

    [Fact]
    public void ActionQueueRunsItemsInOrderAndStopsAll()
    {
        List<string> log = new List<string>();
        Item first = new Item { Log = log, Name = "first" }, second = new Item { Log = log, Name = "second" };
        ActionQueue queue = new ActionQueue();
        queue.Add(() => first);
        // A factory that returns null must not stall the queue, because "second" still starts once
        // "first" ends.
        queue.Add(() => null);
        queue.Add(() => second, () => log.Add("second stopped"));
        queue.Start();
        Engine.Run(0.2f);
        Assert.Equal(new[] { "first start" }, log);
        first.Stop();
        Engine.Run(0.2f);
        Assert.Equal(new[] { "first start", "first end", "second start" }, log);
        // Stopping all queues must stop the running item and call the stop callback that was
        // registered with it.
        ActionQueue.StopAllQueues();
        Engine.Run(0.2f);
        Assert.Contains("second stopped", log);
        Assert.True(second.Stopped);
    }

    [Fact]
    public void EffectsFadeAndCountUpToTheirEnds()
    {
        GameObject go = new GameObject("Effects");
        CanvasGroup group = go.AddComponent<CanvasGroup>();
        EffectsManager effects = go.AddComponent<EffectsManager>();
        Text score = go.AddComponent<Text>();
        int fadedOut = 0;
        EffectsManager.OnFadeOut = () => fadedOut++;
        effects.FadeIn(0.3f);
        // FadeIn first sets alpha to 0 and then rises to 1 over the duration.
        Assert.Equal(0, group.alpha);
        Engine.Run(0.5f);
        Assert.Equal(1, group.alpha);
        effects.FadeOut(0.3f);
        Engine.Run(0.5f);
        Assert.Equal(0, group.alpha);
        Assert.Equal(1, fadedOut);
        effects.ScoreUp(score, 0, 3700);
        Assert.Equal("0", score.text);
        Engine.Run(0.2f);
        // Partway through, the count sits strictly between its start and end values.
        Assert.InRange(int.Parse(score.text), 1, 3699);
        Engine.Run(0.5f);
        Assert.Equal("3700", score.text);
        // OnFadeOut is static, so it is cleared to keep it from firing in other tests.
        EffectsManager.OnFadeOut = null;
        UnityEngine.Object.Destroy(go);
    }
}
