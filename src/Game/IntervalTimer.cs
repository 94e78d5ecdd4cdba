/*
 * Counts Update calls and acts once every interval calls while running. With a callback, the timer
 * starts at once and repeats. Without one, it must be started and stops itself after one interval,
 * so IsRunning turning false marks the end.
 */
using System;

namespace Game;

public class IntervalTimer
{
    private bool started;

    private Action onTick;

    private int tick, interval;

    public bool IsRunning()
    {
        return started;
    }

    private void SetRunning(bool value)
    {
        started = value;
    }

    public IntervalTimer(int interval, Action onTick = null)
    {
        this.interval = interval;

        if (onTick != null)
        {
            this.onTick = onTick;
            this.Start();
        }
    }

    /// <summary>
    /// Start keeps the current count; only Stop resets it to zero.
    /// </summary>
    public void Start()
    {
        this.SetRunning(true);
    }

    public void Stop()
    {
        this.SetRunning(false);
        this.tick = 0;
    }

    public void Update()
    {
        if (this.IsRunning())
        {
            tick++;
            // With an interval of 3, the third Update after starting reaches 3; a callback then
            // resets the count and fires, and without one Stop clears it.
            if (tick == this.interval)
            {
                if (this.onTick != null)
                {
                    this.tick = 0;
                    this.onTick();
                }
                else
                {
                    this.Stop();
                }
            }
        }
    }
}
