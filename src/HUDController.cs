/*
 * Drives the in-game HUD from EventManager events: Awake subscribes four handlers, and OnDestroy
 * removes them with the same signatures. Those handlers fill the timer text and the two health
 * sliders. A PlayerDied event writes a win message for that player number, moves the camera onto
 * that player and opens the game-over screen two seconds later. The public methods serve buttons:
 * restart loads the menu scene, continue hides the pause panel, exit quits.
 */
using System;
using LichOff;
using LichOff.System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HUDController : MonoBehaviour
{
    [SerializeField] private Text timerText;
    [SerializeField] private Slider playerOneHP;
    [SerializeField] private Slider playerTwoHP;
    
    [SerializeField]
    private GameObject faderObject;

    [SerializeField]
    private GameObject pauseObject;

    [SerializeField]
    private GameObject gameOverScreen;

    [SerializeField]
    private Text gameOverText;

    [SerializeField] 
    private Camera camera;

    [SerializeField] private PlayerManager playerManager;
    

    public void RestartPressed() {
        SceneManager.LoadScene("menu");
    }

    private void showGameOver() {
        gameOverScreen.SetActive(true);
    }

    private void PriestSentToMaker(int playerNumber) {
        gameOverText.text = "Player " + playerNumber + " wins!";

        // Backs off 20 units along the camera's own forward axis from the player's position, so
        // the camera keeps its rotation and faces that player.
        Vector3 pos = playerManager.PlayerForNumber(playerNumber).transform.position - camera.gameObject.transform.forward*20;
        camera.transform.position = pos;
        
        Invoke("showGameOver", 2);
    }

    private void Awake() {
        faderObject.SetActive(true);

        // Generic arguments must match the signature each event is triggered with, or EventManager
        // throws.
        EventManager.StartListening<int, float>(EventNames.PlayerHealthChanged, OnPlayerHealthChanged);
        EventManager.StartListening<TimeSpan>(EventNames.TimeRemainingUpdate, SetRemainingTime);
        EventManager.StartListening(EventNames.RoundOver, OnRoundOver);
        EventManager.StartListening<int>(EventNames.PlayerDied, PriestSentToMaker);
    }

    private void OnDestroy() {
        EventManager.StopListening<int, float>(EventNames.PlayerHealthChanged, OnPlayerHealthChanged);
        EventManager.StopListening<TimeSpan>(EventNames.TimeRemainingUpdate, SetRemainingTime);
        EventManager.StopListening(EventNames.RoundOver, OnRoundOver);
        EventManager.StopListening<int>(EventNames.PlayerDied, PriestSentToMaker);
    }

    public void SetTimerText(string t) {
        timerText.text = t;
    }

    public void SetPlayerOneHP(float v) {
        playerOneHP.value = v;
    }

    public void SetPlayerTwoHP(float v) {
        playerTwoHP.value = v;
    }

    public void ContinuePressed() {
        pauseObject.SetActive(false);
    }

    public void ExitPressed() {
        Application.Quit();
    }

    private void OnPlayerHealthChanged(int playerNum, float playerHealth) {
        // Health arrives on a 0–100 scale; 45 becomes 0.45. Any number other than 1 updates player
        // two's slider.
        float hp = playerHealth / 100.0f;

        if (playerNum == 1) {
            SetPlayerOneHP(hp);
        }
        else {
            SetPlayerTwoHP(hp);
        }
    }

    private void SetRemainingTime(TimeSpan remTime) {
        // Shows minutes and seconds; 90 seconds renders as 1:30.
        SetTimerText(remTime.ToString(@"m\:ss"));
    }

    private void OnRoundOver() {
        SetTimerText("0:00");
    }
}
