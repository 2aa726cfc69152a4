/*
 * Delegate shapes with zero to three arguments, and the event names used with the event manager.
 */
namespace LichOff.System {
    public delegate void Callback();
    public delegate void Callback<in T>(T arg0);
    public delegate void Callback<in T, in U>(T arg0, U arg1);
    public delegate void Callback<in T, in U, in V>(T arg0, U arg1, V arg2);
    
    public enum EventNames {
        PlayerHealthChanged,
        PlayerDied,
        TimeRemainingUpdate,
        RoundOver
    }
}
