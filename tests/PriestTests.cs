/*
 * Covers a priest's life through the host: joining and setup, stick input, pushing, the healing
 * beam, health changes, death, round end and choosing the winner. Tests send numbered input lines
 * such as "1 Move 1 0" and read private fields with the Game base's reflection helper. They clear
 * the writer before a step when only that step's output matters.
 */
using System.Linq;
using LichOff;
using LichOff.Agent;
using LichOff.Effects;
using LichOff.System;
using UnityEngine;
using Xunit;

public class PriestTests : Game {
    [Fact]
    public void JoinNumbersSpawnsAndDressesEachPriest() {
        var (one, two) = JoinTwo();
        // Player 1 spawns at (-3,0,0) wearing Red; player 2 spawns at (3,0,0) wearing Blue.
        Assert.Contains("P1=(-3.00,0.00,0.00) P2=(3.00,0.00,0.00)", Host.Status());
        Assert.Equal("Red", Field<SkinnedMeshRenderer>(one, "_playerMeshRenderer").materials.Single().name);
        Assert.Equal("Blue", Field<SkinnedMeshRenderer>(two, "_playerMeshRenderer").materials.Single().name);
        var controller = two.GetComponent<PlayerController>();
        Assert.Same(two.GetComponent<Rigidbody>(), Field<Rigidbody>(controller, "_target"));
        Assert.Same(two.GetComponent<Animator>(), Field<Animator>(controller, "animator"));
        // The beam spawn point must be a child of the priest's own transform.
        Assert.Same(two.transform, Field<GameObject>(controller, "beamSpawn").transform.parent);
        Assert.Same(two.GetComponent<AudioSource>(), Field<AudioSource>(two, "audioSource"));
    }

    [Fact]
    public void SticksMoveAndTurnThePriest() {
        var (one, _) = JoinTwo();
        Run("1 Move 1 0", "1 Aim 0 -1", "wait 1");
        // Starting from x = -3, one second of moving right should land between 1.5 and 3. Aiming
        // (0,-1) should face -z.
        Assert.InRange(one.transform.position.x, 1.5f, 3f);
        Assert.InRange(one.transform.forward.z, -1.001f, -0.999f);
        var animator = one.GetComponent<Animator>();
        Assert.Equal(1, animator.GetInteger("Speed"));
        Run("1 Move 0 0", "1 Cast 1", "wait 1");
        Assert.Equal(0, animator.GetInteger("Speed"));
        Assert.True(animator.GetBool("Casting"));
        one.GetComponent<PlayerController>().PlayFootstep();
        // The footstep picks one of two sounds, step 1 or step 2.
        Assert.Matches("Player 1 sound step [12]\n$", output.ToString());
    }

    [Fact]
    public void PushShovesThePriestInFrontOncePerCooldown() {
        JoinTwo();
        // Facing +x from -3, player 2 at 3 is out of reach, so no HIT is expected.
        Assert.DoesNotContain("HIT", Run("1 Aim 1 0", "wait 0.1", "1 Push 1", "wait 1.1"));
        // Player 2 walks left for 0.7 seconds to come within reach.
        Run("2 Move -1 0", "wait 0.7", "2 Move 0 0", "wait 0.3");
        var x = Priest(2).transform.position.x;
        output.GetStringBuilder().Clear();
        var log = Run("1 Push 0.5", "1 Push 1", "wait 0.5", "1 Push 1", "wait 0.3");
        // Only one Throw is expected from the three presses. It comes first in the log, followed
        // by the hit.
        Assert.Single(log.Split("Throw").Skip(1));
        Assert.StartsWith("Player 1 Throw\nHIT\nHit player!\n", log);
        // The shove should move player 2 between 1.3 and 2.1 along x.
        Assert.InRange(Priest(2).transform.position.x - x, 1.3f, 2.1f);
        output.GetStringBuilder().Clear();
        // After another second the cooldown is over, so a push throws again.
        Assert.Contains("Player 1 Throw", Run("wait 1", "1 Push 1"));
    }

    [Fact]
    public void HealingBeamHealsThePriestItHits() {
        var (one, two) = JoinTwo();
        one.TakeDamage(50, false);
        Assert.Contains("Player 1 sound healing", Run("2 Aim -1 0", "2 Cast 1", "wait 1"));
        // From 50, one second of beam should heal roughly 10.
        Assert.InRange(one.Health(), 55, 65);
        Assert.Equal(1, Count("Healing Effect"));
        var beam = two.gameObject.GetComponentInChildren<LineRenderer>();
        // While hitting player 1, the beam's end point sits at local z 5.2. Once it misses after
        // aiming +z, the end point moves to 100 and the effect disappears.
        Assert.Equal(5.2f, beam.GetPosition(1).z, 3);
        Run("2 Aim 0 1", "wait 0.5");
        Assert.Equal(100f, beam.GetPosition(1).z);
        Assert.Equal(0, Count("Healing Effect"));
        Run("2 Aim -1 0", "wait 0.5");
        Assert.Equal(1, Count("Healing Effect"));
        Run("2 Cast 0", "wait 0.1");
        // Releasing cast removes both the healing effect and the beam object.
        Assert.Equal(0, Count("Healing Effect") + Count("Beam"));
    }

