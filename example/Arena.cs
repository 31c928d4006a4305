// The arena that the scene and prefab assets would hold, built in code with blank art and sound,
// and the intro's part: loading it starts a match.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Builds the arena in code and keeps, in static fields, the parts that other code reads after
/// loading, such as the pause menu and score texts that Program prints in its status.
/// </summary>
public static class Arena
{
    public static TextMeshProUGUI[] scoreTexts;
    public static GameObject pauseMenu;
    public static GameObject floor;
    public static GameObject bombPrefab;

    /// <summary>Unloads the scene, builds the arena with this many gamepads connected, whose intro spawns the bots after a second.</summary>
    public static void Load(int gamepads)
    {
        // Unload comes first so that nothing from an earlier load survives, and Time restarts from
        // zero with a time scale of 1.
        Engine.Unload();
        // Replaces the tag list with every tag that the objects built below are given.
        Engine.tags = new List<string> { "Untagged", "Player", "Glove", "Bomb", "Crew", "MainCamera" };
        // Names layer 8, so LayerMask.NameToLayer("Used_Gloves") finds it by index and returns 8.
        Engine.layers[8] = "Used_Gloves";
        // Gives all four players fresh input state, so presses and held axes from an earlier load
        // are dropped.
        ReInput.Connect(gamepads);

        LevelSettings level = new GameObject("LevelSettings").AddComponent<LevelSettings>();
        level.spawnedPartsParent = new GameObject("SpawnedParts");
        // The sweep of spawned parts comes every 3 rounds, and the bounds are 20 by 12, which
        // match the spawn corners at x ±10 and z ±6.
        level.roundsTilSweap = 3;
        level.boundsX = 20;
        level.boundsZ = 12;

        GameObject rig = new GameObject("CameraRig");
        rig.AddComponent<cameraTarget>();
        // The camera sits 18 up and 14 back from the rig, which cameraTarget moves. ScreenShake
        // takes this local position as its rest position in Start.
        GameObject mainCamera = Child(rig, "Main Camera", 0, 18, -14);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<ScreenShake>();

        GameObject crew = new GameObject("Crew");
        crew.tag = "Crew";
        crew.AddComponent<crewHandler>();
        for (int i = 1; i <= 4; i++)
        {
            // Each of the four crew members gets a one-shot clip named "cheer". That clip starts
            // only when crewHandler.cheer turns that member's "cheer" bool on.
            Child(crew, "CrewMember" + i).AddComponent<Animator>().clips.Add(new AnimationClip("cheer", 1, false));
        }

        floor = new GameObject("Floor");
        floor.AddComponent<MeshRenderer>();
        // offX is filled through reflection, as the inspector would fill it.
        Set(floor.AddComponent<offsetScroll>(), "offX", 0.1f);

        GameObject canvas = new GameObject("Canvas");
        pauseMenu = Child(canvas, "PauseMenu");
        GameObject[] scorePanels = Enumerable.Range(1, 4).Select(i => Child(canvas, "ScorePanel" + i)).ToArray();
        // Each text sits under the panel with the same number, so scoreTexts[0] is Score1 under
        // ScorePanel1, and so on up to index 3.
        scoreTexts = scorePanels.Select((panel, i) => Child(panel, "Score" + (i + 1)).AddComponent<TextMeshProUGUI>()).ToArray();
        foreach (TextMeshProUGUI text in scoreTexts)
        {
            // Each score starts at "0", and the text stub prints every assignment.
            text.text = "0";
        }

        Vector3[] corners = { new Vector3(-10, 0, 6), new Vector3(10, 0, 6), new Vector3(-10, 0, -6), new Vector3(10, 0, -6) };
        Transform[] spawnPoints = corners.Select((corner, i) => new GameObject("SpawnPoint" + (i + 1)).transform).ToArray();
        for (int i = 0; i < 4; i++)
        {
            spawnPoints[i].position = corners[i];
            // Each spawn point faces the centre. For the corner (-10, 0, 6), it looks along (10,
            // 0, -6).
            spawnPoints[i].rotation = Quaternion.LookRotation(Vector3.zero - corners[i]);
        }

        GameObject glove = Glove();
        // The bomb is built before the baby bot, because the baby bot keeps a reference to it.
        // These are assets, so they stay out of the scene until cloned.
        bombPrefab = Bomb();
        GameObject baby = BabyBot(bombPrefab);
        GameObject emoji = Emoji();

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        // Both bot prefabs share the same baby bot, glove and emoji assets. They differ only in
        // the movement component that Bot adds.
        Set(manager, "playerBotPrefab", Bot("PlayerBot", false, baby, glove, emoji));
        Set(manager, "aiBotPrefab", Bot("AIBot", true, baby, glove, emoji));
        Set(manager, "playerScoresText", scoreTexts);
        Set(manager, "audioMixer", new AudioMixer());
        // The array holds the Playing snapshot first and the Paused snapshot second.
        Set(manager, "audioSnapShots", new[] { new AudioMixerSnapshot("Playing"), new AudioMixerSnapshot("Paused") });
        Set(manager, "spawnPoints", spawnPoints);
        // Textures gives four textures per kind, for example "bot 1" through "bot 4", one for each
        // player slot.
        manager.botTextures = Textures("bot");
        manager.gloveTextures = Textures("glove");
        manager.botRings = Textures("ring");
        manager.gloveTrailAndExplosionColors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };
        manager.scoreObjects = scorePanels;
        manager.pausMenu = pauseMenu;

