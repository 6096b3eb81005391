/*
 * Drives one ghost. It sets its texture and size from its Type, pulses its alpha, bobs its
 * graphics on a looping tween, and flees players. Each physics step damps velocity.
 * FindClosestPlayer then scans a RunRange sphere for players and refreshes ChaseCounter, and
 * RunFromPlayer pushes away from the nearest one. Once ChaseCounter has run out, ReturnToPos
 * steers the ghost back toward its spawn point. RunSpeed and RunRange get random 0.8–1.2 factors,
 * and the voice pitch is a random value in that range, so ghosts differ from each other.
 */
using UnityEngine;
using DG.Tweening;

public class Ghost : MonoBehaviour
{
    public GameObject Grafx;

    public float TransparencyFadeSpeed;
    public float TransparencyMax;
    public float TransparencyMin;
    public float RunSpeed;
    public float RunRange;
    public float ReturnToPosTime;

    public TombTypes Type;
    public Texture[] Textures;

    GameObject ClosestPlayer;
    Rigidbody RB;
    Material Mat;
    Vector3 StartPos;

    float TransparencyCounter;
    float ChaseCounter;
    float VoicePitch;

    // Start is called before the first frame update
    void Start()
    {
        // Textures and Globals.Sizes are both indexed by the integer value of Type.
        Grafx.GetComponent<Renderer>().material.mainTexture = Textures[(int)Type];
        Mat = Grafx.GetComponent<Renderer>().material;
        RB = GetComponent<Rigidbody>();
        StartPos = transform.position;

        Grafx.transform.DOLocalMove(Vector3.up * 1, UnityEngine.Random.Range(0.5f, 1)).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

        Grafx.transform.localScale *= Globals.Sizes[(int)Type];
        RunSpeed *= UnityEngine.Random.Range(0.8f, 1.2f);
        RunRange *= UnityEngine.Random.Range(0.8f, 1.2f);
        VoicePitch = UnityEngine.Random.Range(0.8f, 1.2f);
    }

    // Update is called once per frame
    void Update()
    {
        CycleTransparency();
    }

    private void FixedUpdate()
    {
        // Removes 80% of the velocity per second, scaled by the step. At a 0.02 s step, each step
        // removes 1.6%.
        RB.velocity -= RB.velocity * 0.8f * Time.deltaTime;

        if (ChaseCounter > 0)
        {
            ChaseCounter -= Time.deltaTime;
        }

        FindClosestPlayer();
        RunFromPlayer();

        if (ChaseCounter <= 0)
        {
            ReturnToPos();
        }

    }

    private void CycleTransparency()
    {
        TransparencyCounter += Time.deltaTime * TransparencyFadeSpeed;

        // The sine is mapped from [-1, 1] to [0, 1], then scaled into [TransparencyMin,
        // TransparencyMax]. With min 0.2, max 0.8 and a sine of 0, alpha is 0.5 * 0.6 + 0.2 = 0.5.
        float transparency = ((Mathf.Sin(TransparencyCounter) + 1) * 0.5f) * (TransparencyMax - TransparencyMin);
        transparency += TransparencyMin;

        Color finalColor = Mat.color;
        finalColor.a = transparency;
        Mat.color = finalColor;
    }

    private void FindClosestPlayer()
    {
        // Make sure that this bugger has been chased by a player before back to start pos
        Collider[] Hits = Physics.OverlapSphere(transform.position, RunRange);

        foreach (Collider col in Hits)
        {
            if (col.tag == "Player")
            {
                // The flee sound plays only when the ghost wasn't already being chased. Every
                // sighting then resets the chase timer.
                if (ChaseCounter <= 0)
                {
                    EventRouter.Publish(Globals.Events.PlaySoundEffect, SoundEffects.GhostRunAway, transform.position, 1f, VoicePitch);
                }
                ChaseCounter = ReturnToPosTime;
                if (!ClosestPlayer)
                {
                    ClosestPlayer = col.gameObject;
                }
                else
                {
                    if (ClosestPlayer != col.gameObject)
                    {
                        float CurClosestDist = Vector3.Distance(transform.position, ClosestPlayer.transform.position);
                        if (Vector3.Distance(transform.position, col.gameObject.transform.position) < CurClosestDist)
                        {
                            ClosestPlayer = col.gameObject;
                        }
                    }
                }
            }
        }

        // ClosestPlayer is cleared only when the sphere hits nothing at all. If only non-player
        // colliders are hit, the old reference is kept.
        if (Hits.Length == 0)
        {
            ClosestPlayer = null;
        }
    }

    private void RunFromPlayer()
    {
        // Is Player Close Enough?
        if (!ClosestPlayer)
        {
            return;
        }
        else if (Vector3.Distance(transform.position, ClosestPlayer.transform.position) > RunRange)
        {
            return;
        }

        // Flees at RunSpeed, however far away the player is.
        Vector3 Vel = (transform.position - ClosestPlayer.transform.position).normalized * RunSpeed;
        // Zeroing y keeps the flight horizontal. The separate 0.7–1.3 factors on x and z then vary
        // both the direction and the speed slightly.
        Vel.y = 0;
        // randomize direction
        Vel = new Vector3(Vel.x * UnityEngine.Random.Range(0.7f, 1.3f), 0, Vel.z * UnityEngine.Random.Range(0.7f, 1.3f));
        RB.velocity = Vel;
    }

    private void ReturnToPos()
    {
        Vector3 movement = StartPos - transform.position;

        // Within 1.5 units of the start, steering stops and only the damping slows the ghost.
        if (movement.magnitude < 1.5f)
        {
            return;
        }

        // The ghost returns at half its flee speed.
        RB.velocity = movement.normalized * RunSpeed * 0.5f;
    }
}
