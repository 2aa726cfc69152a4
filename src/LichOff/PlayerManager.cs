/*
 * Tracks joined players in join order and ends the round in two stages. RoundOver starts a health
 * drain on every player. The first PlayerDied stops it and spawns the lich prefab at the dead
 * player's position and rotation. Each handler unsubscribes after its first call, so each stage
 * runs once. DetermineWinner picks the lowest health, breaking ties at random.
 */
using System;
using System.Collections.Generic;
using LichOff.Agent;
using LichOff.System;
using UnityEngine;
using UnityEngine.InputSystem;
using Random = UnityEngine.Random;

namespace LichOff {
    public class PlayerManager : MonoBehaviour {
        [SerializeField]
        private Material[] playerMaterials;

        [SerializeField]
        private float lichifyRate;

        [SerializeField]
        private GameObject playerPrefab;

        [SerializeField]
        private GameObject[] playerSpawn;

        [SerializeField]
        private GameObject lichPrefab;

        private List<Player> players = new List<Player>();
        private PlayerInput input;

        [SerializeField]
        private PlayerInputManager inputManager;

        private bool lichify = false;
        private Player lichifyTarget = null;

        // Start is called before the first frame update
        void Start() {
            EventManager.StartListening(EventNames.RoundOver, StartLichification);
            EventManager.StartListening<int>(EventNames.PlayerDied, OnPlayerDied);
        }

        // Update is called once per frame
        void Update() {
            if (!lichify)
                return;

            // After RoundOver every player loses lichifyRate per second, with no grunt sound, until
            // the first death stops the drain.
            foreach (var priest in players) {
                // TakeDamage can fire PlayerDied synchronously, which clears lichify here, so the
                // remaining players are spared in that same frame.
                if (!lichify)
                    break;
                priest.TakeDamage(lichifyRate * Time.deltaTime, false);
            }
        }

        public void OnPlayerJoined(PlayerInput input) {
            var lichPlayer = input.gameObject.GetComponent<Player>();
            players.Add(lichPlayer);

            // Numbers start at 1 in join order: the second player to join gets number 2,
            // playerSpawn[1] and playerMaterials[1], so both arrays need an entry per player.
            lichPlayer.PlayerNumber = players.Count;
            lichPlayer.transform.position = playerSpawn[players.Count - 1].transform.position;
            lichPlayer.PlayerMaterial = playerMaterials[players.Count - 1];
        }

        public Player DetermineWinner() {
            float lowestHealth = float.MaxValue;
            Player winner = null;

            foreach (var player in players) {
                // Lowest health wins; with health 30, 30 and 50 the first 30 is chosen, then the
                // second joins drawList and one is picked at random. With no players it returns
                // null.
                if (player.Health() < lowestHealth) {
                    lowestHealth = player.Health();
                    winner = player;
                }
            }

            var drawList = new List<Player>() {winner};
            foreach (var player in players) {
                if (winner != player && Mathf.Approximately(player.Health(), lowestHealth)) {
                    drawList.Add(player);
                }
            }

            if (drawList.Count > 1) {
                Debug.Log("Draw!");
                winner = drawList[Random.Range(0, drawList.Count)];
            }

            return winner;
        }

        private void OnPlayerDied(int playerNumber) {
            lichify = false;

            if (lichifyTarget != null)
                return;

            lichifyTarget = players[playerNumber - 1];
            var tr = lichifyTarget.transform;

            Instantiate(lichPrefab, tr.position, tr.rotation);

            // Removing itself during the dispatch does not stop other PlayerDied listeners already
            // in that invocation.
            EventManager.StopListening<int>(EventNames.PlayerDied, OnPlayerDied);
        }

        public Player PlayerForNumber(int number) {
            return players[number - 1];
        }

        private void StartLichification() {
            lichify = true;

            EventManager.StopListening(EventNames.RoundOver, StartLichification);
        }
    }
}
