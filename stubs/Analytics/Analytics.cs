// Stand-in for the analytics service that logs the end-of-game events: the events are recorded.
using System.Collections.Generic;
using UnityEngine;

public static class Analytics
{
    public static readonly List<string> events = new List<string>();

    static Analytics()
    {
        Host.resetting += events.Clear;
    }

    public static void LogEndGameWin(string level) => events.Add("win " + level);
    public static void LogEndGameLose(string level) => events.Add("lose " + level);
}
