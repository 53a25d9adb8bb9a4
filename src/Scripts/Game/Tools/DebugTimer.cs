/*
 * Two stopwatches, global and session, advance together by real time (realtimeSinceStartup, so
 * timeScale does not affect them) while Started is true. Time is added lazily: each getter, setter
 * and ToString calls Refresh first, which adds the time since the last refresh. Toggling Started
 * marks where counting stops or resumes.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

using UnityEngine;



//========================================================================

public class DebugTimer
{
    //--------------------------------------------------------------------------

    protected float _globalTimer;
    protected float _sessionTimer;
    protected float _lastRefreshTime;
    protected bool _started;
    /// <summary>
    /// Stopping calls Refresh while _started is still true, so time up to the stop is counted.
    /// Starting only moves _lastRefreshTime to now, so the stopped interval is never added.
    /// </summary>
    public bool Started
    {
        get { return _started; }
        set
        {
            if (_started != value)
            {
                if (value == false)
                { Refresh(); }
                else
                { _lastRefreshTime = Time.realtimeSinceStartup; }
                _started = value;
            }
        }
    }

    //--------------------------------------------------------------------------

    public float GlobalTimer
    {
        get
        {
            Refresh();
            return _globalTimer;
        }
        set
        {
            // The pending elapsed time is flushed before the overwrite; otherwise it would be
            // added on top of the new value at the next refresh.
            Refresh();
            // Negative values are clamped to zero.
            _globalTimer = Mathf.Max(0.0f, value);
        }
    }

    public float SessionTimer
    {
        get
        {
            Refresh();
            return _sessionTimer;
        }
        set
        {
            Refresh();
            _sessionTimer = Mathf.Max(0.0f, value);
        }
    }

    //--------------------------------------------------------------------------

    public override string ToString()
    {
        Refresh();
        // The values are clamped to the TimeSpan range before conversion, because FromSeconds
        // throws when a value is outside it.
        TimeSpan globalTimer = TimeSpan.FromSeconds(Mathf.Clamp(_globalTimer, (float)TimeSpan.MinValue.TotalSeconds, (float)TimeSpan.MaxValue.TotalSeconds));
        TimeSpan sessionTimer = TimeSpan.FromSeconds(Mathf.Clamp(_sessionTimer, (float)TimeSpan.MinValue.TotalSeconds, (float)TimeSpan.MaxValue.TotalSeconds));
        // Hours come from TotalHours, so they do not wrap at a day. For example, 3725.5 s gives
        // "01:02:05:500", and 90000 s gives "25:00:00:000".
        return string.Format("Global => {0:D2}:{1:D2}:{2:D2}:{3:D3} | Session => {4:D2}:{5:D2}:{6:D2}:{7:D3}",
                             Mathf.FloorToInt((float)globalTimer.TotalHours), globalTimer.Minutes, globalTimer.Seconds, globalTimer.Milliseconds,
                             Mathf.FloorToInt((float)sessionTimer.TotalHours), sessionTimer.Minutes, sessionTimer.Seconds, sessionTimer.Milliseconds);
    }

    //--------------------------------------------------------------------------

    protected void Refresh()
    {
        if (Started)
        {
            float currentTime = Time.realtimeSinceStartup;
            // The real time since the previous refresh, added to both counters.
            float delta = currentTime - _lastRefreshTime;
            _globalTimer += delta;
            _sessionTimer += delta;
            _lastRefreshTime = currentTime;
        }
    }

    //--------------------------------------------------------------------------
}
