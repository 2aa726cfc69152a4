/*
 * Runs one timed round: Start adds a Timer and starts it at roundDurationSeconds. Each frame sends
 * the remaining time to TimeRemainingUpdate listeners, and the running flag makes RoundOver fire
 * only once.
 */
using System;
using LichOff;
using LichOff.System;
using LichOff.Util;
using UnityEngine;

public class RoundManager : MonoBehaviour
{
    [SerializeField]
    private HUDController hudController;

    [SerializeField]
    private int roundDurationSeconds;

    [SerializeField]
    private PlayerManager playerManager;

    private Timer timer;

    private bool running;

    // Start is called before the first frame update
    void Start()
    {
        timer = gameObject.AddComponent<Timer>();
        startRound();
    }

    void startRound() {
        running = true;

        timer.StartTimeSeconds = roundDurationSeconds;
        timer.StartTimer();
    }

    void endRound() {
        running = false;
        
        EventManager.TriggerEvent(EventNames.RoundOver);
    }

    // Update is called once per frame
    void Update()
    { 
        if (timer.Done() && running) {
            endRound();
            return;
        }

        // After the round ends the timer holds at zero or slightly below, so this keeps sending a
        // zero TimeSpan each frame.
        TimeSpan timeRemaining = TimeSpan.FromSeconds(timer.RemainingSeconds());
        EventManager.TriggerEvent(EventNames.TimeRemainingUpdate, timeRemaining);
    }
}
