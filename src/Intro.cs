/*
 * Plays the opening cutscene as one coroutine. The ghost rises in, then narration lines fade in
 * and out, each advanced by the Attack button through ButtonPressed, which the EventRouter
 * subscription sets and the coroutine polls. During the second line the ghost's parent zooms
 * toward a fixed point at twice its scale while the head cloud and comet fade in. The next line
 * puts the ghost back and hides them. The last press fades the music and loads MainGame.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    public GameObject Ghost;
    public AudioSource Music;
    public TextMeshPro Txt;
    public Texture AltExpression;
    public Texture AltExpression2;
    public SpriteRenderer HeadCloud;
    public SpriteRenderer VampComet;
    public float TextFadeTime;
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
        Ghost.transform.DOLocalMoveY(-9, 2f).From().SetEase(Ease.Linear);
        yield return new WaitForSeconds(2f);
        Txt.gameObject.SetActive(true);
        Txt.DOColor(Color.clear, TextFadeTime).From();
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Txt.text = "\"After the vampire comet struck, every thing's body and soul were separated.\"";
        Txt.DOColor(Color.white, TextFadeTime);
        Ghost.GetComponent<Renderer>().material.mainTexture = AltExpression2;

        // Position and scale are captured before the zoom tweens start, so the later restore
        // returns the ghost to where the scene placed it.
        Transform root = Ghost.transform.parent;
        Vector3 originalPos = root.position;
        Vector3 originalScale = root.localScale;

        root.DOMove(new Vector3(-10.4f, -5.3f, -0.25f), 1f);
        root.DOScale(Vector3.one*2f, 1f);

        HeadCloud.gameObject.SetActive(true);
        VampComet.gameObject.SetActive(true);
        // From() with Color.clear fades both sprites in from transparent to their set colours over
        // 1 second.
        HeadCloud.DOColor(Color.clear, 1f).From();
        VampComet.DOColor(Color.clear, 1f).From();

        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);

        Txt.text = "\"I must find a way to combine ghosts with their zombie selves before it's too late.\"";
        Txt.DOColor(Color.white, TextFadeTime);
        Ghost.GetComponent<Renderer>().material.mainTexture = AltExpression;
        HeadCloud.gameObject.SetActive(false);
        VampComet.gameObject.SetActive(false);

        // These moves take 1 second while the wait below is TextFadeTime, so the two timings are
        // independent of each other.
        root.DOMove(originalPos, 1f);
        root.DOScale(originalScale, 1f);
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Txt.text = "\"Maybe I'll learn what happened to me along the way.\"";
        Txt.DOColor(Color.white, TextFadeTime);

        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        Music.DOFade(0, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        // LoadScene takes effect at the end of the frame, so the EventRouter.Clear call after it
        // still runs in this scene.
        SceneManager.LoadScene("MainGame");
        EventRouter.Clear();
    }
    void CatchButtonPress(EventRouter.Event evt)
    {
        ButtonPressed = true;
    }
}
