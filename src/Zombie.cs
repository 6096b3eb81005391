/*
 * Drives a zombie that chases the nearest Player-tagged collider within RunRange. Depending on
 * ZombieChaseStyle it either adds speed every physics step or hops at the target in a timed
 * squash-and-stretch coroutine. Once no player has been seen for ReturnToPosTime seconds, it heads
 * back to its start point. Type selects its texture and size. A tombstone hit pushes it away from
 * the player, unless the tombstone carries a ghost of the same Type, in which case the zombie is
 * replaced by RestoredToLifePrefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Zombie : MonoBehaviour
{

    public GameObject Grafx;
    public GameObject RestoredToLifePrefab;
    public float RunSpeed;
    public float RunRange;
    public float HopDelay;
    public float HopStrength;
    public float SmackStrength;
    public float ReturnToPosTime;
    public TombTypes Type;
    public Texture[] Textures;
    public enum ZombieChaseStyles
    {
        BasicAcceleration,
        Hop
    }
    public ZombieChaseStyles ZombieChaseStyle;

    private GameObject ClosestPlayer;
    private Rigidbody RB;
    private Vector3 StartPos;
    private Vector3 OriginalPivotScale;
    private float ScaleMultiplier;
    private float ChaseCounter;
    private float VoicePitch;

    // Start is called before the first frame update
    void Start()
    {
        RB = GetComponent<Rigidbody>();
        // Type is cast to an index into both Textures and Globals.Sizes, so each array needs an
        // entry for every value Type can take.
        Grafx.GetComponent<Renderer>().material.mainTexture = Textures[(int)Type];
        ScaleMultiplier = Globals.Sizes[(int)Type];
        Grafx.transform.parent.localScale *= ScaleMultiplier;        
        StartPos = transform.position;
        // Start runs once, so these random factors are applied once per zombie and do not
        // compound; a HopDelay of 1 becomes a value from 0.5 to 1.2.
        HopDelay *= Random.Range(0.5f, 1.2f);
        HopStrength *= Random.Range(0.8f, 1.2f);
        VoicePitch = Random.Range(0.5f, 2f);
    }

    // Update is called once per frame
    void Update()
    {
        if (ChaseCounter > 0f) ChaseCounter -= Time.deltaTime;
    }
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so at 0.02 seconds this
        // removes 1.6% of the velocity each step as drag.
        RB.velocity -= RB.velocity * 0.8f * Time.deltaTime;
        if (ZombieChaseStyle == ZombieChaseStyles.BasicAcceleration)
        {
            FindClosestPlayer();
            ChasePlayer();
        }
        if((ZombieChaseStyle == ZombieChaseStyles.Hop) && (!IsHopping))
        {
            FindClosestPlayer();
            StartCoroutine(HopAtPlayer());
        }
        if (IsHopping) ChaseCounter = ReturnToPosTime;
        if(ChaseCounter <= 0f)
        {
            ReturnToPos();
        }
    }
    /// <summary>
    /// Any player in range refreshes ChaseCounter. The current target is kept unless another player
    /// in range is nearer, and it is cleared when no player is found.
    /// </summary>
    void FindClosestPlayer()
    {
        bool Changed = false;
        Collider[] Cols = Physics.OverlapSphere(transform.position, RunRange);
        foreach (Collider col in Cols)
        {
            if(col.tag == "Player")
            {
                ChaseCounter = ReturnToPosTime;
                Changed = true;
                if (ClosestPlayer == null) ClosestPlayer = col.gameObject;
                else 
                {
                    if (ClosestPlayer == col.gameObject) continue;
                    float CurDist = Vector3.Distance(transform.position, ClosestPlayer.transform.position);
                    float CompDist = Vector3.Distance(transform.position, col.gameObject.transform.position);
                    if (CompDist < CurDist) ClosestPlayer = col.gameObject;
                }
            }
        }
        if (!Changed){
            ClosestPlayer = null;
        }
    }
    void ChasePlayer()
    {
        if (ClosestPlayer == null) return;
        if (Vector3.Distance(transform.position, ClosestPlayer.transform.position) > RunRange) return;
        Vector3 ChaseDir = ClosestPlayer.transform.position - transform.position;
        ChaseDir.y = 0;
        Vector3 ChaseForce = ChaseDir.normalized * RunSpeed;
        // Speed is added every step rather than set, so it builds up until the drag balances it.
        // At 0.02-second steps that happens when 1.6% of velocity equals RunSpeed, about 62.5
        // times RunSpeed.
        RB.velocity += ChaseForce;
    }
    bool IsHopping;
    IEnumerator HopAtPlayer()
    {
        // Without a target the coroutine ends before IsHopping is set, so FixedUpdate starts
        // another attempt on the next step.
        if (ClosestPlayer == null) yield break;
        IsHopping = true;
        EventRouter.Publish(Globals.Events.PlaySoundEffect, SoundEffects.ZombieGrunt, this.transform.position, 1f, VoicePitch);
        Transform pivot = Grafx.transform.parent;
        Vector3 scale = new Vector3(1.5f, 0.66f, 1f);
        pivot.transform.DOScale(scale* ScaleMultiplier, HopDelay);
        yield return new WaitForSeconds(HopDelay);
        scale = new Vector3(0.66f, 1.5f, 1f);
        pivot.transform.DOScale(scale* ScaleMultiplier, HopDelay*0.15f).SetEase(Ease.InBack);
        Vector3 hopDir = ClosestPlayer.transform.position - transform.position;
        hopDir.y = 0;
        Vector3 dir = hopDir.normalized;
        float randAngle = 0.2f;
        // Vector3.forward*a plus Vector3.back*b is (0,0,a-b), so only a z offset between -0.4 and
        // 0.4 is added before normalizing. For example, dir (1,0,0) with an offset of 0.3 leans
        // the hop about 17 degrees.
        Vector3 randomizedDir = dir+ (Vector3.forward*Random.Range(-1f*randAngle,randAngle) + Vector3.back * Random.Range(-1f * randAngle, randAngle));
        // The hop follows the randomized floor direction, so the hop stays level.
        RB.velocity = randomizedDir.normalized * HopStrength;
        pivot.transform.DOLocalMoveY(5f, 0.5f);
        EventRouter.Publish(Globals.Events.PlaySoundEffect, SoundEffects.ZombieJump, this.transform.position, 1f, VoicePitch);
        yield return new WaitForSeconds(0.25f);
        pivot.transform.DOScale(Vector3.one*ScaleMultiplier, HopDelay*0.25f);
        yield return new WaitForSeconds(0.25f);
        // The pivot goes up 5 and then back down to its resting height of 0.
        pivot.transform.DOLocalMoveY(0f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        // After landing, speed drops to a fifth, and another HopDelay passes before IsHopping
        // clears and a new hop can start.
        RB.velocity *= 0.2f;
        yield return new WaitForSeconds(HopDelay);
        IsHopping = false;
    }
    public void HitByTombstone(Tombstone tombstone, GameObject player)
    {
        // Only a tombstone holding a ghost of this zombie's own Type restores it; every other hit
        // knocks it away from the player.
        if (!tombstone.HasGhost)
        {
            PushedBack(player.transform.position);
            return;
        }
        if(tombstone.Type != Type)
        {
            PushedBack(player.transform.position);
            return;
        }
        //Restore
        EventRouter.Publish(Globals.Events.ZombieGhostSaved);
        var obj = Instantiate(RestoredToLifePrefab,transform.position,transform.rotation);
        obj.GetComponent<SavedPerson>().Type = Type;
        EventRouter.Publish(Globals.Events.PlaySoundEffect, SoundEffects.RestoreLiving, this.transform.position, 1f, 1f);
        Destroy(this.gameObject);
    }
    void PushedBack(Vector3 from)
    {
        Vector3 PushDir = transform.position - from;
        Vector3 PushForce = PushDir.normalized * SmackStrength;
        RB.velocity += PushForce;
        EventRouter.Publish(Globals.Events.PlaySoundEffect, SoundEffects.HitZombie, this.transform.position, 1f, 1f);
    }
    void ReturnToPos()
    {
        Vector3 retDir = StartPos - transform.position;
        if (retDir.magnitude < 1.5f) return;
        // Velocity is set rather than added, so the walk home is a steady 2 units per second.
        // Steering stops once the zombie is within 1.5 units of StartPos.
        RB.velocity = retDir.normalized * 2f;
    }
}
