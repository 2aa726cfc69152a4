/*
 * Loads the menu scene every time this component becomes enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadOnActivate : MonoBehaviour
{
    private void OnEnable() {
        SceneManager.LoadScene("menu");
    }
}
