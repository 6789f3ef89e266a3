// The start: it does Unity's part of opening the game and playing a level, with the stand-in for Unity's engine
// under stubs/. Unity's scenes are not written: the objects that the menu and a duo level hold are made here, in code,
// with the game's own scripts on them, as the scene files would hold them. The game's logic is all in src/.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds a main menu and one duo level from objects made in code, then drives them with scripted
/// axis and button input and prints the state after each step; Set fills serialized fields as the
/// inspector would.
/// </summary>
public static class Program
{
    /// <summary>The layers of the game's scenes.</summary>
    public static class Layer
    {
        /// <summary>
        /// Layer numbers serve both as an object's layer and as mask bits: the ground mask is 1
        /// &lt;&lt; 8 = 256 and the opossum's player mask is 1 &lt;&lt; 10 = 1024.
        /// </summary>
        public const int Ground = 8, Player = 10, Snake = 11, Swing = 12, Action = 13, Collectible = 14, Enemy = 15, Slippery = 16, GroundCheck = 17;
    }
    public static readonly string[] Scenes = { "mainMenu", "worldMap", "jungle1", "jungle2", "jungle3" };

    public static void Main(string[] args)
    {
        // Every save path is this folder combined with a file name, as in GameManager.SaveGame and
        // the slot check below; with no argument it is the full path of "saves" under the working
        // directory. The folder is created first because FileStream does not create missing
        // folders.
        Application.dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "saves");
        Directory.CreateDirectory(Application.dataPath);
        Host.scenes = Scenes;
        Host.Reset("mainMenu");

        Managers();
        DataLoadHandler menu = Menu();
        Host.Frame();
        // For slots 1 to 3 this prints SaveN.xml when that file exists and "-" otherwise, for
        // example "Save1.xml, -, -".
        Console.WriteLine("menu: slot files " + string.Join(", ", Array.ConvertAll(new[] { 1, 2, 3 }, i => File.Exists(Path.Combine(Application.dataPath, "Save" + i + ".xml")) ? "Save" + i + ".xml" : "-")));
        // Slot 1 is reset and then loaded, so the printed lives, collectibles and progress come
        // from a fresh save.
        menu.ResetXmlFile(1);
        menu.LoadXmlFile(1);
        Host.Frame();
        Console.WriteLine("menu: new game in slot 1, loaded " + GameManager.instance.saveGame + ": lives " + GameManager.instance.lives + ", collectibles " + GameManager.instance.collectibles + ", level progress " + LevelManager.instance.levelProgress);

        // The load gets a frame to finish, as LoadScene needs in Unity, before the level's objects
        // are made.
        SceneManager.LoadScene("jungle2");
        Host.Frame();
        LevelManager.instance.thisLevelIndex = 4; // as the world map sets it for the level it opens
        PlayerC player = DuoLevel();
        // Walking right from x 0, the player meets a collectible at 3, a checkpoint at 6, the
        // opossum at 13.5 and the goal at 30, in that order.
        Collectible(3, 0.5f);
        Checkpoint(6);
        Opossum(13.5f);
        Goal(30);
        Host.Frame();
        Console.WriteLine("level: " + SceneManager.GetActiveScene().name + " opened, player at " + player.transform.position + " as " + player.currentState.GetType().Name);

