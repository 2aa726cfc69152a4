using UnityEngine;
using UnityEngine.SceneManagement;

public class Muuuh : MonoBehaviour
{

    /// <summary>
    /// Set in the inspector; Start unloads this scene asynchronously.
    /// </summary>
    [SerializeField] 
    Scene mainScene;
    // Start is called before the first frame update
    void Start()
    {
        SceneManager.UnloadSceneAsync(mainScene);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
