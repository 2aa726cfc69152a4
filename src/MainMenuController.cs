/*
 * StartPressed replaces the open scenes with main, then loads LichOff_Arena additively; the
 * coroutine yields each frame until that additive load reports done.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    private IEnumerator loadMainAsync() {
        SceneManager.LoadScene("main");
        var job = SceneManager.LoadSceneAsync("LichOff_Arena", LoadSceneMode.Additive);

        while (!job.isDone) {
            yield return null;
        }
    }
    
    public void StartPressed()
    {
        StartCoroutine(loadMainAsync());
    }
}
