using UnityEngine;
using UnityEngine.SceneManagement;

public class zhonggao : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Waits 2.5 seconds after start before loading the Game scene.
        Invoke("Timer", 2.5f);

    }

    private void Timer()
    {
        // Scene "Game" must be in the build settings or the load fails.
        SceneManager.LoadScene("Game");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
