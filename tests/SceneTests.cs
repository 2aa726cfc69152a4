/*
 * Checks scene flow and timing through the host. Boot shows the menu, Start brings up main with
 * the arena, and Muuuh unloads a scene. The round timer and a standalone Timer count down. The
 * status line lists loaded scenes in load order, and the expected strings rely on that order.
 */
using System;
using LichOff.System;
using LichOff.Util;
using UnityEngine;
using Xunit;

public class SceneTests : Game {
    [Fact]
    public void BootLoadsTheMenu() {
        Assert.EndsWith("scenes=menu\n", Run("wait 0.1"));
    }

    [Fact]
    public void StartLoadsMainWithTheArena() {
        Assert.Contains("scenes=main,LichOff_Arena timer=", Run("click Start", "wait 0.1"));
        // The menu's controller must be gone once main is loaded.
        Assert.Null(UnityEngine.Object.FindObjectOfType<MainMenuController>());
    }

    [Fact]
    public void MuuuhUnloadsItsSceneWhenItStarts() {
        Run("click Start");
        // Points the new Muuuh at the arena scene; a tick later the arena is expected to be
        // unloaded and its flame trap gone.
        Host.Set(new GameObject("Muuuh").AddComponent<Muuuh>(), ("mainScene", "LichOff_Arena"));
        Assert.Contains("scenes=main timer=", Run("wait 0.1"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<Flamez>());
    }

    [Fact]
    public void TheRoundCountsDownAndEndsOnce() {
        int roundsOver = 0;
        EventManager.StartListening(EventNames.RoundOver, () => roundsOver++);
        // The round is 60 seconds, so after 3 the HUD reads 0:57.
        Assert.Contains("timer=0:57", Run("click Start", "wait 3"));
        Assert.Equal(0, roundsOver);
        // At 63 seconds the timer reads 0:00, and RoundOver has fired only once.
        Assert.EndsWith("timer=0:00 hp=1.00,1.00\n", Run("wait 58", "wait 2"));
        Assert.Equal(1, roundsOver);
    }

    [Fact]
    public void TheHudShowsMinutesAndSeconds() {
        Run("click Start");
        // Seventy-five seconds should be shown as 1:15.
        EventManager.TriggerEvent(EventNames.TimeRemainingUpdate, TimeSpan.FromSeconds(75));
        Assert.Contains("timer=1:15", Host.Status());
    }

    [Fact]
    public void TimerStartsPausesStopsAndIsDone() {
        var timer = new GameObject("Timer").AddComponent<Timer>();
        timer.StartTimeSeconds = 3;
        timer.StartTimer();
        Run("wait 0.5");
        // With 2.5 seconds left, the timer reads 2.
        Assert.Equal(2, timer.RemainingSeconds());
        timer.Pause();
        Run("wait 1");
        Assert.Equal(2, timer.RemainingSeconds());
        timer.StopTimer();
        // StopTimer puts the count back to the start value of 3.
        Assert.Equal(3, timer.RemainingSeconds());
        timer.StartTimer();
        Run("wait 3");
        // At exactly 3 seconds the timer is not yet done; it is done once that time has passed,
        // and StopTimer clears the done state.
        Assert.False(timer.Done());
        Run("wait 0.1");
        Assert.True(timer.Done());
        timer.StopTimer();
        Assert.False(timer.Done());
    }
}
