/*
 * Exercises the static EventManager's typed listener registry: listeners taking zero to three
 * arguments, a listener added twice, removal, and mismatched signatures. The Game base clears
 * EventDictionary before each test, so registrations here do not carry over.
 */
using System;
using LichOff.System;
using Xunit;

public class EventManagerTests : Game {
    [Fact]
    public void ListenersHearTheirEventsUntilTheyStop() {
        string heard = "";
        Callback none = () => heard += "0";
        Callback<int> one = a => heard += $"1:{a}";
        Callback<int, float> two = (a, b) => heard += $"2:{a},{b}";
        Callback<int, int, string> three = (a, b, c) => heard += $"3:{a},{b},{c}";
        void TriggerAll() {
            EventManager.TriggerEvent(EventNames.RoundOver);
            EventManager.TriggerEvent(EventNames.PlayerDied, 2);
            EventManager.TriggerEvent(EventNames.PlayerHealthChanged, 1, 0.5f);
            EventManager.TriggerEvent(EventNames.TimeRemainingUpdate, 1, 2, "x");
        }
        EventManager.StartListening(EventNames.RoundOver, none);
        EventManager.StartListening(EventNames.PlayerDied, one);
        EventManager.StartListening(EventNames.PlayerHealthChanged, two);
        EventManager.StartListening(EventNames.TimeRemainingUpdate, three);
        // The same delegate is added a second time, and the expected "1:2" appearing twice shows
        // that both copies fire.
        EventManager.StartListening(EventNames.PlayerDied, one);
        TriggerAll();
        // Traced: "0" from RoundOver, "1:2" twice from PlayerDied, "2:1,0.5" and "3:1,2,x".
        Assert.Equal("01:21:22:1,0.53:1,2,x", heard);

        heard = "";
        EventManager.StopListening(EventNames.RoundOver, none);
        EventManager.StopListening(EventNames.PlayerDied, one);
        EventManager.StopListening(EventNames.PlayerHealthChanged, two);
        EventManager.StopListening(EventNames.TimeRemainingUpdate, three);
        TriggerAll();
        // A single StopListening removes only one copy of the doubled listener, so "1:2" is still
        // heard once.
        Assert.Equal("1:2", heard);
        // Removing an event's last listener is expected to drop its key entirely.
        Assert.False(EventManager.EventDictionary.ContainsKey(EventNames.RoundOver));
    }

    [Fact]
    public void MixedSignaturesThrowAndStoppingTheUnheardDoesNothing() {
        // Stopping a listener on an event nobody listens to must not throw.
        EventManager.StopListening(EventNames.RoundOver, () => { });
        EventManager.StartListening<int>(EventNames.PlayerDied, a => { });
        // PlayerDied now holds an int listener, so a float listener, a no-argument removal and a
        // TimeSpan trigger are each expected to throw.
        Assert.ThrowsAny<Exception>(() => EventManager.StartListening<float>(EventNames.PlayerDied, a => { }));
        Assert.ThrowsAny<Exception>(() => EventManager.StopListening(EventNames.PlayerDied, () => { }));
        Assert.ThrowsAny<Exception>(() => EventManager.TriggerEvent(EventNames.PlayerDied, TimeSpan.Zero));
    }
}
