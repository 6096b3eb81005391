using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Polls every TimeBetweenChecks seconds for remaining zombies instead of checking every frame.
/// </summary>
public class WinFinder : MonoBehaviour
{
    public float TimeBetweenChecks;
    float CheckingCounter;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        CheckingCounter += Time.deltaTime;
        if(CheckingCounter >= TimeBetweenChecks)
        {
            // Subtracting instead of zeroing keeps leftover time, so checks stay evenly spaced.
            CheckingCounter -= TimeBetweenChecks;
            CheckWin();
        }
    }
    void CheckWin()
    {
        Zombie[] zombies = GameObject.FindObjectsOfType<Zombie>();
        if (zombies.Length == 0)
        {
            EventRouter.Publish(Globals.Events.PlayerWon);
            // Checking stops here, so PlayerWon is published and the load queued once; the
            // Invoke still runs on the disabled script.
            Invoke("LoadWinScene", 3f);
            enabled = false;
        }
    }
    void LoadWinScene()
    {
        SceneManager.LoadScene("Win");
        // Cleared after LoadScene is requested; the new scene's Start runs later, so its
        // subscriptions are kept.
        EventRouter.Clear();
    }
}