        GameObject intro = new GameObject("Intro");
        intro.AddComponent<Intro>();
        // The intro's Animator has only an entry clip, with no bool, so it plays from the first
        // frame. Its event at 1 s fires at the clip's end, because the end time counts, and then
        // calls IntroOver through SendMessage.
        intro.AddComponent<Animator>().clips.Add(new AnimationClip(null, 1, false, (1, "IntroOver")));
    }

    /// <summary>The intro's part: when its clip is over, the match starts.</summary>
    class Intro : MonoBehaviour
    {
        void IntroOver()
        {
            GameManager.instance.SpawnBots();
        }
    }

    static GameObject Bot(string name, bool ai, GameObject baby, GameObject glove, GameObject emoji)
    {
        // The bot is an asset, so neither it nor the children built under it take part in frames
        // until it is cloned.
        GameObject bot = Engine.Asset(name);
        bot.tag = "Player";
        bot.AddComponent<CharacterController>().radius = 0.8f;
        bot.AddComponent<BotUnit>().botBoiPrefab = baby;
        GameObject body = Child(bot, "Body");
        Sound(body, "fire");
        Sound(body, "glove hit");
        GloveController gloves = bot.AddComponent<GloveController>();
        // The weapon slot sits 1.5 in front of the bot and 0.5 up.
        gloves.glove_weaponSlot = Child(bot, "WeaponSlot", 0, 0.5f, 1.5f).transform;
        Set(gloves, "glove_Prefab", glove);
        Set(gloves, "botBodyGO", body);
        bot.AddComponent<newDash>().dashFX = Engine.Asset("DashFX");
        Emojis emojis = bot.AddComponent<Emojis>();
        emojis.emojiPrefab = emoji;
        emojis.spawnPos = Child(bot, "EmojiSpot", 0, 3, 0);
        // The movement component is the only difference between the AI bot and the player bot.
        // Program.Status tells them apart by whether PlayerMovement is present.
        if (ai)
        {
            bot.AddComponent<AIMovement>().detectRadius = 8;
        }
        else
        {
            bot.AddComponent<PlayerMovement>();
        }

        GameObject model = Child(bot, "Model");
        // The entry clip fires InitSpawn at 0, BlastOff at 0.5 s and Spawn at 1 s. The walk loop
        // fires "walk" every 0.4 s while its bool stays on. The "won" clip fires RoundWon at its 2
        // s end.
        model.AddComponent<Animator>().clips.AddRange(new[]
        {
            new AnimationClip(null, 1, false, (0, "InitSpawn"), (0.5f, "BlastOff"), (1, "Spawn")),
            new AnimationClip("walk", 0.4f, true, (0, "walk")),
            new AnimationClip("die", 1, false, (0, "die"), (0.5f, "DetachHead")),
            new AnimationClip("reset", 1, false, (1, "Reset")),
            new AnimationClip("won", 2, false, (2, "RoundWon")),
        });
        Renderer bodyMesh = model.AddComponent<MeshRenderer>();
        GameObject head = Child(model, "Head", 0, 1.5f, 0);
        GameObject headSmoke = Child(model, "HeadSmoke", 0, 1.5f, 0);
        // The head smoke starts inactive, so its components take no part in frames until something
        // activates it.
        headSmoke.SetActive(false);
        botAnimationHandler handler = model.AddComponent<botAnimationHandler>();
        // Passing null gives an AudioSource with no clip. The death and footstep clips are handed
        // to the handler separately.
        handler.aud = Sound(model, null);
        handler.sndDie = new AudioClip("death");
        handler.sndWalk = new AudioClip("footstep");
        handler.walkSmoke = Engine.Asset("WalkSmoke");
        handler.myHead = head;
        handler.headSmoke = headSmoke;
        handler.blastOffEffect = Engine.Asset("BlastOffFX");
        handler.winKonfetti = Engine.Asset("Konfetti");
        // The list holds the body renderer first and then the head renderer.
        Set(model.AddComponent<BotMaterialHolder>(), "botMaterials", new List<Renderer> { bodyMesh, head.AddComponent<MeshRenderer>() });
        Child(bot, "Ring").AddComponent<SpriteRenderer>();
        return bot;
    }

    static GameObject Glove()
    {
        GameObject glove = Engine.Asset("Glove");
        glove.tag = "Glove";
        glove.AddComponent<Rigidbody>().useGravity = false;
        // The glove's collider starts disabled. The engine stub tests only enabled colliders, so
        // the glove meets nothing until the collider is enabled.
        glove.AddComponent<MeshCollider>().enabled = false;
        GloveContact contact = glove.AddComponent<GloveContact>();
        contact.gloveVSGloveParticle = Engine.Asset("GloveVsGloveFX");
        contact.gloveVSBotParticle = Engine.Asset("GloveVsBotFX");
        GameObject mesh = Child(glove, "GloveMesh");
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<RotateObject>();
        Child(glove, "Trail").AddComponent<ParticleSystem>();
        Child(glove, "Burst").AddComponent<ParticleSystem>();
        return glove;
    }

    static GameObject Bomb()
    {
        GameObject bomb = Engine.Asset("Bomb");
        bomb.tag = "Bomb";
        Rigidbody body = bomb.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.mass = 20;
        bomb.AddComponent<MeshCollider>();
        bomb.AddComponent<bombController>().explosion = Engine.Asset("ExplosionFX");
        // The entry clip starts on the bomb's first animated frame, so Explode is sent 3 s later.
        bomb.AddComponent<Animator>().clips.Add(new AnimationClip(null, 3, false, (3, "Explode")));
        return bomb;
    }

    static GameObject BabyBot(GameObject bomb)
    {
        GameObject baby = Engine.Asset("BabyBot");
        baby.AddComponent<BotUnit>();
        BotBoy boy = baby.AddComponent<BotBoy>();
        Set(boy, "sndWalk", new AudioClip("baby footstep"));
        Set(boy, "sndDrop", new AudioClip("bomb drop"));
        Set(boy, "bomb", bomb);
        // This clip sends Walk at 0.5 s and Bomb at 1.5 s, then ends at 2 s.
        baby.AddComponent<Animator>().clips.Add(new AnimationClip(null, 2, false, (0.5f, "Walk"), (1.5f, "Bomb")));
        baby.AddComponent<AudioSource>();
        baby.AddComponent<CharacterController>();
        Set(baby.AddComponent<BotMaterialHolder>(), "botMaterials", new List<Renderer> { baby.AddComponent<MeshRenderer>() });
        Child(baby, "Ring").AddComponent<SpriteRenderer>();
        return baby;
    }

    static GameObject Emoji()
    {
        GameObject emoji = Engine.Asset("Emoji");
        EmojiType type = emoji.AddComponent<EmojiType>();
        // The faces are built in the order Happy, Crying, Smirk, Angry, which is the order
        // EnumHandler.BotEmojis uses to index them.
        type.emojis = new[] { "Happy", "Crying", "Smirk", "Angry" }.Select(face => Child(emoji, face)).ToArray();
        foreach (GameObject face in type.emojis)
        {
            face.AddComponent<SpriteRenderer>();
            emojiAnimations animations = face.AddComponent<emojiAnimations>();
            Set(animations, "timeToFlip", 0.2f);
            Set(animations, "shakeiness", 0.05f);
            // Every face starts inactive.
            face.SetActive(false);
        }
        return emoji;
    }

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        // The coordinates are local to the parent, so a child of a moved parent keeps the same
        // offset from it.
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    static AudioSource Sound(GameObject owner, string clip)
    {
        AudioSource source = owner.AddComponent<AudioSource>();
        source.clip = clip == null ? null : new AudioClip(clip);
        return source;
    }

    static Texture[] Textures(string kind) => Enumerable.Range(1, 4).Select(i => new Texture(kind + " " + i)).ToArray();

    /// <summary>Sets a serialized field, as the inspector does.</summary>
    static void Set(object component, string field, object value)
    {
        // Looks the field up by name, public or private, on the component's runtime type, and
        // writes the value there.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }
}
