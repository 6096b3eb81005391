using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour
{
    public GameObject PromptText;
    // Start is called before the first frame update
    void Start()
    {
        // A press is taken even before the prompt appears at 3 seconds, so the player can skip
        // ahead right away.
        EventRouter.Subscribe(Globals.Buttons.Attack, CatchButtonPress);
        Invoke("ShowPrompt", 3f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void CatchButtonPress(EventRouter.Event evt)
    {
        SceneManager.LoadScene("Intro");
        // Clearing stops further presses from calling LoadScene again while the scene is still
        // loading.
        EventRouter.Clear();
    }
    void ShowPrompt()
    {
        PromptText.SetActive(true);
    }
}
