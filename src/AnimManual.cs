/*
 * Plays sprite-frame animations on this object's SpriteRenderer. Anims, AnimNames, AnimSpeeds and
 * AnimCallbacks are parallel arrays that share one index, and Play selects that index by name. An
 * accumulator fed by the current animation's speed advances one frame each time it passes 1. At
 * the end of an animation the object is destroyed, a message is sent to CallbackObj, the animation
 * loops, or it holds its last frame, checked in that order.
 */
using UnityEngine;

[System.Serializable]
public class MultiDimensionalAnims
{
    public Sprite[] Frames;
}
public class AnimManual : MonoBehaviour
{
    // Public Vars
    public bool Loop = true;
    public MultiDimensionalAnims[] Anims;
    public string[] AnimNames;
    public float[] AnimSpeeds;
    public string[] AnimCallbacks;
    public int DefaultAnim;
    public bool DestroyOnFinish;
    public GameObject CallbackObj;

    // Aux References
    public int Frame { get; set; }
    float AnimTime;
    int AnimIndex;
    SpriteRenderer SpriteRef;

    // Awake
    void Awake()
    {
        AnimIndex = DefaultAnim;
        SpriteRef = GetComponent<SpriteRenderer>();
        DrawFrame();
    }
	
	// Update
	void LateUpdate ()
    {
        // Increment frame counter
        AnimTime += AnimSpeeds[AnimIndex] * Time.deltaTime;
        // The speed acts roughly as frames per second. Any excess over 1 is dropped on each
        // advance, so playback runs slightly under that rate.
        if (AnimTime > 1.0f)
        {
            AnimTime = 0.0f;
            Frame++;

            // End of animation
            if (Frame >= Anims[AnimIndex].Frames.Length)
            {
                if (DestroyOnFinish)
                {
                    Destroy(this.gameObject);
                    return;
                }
                else if(AnimCallbacks.Length > 0 && AnimCallbacks[AnimIndex] != "")
                {
                    CallbackObj.SendMessage(AnimCallbacks[AnimIndex]);
                    // Stepping back to the last frame means the same callback is sent again on
                    // every later advance until Play switches animation.
                    Frame--;
                    return;
                }
                else if (Loop)
                    Frame = 0;
                else
                {
                    if (Frame > 0)
                        Frame--;
                    return;
                }
            }
            DrawFrame();
        }
    }

    void DrawFrame()
    {
        if(Frame >= 0)
            SpriteRef.sprite = Anims[AnimIndex].Frames[Frame];
    }
    public void Play(string animName, int frame = 0)
    {
        int index = -1;
        for(int i=0; i<AnimNames.Length; i++)
        {
            if (AnimNames[i] == animName)
            {
                index = i;
                break;
            }
        }
        if(index == -1)
        {
            Debug.Log("Golly, anim " + animName + " doesn't exist you dolt");
            return;
        }
        AnimIndex = index;
        // Frame starts one early and AnimTime is forced past 1, so the next LateUpdate advances
        // straight to the requested frame and draws it.
        Frame = frame-1;
        AnimTime = 9999f;
    }
    public void SetSpeed(float speed)
    {
        AnimSpeeds[AnimIndex] = speed;
    }
    public string CurrentAnim()
    {
        return AnimNames[AnimIndex];
    }
}
