/*
 * Healing zone: on Start it drops itself onto the Floor layer below, then starts healing on
 * Player-tagged colliders that enter and stops it when they leave.
 */
using UnityEngine;

namespace LichOff.Effects {
    [RequireComponent(typeof(SphereCollider))]
    public class AOEHeal : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            var pos = transform.position;
            RaycastHit hit;
            // If nothing on Floor lies within 1000 units below, hit stays default and the zone
            // moves to y = 0.
            Physics.Raycast(pos, Vector3.down, out hit, 1000.0f, LayerMask.GetMask("Floor"));
            
            pos.Set(pos.x, hit.point.y, pos.z);
            transform.position = pos;
        }

        private void OnTriggerEnter(Collider other) {
            if (!other.CompareTag("Player"))
                return;

            other.GetComponent<Agent.Player>().StartReceivingHealing();
        }

        private void OnTriggerExit(Collider other) {
            if (!other.CompareTag("Player"))
                return;

            other.GetComponent<Agent.Player>().StopReceivingHealing();
        }
    }
}
