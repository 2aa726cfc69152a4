/*
 * Holds one player's health, clamped to 0–100, and reacts to its damage and healing sources.
 * Pain-tagged triggers deal a one-off hit with a random grunt, while healing and burning zones
 * flip flags that Update turns into per-second gains and silent losses. Every change passes
 * through OnHealthChanged, which broadcasts the new value and fires PlayerDied once, the first
 * time health reaches zero.
 */
using System;
using System.Collections.Generic;
using LichOff.Extensions;
using LichOff.System;
using UnityEngine;

namespace LichOff.Agent {
    public class Player : MonoBehaviour {
        [SerializeField]
        private int _playerNumber;

        public int PlayerNumber {
            get => _playerNumber;
            set => _playerNumber = value;
        }

        [SerializeField] 
        private SkinnedMeshRenderer _playerMeshRenderer;

        [SerializeField]
        private float HealingPerSecond = 10;

        [SerializeField]
        private float BurningPerSecond = 10;

        [SerializeField]
        private GameObject healingEffectPrefab;

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioClip healingClip;

        [SerializeField]
        private List<AudioClip> gruntClips;

        [SerializeField]
        private AudioClip sentToMakerClip;
        
        private GameObject healingEffect;

        private bool isHealing;
        private bool isBurning;

        private float health = 100.0f;

        /// <summary>
        /// Latch so PlayerDied fires at most once; later healing still raises health but never
        /// fires the event again.
        /// </summary>
        private bool heDead = false;

        public float Health() {
            return health;
        }

        public Material PlayerMaterial {
            // Replaces every material slot with this single material.
            set { _playerMeshRenderer.materials = new[] {value}; }
        }

        void OnTriggerEnter(Collider other) {
            if (other.gameObject.tag == "Pain") {
                Debug.Log("Taking damage!");
                // An object tagged Pain must carry a DealerOfPain, or GetComponent returns null
                // and the next call throws.
                var pain = other.gameObject.GetComponent<DealerOfPain>();
                TakeDamage(pain.GetPain());
            }
        }

        // Start is called before the first frame update
        void Start() {
            // Broadcasts the starting health so listeners such as the HUD show it before any
            // damage.
            OnHealthChanged();
        }

        // Update is called once per frame
        void Update() {
            if (isHealing) {
                // Rates are per second, scaled by frame time: 10 per second over a 0.02 s frame
                // adds 0.2. Healing and burning can run together and net out.
                GainHealth(HealingPerSecond * Time.deltaTime);
            }

            if (isBurning) {
                TakeDamage(BurningPerSecond * Time.deltaTime, false);
            }
        }

        public void StartReceivingHealing() {
            if (isHealing)
                return;

            isHealing = true;
            
            audioSource.clip = healingClip;
            audioSource.Play();

            // The effect is parented to this player; the guard above keeps it from being spawned
            // twice.
            healingEffect = Instantiate(healingEffectPrefab, transform);
        }

        public void StopReceivingHealing() {
            if (!isHealing)
                return;

            isHealing = false;
            
            audioSource.Stop();
            
            Destroy(healingEffect);
        }

        public void StartReceivingBurning() {
            if (isBurning)
                return;

            isBurning = true;
        }

        public void StopReceivingBurning() {
            if (!isBurning)
                return;

            isBurning = false;
        }

        public void TakeDamage(float amount, bool playGrunt = true) {
            if (playGrunt) {
                // Random.Range with int bounds excludes the maximum, so any clip can play; the
                // list needs at least one clip.
                audioSource.PlayOneShot(gruntClips[UnityEngine.Random.Range(0, gruntClips.Count)]);
            }
            
            health -= amount;

            if (health < 0.0f) {
                health = 0;
            }

            OnHealthChanged();
        }

        public void GainHealth(float amount) {
            health += amount;
            if (health > 100) {
                health = 100;
            }

            OnHealthChanged();
        }

        private void OnHealthChanged() {
            EventManager.TriggerEvent(EventNames.PlayerHealthChanged, _playerNumber, health);

            if (health <= 0 && !heDead) {
                heDead = true;
                
                EventManager.TriggerEvent(EventNames.PlayerDied, _playerNumber);
                
                audioSource.PlayOneShot(sentToMakerClip);
            }
        }
    }
}
