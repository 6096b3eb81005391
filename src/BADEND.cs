/*
 * Runs the bad-ending cutscene as one coroutine. The ghost rises into view, then three narration
 * lines fade in, each with a new ghost expression. After the last line the ghost sinks, the BAD
 * and END titles shake in, a comet grows and the Title scene loads. The coroutine waits for the
 * Attack button between lines: the EventRouter subscription only sets ButtonPressed, and the
 * coroutine polls it every frame.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BADEND : MonoBehaviour
{
    public GameObject Ghost;
    public GameObject BAD;
    public GameObject END;
    public GameObject Comet;
    public AudioSource Music;
    public TextMeshPro Txt;
    public float TextFadeTime;
    public Texture[] Expressions;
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
        // From() puts the ghost at local y -9 and glides it up to its placed height over the 2
        // seconds waited below.
        Ghost.transform.DOLocalMoveY(-9, 2f).From().SetEase(Ease.Linear);
        yield return new WaitForSeconds(2f);
        Txt.gameObject.SetActive(true);
        Txt.DOColor(Color.clear, TextFadeTime).From();
        yield return new WaitForSeconds(TextFadeTime);

        // The flag is cleared right before each wait, so a press made during a fade does not skip
        // the next line.
        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Txt.text = "\"My ghost mouth filled with the bitter taste of defeat.\"";
        Txt.DOColor(Color.white, TextFadeTime);
        // Expressions is indexed 0 to 2 across the three lines, so it needs at least three
        // textures.
        Ghost.GetComponent<Renderer>().material.mainTexture = Expressions[0];
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Txt.text = "\"I guess I will never know my true identity.\"";
        Txt.DOColor(Color.white, TextFadeTime);
        Ghost.GetComponent<Renderer>().material.mainTexture = Expressions[1];
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Txt.text = "\"In time, the vampire comet will come back and finish what it started.\"";
        Txt.DOColor(Color.white, TextFadeTime);
        Ghost.GetComponent<Renderer>().material.mainTexture = Expressions[2];
        yield return new WaitForSeconds(TextFadeTime);

        ButtonPressed = false;
        while (!ButtonPressed) yield return null;

        Txt.DOColor(Color.clear, TextFadeTime);
        Music.DOFade(0, TextFadeTime);
        yield return new WaitForSeconds(TextFadeTime);
        Ghost.transform.DOLocalMoveY(-9, 4f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);
        BAD.SetActive(true);
        BAD.transform.DOShakeScale(0.5f, 1f, 10, 90f,true);
        yield return new WaitForSeconds(2f);
        END.SetActive(true);
        END.transform.DOShakeScale(0.5f, 1f, 10, 90f, true);
        yield return new WaitForSeconds(2f);

        Comet.SetActive(true);
        // The comet scales up from zero over 10 seconds, the same length as the wait before
        // EventRouter.Clear and the scene change.
        Comet.transform.DOScale(Vector3.zero, 10f).From().SetEase(Ease.Linear);
        yield return new WaitForSeconds(10f);
        EventRouter.Clear();
        SceneManager.LoadScene("Title");
    }
    void CatchButtonPress(EventRouter.Event evt)
    {
        ButtonPressed = true;
    }
}
