/*
 * Countdown driven by Update: while running, remaining drops by frame time, and at zero or below
 * the timer stops and reports Done. A fresh timer does this on its first Update, since remaining
 * starts at 0. StartTimer and StopTimer reset remaining; Pause freezes it.
 */
using System;
using UnityEngine;

namespace LichOff.Util {
    public class Timer : MonoBehaviour
    {
        public int StartTimeSeconds;
        
        private bool running;
        private bool done;

        private float remaining;
        
        public void StartTimer() {
            running = true;
            done = false;

            remaining = StartTimeSeconds;
        }

        public int RemainingSeconds() {
            // Truncates toward zero: 59.7 seconds left gives 59, and a slightly negative remainder
            // gives 0.
            return (int)TimeSpan.FromSeconds(remaining).TotalSeconds;
        }
        
        public void StopTimer() {
            running = false;
            done = false;

            remaining = StartTimeSeconds;
        }

        public void Pause() {
            running = false;
        }

        public bool Done() {
            return done;
        }

        void Update() {
            // how much time is left?
            if (remaining <= 0.0f) {
                running = false;
                done = true;
            }

            if (running) {
                remaining -= Time.deltaTime;
            }
        }
    }
}
