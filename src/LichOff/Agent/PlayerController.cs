/*
 * Drives one priest from Input System callbacks. The On* handlers only store the latest stick and
 * trigger values, Update counts down the push cooldown, and FixedUpdate uses the stored values to
 * move, turn and cast a healing beam. The beam raycasts each physics step and tells a hit Player
 * to start or stop receiving healing as its target changes. Listeners registered in Awake stop
 * movement when the round ends and play the death animation, and OnDestroy removes them so the
 * event manager keeps no callbacks to a destroyed object.
 */
using System.Collections.Generic;
using LichOff.ScriptableObjects;
using LichOff.System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LichOff.Agent {
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(AudioSource))]
    public class PlayerController : MonoBehaviour {
        [SerializeField]
        private PlayerMovement _movementSettings;
        [SerializeField]
        private float PushWaitSeconds = 1f;
        
        [SerializeField]
        private float PushDistance = 2f;
        [SerializeField]
        private float PushForce = 5f;
        [SerializeField]
        private Rigidbody _target;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private AudioSource audioSource;
        [SerializeField]
        private List<AudioClip> footstepClips;
        [SerializeField]
        private GameObject beamSpawn;
        [SerializeField]
        private GameObject beamPrefab;
        [SerializeField]
        private LayerMask beamLayerMask;

        /// <summary>
        /// Push cooldown in seconds, where 0 means a push is allowed; OnPush sets it to
        /// PushWaitSeconds and Update counts it back down to 0.
        /// </summary>
        private float pushWait = 0f;



        private GameObject currentBeam;
        private LineRenderer beamRenderer;
        /// <summary>
        /// Player currently under the beam; when non-null, StartReceivingHealing has been called on
        /// it and a matching StopReceivingHealing is still owed.
        /// </summary>
        private Player otherPlayer = null;

        private Vector3 movement;
        private Vector3 inputDirection;
        private Vector2 movementInput;
        private Vector3 aimInput;
        private bool _casting;


        private float MaxMoveSpeed => _movementSettings.MaxMoveSpeed;
        private float RotationSpeed => _movementSettings.RotationSpeed;
       
        private bool canMove = true;

        private void RoundOver() {
            canMove = false;
        }

        private void Awake() {
            EventManager.StartListening<int>(EventNames.PlayerDied, PriestSentToMaker);
            EventManager.StartListening(EventNames.RoundOver, RoundOver);
        }

        private void OnDestroy() {
            EventManager.StopListening<int>(EventNames.PlayerDied, PriestSentToMaker);
            EventManager.StopListening(EventNames.RoundOver, RoundOver);
        }

        // Input System
        
        public void OnMove(InputAction.CallbackContext ctx) {
            movementInput = ctx.ReadValue<Vector2>();
        }

        public void OnAim(InputAction.CallbackContext ctx) {
            var value = ctx.ReadValue<Vector2>();
            aimInput = new Vector3(value.x, 0f, value.y);
        }

        public void OnCast(InputAction.CallbackContext ctx) {
            var value = ctx.ReadValue<float>();
            // The analog trigger counts as pressed only above 0.2.
            _casting = value > 0.2f;
        }

        public void OnPush(InputAction.CallbackContext ctx) {
            // Needs a near-full press and a zero cooldown; Update snaps the timer to exactly 0,
            // which lets Mathf.Approximately match.
            if (ctx.ReadValue<float>() > 0.9f && Mathf.Approximately(pushWait, 0f)) {
                // Reset to default
                pushWait = PushWaitSeconds;
                animator.SetTrigger("Throw");
                // The ray starts at the pivot along the facing direction, and only an object
                // tagged Player within PushDistance is pushed; AddForce accumulates the force
                // until the next physics step.
                if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, PushDistance)) {
                    Debug.Log("HIT");
                    if (hit.collider.gameObject.tag == "Player") {
                        Debug.Log("Hit player!");
                        hit.collider.gameObject.GetComponent<Rigidbody>().AddForce(transform.forward * PushForce);
                    }   
                }
            }
        }

        public void PlayFootstep() {
            // The int overload of Random.Range excludes its upper bound, so any index from 0 to
            // Count-1 can be picked.
            audioSource.PlayOneShot(footstepClips[Random.Range(0, footstepClips.Count)]);
        }
    
        private void Update() {
            if (canMove) {
                // With PushWaitSeconds 1 at 60 fps the timer reaches zero after about 60 frames,
                // and the else branch clamps the slightly negative result to exactly 0; while
                // canMove is false the timer stays where it is.
                if (pushWait > 0f) {
                         
                    pushWait -= Time.deltaTime;
                    return;
                }
                else {
                    pushWait = 0f;
                }
            }
        }

        private void FixedUpdate() {
            if (canMove) {
            
                // Lerp input direction for smoother controls 
                var x = movementInput.x;
                var z = movementInput.y;
                var desiredDirection = new Vector3(x, 0f, z);
                // The lerp factor is step time times RotationSpeed, so with a 0.02 step and speed
                // 10 the direction closes 20% of the remaining gap each step and eases out after
                // the stick is released.
                inputDirection = Vector3.Lerp(inputDirection, desiredDirection, Time.deltaTime * RotationSpeed);

                // Priests can't cast and move, but everything else should be ok
                animator.SetBool("Casting", _casting);

                if (_casting) {
                    if (!currentBeam) {
                        // Spawned once as a child of beamSpawn so it follows the priest; its
                        // LineRenderer is cached for the length update below.
                        currentBeam = Instantiate(beamPrefab, beamSpawn.transform);
                        beamRenderer = currentBeam.GetComponentInChildren<LineRenderer>();
                    }

                    var beamLength = 100f;
                    // Unlimited range filtered by beamLayerMask; when nothing is hit, the drawn
                    // beam falls back to 100 units.
                    if (Physics.Raycast(beamSpawn.transform.position, transform.forward, out RaycastHit hit, Mathf.Infinity, beamLayerMask)) {
                        beamLength = hit.distance;
                        if (hit.collider.gameObject.tag == "Player") {
                            // Only the first Player hit is latched; while the beam stays on any
                            // Player, even a different one, the latched target is kept.
                            if (!otherPlayer) {
                                otherPlayer = hit.collider.gameObject.GetComponent<Player>();
                                otherPlayer.StartReceivingHealing();
                            }
                        } else {
                            // Hit something else
                            if (otherPlayer) {
                                otherPlayer.StopReceivingHealing();
                                otherPlayer = null;
                            }
                        }
                    }
                    else {
                        // Hit nothing, "infinite" range
                        if (otherPlayer) {
                            otherPlayer.StopReceivingHealing();
                            otherPlayer = null;
                        }
                    }
                    // Moves the far end of the line along local z to the hit distance.
                    beamRenderer.SetPosition(1, new Vector3(0, 0, beamLength));
                    // Minimum speed while casting
                    inputDirection = Vector3.zero;
                } else if (currentBeam) {
                    // Letting go of cast removes the beam and releases any healed player, so
                    // healing never continues without a beam.
                    Destroy(currentBeam);
                    beamRenderer = null;
                    if (otherPlayer) {
                        otherPlayer.StopReceivingHealing();
                        otherPlayer = null;
                    }
                }
                
                MovePriest(inputDirection);
                TurnPriest(aimInput);
            }
        }

        private void MovePriest(Vector3 desiredDirection) {
            movement.Set(desiredDirection.x, 0, desiredDirection.z);
            // Turns the stick value into a per-step displacement; a magnitude above 0.1 sets the
            // Speed animator parameter to 1.
            movement *= MaxMoveSpeed * Time.deltaTime;
            animator.SetInteger("Speed", movement.magnitude > 0.1 ? 1 : 0);

            _target.MovePosition(transform.position + movement);
        }

        private void TurnPriest(Vector3 dir) {
            // A zero aim keeps the last facing, because LookRotation cannot build a rotation from
            // a zero vector.
            if (dir != Vector3.zero) {
                transform.rotation = Quaternion.LookRotation(dir, Vector3.up);
            }
        }

        private void PriestSentToMaker(int playerNumber) {
            // Ignore another priest's death, and one that this priest is healing
            if (GetComponent<Player>().PlayerNumber != playerNumber || otherPlayer != null && otherPlayer.PlayerNumber == playerNumber) {
                return;
            }
            animator.SetTrigger("Die");
            // Locks every position and rotation axis of the Rigidbody.
            _target.constraints = RigidbodyConstraints.FreezeAll;
        }
    }
}
