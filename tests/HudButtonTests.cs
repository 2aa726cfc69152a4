/*
 * Drives the HUD's Restart, Continue and Exit buttons through host click commands. It then checks
 * the printed status, the pause panel and the quit flag.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HudButtonTests : Game {
    [Fact]
    public void RestartLeadsToASecondRoundThatPlaysOutAsTheFirst() {
        JoinTwo().Item1.TakeDamage(50, false);
        // Sixty-four seconds covers the round and its aftermath; the damaged player 1 is reported
        // as the winner.
        Assert.EndsWith("gameover=Player 1 wins!\n", Run("wait 64"));
        Assert.EndsWith("scenes=menu\n", Run("click Restart", "wait 0.1"));
        // Clearing the writer leaves only the second round in the log.
        output.GetStringBuilder().Clear();
        JoinTwo().Item2.TakeDamage(50, false);
        var log = Run("wait 64");
        Assert.EndsWith("gameover=Player 2 wins!\n", log);
        // Two pieces after splitting means exactly one death in the second round.
        Assert.Equal(2, log.Split(" Die\n").Length);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void ContinueHidesThePausePanel() {
        Run("click Start");
        var pause = Field<GameObject>(UnityEngine.Object.FindObjectOfType<HUDController>(), "pauseObject");
        pause.SetActive(true);
        Run("click Continue");
        Assert.False(pause.activeSelf);
    }

    [Fact]
    public void ExitEndsTheHost() {
        // Host.Main reads these commands from standard input; after Exit the wait must print no
        // timer status.
        Console.SetIn(new StringReader("click Start\nclick Exit\nwait 1\n"));
        Host.Main();
        Assert.True(Application.Quitted);
        Assert.DoesNotContain("t=", output.ToString());
    }
}
