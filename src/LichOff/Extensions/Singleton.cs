/*
 * Lazy instance lookup: cached instance, else one found in the scene, else a new GameObject named
 * after T.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace LichOff.Extensions
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        private static T Instance
        {
            get
            {
                if (HasInstance)
                    return _instance;

                _instance = FindObjectOfType<T>();

                if (!HasInstance)
                {
                    _instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// T is constrained to MonoBehaviour, so Unity's overloaded null check applies and a
        /// destroyed instance counts as missing.
        /// </summary>
        private static bool HasInstance => _instance != null;
    }
}
