using System;
using System.IO;
using LichOff.System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new game through the host, with the stand-in's world and the event bus cleared,
// and reads what it prints.
public abstract class Game {
    protected readonly StringWriter output = new StringWriter();

    protected Game() {
        Engine.Reset();
        EventManager.EventDictionary.Clear();
        Console.SetOut(output);
        Host.Boot();
    }

    protected string Run(params string[] lines) {
        foreach (var line in lines)
            Host.Command(line);
        return output.ToString();
    }
}
