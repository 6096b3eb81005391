using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Builds the five scenes, with only what their scripts use. The art is blank placeholders named
/// after what they show.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.Register("Title", Title);
        Engine.Register("Intro", Intro);
        Engine.Register("MainGame", MainGame);
        Engine.Register("Fail", Fail);
        Engine.Register("Win", Win);
    }

    static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    static Texture Tex(string name) => new Texture { name = name };
    static AudioClip Clip(string name, float length = 1f) => new AudioClip { name = name, length = length };
    static Texture[] KindTextures(string what) => System.Enum.GetNames(typeof(TombTypes)).Select(kind => Tex(kind + " " + what)).ToArray();

    static GameObject Art(string name, string art, GameObject parent = null, bool active = true)
    {
        GameObject go = Obj(name, parent: parent, active: active);
        go.AddComponent<Renderer>().material.mainTexture = Tex(art);
        return go;
    }

    static SpriteRenderer Sprite(string name, string art, bool active = true)
    {
        var sprite = Obj(name, active: active).AddComponent<SpriteRenderer>();
        sprite.sprite = new Sprite { name = art };
        return sprite;
    }

    static T Text<T>(GameObject go, string text) where T : TMP_Text, new()
    {
        T t = go.AddComponent<T>();
        t.text = text;
        return t;
    }

    static AudioSource Music(string clip)
    {
        var source = Obj("Music").AddComponent<AudioSource>();
        source.clip = Clip(clip, 300f);
        return source;
    }

    static GameObject MainCamera(float x, float y, float z)
    {
        GameObject cam = Obj("Main Camera", x, y, z);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    static void Title()
    {
        GameObject prompt = Obj("PromptText", y: -3, active: false);
        Text<TextMeshProUGUI>(prompt, "Press Attack");
        Obj("TitleScreen").AddComponent<TitleScreen>().PromptText = prompt;
        Obj("InputManager").AddComponent<InputManager>();
    }

    static void Cutscene()
    {
        MainCamera(0, 0, -10);
        Obj("InputManager").AddComponent<InputManager>();
    }

    static GameObject CutsceneGhost() => Art("Ghost", "ghost", Obj("GhostRoot"));

    static void Intro()
    {
        Cutscene();
        var intro = Obj("Intro").AddComponent<Intro>();
        intro.Ghost = CutsceneGhost();
        intro.Music = Music("intro music");
        intro.Txt = Text<TextMeshPro>(Obj("Txt", y: -3), "\"I woke up as a ghost, with no memory of who I was.\"");
        intro.AltExpression = Tex("ghost determined face");
        intro.AltExpression2 = Tex("ghost worried face");
        intro.HeadCloud = Sprite("HeadCloud", "head cloud", false);
        intro.VampComet = Sprite("VampComet", "vampire comet", false);
        intro.TextFadeTime = 0.5f;
    }

    static void Fail()
    {
        Cutscene();
        var end = Obj("BADEND").AddComponent<BADEND>();
        end.Ghost = CutsceneGhost();
        end.BAD = Art("BAD", "BAD title", active: false);
        end.END = Art("END", "END title", active: false);
        end.Comet = Art("Comet", "vampire comet", active: false);
        end.Music = Music("bad ending music");
        end.Txt = Text<TextMeshPro>(Obj("Txt", y: -3), "\"Time ran out.\"");
        end.TextFadeTime = 0.5f;
        end.Expressions = new[] { Tex("ghost sad face"), Tex("ghost crying face"), Tex("ghost hopeless face") };
    }

    static void Win()
    {
        Cutscene();
        var end = Obj("Ending").AddComponent<Ending>();
        end.CamPositions = new[] { Obj("MainView", 0, 0, -10), Obj("WindView", -30, 8, -10) };
        end.Ghost = CutsceneGhost();
        end.Willie = Art("Willie", "willie", active: false);
        end.Willie2 = Art("Willie2", "willie realizing", active: false);
        end.WindEffect = Art("WindEffect", "wind", active: false);
        end.MusicSource = Music("ending music").gameObject;
        end.TwistText = Obj("TwistText", active: false);
        Text<TextMeshPro>(end.TwistText, "The twist");
        end.Txt = Text<TextMeshPro>(Obj("Txt", y: -3), "\"Every zombie has its ghost back.\"");
        end.WindSfx = Clip("wind");
        end.RealizationSfx = Clip("realization");
        end.SfxSource = Obj("Sfx").AddComponent<AudioSource>();
        end.TextFadeTime = 0.5f;
        end.GhostFlashSpeed = 0.1f;
        end.TwistLengthBeforeQuitting = 3f;
    }

    /// <summary>A child holding the collider, with a RootRef back to the object that holds the script.</summary>
    static void ColliderChild(GameObject root, string tag, float radius, bool trigger = false)
    {
        GameObject go = Obj("Collider", parent: root);
        go.tag = tag;
        var col = go.AddComponent<SphereCollider>();
        col.radius = radius;
        col.isTrigger = trigger;
        go.AddComponent<RootRef>().Root = root;
    }

    static GameObject Tombstone(float x, float y, float z, TombTypes type)
    {
        GameObject root = Obj("Tombstone", x, y, z);
        var tomb = root.AddComponent<Tombstone>();
        tomb.Type = type;
        tomb.GlowDelay = 1f;
        tomb.Textures = KindTextures("tombstone face");
        tomb.Grafx = Art("Grafx", "tombstone", root);
        tomb.FaceGrafx = Art("FaceGrafx", "tombstone face", root);
        tomb.Glowy = Art("Glowy", "glow", root, false);
        // A trigger, so a held tombstone touching a zombie doesn't count as the player touching it
        ColliderChild(root, "Grabbable", 0.5f, true);
        return root;
    }

    static GameObject Ghost(float x, float y, float z, TombTypes type)
    {
        GameObject root = Obj("Ghost", x, y, z);
        root.AddComponent<Rigidbody>();
        var ghost = root.AddComponent<Ghost>();
        ghost.Type = type;
        ghost.Textures = KindTextures("ghost");
        ghost.Grafx = Art("Grafx", "ghost", root);
        ghost.TransparencyFadeSpeed = 2f;
        ghost.TransparencyMax = 0.9f;
        ghost.TransparencyMin = 0.4f;
        ghost.RunSpeed = 2f;
        ghost.RunRange = 3f;
        ghost.ReturnToPosTime = 3f;
        ColliderChild(root, "Ghost", 0.5f);
        return root;
    }

    static GameObject Zombie(float x, float y, float z, TombTypes type, Zombie.ZombieChaseStyles style, GameObject savedPerson)
    {
        GameObject root = Obj("Zombie", x, y, z);
        root.AddComponent<Rigidbody>();
        var zombie = root.AddComponent<Zombie>();
        zombie.Type = type;
        zombie.ZombieChaseStyle = style;
        zombie.RestoredToLifePrefab = savedPerson;
        zombie.Textures = KindTextures("zombie");
        zombie.Grafx = Art("Grafx", "zombie", Obj("Pivot", parent: root));
        zombie.RunSpeed = 0.04f;
        zombie.RunRange = 5f;
        zombie.HopDelay = 1f;
        zombie.HopStrength = 5f;
        zombie.SmackStrength = 8f;
        zombie.ReturnToPosTime = 4f;
        ColliderChild(root, "Zombie", 0.6f);
        return root;
    }

    static GameObject SavedPerson()
    {
        GameObject root = Obj("SavedPerson");
        var person = root.AddComponent<SavedPerson>();
        person.Grafx = Art("Grafx", "person", Obj("Pivot", parent: root));
        person.Textures = KindTextures("person");
        person.BounceHeight = 0.5f;
        person.BounceSpeed = 2f;
        person.SwayAmount = 10f;
        person.SwayTime = 1f;
        return root;
    }

    static void MainGame()
    {
        MainCamera(0, 10, -12).transform.eulerAngles = new Vector3(40, 0, 0);
        var sounds = Obj("SoundManager");
        sounds.AddComponent<AudioSource>();
        sounds.AddComponent<SoundManager>().Clips = System.Enum.GetNames(typeof(SoundEffects)).Select(n => Clip(n)).ToArray();
        Obj("WinFinder").AddComponent<WinFinder>().TimeBetweenChecks = 1f;

        GameObject savedPerson = Engine.Prefab(SavedPerson());
        var logic = Obj("LogicManager").AddComponent<LogicManager>();
        logic.TombPrefab = Engine.Prefab(Tombstone(0, 0, 0, TombTypes.Man));
        logic.GhostPrefab = Engine.Prefab(Ghost(0, 0, 0, TombTypes.Man));
        logic.ZombiePrefab = Engine.Prefab(Zombie(0, 0, 0, TombTypes.Man, global::Zombie.ZombieChaseStyles.BasicAcceleration, savedPerson));
        logic.SpawnPoints = Enumerable.Range(0, 15).Select(i => Obj("SpawnPoint", -12 + 6 * (i % 5), 0, 10 + 6 * (i / 5))).ToArray();

        // The house, a short walk in +z from the player and far from the graveyard, with the
        // tutorial set of kind None
        GameObject houseCam = Obj("HouseCam", 100, 5, 0, active: false);
        houseCam.AddComponent<Camera>();
        GameObject entrance = Obj("Entrance", 0, 0, -7);
        entrance.tag = "Entrance";
        var door = entrance.AddComponent<SphereCollider>();
        door.radius = 1f;
        door.isTrigger = true;
        entrance.AddComponent<HouseEntrance>().ConnectedHouseCam = houseCam;
        Tombstone(99, 0, 5, TombTypes.None);
        Ghost(101, 0.5f, 8, TombTypes.None);
        Zombie(100, 0, 12, TombTypes.None, global::Zombie.ZombieChaseStyles.Hop, savedPerson);

        GameObject playerObj = Obj("Player", 0, 0, -10);
        playerObj.tag = "Player";
        playerObj.AddComponent<Rigidbody>();
        playerObj.AddComponent<SphereCollider>();
        var player = playerObj.AddComponent<PlayerStuff>();
        player.Grafx = Obj("Grafx", parent: playerObj);
        player.Grafx.AddComponent<SpriteRenderer>();
        var anim = player.Grafx.AddComponent<AnimManual>();
        anim.Anims = new[] { new MultiDimensionalAnims { Frames = Enumerable.Range(1, 4).Select(i => new Sprite { name = "ghost walk " + i }).ToArray() } };
        anim.AnimNames = new[] { "Walk" };
        anim.AnimSpeeds = new[] { 2f };
        anim.AnimCallbacks = new string[0];
        player.Grafx.AddComponent<Billboard3D>();

        player.ExitTutorialPrompt = Obj("ExitTutorialPrompt", active: false);
        Text<TextMeshProUGUI>(player.ExitTutorialPrompt, "Leave the house to save the rest");
        player.MusicObj = Music("main music").gameObject;
        player.MusicObj.AddComponent<AudioLowPassFilter>().enabled = false;
        player.DoomCounter = Obj("DoomCounter", active: false);
        var doom = player.DoomCounter.AddComponent<DoomCounter>();
        doom.Minutes = 3f;
        doom.Txt = Text<TextMeshProUGUI>(player.DoomCounter, "");

        GameObject orb = Engine.Prefab(Obj("GhostOrb"));
        orb.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "ghost orb" };
        var suck = orb.AddComponent<OrbGetSucked>();
        suck.Speed = 10f;
        suck.Delay = 0.3f;
        player.GhostOrbPrefab = orb;

        GameObject damage = Engine.Prefab(Obj("DamageText"));
        var damageText = damage.AddComponent<DamageText>();
        damageText.Txt = Text<TextMeshPro>(damage, "-5");
        damageText.DisappearTime = 1f;
        damageText.RiseSpeed = 2f;
        damageText.WobbleSpeed = 10f;
        damageText.WobbleAmount = 0.02f;
        player.DamageTxtPrefab = damage;

        player.PlayerID = 0;
        player.Speed = 5f;
        player.KnockbackStrength = 8f;
        player.InvincibilityTime = 1.5f;
        player.HeldItemHeight = 1.5f;
        player.HeldItemXDist = -1f;
        player.HeldItemRot = 20f;
        player.AttackRadius = 1.5f;
    }
}
