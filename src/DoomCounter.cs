/*
 * Runs a minutes : seconds : hundredths countdown in a UI label and loads the Fail scene when it
 * runs out. Each frame, Update takes the elapsed time off the hundredths field and borrows from
 * seconds, then from minutes. PlayerHurt events take five seconds off, and PlayerWon deactivates
 * the counter, which stops its Update.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class DoomCounter : MonoBehaviour
{
    public float Minutes;
    public float Seconds;
    public float Milliseconds;

    public TextMeshProUGUI Txt;

    // Start is called before the first frame update
    void Start()
    {
        EventRouter.Subscribe(Globals.Events.PlayerHurt, CatchPlayerHurt);
        EventRouter.Subscribe(Globals.Events.PlayerWon, CatchPlayerWon);
    }

    // Update is called once per frame
    void Update()
    {
        // Milliseconds holds hundredths of a second: deltaTime is scaled by 100 and wraps at 100,
        // so a 0.016 s frame removes 1.6.
        Milliseconds -= Time.deltaTime*100;
        if (Milliseconds < 0)
        {
            Milliseconds += 100;
            Seconds--;
        }
        if (Seconds < 0)
        {
            Seconds += 60;
            Minutes--;
        }

        ChangeTimer();

        // Because this check runs after the borrow steps, it trips only once minutes itself goes
        // negative. For example, 0 : 00 : 00 becomes 0 : -1 : 99, which becomes -1 : 59 : 99.
        if (Minutes < 0)
        {
            EventRouter.Clear();
            SceneManager.LoadScene("Fail");
        }
    }

    private void ChangeTimer()
    {
        string sec = Mathf.Round(Seconds).ToString();
        if (sec.Length <= 1)
        {
            sec = "0" + sec;
        }
        string ms = Mathf.Round(Milliseconds).ToString();
        if (ms.Length <= 1)
        {
            ms = "0" + ms;
        }
        // Rounding can reach 100 (99.6 rounds to "100"), so it is capped at 99 to keep the field
        // two digits wide.
        if (ms == "100")
        {
            ms = "99";
        }
        Txt.text = Mathf.Round(Minutes).ToString() + " : " + sec + " : " + ms;
    }

    void CatchPlayerHurt(EventRouter.Event evt)
    {
        // Reduce player's time by five seconds
        Seconds -= 5;
    }

    void CatchPlayerWon(EventRouter.Event evt)
    {
        gameObject.SetActive(false);
    }
}
