using UnityEngine;
using DG.Tweening;

public class SavedPerson : MonoBehaviour
{
    public GameObject Grafx;
    public float BounceHeight;
    public float BounceSpeed;
    public float Delay;
    public float SwayAmount;
    public float SwayTime;

    public TombTypes Type;
    public Texture[] Textures;

    // Start is called before the first frame update
    void Start()
    {
        Grafx.GetComponent<Renderer>().material.mainTexture = Textures[(int)Type];
        // Scales the parent, so the sway below pivots around the same object.
        Grafx.transform.parent.localScale *= Globals.Sizes[(int)Type];

        // Starts tilted by -SwayAmount and sways to +SwayAmount and back.
        Grafx.transform.parent.Rotate(0, 0, SwayAmount*-1);
        Vector3 endRotation = Grafx.transform.parent.eulerAngles;
        endRotation.z = SwayAmount;
        Grafx.transform.parent.DOLocalRotate(endRotation, SwayTime).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
