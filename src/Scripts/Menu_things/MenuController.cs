using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Scene names must be in the build settings or loading fails.
    /// </summary>
    public void StartGame()
    {
        SceneManager.LoadScene("Background");
    }

    public void Quit()
    {
        // Has no effect when playing in the editor.
        Application.Quit();
    }

    public void Instructions()
    {
        SceneManager.LoadScene("Instructions");
    }

    public void Restart()
    {
        SceneManager.LoadScene("Start");
    }
}
