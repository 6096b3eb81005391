/*
 * Controls one player through its Rewired player: movement, picking up a nearby tombstone,
 * swinging it, dropping it, taking damage, and moving in and out of houses. A swing is a chain of
 * DOTween tweens. TweenAttack swings the held stone out, ReturnFromAttack checks for hits at the
 * stone and tweens it back, and AttackEnd clears IsAttacking, so only one swing runs at a time. A
 * hit on a ghost of the stone's type spawns orbs and marks the stone. Contact with a zombie
 * publishes PlayerHurt, knocks the player back and starts a blinking invincibility window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Rewired;

public class PlayerStuff : MonoBehaviour
{
    public GameObject Grafx;
    public GameObject ExitTutorialPrompt;
    public GameObject MusicObj;
    public GameObject DoomCounter;
    public GameObject GhostOrbPrefab;
    public GameObject DamageTxtPrefab;

    public int PlayerID;
    public float Speed;
    public float KnockbackStrength;
    public float InvincibilityTime;
    public float HeldItemHeight;
    public float HeldItemXDist;
    public float HeldItemRot;
    public float AttackRadius;

    /// <summary>
    /// Root object of the carried stone. It is parented to the player while held and is null when
    /// empty-handed.
    /// </summary>
    GameObject HeldTombstone;
    /// <summary>
    /// Seconds left during which PlayerMove ignores input, so the knockback velocity is not
    /// overwritten.
    /// </summary>
    float NoControlCounter;
    /// <summary>
    /// Seconds of invincibility left. Hurt returns early while this is positive, and Blink keeps
    /// repeating.
    /// </summary>
    float DamageBuffer;

    /// <summary>
    /// -1 for left, +1 for right. It flips the graphics' x scale and mirrors the held-stone offsets
    /// and the swing angle.
    /// </summary>
    int FacingDirection = -1;
    bool IsAttacking;
    /// <summary>
    /// Set by the first saved zombie. Until then, Update keeps the player from walking back out of
    /// a house.
    /// </summary>
    bool PlayedTutorial;

    GameObject InHouseCam;

    Rigidbody RB;
    /// <summary>
    /// Only its y is used later, as the ground height when dropping.
    /// </summary>
    Vector3 OriginalTombstonePos;
    Vector3 EnteredHousePos;
    Vector3 OriginalGrafxScale;

    Rewired.Player Player;

    // Start is called before the first frame update
    void Start()
    {
        EventRouter.Subscribe(Globals.Events.ZombieGhostSaved, CatchSaveZombie);
        RB = GetComponent<Rigidbody>();
        Player = ReInput.players.GetPlayer(PlayerID);
        OriginalGrafxScale = Grafx.transform.localScale;
        // Publish that we're using a controller once at start if using controller
        if (Player.controllers.joystickCount > 0)
        {
            EventRouter.Publish(Globals.Events.PlayerIsUsingGamepad);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (NoControlCounter > 0)
        {
            NoControlCounter -= Time.deltaTime;
        }

        if (DamageBuffer > 0)
            DamageBuffer -= Time.deltaTime;

        PlayerMove();
        if (Player.GetButtonDown("Attack"))
        {
            PressedAttack();
        }
        if (Player.GetButtonDown("Drop"))
        {
            DropStone();
        }

        if (HeldTombstone)
        {
            // The stone is re-parented every frame so it follows the player. The pose is forced
            // only while not swinging, so the swing tweens are not overridden.
            HeldTombstone.transform.parent = transform;
            if (!IsAttacking)
            {
                HeldTombstone.transform.localPosition = (Vector3.up * HeldItemHeight) + ((Vector3.right * HeldItemXDist) * FacingDirection) + (Vector3.forward*-1);
                HeldTombstone.transform.localEulerAngles = new Vector3(0, 0, HeldItemRot * FacingDirection);
            }
        }

        // Manage in and out of house cams tooooo
        if (InHouseCam)
        {
            // If we are at the start of the room, wait until the transition cut is complete to do stuff
            float InsideDistForSceneCut = 1.5f;
            // Before the tutorial, the player's z is clamped to at least 1.5 past the house cam,
            // so they can't leave. Afterwards, crossing that line exits the house: the cam is
            // hidden and the player is placed one unit in -z from where they entered.
            if (!PlayedTutorial && transform.position.z < InHouseCam.transform.position.z + InsideDistForSceneCut)
            {
                Vector3 endPos = transform.position;
                endPos.z = InHouseCam.transform.position.z + InsideDistForSceneCut;
                transform.position = endPos;
            }
            else if (transform.position.z < InHouseCam.transform.position.z + InsideDistForSceneCut)
            {
                InHouseCam.SetActive(false);
                InHouseCam = null;
                transform.position = EnteredHousePos + (Vector3.forward*-1);

                // Only the first exit starts the music and activates the doom counter.
                if (!MusicObj.GetComponent<AudioSource>().isPlaying)
                {
                    MusicObj.GetComponent<AudioSource>().Play();
                    DoomCounter.SetActive(true);
                }

                MusicObj.GetComponent<AudioLowPassFilter>().enabled = false;
            }


        }
    }

    void PlayerMove()
    {
        // If I've been hurt and have lost control, I shouldn't accept player input
        if (NoControlCounter > 0)
        {
            return;
        }

        float Horz = Player.GetAxis("MoveX");
        float Vert = Player.GetAxis("MoveY");


        // Velocity is set directly from the input axes, so releasing the stick stops the player at
        // once.
        RB.velocity = new Vector3(Horz, 0, Vert) * Speed;

        // A Horz of exactly 0 keeps the last facing and flip.
        if (Horz < 0)
        {
            FacingDirection = -1;
            Vector3 temp = OriginalGrafxScale;
            temp.x *= -1;
            Grafx.transform.localScale = temp;
        }
        else if (Horz > 0)
        {
            FacingDirection = 1;
            Grafx.transform.localScale = OriginalGrafxScale;
        }

        float moveMag = RB.velocity.magnitude;
        // The animation rate grows with move speed. Standing gives 2, and moving at 3 units/s
        // gives 14.
        Grafx.GetComponent<AnimManual>().SetSpeed((moveMag*4)+2);
    }

    void PressedAttack()
    {
        if (!HeldTombstone)
        {
            PickUpGrave();
        }
        else
        {
            TweenAttack();
        }
    }

    void PickUpGrave()
    {
        float grabRadius = 1;
        // Every Grabbable collider within radius 1 is taken in turn, so the last one in the hit
        // array ends up held.
        Collider[] HitCols = Physics.OverlapSphere(transform.position, grabRadius);
        foreach (Collider col in HitCols)
        {
            if (col.tag == "Grabbable")
            {
                HeldTombstone = col.GetComponent<RootRef>().Root;
                OriginalTombstonePos = HeldTombstone.transform.position;

                EventRouter.Publish(Globals.Events.PlaySoundEffect,
                    SoundEffects.PickUpTombstone, transform.position, 1f, 1f);
            }
        }
    }

    void TweenAttack()
    {
        // A press during a swing is ignored, so tweens never stack.
        if (IsAttacking)
        {
            return;
        }
        IsAttacking = true;

        Vector3 TombRotAngle = new Vector3(0, 0, (FacingDirection * -1) * 90);
        HeldTombstone.transform.DOLocalRotate(TombRotAngle, 0.1f).SetEase(Ease.InSine);

        float heldUpward = HeldItemHeight * 0.1f;
        // Moves the stone to the opposite side at 10% height. With HeldItemXDist 0.5 and facing 1,
        // it ends at x = -1.
        float heldForward = HeldItemXDist * -2f;
        Vector3 TombRotPos = (Vector3.up * heldUpward) +
            ((Vector3.right * heldForward) * FacingDirection) + (Vector3.forward*-1);
        // The tween's OnComplete continues the swing, so the hit is checked only when the stone
        // reaches the end of its arc.
        HeldTombstone.transform.DOLocalMove(TombRotPos, 0.1f).SetEase(Ease.InBack).OnComplete(ReturnFromAttack);

        EventRouter.Publish(Globals.Events.PlaySoundEffect,
            SoundEffects.SwingTombstone, transform.position, 1f, 1f);
    }

    void ReturnFromAttack()
    {
        // CatchSaveZombie clears HeldTombstone, so it can be null after this check.
        CheckHitThing(HeldTombstone.transform.position);
        // Still could've dropped it while "attacking" and it returns back to posiiton
        if (!HeldTombstone)
        {
            return;
        }
        // This return pose matches the held pose set in Update. It eases back over 0.5 s with
        // overshoot before AttackEnd allows another swing.
        Vector3 RotEndPos = (Vector3.up * HeldItemHeight) + ((Vector3.right * HeldItemXDist) * FacingDirection) + (Vector3.forward*-1);
        Vector3 RotEndAngle = new Vector3(0, 0, HeldItemRot * FacingDirection);
        HeldTombstone.transform.DOLocalRotate(RotEndAngle, 0.5f).SetEase(Ease.OutSine);
        HeldTombstone.transform.DOLocalMove(RotEndPos, 0.5f).SetEase(Ease.OutBack).OnComplete(AttackEnd);
    }

    void AttackEnd()
    {
        // Make it possible to attack again
        IsAttacking = false;
    }

    void DropStone()
    {
        // No tombstone, no drop!
        if (!HeldTombstone)
        {
            return;
        }

        // No point in throwing if I'm mid attack
        if (IsAttacking)
        {
            return;
        }

        // Item drop animation
        HeldTombstone.transform.parent = null;
        // The stone keeps its current x and z but falls to the y it had when picked up. Its
        // rotation is also reset to upright.
        Vector3 DropPos = new Vector3(HeldTombstone.transform.position.x, OriginalTombstonePos.y, HeldTombstone.transform.position.z);
        HeldTombstone.transform.eulerAngles = Vector3.zero;
        HeldTombstone.transform.DOMove(DropPos, 0.5f).SetEase(Ease.InBack);

        // Play a sound for gravestone drop
        EventRouter.Publish(Globals.Events.PlaySoundEffect,
            SoundEffects.DropTombstone, transform.position, 1f, 1f);
        // The landing sound is delayed to match the 0.5 s drop tween.
        Invoke("DelayedDropTombstoneSound", 0.5f);
        

        // Clear out variable
        HeldTombstone = null;
    }

    void DelayedDropTombstoneSound()
    {
        EventRouter.Publish(Globals.Events.PlaySoundEffect,
            SoundEffects.TombstoneLand, transform.position, 1f, 1f);
    }

    /// <summary>
    /// Entering a house saves the entry position, shows the house cam and moves the player 2 units
    /// past the cam's z. That is beyond Update's 1.5 exit line, so the player doesn't leave again
    /// at once. The music is muffled while inside.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Entrance")
        {
            EnteredHousePos = transform.position;
            InHouseCam = other.GetComponent<HouseEntrance>().ConnectedHouseCam;
            InHouseCam.gameObject.SetActive(true);

            Vector3 newPos = new Vector3(InHouseCam.transform.position.x, transform.position.y, InHouseCam.transform.position.z + 2);
            transform.position = newPos;

            MusicObj.GetComponent<AudioLowPassFilter>().enabled = true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Zombie")
        {
            Hurt(collision.transform.position);
        }
    }

    void CheckHitThing(Vector3 pos)
    {
        // Hits are gathered around the stone's position at the end of the swing, not around the
        // player.
        Collider[] Hits = Physics.OverlapSphere(pos, AttackRadius);
        foreach (Collider col in Hits)
        {
            // A saved zombie takes the tombstone, so the rest of the swing hits nothing
            if (!HeldTombstone)
            {
                break;
            }
            if (col.tag == "Ghost")
            {
                // Check for element
                if (HeldTombstone.GetComponent<Tombstone>().Type !=
                    col.gameObject.GetComponent<RootRef>().Root.GetComponent<Ghost>().Type) {
                    // Wrong Element
                    continue;
                }

                // Make the ghost orb thing
                MakeGhostOrb(col.transform.position, 6, 1.5f);

                // Add to element counter
                Destroy(col.gameObject.GetComponent<RootRef>().Root);
                // Tells the stone it holds a ghost, which schedules its glow effects.
                HeldTombstone.GetComponent<Tombstone>().GetGhost();

                EventRouter.Publish(Globals.Events.PlaySoundEffect,
                    SoundEffects.CaptureGhost, transform.position, 1f, 1f);
            }

            if (col.tag == "Zombie")
            {
                // Knock it back
                col.GetComponent<RootRef>().Root.GetComponent<Zombie>().HitByTombstone(
                    HeldTombstone.GetComponent<Tombstone>(), gameObject);
            }
        }
    }

    void MakeGhostOrb(Vector3 HitPos, int count, float spread)
    {
        for (int i = 0; i < count; i++)
        {
            // Picks a random point in a box above the hit: up 0 to spread, and ±spread on x and z.
            // Each orb bursts out to its point over 0.25 s while OrbGetSucked pulls it toward the
            // held stone.
            Vector3 FlockPos = HitPos + (Vector3.up * Random.Range(0, spread)) + (Vector3.forward * Random.Range(spread*-1, spread))
                + (Vector3.right * Random.Range(spread*-1, spread));
            
            GameObject bit = Instantiate(GhostOrbPrefab, HitPos, Quaternion.identity);
            bit.GetComponent<OrbGetSucked>().Target = HeldTombstone;
            bit.transform.DOMove(FlockPos, 0.25f);
        }
    }

    void CatchSaveZombie(EventRouter.Event evt)
    {
        // Drop stone and destroy it, if this player holds one
        if (HeldTombstone)
        {
            // Tweens are killed before the destroy. Killed tweens don't run OnComplete, so the
            // swing chain stops there, which is why IsAttacking is reset below.
            DOTween.Kill(HeldTombstone.transform);
            Destroy(HeldTombstone);
        }
        HeldTombstone = null;
        IsAttacking = false;

        // Only the first save shows the exit prompt.
        if (!PlayedTutorial)
        {
            PlayedTutorial = true;
            ExitTutorialPrompt.SetActive(true);
        }
    }

    void Hurt(Vector3 enemyPos)
    {
        if (DamageBuffer > 0)
        {
            return;
        }

        EventRouter.Publish(Globals.Events.PlaySoundEffect,
                    SoundEffects.TakeDamage, transform.position, 1f, 1f);

        EventRouter.Publish(Globals.Events.PlayerHurt);
        // A quarter second without control lets the knockback velocity play out.
        NoControlCounter = 0.25f;
        Vector3 Dir = transform.position - enemyPos;
        Dir = Dir.normalized * KnockbackStrength;
        RB.velocity = Dir;

        DamageBuffer = InvincibilityTime;

        // Blink hides the graphics for two frames and shows them for two, restarting itself while
        // DamageBuffer is positive.
        StartCoroutine(Blink());

        // Words
        GameObject inst = Instantiate(DamageTxtPrefab, transform.position, transform.rotation);
        // The damage text is parented to the player so it follows the knockback.
        inst.transform.parent = transform;
    }

    IEnumerator Blink()
    {
        Grafx.SetActive(false);
        yield return null;
        yield return null;
        Grafx.SetActive(true);
        yield return null;
        yield return null;
        if (DamageBuffer > 0)
            StartCoroutine(Blink());
    }
}
