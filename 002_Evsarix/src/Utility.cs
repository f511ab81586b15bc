using System;
using UnityEngine;

/// <summary>
/// Small shared helpers: the data folder and the conversions between Unix seconds and .NET ticks.
/// </summary>
public static class Utility
{
    /// <summary>
    /// The folder of the game's local files; callers append "/" and the file name.
    /// </summary>
    public static string basePath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// Seconds to ticks (100 ns).
    /// </summary>
    public static long longExp10000000(long seconds)
    {
        return seconds * 10000000L;
    }

    /// <summary>
    /// Ticks to whole seconds.
    /// </summary>
    public static long longExpMinus10000000(long ticks)
    {
        return ticks / 10000000L;
    }

    /// <summary>
    /// "hh:mm:ss", hours counting past a day.
    /// </summary>
    public static string transformDateFormat(TimeSpan time)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }
}
