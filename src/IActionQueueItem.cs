/*
 * Runs queued work items one after another as coroutines on a global runner. Each entry holds a
 * factory for either another IActionQueueItem or a raw enumerator, and the factory is called only
 * when that entry's turn comes. When the entry finishes, its optional Stopped callback runs.
 * Queues register in a static running list so StopAllQueues can halt every one of them. A queue
 * stopped with items still pending joins a stopping list, which makes newly started queues wait
 * until it has left its run loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public interface IActionQueueItem
{
    IEnumerator Run();
    void Stop();
}

public class ActionQueue : IActionQueueItem
{
    Queue<ActionQueueItem> items = new Queue<ActionQueueItem>();

    ActionQueueItem current;

    public void Add(Func<IActionQueueItem> item, Action stopped = null)
    {
        items.Enqueue(new ActionQueueItem { Item = item, Stopped = stopped });
    }

    public void AddC(Func<IEnumerator> item, Action stopped = null)
    {
        items.Enqueue(new ActionQueueItem { Enumerator = item, Stopped = stopped });
    }

    bool running = false;

    public void Start()
    {
        GlobalGameObject.Run(Run());
    }

    static bool shutdown;
    static List<ActionQueue> runningQueues = new List<ActionQueue>();
    static List<ActionQueue> stoppingQueues = new List<ActionQueue>();

    public static void StopAllQueues()
    {
        // While set, each Stop skips the stopping list and also halts item coroutines directly; it
        // is cleared only after every running queue has removed itself.
        shutdown = true;
        // Each Stop removes its queue from runningQueues, so taking First() repeatedly drains the
        // list without iterating it while it changes.
        while (runningQueues.Count > 0)
        {
            runningQueues.First().Stop();
        }
        shutdown = false;
    }

    public IEnumerator Run()
    {
        running = true;
        runningQueues.Add(this);

        // A new queue waits until stopped queues have exited their loops, so it does not run
        // alongside one still unwinding.
        while (stoppingQueues.Count > 0)
        {
            yield return null;
        }

        while (true)
        {
            while (items.Count > 0)
            {
                if (!running) break;
                current = items.Dequeue();
                var e = current.Get();
                if (e != null)
                {
                    // The item runs as a nested coroutine and this queue resumes only when it
                    // completes; StopCurrent then fires the item's Stopped callback.
                    yield return GlobalGameObject.Run(e);
                    StopCurrent();
                }
                yield return null;
            }

            yield return null;

            if (!running)
            {
                stoppingQueues.Remove(this);
                yield break;
            }
        }
    }

    class ActionQueueItem
    {
        public Func<IActionQueueItem> Item;
        public Func<IEnumerator> Enumerator;
        public Action Stopped;

        private IActionQueueItem queueItem;
        private IEnumerator state;

        public IEnumerator Get()
        {
            if (Item != null)
            {
                queueItem = Item();
                // A factory returning null yields no enumerator, so Run moves on without calling
                // StopCurrent for this entry.
                if (queueItem == null) return null;
                return state = queueItem.Run();
            }
            else return state = Enumerator();
        }

        public void Stop(bool shutdown = false)
        {
            // On shutdown the stored coroutine is halted directly even for nested queue items, in
            // addition to asking them to stop.
            if (shutdown)
                GlobalGameObject.Stop(state);

            if (queueItem != null)
            {
                queueItem.Stop();
            }
            else if (state != null)
            {
                GlobalGameObject.Stop(state);
            }

            state = null;

            if (Stopped != null) Stopped();
        }
    }

    public void Stop()
    {
        if (!running) return;
        running = false;
        runningQueues.Remove(this);
        if (!shutdown && items.Count > 0) stoppingQueues.Add(this);

        StopCurrent();

        while (items.Count > 0)
        {
            items.Dequeue().Stop(shutdown);
        }
    }

    private void StopCurrent()
    {
        if (current == null) return;
        current.Stop(shutdown);
        current = null;
    }
}
