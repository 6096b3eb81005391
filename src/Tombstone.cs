/*
 * Shows a tombstone's type on its face texture and switches it to a glowing state after it
 * captures a ghost. GetGhost waits GlowDelay seconds, then DelayedGlowEffects shows a pulsing glow
 * object, loops the stone's color toward cyan and sets HasGhost.
 */
using UnityEngine;
using DG.Tweening;

public class Tombstone : MonoBehaviour
{
    public GameObject Glowy;
    public GameObject Grafx;
    public GameObject FaceGrafx;

    public TombTypes Type;
    public float GlowDelay;
    public bool HasGhost;

    public Texture[] Textures;

    // Start is called before the first frame update
    void Start()
    {
        FaceGrafx.GetComponent<Renderer>().material.mainTexture = Textures[(int)Type];
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GetGhost()
    {
        Invoke("DelayedGlowEffects", GlowDelay);
    }

    void DelayedGlowEffects()
    {
        Glowy.SetActive(true);
        Glowy.transform.DOScale(1.5f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

        Color targetColor = new Color(0, 1, 1);
        Grafx.GetComponent<Renderer>().material.DOColor(targetColor, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

        HasGhost = true;
    }

}
