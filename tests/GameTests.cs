/*
 * Plays the game through xUnit facts that load scenes, feed simulated input to the player-0
 * Rewired handle, and advance the Engine clock by single steps or by seconds. The helpers build on
 * each other. Load clears the router, loads a scene and ticks once. PickUp, SwingAt, Charge and
 * SaveZombie chain teleports, presses and waits, so one call can take a tombstone all the way to a
 * saved zombie. The pad, the event router and the objects found by type are shared static state,
 * so parallel runs are switched off and every fact except the router one calls Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scenes that example/ builds, then the rules the jobs rest on.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Static and shared by every fact, so any axis or button left set would carry over into the
    /// next one.
    /// </summary>
    static readonly Player Pad = ReInput.players.GetPlayer(0);
    /// <summary>
    /// A spot where the player is parked so that ghosts and zombies lose interest; it is also where
    /// the second player spawns.
    /// </summary>
    static readonly Vector3 FarAway = new Vector3(50, 0, -50);

    /// <summary>
    /// Runs once, after the field initializers, so Pad is fetched before the scene names that Load
    /// passes to Engine.Load are registered.
    /// </summary>
    static GameTests() => Scenes.Register();

    static void Load(string scene)
    {
        // Drops handlers left subscribed by an earlier fact's scene, so they cannot fire here.
        EventRouter.Clear();
        Engine.Load(scene);
        // Gives the new scene's objects one step of updates before any lookup or assertion.
        Engine.Run(Engine.Step);
    }

    static void Press(string action = "Attack")
    {
        Pad.Press(action);
        // One step lets the scene read the press within a frame.
        Engine.Run(Engine.Step);
    }

    static void Walk(float x, float y, float seconds)
    {
        Pad.SetAxis("MoveX", x);
        Pad.SetAxis("MoveY", y);
        Engine.Run(seconds);
        // The axes are zeroed after the run because Pad is shared; otherwise the player would keep
        // moving.
        Pad.SetAxis("MoveX", 0);
        Pad.SetAxis("MoveY", 0);
    }

    static T[] All<T>() => UnityEngine.Object.FindObjectsOfType<T>();
    static PlayerStuff Player => All<PlayerStuff>()[0];
    /// <summary>
    /// First throws if no object of that kind is left, for example after its tombstone has been
    /// consumed by a save.
    /// </summary>
    static Tombstone Tomb(TombTypes kind) => All<Tombstone>().First(t => t.Type == kind);
    static Ghost GhostOf(TombTypes kind) => All<Ghost>().First(g => g.Type == kind);
    static Zombie ZombieOf(TombTypes kind) => All<Zombie>().First(z => z.Type == kind);
    static void Teleport(Vector3 position) => Player.transform.position = position;

    /// <summary>Switches the doom counter on, as leaving the house does.</summary>
    static DoomCounter Doom()
    {
        // The component lives on the same object that is activated.
        Player.DoomCounter.SetActive(true);
        return Player.DoomCounter.GetComponent<DoomCounter>();
    }

    static void PickUp(Tombstone tomb)
    {
        Teleport(tomb.transform.position);
        // Pressing Attack while standing on a tombstone picks it up, as the pickup fact asserts.
        Press();
    }

    /// <summary>Facing left, the swing ends 2 to the left of the player, 1 nearer the camera.</summary>
    static void SwingAt(Vector3 target)
    {
        // For a target at (5,0,3) the player stands at (7,0,4), so the swing ends on the target.
        Teleport(new Vector3(target.x + 2, 0, target.z + 1));
        Press();
        // Lets the swing reach its end before the caller asserts anything.
        Engine.Run(0.14f);
    }

    /// <summary>Picks up the kind's tombstone and captures its ghost, until the tombstone glows.</summary>
    static void Charge(TombTypes kind)
    {
        PickUp(Tomb(kind));
        SwingAt(GhostOf(kind).transform.position);
        // Moving away and waiting 1.1 s lets the orbs finish, after which the tombstone holds the
        // ghost.
        Teleport(FarAway);
        Engine.Run(1.1f);
    }

    static void SaveZombie(TombTypes kind)
    {
        Charge(kind);
        // Only a tombstone charged with the same kind saves the zombie; other swings just knock it
        // back.
        SwingAt(ZombieOf(kind).transform.position);
    }

    static void NextLines(TMPro.TMP_Text txt, params string[] lines)
    {
        foreach (string line in lines)
        {
            Press();
            Engine.Run(1.1f);
            // Each press followed by a 1.1 s wait must bring up text that contains the next
            // expected line.
            Assert.Contains(line, txt.text);
        }
    }

    [Fact]
    public void TitleShowsThePromptAfterThreeSecondsAndAttackLoadsTheIntro()
    {
        Load("Title");
        GameObject prompt = All<TitleScreen>()[0].PromptText;
        // Waits of 2.9 s and then 3.1 s in total put the prompt's appearance between them.
        Engine.Run(2.9f);
        Assert.False(prompt.activeSelf);
        Engine.Run(0.2f);
        Assert.True(prompt.activeSelf);
        Press();
        // Single fails both when the Intro is missing and when it is duplicated.
        Assert.Single(All<Intro>());
    }

    [Fact]
    public void IntroShowsALineAPressThenLoadsTheGame()
    {
        Load("Intro");
        Engine.Run(2.6f);
        NextLines(All<Intro>()[0].Txt, "vampire comet struck", "combine ghosts", "what happened to me");
        Press();
        Engine.Run(0.6f);
        Assert.Single(All<LogicManager>());
    }

    [Fact]
    public void GameSpawnsEachKindAtShuffledSpawnPointsAndRemovesThem()
    {
        var atFirstPoint = new HashSet<string>();
        // Eight reloads collect which kind and role land on the first spawn point.
        for (int i = 0; i < 8; i++)
        {
            Load("MainGame");
            GameObject[] points = All<LogicManager>()[0].SpawnPoints;
            // On UnityEngine objects == null is also true for destroyed ones, so this checks that
            // the points are gone while the array keeps its entries.
            Assert.All(points, p => Assert.True(p == null));
            // Ghost positions are lowered by 0.5 to line up with their point, and TombTypes.None
            // objects are left out of the comparison.
            var spawned = All<Tombstone>().Select(t => (Type: t.Type, position: t.transform.position, what: "tomb"))
                .Concat(All<Ghost>().Select(g => (Type: g.Type, position: g.transform.position - Vector3.up * 0.5f, what: "ghost")))
                .Concat(All<Zombie>().Select(z => (Type: z.Type, position: z.transform.position, what: "zombie")))
                .Where(s => s.Type != TombTypes.None).ToList();
            // Kind and role are joined into one key, so a tomb, a ghost and a zombie of one kind
            // count separately, and a duplicate pair would lower the count.
            Assert.Equal(15, spawned.Select(s => s.Type + s.what).Distinct().Count());
            // Rounds away float drift, for example (2.49, 0.01, -3.6) becomes "2 0 -4".
            string Spot(Vector3 v) => $"{MathF.Round(v.x)} {MathF.Round(v.y)} {MathF.Round(v.z)}";
            // The two sorted lists are equal only if each point has exactly one spawned object on
            // it.
            Assert.Equal(points.Select(p => Spot(p.transform.position)).OrderBy(s => s), spawned.Select(s => Spot(s.position)).OrderBy(s => s));
            // Single throws if the first point holds nothing or more than one object.
            var first = spawned.Single(s => Spot(s.position) == Spot(points[0].transform.position));
            atFirstPoint.Add(first.Type + first.what);
        }
        // A fixed spawn order would put the same pair on the first point in all eight loads.
        Assert.True(atFirstPoint.Count > 1);
    }

    [Fact]
    public void MovingMovesThePlayerMirrorsTheSpriteAndSpeedsUpTheWalk()
    {
        Load("MainGame");
        Transform grafx = Player.Grafx.transform;
        AnimManual anim = Player.Grafx.GetComponent<AnimManual>();
        float startX = Player.transform.position.x, scaleX = grafx.localScale.x;
        Walk(1, 0, 0.5f);
        // Moving more than 2 units in 0.5 s means a speed above 4 units per second.
        Assert.True(Player.transform.position.x > startX + 2);
        Assert.Equal(scaleX, grafx.localScale.x);
        Assert.Equal(22f, anim.AnimSpeeds[0], 1);
        Walk(-1, 0, 0.1f);
        // Turning left mirrors the sprite by negating its x scale.
        Assert.Equal(-scaleX, grafx.localScale.x);
        Engine.Run(0.1f);
        // Once walking stops, the animation speed falls from 22 back to 2 within 0.1 s.
        Assert.Equal(2f, anim.AnimSpeeds[0], 1);
    }

    [Fact]
    public void TheHouseHoldsThePlayerUntilTheTutorialZombieIsSaved()
    {
        Load("MainGame");
        PlayerStuff player = Player;
        // A second player with empty hands hears of the save too
        var second = UnityEngine.Object.Instantiate(player.gameObject, FarAway, Quaternion.identity).GetComponent<PlayerStuff>();
        second.PlayerID = 1;
        GameObject cam = All<HouseEntrance>()[0].ConnectedHouseCam;
        AudioSource music = player.MusicObj.GetComponent<AudioSource>();
        AudioLowPassFilter filter = player.MusicObj.GetComponent<AudioLowPassFilter>();
        // Walking up for 0.4 s enters the house: the house camera turns on, the low-pass filter
        // turns on, and the player is moved past x 50.
        Walk(0, 1, 0.4f);
        Assert.True(cam.activeSelf);
        Assert.True(filter.enabled);
        Assert.True(player.transform.position.x > 50);
        Walk(0, -1, 1f);
        // Walking down is stopped 1.5 units in front of the house camera while the tutorial is
        // unfinished.
        Assert.Equal(cam.transform.position.z + 1.5f, player.transform.position.z, 1);
        Assert.False(player.ExitTutorialPrompt.activeSelf);

        // The TombTypes.None kind is the tutorial zombie whose save unlocks the exit.
        SaveZombie(TombTypes.None);
        Assert.True(player.ExitTutorialPrompt.activeSelf);
        Walk(0, -1, 3f);
        Assert.False(cam.activeSelf);
        Assert.True(player.transform.position.x < 50);
        Assert.True(music.isPlaying);
        Assert.False(filter.enabled);
        // Leaving the house also turns on the doom counter.
        Assert.True(player.DoomCounter.activeSelf);
    }

    [Fact]
    public void ATombstoneIsPickedUpSwungAndDroppedWhereItIsAtItsOldHeight()
    {
        Load("MainGame");
        Tombstone tomb = Tomb(TombTypes.Man);
        float height = tomb.transform.position.y;
        PickUp(tomb);
        // A picked-up tombstone is parented to the player.
        Assert.Same(Player.transform, tomb.transform.parent);
        Press();
        // Drop is pressed during the swing, yet 0.06 s later the tombstone is still held at local
        // x -2.
        Press("Drop");
        Engine.Run(0.06f);
        Assert.Equal(-2f, tomb.transform.localPosition.x, 1);
        Assert.Same(Player.transform, tomb.transform.parent);
        Engine.Run(0.6f);
        Vector3 held = tomb.transform.position;
        // The second Drop releases the tombstone at its held x and z, back at its height from
        // before the pickup.
        Press("Drop");
        Engine.Run(0.6f);
        Assert.Null(tomb.transform.parent);
        Assert.Equal(held.x, tomb.transform.position.x, 2);
        Assert.Equal(held.z, tomb.transform.position.z, 2);
        Assert.Equal(height, tomb.transform.position.y, 2);
    }

    [Fact]
    public void ASwingCapturesAGhostOfTheTombstonesKindOnly()
    {
        Load("MainGame");
        Tombstone tomb = Tomb(TombTypes.Woman);
        Ghost other = GhostOf(TombTypes.Man), ghost = GhostOf(TombTypes.Woman);
        PickUp(tomb);
        SwingAt(other.transform.position);
        // A swing at a ghost of another kind leaves that ghost alive.
        Assert.True(other != null);
        // The 0.6 s wait lets the first swing finish before the next one.
        Engine.Run(0.6f);
        SwingAt(ghost.transform.position);
        Assert.True(ghost == null);
        // A capture spawns six orbs, and HasGhost stays false until they are gone 1.1 s later.
        Assert.Equal(6, All<OrbGetSucked>().Length);
        Assert.False(tomb.HasGhost);
        Engine.Run(1.1f);
        Assert.True(tomb.HasGhost);
        Assert.True(tomb.Glowy.activeSelf);
        Assert.Empty(All<OrbGetSucked>());
    }

    [Fact]
    public void AZombieIsSavedOnlyByATombstoneHoldingItsKindOfGhost()
    {
        Load("MainGame");
        Zombie zombie = ZombieOf(TombTypes.Kid);
        Tombstone tomb = Tomb(TombTypes.Man);
        // Swings at the zombie, requires it to move more than 0.5 further away within 0.2 s, then
        // parks the player so the zombie calms down.
        void KnockedBack()
        {
            SwingAt(zombie.transform.position);
            float before = Vector3.Distance(zombie.transform.position, Player.transform.position);
            Engine.Run(0.2f);
            Assert.True(Vector3.Distance(zombie.transform.position, Player.transform.position) > before + 0.5f);
            Teleport(FarAway);
            Engine.Run(0.6f);
        }
        PickUp(tomb);
        // A tombstone without a ghost only knocks the zombie back, and so does one holding a ghost
        // of another kind.
        KnockedBack();
        SwingAt(GhostOf(TombTypes.Man).transform.position);
        Engine.Run(1.1f);
        KnockedBack();

        // The Man tombstone is dropped first so Charge can pick up the Kid one.
        Press("Drop");
        Charge(TombTypes.Kid);
        // A zombie found after the saved one in the same swing meets no tombstone
        Zombie other = ZombieOf(TombTypes.Cat);
        other.transform.position = zombie.transform.position;
        SwingAt(zombie.transform.position);
        // One more step lets the saved zombie's destruction take effect.
        Engine.Run(Engine.Step);
        Assert.True(zombie == null);
        SavedPerson person = All<SavedPerson>().Single();
        Assert.Equal(TombTypes.Kid, person.Type);
        // Saving consumes the tombstone of that kind.
        Assert.DoesNotContain(All<Tombstone>(), t => t.Type == TombTypes.Kid);
        Assert.True(other != null);
        // It sways to either side and back, never snapping
        float last = 0, most = 0, least = 0, jump = 0;
        for (int i = 0; i < 150; i++)
        {
            Engine.Run(Engine.Step);
            // Angles are brought into -180..180, for example 350 becomes -10.
            float z = person.Grafx.transform.parent.localEulerAngles.z;
            z = z > 180 ? z - 360 : z;
            if (i > 0) jump = Math.Max(jump, Math.Abs(z - last));
            (last, most, least) = (z, Math.Max(most, z), Math.Min(least, z));
        }
        // The sway must pass ±9 degrees while changing less than 2 degrees per step.
        Assert.True(most > 9 && least < -9 && jump < 2, $"{most} {least} {jump}");
    }

    [Fact]
    public void TouchingAZombieHurtsOnceInTheInvincibilityWindow()
    {
        Load("MainGame");
        PlayerStuff player = Player;
        DoomCounter doom = Doom();
        Engine.Run(Engine.Step);
        // Milliseconds holds hundredths, so 1 min 5 s 50 gives 65.5 seconds.
        float Left() => doom.Minutes * 60 + doom.Seconds + doom.Milliseconds / 100;
        float before = Left();
        Zombie zombie = ZombieOf(TombTypes.Man);
        // Standing 0.8 units right of the zombie counts as a touch.
        Teleport(zombie.transform.position + Vector3.right * 0.8f);
        Engine.Run(Engine.Step);
        // The hidden sprite shows the hurt state.
        Assert.False(player.Grafx.activeSelf);
        DamageText text = All<DamageText>().Single();
        float textY = text.transform.position.y;
        Engine.Run(0.1f);
        Assert.True(player.transform.position.x > zombie.transform.position.x + 1.2f);
        // Roughly five seconds are lost to the hit, plus the time that has run since before was
        // read.
        Assert.InRange(before - Left(), 5.1f, 5.2f);
        Assert.True(text.transform.position.y > textY);
        Assert.True(text.Txt.color.a < 1);

        // A second touch inside the window adds no damage text and costs only the 0.1 s that
        // passes.
        Teleport(zombie.transform.position + Vector3.right * 0.8f);
        Engine.Run(0.1f);
        Assert.Single(All<DamageText>());
        Assert.InRange(before - Left(), 5.2f, 5.3f);
    }

    [Fact]
    public void BelowZeroTheBadEndingPlaysAndTheTitleReturns()
    {
        Load("MainGame");
        DoomCounter doom = Doom();
        doom.Minutes = 0;
        // With 1 s left, the display reads zero minutes and zero seconds after 0.5 s; after 1.1 s
        // the bad ending is present.
        doom.Seconds = 1;
        Engine.Run(0.5f);
        Assert.StartsWith("0 : 00 : ", doom.Txt.text);
        Engine.Run(0.6f);
        BADEND bad = All<BADEND>().Single();
        Engine.Run(2.6f);
        NextLines(bad.Txt, "bitter taste of defeat", "true identity", "finish what it started");
        Press();
        Engine.Run(1.6f);
        Assert.True(bad.BAD.activeSelf && !bad.END.activeSelf);
        Engine.Run(2f);
        // BAD, then END, then the comet appear in turn, each after a 2 s gap.
        Assert.True(bad.END.activeSelf && !bad.Comet.activeSelf);
        Engine.Run(2f);
        Assert.True(bad.Comet.activeSelf);
        Engine.Run(10.2f);
        Assert.Single(All<TitleScreen>());
    }

    [Fact]
    public void WithEveryZombieSavedTheTrueEndingPlaysAndQuits()
    {
        Load("MainGame");
        GameObject counter = Doom().gameObject;
        int wins = 0;
        EventRouter.Subscribe(Globals.Events.PlayerWon, evt => wins++);
        // Enum.GetValues includes None, so the tutorial zombie is saved along with every other
        // kind.
        foreach (TombTypes kind in Enum.GetValues(typeof(TombTypes))) SaveZombie(kind);
        Engine.Run(1.1f);
        Assert.False(counter.activeSelf);
        Engine.Run(3f);
        // PlayerWon is published exactly once even though every zombie was saved.
        Assert.Equal(1, wins);
        Ending ending = All<Ending>().Single();
        Engine.Run(0.6f);
        NextLines(ending.Txt, "no closer");
        Press();
        Engine.Run(0.6f);
        // The camera first moves to the second point and then back to the first 3.8 s later.
        Assert.Equal(ending.CamPositions[1].transform.position.x, Camera.main.transform.position.x);
        Engine.Run(3.8f);
        Assert.Equal(ending.CamPositions[0].transform.position.x, Camera.main.transform.position.x);
        Assert.True(ending.Willie.activeSelf);
        Engine.Run(0.4f);
        NextLines(ending.Txt, "never was a ghost");
        Assert.True(ending.Willie2.activeSelf && !ending.Willie.activeSelf);
        Press();
        Engine.Run(0.6f);
        Assert.True(ending.TwistText.activeSelf);
        // Quit is called only after 3 s have passed since the twist text appeared.
        Assert.False(Engine.QuitCalled);
        Engine.Run(3f);
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void ASoundEventPrintsItsClipPositionAndPitch()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Console output is captured here; finally restores it even if Load throws, so later facts
        // write to the real console.
        Console.SetOut(output);
        try
        {
            Load("MainGame");
            PickUp(Tomb(TombTypes.Cat));
        }
        finally
        {
            Console.SetOut(console);
        }
        // The player is still standing on the tombstone's spot, so the clip is reported at the
        // player's position.
        Assert.Contains($"Played clip PickUpTombstone at {Player.transform.position}, pitch 1", output.ToString());
    }

    public class CallbackReceiver : MonoBehaviour
    {
        public int Calls;
        /// <summary>
        /// Private; it is reached only by its name listed in AnimCallbacks.
        /// </summary>
        void Done() => Calls++;
    }

    [Fact]
    public void TheFlipbookStepsLoopsHoldsCallsBackAndDestroysItself()
    {
        Load("MainGame");
        // Disables the player so its movement code leaves the animation speed alone.
        Player.enabled = false;
        AnimManual anim = Player.Grafx.GetComponent<AnimManual>();
        Sprite[] frames = anim.Anims[0].Frames;
        SpriteRenderer sprite = anim.GetComponent<SpriteRenderer>();
        anim.SetSpeed(60);
        anim.Play("Walk", 2);
        Engine.Run(Engine.Step);
        Assert.Same(frames[2], sprite.sprite);
        Engine.Run(2 * Engine.Step);
        // Two more steps at speed 60 bring the walk loop back to frame 0.
        Assert.Same(frames[0], sprite.sprite);
        anim.Play("Run");
        Engine.Run(Engine.Step);
        // Playing "Run" leaves the walk running instead of switching.
        Assert.Equal("Walk", anim.CurrentAnim());
        Assert.Equal(1, anim.Frame);
        anim.SetSpeed(30);
        Engine.Run(2 * Engine.Step);
        // At half speed, two steps move the frame from 1 to 2.
        Assert.Equal(2, anim.Frame);

        anim.Loop = false;
        anim.SetSpeed(60);
        anim.Play("Walk", 3);
        Engine.Run(3 * Engine.Step);
        // Without looping, the animation holds frame 3 instead of wrapping.
        Assert.Equal(3, anim.Frame);
        var receiver = new GameObject("Receiver").AddComponent<CallbackReceiver>();
        anim.AnimCallbacks = new[] { "Done" };
        anim.CallbackObj = receiver.gameObject;
        Engine.Run(Engine.Step);
        // Finishing calls each named callback on CallbackObj, here once.
        Assert.Equal(1, receiver.Calls);
        anim.DestroyOnFinish = true;
        Engine.Run(Engine.Step);
        // DestroyOnFinish removes the component at the end of the animation.
        Assert.True(anim == null);
    }

    [Fact]
    public void TheBillboardTurnsWithTheMainCamera()
    {
        Load("MainGame");
        Engine.Run(Engine.Step);
        // After one step the billboarded sprite tilts to 40 degrees on x.
        Assert.Equal(40f, Player.Grafx.transform.eulerAngles.x, 1);
    }

    [Fact]
    public void EventRouterCallsTheHandlersOfOneValueInOrderOverACopy()
    {
        EventRouter.Clear();
        var calls = new List<string>();
        EventRouter.Subscribe(Globals.Buttons.Attack, e => calls.Add("attack"));
        EventRouter.Subscribe(Globals.Events.PlayerHurt, e => calls.Add("a" + e.Args[0]));
        // This handler clears the router during the first publish, yet "c" still runs, because the
        // publish walks a copy of the handler list.
        EventRouter.Subscribe(Globals.Events.PlayerHurt, e => { calls.Add("b"); EventRouter.Clear(); });
        EventRouter.Subscribe(Globals.Events.PlayerHurt, e => calls.Add("c"));
        EventRouter.Publish(Globals.Events.PlayerHurt, 1);
        EventRouter.Publish(Globals.Events.PlayerHurt, 2);
        EventRouter.Publish(Globals.Buttons.Attack);
        // The later publishes reach no handler, and the Attack handler never ran because it is
        // keyed to a different value.
        Assert.Equal(new[] { "a1", "b", "c" }, calls);
    }

    [Fact]
    public void TheDoomCounterBorrowsIntoMinutesAndKeepsTwoDigitFields()
    {
        Load("MainGame");
        DoomCounter doom = Doom();
        doom.Minutes = 1;
        doom.Milliseconds = 1;
        Engine.Run(Engine.Step);
        // 1 min 0 s 01 borrows a minute and reads 0:59:99 after one step.
        Assert.Equal("0 : 59 : 99", doom.Txt.text);
        doom.Seconds = 5;
        doom.Milliseconds = 9;
        Engine.Run(Engine.Step);
        // From 5 s 09 one step leaves 07, padded to two digits.
        Assert.Equal("0 : 05 : 07", doom.Txt.text);
        doom.Milliseconds = 101.7f;
        Engine.Run(Engine.Step);
        // Setting 101.7 hundredths still shows 99.
        Assert.Equal("0 : 05 : 99", doom.Txt.text);
    }

    [Fact]
    public void AGhostFleesAtItsRunSpeedAndGoesHomeWhenLeftAlone()
    {
        Load("MainGame");
        Ghost ghost = GhostOf(TombTypes.Dog);
        Vector3 home = ghost.transform.position;
        Teleport(home + Vector3.right * 0.3f);
        Engine.Run(0.1f);
        // Within 0.1 s the ghost flees away from the player, left here, at more than 60% of
        // RunSpeed.
        Assert.True(ghost.GetComponent<Rigidbody>().velocity.magnitude > ghost.RunSpeed * 0.6f);
        Assert.True(ghost.transform.position.x < home.x);
        Teleport(FarAway);
        Engine.Run(ghost.ReturnToPosTime + 3f);
        // After ReturnToPosTime plus 3 s alone, the ghost is back within 1.6 of its home.
        Assert.True(Vector3.Distance(ghost.transform.position, home) < 1.6f);
    }

    [Fact]
    public void ZombiesChaseOrHopAtAPlayerInRangeAndGoHomeLater()
    {
        Load("MainGame");
        Zombie chaser = ZombieOf(TombTypes.Man);
        Vector3 home = chaser.transform.position;
        Teleport(home + Vector3.right * 3);
        Engine.Run(1f);
        // The chaser walks toward a player standing 3 units to its right.
        Assert.True(chaser.transform.position.x > home.x + 0.3f);
        Teleport(FarAway);
        Engine.Run(chaser.ReturnToPosTime + 4f);
        Assert.True(Vector3.Distance(chaser.transform.position, home) < 1.6f);

        Zombie hopper = ZombieOf(TombTypes.None);
        Transform pivot = hopper.Grafx.transform.parent;
        Vector3 start = hopper.transform.position;
        Teleport(start + Vector3.right * 3);
        Engine.Run(hopper.HopDelay + 0.3f);
        // After HopDelay the None zombie's pivot lifts above 1 and carries the zombie toward the
        // player, and 0.8 s later the pivot has landed at 0.
        Assert.True(pivot.localPosition.y > 1);
        Assert.True(hopper.transform.position.x > start.x + 0.5f);
        Engine.Run(0.8f);
        Assert.Equal(0f, pivot.localPosition.y, 1);
    }
}
