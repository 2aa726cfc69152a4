/*
 * Tuning asset, created from the LichOff/Settings/PlayerMovement menu, exposing maximum move
 * speed, force multiplier and rotation speed (default 10) as read-only properties over serialized
 * fields.
 */
using UnityEngine;

namespace LichOff.ScriptableObjects
{
    [CreateAssetMenu(menuName = "LichOff/Settings/PlayerMovement")]
    public class PlayerMovement : ScriptableObject
    {
        public float MaxMoveSpeed => _maxMoveSpeed;
        public float ForceMultiplier => forceMultiplier;
        public float RotationSpeed => _rotationSpeed;

        [SerializeField]
        private float _maxMoveSpeed;
        
        [SerializeField]
        private float forceMultiplier;

        [SerializeField]
        private float _rotationSpeed = 10f;
    }
}
