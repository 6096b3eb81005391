/*
 * Plays the closing cutscene as one coroutine that waits on the Attack button between narration
 * lines; the EventRouter subscription sets ButtonPressed and the coroutine polls it each frame.
 * Midway it moves the camera to CamPositions[1] for a wind scene in which the ghost spins away
 * while flashing, then returns to CamPositions[0]. On the realization line it swaps Willie for
 * Willie2, and it ends by showing the twist text until the application quits.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Ending : MonoBehaviour
{
    public GameObject[] CamPositions;
    public GameObject Ghost;
    public GameObject Willie;
    public GameObject Willie2;
    public GameObject WindEffect;
    public GameObject MusicSource;
    public GameObject TwistText;
    public TextMeshPro Txt;
    public AudioClip WindSfx;
    public AudioClip RealizationSfx;
    public AudioSource SfxSource;
    public float TextFadeTime;
    public float GhostFlashSpeed;
    public float TwistLengthBeforeQuitting;
    bool ButtonPressed;
    // Start is called before the first frame update
    void Start()
    {
        EventRouter.Subscribe(Globals.Buttons.Attack, CatchButtonPress);
        Txt.gameObject.SetActive(false);
        StartCoroutine(Scene());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    IEnumerator Scene()
    {
        yield return null;
        Txt.gameObject.SetActive(true);
        Txt.DOColor(Color.clear, TextFadeTime).From();
        yield return new WaitForSeconds(TextFadeTime);

        // Resetting the flag just before each wait keeps a press made during a fade from skipping
        // a line.
        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Txt.text = "\"But I seem to be no closer to learning how I became a ghost.\"";
        Txt.DOColor(Color.white, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Camera.main.transform.position = CamPositions[1].transform.position;
        // The music fades over the same TextFadeTime that is waited next, so the wind scene begins
        // after it has gone quiet.
        MusicSource.GetComponent<AudioSource>().DOFade(0, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        WindEffect.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        Willie.SetActive(true);
        StartCoroutine(FlashGhost());
        // The ghost's parent spins a full turn while moving to a fixed point over 2 seconds. The
        // 3-second wait below lets both tweens finish before the camera cuts back.
        Ghost.transform.parent.DOLocalRotate(new Vector3(0,0,360),2f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
        Ghost.transform.parent.DOMove(new Vector3(-37, 11, -0.25f), 2f).SetEase(Ease.Linear);
        SfxSource.clip = WindSfx;
        SfxSource.Play();
        yield return new WaitForSeconds(3f);
        Camera.main.transform.position = CamPositions[0].transform.position;

        Txt.text = "\"...\"";
        Txt.DOColor(Color.white, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);

        Txt.text = "\"I guess I never was a ghost after all.\"";
        Txt.DOColor(Color.white, TextFadeTime);
        SfxSource.clip = RealizationSfx;
        SfxSource.Play();
        Willie.SetActive(false);
        Willie2.SetActive(true);
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        //TwistText
        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        TwistText.SetActive(true);
        // The shake lasts one second longer than the wait, so the text is still moving when
        // Application.Quit is called. Quit does nothing inside the Unity editor, so there the
        // coroutine simply ends.
        TwistText.transform.DOShakeRotation(TwistLengthBeforeQuitting+1f, 90f, 10, 90f, true);
        yield return new WaitForSeconds(TwistLengthBeforeQuitting);
        Application.Quit();
    }
    void CatchButtonPress(EventRouter.Event evt)
    {
        ButtonPressed = true;
    }
    /// <summary>
    /// Turns the ghost renderer off and then on, each for GhostFlashSpeed seconds, then starts a
    /// fresh copy of itself for the next cycle. Flashing therefore continues for as long as this
    /// object keeps running coroutines.
    /// </summary>
    IEnumerator FlashGhost()
    {
        Ghost.GetComponent<Renderer>().enabled = false;
        yield return new WaitForSeconds(GhostFlashSpeed);
        Ghost.GetComponent<Renderer>().enabled = true;
        yield return new WaitForSeconds(GhostFlashSpeed);
        StartCoroutine(FlashGhost());
    }
}
