/*
 * Checks the arena's traps and zones. Each test joins two priests through the shared Game base and
 * moves one by setting its transform directly. It then advances time with wait commands and reads
 * the printed log, health and particle state.
 */
using LichOff.Effects;
using UnityEngine;
using Xunit;

public class ArenaTests : Game {
    [Fact]
    public void TheFlameTrapBurnsOncePerEntry() {
        var (one, _) = JoinTwo();
        var particles = Object.FindObjectOfType<Flamez>().GetComponent<ParticleSystem>();
        one.transform.position = new Vector3(0, 0, 4);
        // The test expects the flame trap at (0,0,4). The first tick inside logs the flames, the
        // damage and a grunt, in that order.
        Assert.Contains("Flamez sound flames\nTaking damage!\nPlayer 1 sound grunt\n", Run("wait 0.1"));
        Assert.True(particles.isPlaying);
        Run("wait 1");
        Assert.False(particles.isPlaying);
        // The priest stays inside for over a second yet loses only 10 of 100, so the trap is
        // expected to burn once per entry rather than every tick.
        Assert.Equal(90, one.Health());
        // Stepping out to the spawn at (-3,0,0) and back counts as a new entry, which should cost
        // another 10 (100 to 90 to 80).
        one.transform.position = new Vector3(-3, 0, 0);
        Run("wait 0.1");
        one.transform.position = new Vector3(0, 0, 4);
        Run("wait 0.1");
        Assert.Equal(80, one.Health());
    }

    [Fact]
    public void TheSpikeTrapFiresOncePerEntry() {
        var (one, _) = JoinTwo();
        one.transform.position = new Vector3(0, 0, -4);
        var log = Run("wait 1");
        Assert.Contains("TrapTrigger sound spikes\nTrapTrigger Go\nTaking damage!\n", log);
        // Splitting on "spikes" and dropping the first piece leaves one piece per occurrence, so
        // Single means the sound played exactly once in the whole second.
        Assert.Single(log.Split("spikes")[1..]);
        Assert.Equal(90, one.Health());
    }

    [Fact]
    public void TheHealZoneSitsOnTheFloorAndHealsPriestsInside() {
        var (one, _) = JoinTwo();
        Assert.Equal(-0.5f, Object.FindObjectOfType<AOEHeal>().transform.position.y);
        one.TakeDamage(50, false);
        one.transform.position = new Vector3(-7, 0, 0);
        Assert.Contains("Player 1 sound healing", Run("wait 1"));
        // From 50, one second inside should heal about 10; the range allows for frame timing.
        Assert.InRange(one.Health(), 59, 61);
        one.transform.position = new Vector3(-3, 0, 0);
        Run("wait 1");
        Assert.InRange(one.Health(), 59, 61);
        // A bare crate entering the zone must not cause an exception.
        DropCrate(-7);
        Assert.DoesNotContain("Exception", Run("wait 0.1"));
    }

    [Fact]
    public void TheBurnZoneBurnsPriestsInside() {
        var (_, two) = JoinTwo();
        two.transform.position = new Vector3(7, 0, 0);
        Assert.DoesNotContain("grunt", Run("wait 1"));
        Assert.InRange(two.Health(), 89, 91);
        two.transform.position = new Vector3(3, 0, 0);
        Run("wait 1");
        Assert.InRange(two.Health(), 89, 91);
        // The crate enters first and is then moved to the origin, so both entering and leaving run
        // for a body with no priest.
        var crate = DropCrate(7);
        Run("wait 0.1");
        crate.transform.position = Vector3.zero;
        Assert.DoesNotContain("Exception", Run("wait 0.1"));
    }

    /// <summary>
    /// Builds a physics body with a Rigidbody and BoxCollider but no Player component.
    /// </summary>
    static GameObject DropCrate(float x) {
        var crate = new GameObject("Crate");
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<BoxCollider>();
        crate.transform.position = new Vector3(x, 0, 0);
        return crate;
    }
}
