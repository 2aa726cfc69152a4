using UnityEngine;
using UnityEngine.SceneManagement;

public class Muuuh : MonoBehaviour
{

    /// <summary>
    /// The scene's name, set in the inspector; Start unloads this scene asynchronously.
    /// </summary>
    [SerializeField] 
    string mainScene;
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