    [Fact]
    public void HealthClampsGruntsAndReportsEachChange() {
        var (one, two) = JoinTwo();
        int changes = 0;
        EventManager.StartListening<int, float>(EventNames.PlayerHealthChanged, (n, h) => changes++);
        Assert.EndsWith("Player 2 sound grunt\n", CaptureDamage(two, 50, true));
        Assert.DoesNotContain("grunt", CaptureDamage(two, 10, false));
        two.GainHealth(500);
        Assert.Equal(100, two.Health());
        one.TakeDamage(60, false);
        // Traced: 50 and 10 damage to two, the clamped gain back to 100, and 60 damage to one make
        // 4 events. Health then reads 0.40 for one and 1.00 for two.
        Assert.Equal(4, changes);
        Assert.Contains("hp=0.40,1.00", Host.Status());
    }

    [Fact]
    public void DeathIsSentOnceAndStopsOnlyTheDeadPriest() {
        var (one, two) = JoinTwo();
        int deaths = 0;
        EventManager.StartListening<int>(EventNames.PlayerDied, n => deaths++);
        // 150 damage clamps health at 0, and the further 10 must not raise a second PlayerDied.
        var log = CaptureDamage(one, 150, false);
        one.TakeDamage(10, false);
        Assert.Equal(0, one.Health());
        Assert.Equal(1, deaths);
        Assert.Equal("Player 1 Die\nLich sound lich rises\nPlayer 1 sound sent to maker\n", log);
        Assert.Equal(RigidbodyConstraints.FreezeAll, one.GetComponent<Rigidbody>().constraints);
        Run("1 Move 1 0", "2 Move 1 0", "wait 0.5");
        // The frozen dead priest stays at -3 while player 2 still moves from 3 to between 4 and 6.
        Assert.Equal(-3f, one.transform.position.x);
        Assert.InRange(two.transform.position.x, 4f, 6f);
    }

    [Fact]
    public void RoundOverStopsControl() {
        var (one, _) = JoinTwo();
        EventManager.TriggerEvent(EventNames.RoundOver);
        Run("1 Move 1 0", "1 Aim 1 0", "wait 0.5");
        Assert.Equal(-3f, one.transform.position.x);
        // Forward stays at spawn facing +z because input is ignored after RoundOver.
        Assert.Equal(1f, one.transform.forward.z);
    }

    [Fact]
    public void TheFirstToDieWinsAfterTheDrain() {
        var (one, two) = JoinTwo();
        one.TakeDamage(50, false);
        var log = Run("wait 60", "wait 1.6");
        // By 61.6 seconds the drain has not yet killed player 1, who started at 50. The lich rises
        // in the next 0.1 seconds, where the dead priest stood.
        Assert.DoesNotContain("lich rises", log);
        Assert.DoesNotContain("grunt", Run("wait 0.1"));
        Assert.Contains("Lich sound lich rises", output.ToString());
        var lich = Object.FindObjectsOfType<Transform>().Single(t => t.gameObject.name == "Lich");
        Assert.Equal(one.transform.position, lich.position);
        var left = two.Health();
        // Game over is expected between 1.8 and 2 seconds after the lich rises, and player 2 loses
        // no more health in that time.
        Assert.DoesNotContain("gameover", Run("wait 1.8"));
        // Both priests lost the same 50 in the drain, so player 2 is left at 0.50.
        Assert.EndsWith("hp=0.00,0.50 P1=(-3.00,0.00,0.00) P2=(3.00,0.00,0.00) gameover=Player 1 wins!\n", Run("wait 0.2"));
        Assert.Equal(left, two.Health());
        var camera = Object.FindObjectOfType<Camera>().transform;
        // The camera ends 20 units back along its own forward from the dead priest.
        Assert.Equal(one.transform.position - camera.forward * 20, camera.position);
    }

    [Fact]
    public void AnEvenDrainEndsAtOneDeath() {
        var (_, two) = JoinTwo();
        var log = Run("wait 66");
        // Both priests start at 100, yet exactly one death is expected, and player 1 is named the
        // winner.
        Assert.Single(log.Split(" Die").Skip(1));
        Assert.True(two.Health() > 0);
        Assert.EndsWith("gameover=Player 1 wins!\n", log);
    }

    [Fact]
    public void LowestHealthWinsAndTiesAreDrawn() {
        var (one, two) = JoinTwo();
        var manager = Object.FindObjectOfType<PlayerManager>();
        one.TakeDamage(30, false);
        two.TakeDamage(10, false);
        Assert.Same(one, manager.DetermineWinner());
        two.TakeDamage(20, false);
        // At 70 each, 60 calls are expected to return both priests at least once and to print
        // Draw!.
        var winners = Enumerable.Range(0, 60).Select(i => manager.DetermineWinner()).Distinct().ToList();
        Assert.Equal(2, winners.Count);
        Assert.Contains("Draw!", output.ToString());
    }

    /// <summary>
    /// Clears the writer first, so the result holds only this damage's output.
    /// </summary>
    string CaptureDamage(Player priest, float amount, bool grunt) {
        output.GetStringBuilder().Clear();
        priest.TakeDamage(amount, grunt);
        return output.ToString();
    }
}
