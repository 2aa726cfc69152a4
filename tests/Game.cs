using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LichOff.Agent;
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

    // Starts a round with two priests at their spawns.
    protected (Player, Player) JoinTwo() {
        Run("click Start", "join", "join", "wait 0.1");
        return (Priest(1), Priest(2));
    }

    protected static Player Priest(int number) =>
        UnityEngine.Object.FindObjectsOfType<Player>().Single(p => p.PlayerNumber == number);

    protected static int Count(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == name);

    protected static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
}
