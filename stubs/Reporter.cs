/*
 * Stand-in for the in-game log viewer asset (Reporter): keeps and prints each entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public readonly List<string> entries = new List<string>();

    public void CaptureLog(string condition, string stacktrace, LogType type)
    {
        entries.Add(condition);
        Console.WriteLine("[" + type + "] " + condition);
    }
}
