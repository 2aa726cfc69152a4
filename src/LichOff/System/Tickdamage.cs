using LichOff.Agent;
using UnityEngine;

namespace LichOff.System {
    /// <summary>
    /// Needs a trigger collider; entering starts burn damage over time and leaving stops it.
    /// </summary>
    [RequireComponent(typeof(CapsuleCollider))]
    public class Tickdamage : MonoBehaviour
    {
        private CapsuleCollider dc;

        // Start is called before the first frame update
        void Start()
        {
        
        }

        // Update is called once per frame
        void Update()
        {
        
        }

        void OnTriggerEnter(Collider other) {
            // Only Player-tagged colliders burn, as in AOEHeal.
            if (!other.CompareTag("Player"))
                return;

            other.GetComponent<Player>().StartReceivingBurning();
        }

        private void OnTriggerExit(Collider other) {
            if (!other.CompareTag("Player"))
                return;

            other.GetComponent<Player>().StopReceivingBurning();
        }
    }
}