        // The printout after this walk shows whether it reached the collectible at 3 and the
        // checkpoint at 6.
        Host.SetAxis("Horizontal", 1);
        Host.Frame(55);
        Host.SetAxis("Horizontal", 0);
        Host.Frame(20);
        Console.WriteLine("play: walked to " + player.transform.position + ", collectibles " + GameManager.instance.collectibles + ", checkpoint passed " + GameObject.Find("Checkpoint").GetComponent<CheckpointScript>().passed);
        // Fire1 is held for 4 frames, then 80 frames pass before the opossum is looked up; Find
        // gives null once it has been destroyed.
        Host.Press("Fire1");
        Host.Frame(4);
        Host.Release("Fire1");
        Host.Frame(80);
        Console.WriteLine("play: snake thrown at the opossum, which is " + (GameObject.Find("Opossum") == null ? "beaten" : "still there"));
        Host.SetAxis("Horizontal", 1);
        Host.Frame(150);
        Host.SetAxis("Horizontal", 0);
        // Reading Save1.xml back from disk shows the level progress that was written to the file,
        // not just the value held in LevelManager.
        GameDataHandler saved = GameDataHandler.Load(Path.Combine(Application.dataPath, "Save1.xml"));
        Console.WriteLine("play: reached the goal at " + player.transform.position + " as " + player.currentState.GetType().Name + ", board shows " + GameObject.Find("Time").GetComponent<Text>().text + " and " + GameObject.Find("Amount").GetComponent<Text>().text + " collected, Save1.xml level progress " + saved.levelProgress);
        // Jump is pressed while the board is showing; the last line prints the scene active after
        // 60 frames and how many script errors Host has gathered.
        Host.Press("Jump");
        Host.Frame(60);
        Console.WriteLine("end: active scene " + SceneManager.GetActiveScene().name + (Host.Errors.Count == 0 ? ", no script errors" : ", script errors: " + Host.Errors.Count));
    }

    /// <summary>Sets a serialized field, as Unity's inspector does.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        // Walks up the base classes because GetField with NonPublic does not return private fields
        // declared in a base class; returning target lets calls chain, and a name that no class
        // declares throws MissingFieldException.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                // SetValue applies no user-defined conversion, so each value must already have the
                // field's type.
                f.SetValue(target, value);
                return target;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static GameObject Make(string name, float x, float y, string tag = "Untagged", int layer = 0, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.tag = tag;
        go.layer = layer;
        go.transform.position = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Adds a collider of type T and sizes it: a box gets width by height, a circle gets radius
    /// width / 2 and ignores height (0.6 gives 0.3), and any other type only gets its trigger flag.
    /// </summary>
    public static T Box<T>(this GameObject go, float width, float height, bool trigger) where T : Collider2D
    {
        T c = go.AddComponent<T>();
        c.isTrigger = trigger;
        if (c is BoxCollider2D box) box.size = new Vector2(width, height);
        if (c is CircleCollider2D circle) circle.radius = width / 2;
        return c;
    }

    /// <summary>The objects kept across scenes.</summary>
    public static void Managers()
    {
        // Four manager components share one object; each world's secret flags get four slots, one
        // per stage number, in place of the empty array a new component starts with.
        Make("GameManager", 0, 0, "Untagged", 0, typeof(GameManager), typeof(LevelManager), typeof(StatsAndAchievementsManager), typeof(InputDetectionManager))
            .GetComponent<GameManager>().Set("jungleCollectibles", new bool[4]).Set("plainsCollectibles", new bool[4]).Set("mountainCollectibles", new bool[4]).Set("caveCollectibles", new bool[4]);
    }

    /// <summary>The main menu with its save slots.</summary>
    public static DataLoadHandler Menu()
    {
        // The DataLoadHandler is returned so Main can reset and load save slots directly.
        return Make("Menu", 0, 0, "Untagged", 0, typeof(Animator), typeof(DataLoadHandler)).GetComponent<DataLoadHandler>();
    }

    /// <summary>What a level holds around its player: the camera following it, HUD, respawn handler, end-of-level board and ground.</summary>
    public static void Level(Transform player)
    {
        GameObject cam = Make("Main Camera", 0, 2, "MainCamera", 0, typeof(Camera), typeof(Fading));
        Camera back = Make("BackCamera", 0, 0, "Untagged", 0, typeof(Camera)).GetComponent<Camera>();
        Camera front = Make("FrontCamera", 0, 0, "Untagged", 0, typeof(Camera)).GetComponent<Camera>();
        Make("HUD", 0, 0, "Untagged", 0, typeof(Animator), typeof(HudManager));
        Make("Respawn", 0, 0, "Untagged", 0, typeof(RespawnHandler));
        // The board's TimerScore gets the Scoreboard child and the Time and Amount texts under it;
        // StopClock shows Scoreboard and writes 75.4 seconds as "1:15", and Main later finds the
        // texts by these names.
        GameObject board = Make("Board", 0, 0, "Untagged", 0, typeof(Animator), typeof(TimerScore));
        GameObject scoreboard = Make("Scoreboard", 0, 0);
        scoreboard.transform.parent = board.transform;
        Text time = Make("Time", 0, 0, "Untagged", 0, typeof(Text)).GetComponent<Text>();
        Text amount = Make("Amount", 0, 0, "Untagged", 0, typeof(Text)).GetComponent<Text>();
        time.transform.parent = amount.transform.parent = scoreboard.transform;
        board.GetComponent<TimerScore>().Set("scoreboard", scoreboard).Set("timeText", time).Set("amountText", amount);
        // The ground is 400 wide and 1 tall, centred at y -0.5, so its top is at y 0 and it spans
        // x -200 to 200, past the goal at 30.
        Make("Ground", 0, -0.5f, "Ground", Layer.Ground).Box<BoxCollider2D>(400, 1, false);
        // The Player and Snake layers never collide, so the armadillo passes through the snake and
        // its rope.
        Physics2D.IgnoreLayerCollision(Layer.Player, Layer.Snake);
        // The back and front cameras fill backP and frontP before Target is set to the player
        // passed in.
        cam.AddComponent<ScrollingCamera2D>().Set("backP", back).Set("frontP", front).Target = player;
    }

    /// <summary>The checkpoint that a player's death script makes where the player starts.</summary>
    public static GameObject StartingCheckpoint()
    {
        // A 1 by 4 trigger; the object Host.Prefab returns is what DeathScript receives as
        // checkpointInstantiate.
        GameObject checkpoint = Host.Prefab(Make("StartingCheckpoint", 0, 0));
        checkpoint.Box<BoxCollider2D>(1, 4, true);
        return checkpoint;
    }

    /// <summary>The armadillo's body: its size, its weight and the ground-check child under it.</summary>
    public static void Body(GameObject arma)
    {
        // The circle radius scales with the object: 1.25 × 0.4 gives 0.5, so with its centre at y
        // 0.5 the armadillo's bottom rests on the ground's top at y 0.
        arma.transform.localScale = new Vector3(0.4f, 0.4f, 1);
        arma.GetComponent<CircleCollider2D>().radius = 1.25f;
        arma.GetComponent<Rigidbody2D>().gravityScale = 4;
        // The position is set in world space before parenting, and assigning transform.parent
        // keeps it; the trigger box also scales with the parent, so 0.8 by 0.2 becomes 0.32 by
        // 0.08 in the world.
        GameObject groundCheck = Make("GroundCheck", arma.transform.position.x, arma.transform.position.y - 0.55f, "Untagged", Layer.GroundCheck);
        groundCheck.transform.parent = arma.transform;
        groundCheck.Box<BoxCollider2D>(0.8f, 0.2f, true);
        // All 32 layers ignore GroundCheck, so the physics engine gives this box no contacts or
        // trigger messages.
        for (int layer = 0; layer < 32; layer++) Physics2D.IgnoreLayerCollision(Layer.GroundCheck, layer);
    }

    /// <summary>A duo level: the armadillo with the snake and the snake rope, in a level.</summary>
    public static PlayerC DuoLevel()
    {
        // Tagged "Armadillo", the tag that FacePlayer and OnArea look for.
        GameObject arma = Make("Armadillo", 0, 0.5f, "Armadillo", Layer.Player, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(HingeJoint2D), typeof(DistanceJoint2D), typeof(AudioSource), typeof(Animator), typeof(DeathScript), typeof(PlayerGetHit), typeof(PlayerC));
        Body(arma);
        arma.GetComponent<DeathScript>().Set("checkpointInstantiate", StartingCheckpoint()).Set("mixer", new AudioMixer());
        // Each mask holds its layer's single bit, cast to LayerMask because SetValue does not
        // convert the int; the two materials have friction 1 and 0.
        arma.GetComponent<PlayerC>().Set("whatIsGround", (LayerMask)(1 << Layer.Ground)).Set("whatIsSlippery", (LayerMask)(1 << Layer.Slippery)).Set("swingMask", (LayerMask)(1 << Layer.Swing))
            .Set("enemyMask", (LayerMask)(1 << Layer.Enemy)).Set("actionMask", (LayerMask)(1 << Layer.Action)).Set("collectibleMask", (LayerMask)(1 << Layer.Collectible))
            .Set("maxFrictionMaterial", new PhysicsMaterial2D { friction = 1 }).Set("zeroFrictionMaterial", new PhysicsMaterial2D { friction = 0 });
        Make("Snake", 0, 0.5f, "Snake", Layer.Snake, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator), typeof(Following));
        GameObject rope = Make("SnakeRope", 0, 0.5f, "SnakeRope", Layer.Snake, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(Animator), typeof(HitScript), typeof(SnakePartArray));
        Rigidbody2D previous = rope.GetComponent<Rigidbody2D>();
        // Four kinematic parts sit at local x 0, -1, -2 and -3, each hinged to the body made
        // before it; part 0 is pinned at the rope's origin. From part 1 on, each joint meets
        // halfway: part 1 at -1 with anchor +0.5 and part 0 at 0 with connected anchor -0.5 both
        // give -0.5.
        for (int i = 0; i < 4; i++)
        {
            GameObject part = Make("Part" + i, 0, 0.5f, "Untagged", Layer.Snake, typeof(Rigidbody2D), typeof(HingeJoint2D), typeof(PositionScript));
            part.transform.parent = rope.transform;
            part.transform.localPosition = new Vector3(-i, 0);
            part.GetComponent<Rigidbody2D>().isKinematic = true;
            HingeJoint2D link = part.GetComponent<HingeJoint2D>();
            link.connectedBody = previous;
            link.anchor = new Vector2(i == 0 ? 0 : 0.5f, 0);
            link.connectedAnchor = new Vector2(i == 0 ? 0 : -0.5f, 0);
            previous = part.GetComponent<Rigidbody2D>();
        }
        // Level is built last so its camera follows this armadillo.
        Level(arma.transform);
        return arma.GetComponent<PlayerC>();
    }

    public static CollectibleScript Collectible(float x, float y)
    {
        // A trigger circle of radius 0.3 with a Sparkle child whose particles live half a second;
        // its value is set to 1.
        GameObject collectible = Make("Collectible", x, y, "Untagged", Layer.Collectible, typeof(SpriteRenderer), typeof(AudioSource), typeof(CollectibleScript));
        collectible.Box<CircleCollider2D>(0.6f, 0, true);
        GameObject sparkle = Make("Sparkle", x, y, "Untagged", 0, typeof(ParticleSystem));
        sparkle.GetComponent<ParticleSystem>().startLifetime = 0.5f;
        sparkle.transform.parent = collectible.transform;
        return collectible.GetComponent<CollectibleScript>().Set("value", 1);
    }

    public static CheckpointScript Checkpoint(float x)
    {
        // A 1 by 4 trigger centred at y 1 spans y -1 to 3, so the player, centred at y 0.5, walks
        // through it.
        GameObject checkpoint = Make("Checkpoint", x, 1, "Untagged", 0, typeof(Animator), typeof(AudioSource), typeof(CheckpointScript));
        checkpoint.Box<BoxCollider2D>(1, 4, true);
        return checkpoint.GetComponent<CheckpointScript>();
    }

    public static Opossum Opossum(float x)
    {
        // A solid 1.5 by 1 box centred at y 0.5 stands on the ground's top; the Opossum script
        // gets this object's Animator, a roam speed of 1 and the Player layer as its player mask.
        GameObject opossum = Make("Opossum", x, 0.5f, "Enemy", Layer.Enemy, typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource), typeof(CharacterSoundScript), typeof(EnemyHit), typeof(Opossum));
        opossum.Box<BoxCollider2D>(1.5f, 1, false);
        return opossum.GetComponent<Opossum>().Set("animator", opossum.GetComponent<Animator>()).Set("roamSpeed", 1f).Set("player", (LayerMask)(1 << Layer.Player));
    }

    public static LevelChange Goal(float x)
    {
        // Like the checkpoint, a 1 by 4 trigger the walking player passes through.
        GameObject goal = Make("Goal", x, 1, "Untagged", 0, typeof(LevelChange));
        goal.Box<BoxCollider2D>(1, 4, true);
        return goal.GetComponent<LevelChange>();
    }
}
