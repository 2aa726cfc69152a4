/*
 * Static event bus keyed by EventNames, holding one multicast delegate per event. StartListening
 * adds a handler after OnListenerAdding has made sure the entry exists and matches its delegate
 * type. StopListening checks the type, removes the handler and drops the entry once it is empty.
 * TriggerEvent invokes the stored delegate if its runtime type fits the call's generic arguments.
 * The first listener for an event fixes its signature until every listener is gone, and mismatches
 * raise the private ListenerException or TriggerException.
 */
using System;
using System.Collections.Generic;
using LichOff.Extensions;
using UnityEngine;

namespace LichOff.System {
    public class EventManager : Singleton<EventManager> {
        /// <summary>
        /// Static, so registrations outlive scene loads and the objects that made them unless those
        /// objects call StopListening. Outside an add in progress, every stored value is non-null.
        /// </summary>
        private static readonly Dictionary<EventNames, Delegate> _eventDictionary = new Dictionary<EventNames, Delegate>();

        private static TriggerException CreateTriggerException(EventNames eventName) {
            return new TriggerException($"No listeners matching signature \"{eventName} \" of triggered event.\n");
        }

        private sealed class TriggerException : Exception {
            public TriggerException(string msg) : base(msg) { }
        }

        private sealed class ListenerException : Exception {
            public ListenerException(string msg) : base(msg) { }
        }


        /// <summary>
        /// Returns the live dictionary, not a copy, so callers can change registrations without the
        /// signature checks.
        /// </summary>
        public static Dictionary<EventNames, Delegate> EventDictionary {
            get { return _eventDictionary; }
        }

        #region AddListeners

        /// <summary>
        /// When the event is new, OnListenerAdding stores null, so Delegate.Combine(null, handler)
        /// yields the handler itself; later handlers append and run in the order added. Adding the
        /// same handler twice makes it run twice.
        /// </summary>
        public static void StartListening(EventNames eventName, Callback handler) {
            OnListenerAdding(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] = Delegate.Combine(del, handler);
            }
        }

        public static void StartListening<T>(EventNames eventName, Callback<T> handler) {
            OnListenerAdding(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] = Delegate.Combine(del, handler);
            }
        }

        public static void StartListening<T, U>(EventNames eventName, Callback<T, U> handler) {
            OnListenerAdding(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] = Delegate.Combine(del, handler);
            }
        }

        public static void StartListening<T, U, V>(EventNames eventName, Callback<T, U, V> handler) {
            OnListenerAdding(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] =
                    Delegate.Combine(del, handler);
            }
        }

        #endregion


        #region RemoveListening

        /// <summary>
        /// Unknown events are ignored. Delegate.Remove matches by target and method, so a fresh
        /// delegate from the same method group removes the earlier one; with duplicates only the
        /// last added copy goes, and a handler never added leaves the chain unchanged.
        /// </summary>
        public static void StopListening(EventNames eventName, Callback handler) {
            if (!_eventDictionary.ContainsKey(eventName))
                return;

            OnListenerRemoving(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] =
                    Delegate.Remove(del, handler);
            }

            OnListenerRemoved(eventName, handler);
        }

        public static void StopListening<T>(EventNames eventName, Callback<T> handler) {
            if (!_eventDictionary.ContainsKey(eventName))
                return;

            OnListenerRemoving(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] =
                    Delegate.Remove(del, handler);
            }

            OnListenerRemoved(eventName, handler);
        }

        public static void StopListening<T, U>(EventNames eventName, Callback<T, U> handler) {
            if (!_eventDictionary.ContainsKey(eventName))
                return;

            OnListenerRemoving(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] =
                    Delegate.Remove(del, handler);
            }

            OnListenerRemoved(eventName, handler);
        }

        public static void StopListening<T, U, V>(EventNames eventName, Callback<T, U, V> handler) {
            if (!_eventDictionary.ContainsKey(eventName))
                return;

            OnListenerRemoving(eventName, handler);

            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                _eventDictionary[eventName] =
                    Delegate.Remove(del, handler);
            }

            OnListenerRemoved(eventName, handler);
        }

        #endregion

        #region TriggerEvents

        /// <summary>
        /// Events without listeners are ignored silently. The type test uses the generic arguments
        /// inferred at the call: Player passes an int and a float, giving Callback&lt;int,
        /// float&gt;, which matches HUDController's handler; passing a double instead would throw
        /// TriggerException. A handler that throws stops those after it.
        /// </summary>
        public static void TriggerEvent(EventNames eventName) {
            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                if (del is Callback callback) {
                    callback();
                }
                else {
                    throw CreateTriggerException(eventName);
                }
            }
        }

        public static void TriggerEvent<T>(EventNames eventName, T arg0) {
            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                if (del is Callback<T> callback) {
                    callback(arg0);
                }
                else {
                    throw CreateTriggerException(eventName);
                }
            }
        }

        public static void TriggerEvent<T, U>(EventNames eventName, T arg0, U arg1) {
            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                if (del is Callback<T, U> callback) {
                    callback(arg0, arg1);
                }
                else {
                    throw CreateTriggerException(eventName);
                }
            }
        }

        public static void TriggerEvent<T, U, V>(EventNames eventName, T arg0, U arg1, V arg2) {
            Delegate del;

            if (_eventDictionary.TryGetValue(eventName, out del)) {
                if (del is Callback<T, U, V> callback) {
                    callback(arg0, arg1, arg2);
                }
                else {
                    throw CreateTriggerException(eventName);
                }
            }
        }

        /// <summary>
        /// The first add creates the key with a null value, which the caller then replaces.
        /// Signatures are compared by exact delegate type, so Callback&lt;int&gt; and
        /// Callback&lt;float&gt; for one event are rejected.
        /// </summary>
        private static void OnListenerAdding(EventNames eventName, Delegate listenerBeingAdded) {
            if (!_eventDictionary.ContainsKey(eventName)) {
                _eventDictionary.Add(eventName, null);
            }

            Delegate d = _eventDictionary[eventName];
            if (d != null && d.GetType() != listenerBeingAdded.GetType()) {
                throw new ListenerException(
                    $"Attempting to add listener with inconsistent signature for event {eventName}.\n" +
                    $"Listener for event has type {d.GetType().Name}, and listener being attempted added has type {listenerBeingAdded.GetType().Name}.\n");
            }
        }

        /// <summary>
        /// Called only after StopListening confirmed the key exists. A stored null or a different
        /// delegate type throws before anything is removed.
        /// </summary>
        private static void OnListenerRemoving(EventNames eventName, Delegate listenerBeingRemoved) {
            if (_eventDictionary.ContainsKey(eventName)) {
                Delegate d = _eventDictionary[eventName];

                if (d == null) {
                    throw new ListenerException(
                        $"Attempting to remove listener for event {eventName}, but listener is null.\n");
                }
                else if (d.GetType() != listenerBeingRemoved.GetType()) {
                    throw new ListenerException(
                        $"Attempting to remove listener with inconsistent siganture for event {eventName}. \n" +
                        $"\t\t Current listeners have type {d.GetType().Name} and listener that is being attempted removed has type {listenerBeingRemoved.GetType().Name}.\n");
                }
            }
        }

        /// <summary>
        /// Dropping the emptied key lets the event later take listeners of any signature and makes
        /// TriggerEvent a no-op again.
        /// </summary>
        private static void OnListenerRemoved(EventNames eventName, Delegate removedListener) {
            if (_eventDictionary[eventName] == null) {
                _eventDictionary.Remove(eventName);
            }
        }

        #endregion
    }
}
