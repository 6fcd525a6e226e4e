/*
 * Builds the example's scenes the way Unity loads them. Obj makes root objects inactive, and their
 * children follow them. Add attaches a component and fills its fields by name through Engine.Set.
 * The caller activates the roots last, so Awake and OnEnable see every field in place. Player and
 * Dialogue wire up the player's body, detectors, sounds, fear meter and the dialogue UI this way,
 * each activating its own roots at the end. Touch delivers the trigger and collision messages that
 * the script in Program.cs drives by hand.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;

/// <summary>
/// The host's part in building a scene: objects as the scene holds them, inactive, fields set, then activated.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Only a root is deactivated; a child keeps activeSelf true and is inactive through its
    /// parent, so activating the root wakes the whole subtree at once.
    /// </summary>
    public static GameObject Obj(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var o = new GameObject { name = name, tag = tag };
        if (parent == null) o.SetActive(false);
        o.transform.parent = parent?.transform;
        // The position is set after parenting, so x and y are world coordinates whether or not
        // there is a parent.
        o.transform.position = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// Fields are set after AddComponent. On an inactive object Awake has not run yet, so it sees
    /// them. On an active object, Awake and OnEnable run before any field is set. An unknown field
    /// name throws MissingFieldException.
    /// </summary>
    public static T Add<T>(GameObject o, params (string field, object value)[] fields) where T : Component
    {
        var c = o.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(c, field, value);
        return c;
    }

    /// <summary>
    /// The collider sits on its own child at the parent's current position, so it follows the
    /// parent when the parent moves.
    /// </summary>
    public static Collider2D Collider(GameObject parent, string name, string tag = "Untagged")
    {
        return Obj(name, parent.transform.position.x, parent.transform.position.y, tag, parent).AddComponent<Collider2D>();
    }

    /// <summary>
    /// The trigger gets its own child object, so its messages reach the CollisionDetector there
    /// rather than the parent's scripts; reqLayer is passed on unchanged.
    /// </summary>
    public static CollisionDetector Detector(GameObject parent, string name, string reqLayer)
    {
        var o = Obj(name, parent.transform.position.x, parent.transform.position.y, "Untagged", parent);
        o.layer = 2;
        o.AddComponent<Collider2D>();
        return Add<CollisionDetector>(o, ("reqLayer", reqLayer));
    }

    public static Sound Sound(string name, Sound.Type type = global::Sound.Type.FX, float seconds = 1, bool loop = false)
    {
        var s = ScriptableObject.CreateInstance<Sound>();
        s.name = s.soundName = name;
        s.type = type;
        s.loop = loop;
        s.volume = 1;
        s.range = 10;
        // The clip holds 44100 samples per second in one channel, so the default of 1 s gives
        // 44100 samples, and 2.5 s would give 110250.
        s.clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
        return s;
    }

    /// <summary>Sends a trigger or collision message as Unity's physics would.</summary>
    public static void Touch(GameObject target, string message, Component other)
    {
        // Any message name containing "Collision" gets a Collision2D built around other, which
        // must then be a Collider2D or the cast throws; trigger messages pass the component as it
        // is.
        target.SendMessage(message, message.Contains("Collision") ? new Collision2D((Collider2D)other) : other);
    }

}

/// <summary>The Player as a scene holds it: body, colliders and detectors, sounds, fear, hiding and pocket.</summary>
public class Player
{
    public GameObject go;
    public Rigidbody2D rb;
    public Collider2D stand, crouch;
    public CharacterControllerScript controller;
    public SoundControllerScript sounds;
    public FearMeter fear;
    public HideHandler hide;
    public CollisionDetector shadow, ladderBottom, boxTop, boxAnti, crouchAnti;
    public Collider2D ground, boxStand;
    public Light2D light, lightFG;
    public Slider bar;
    public Sound heartbeat, tone;

    /// <summary>
    /// Every part is made under the inactive go or as a separate root, and each script gets
    /// references to parts made before it. With the example's three names, sounds holds five
    /// entries: heartbeat, tone, then one per name.
    /// </summary>
    public Player(float x = 0, float y = 0, params string[] soundNames)
    {
        go = Scene.Obj("Player", x, y, "Player");
        rb = go.AddComponent<Rigidbody2D>();
        go.AddComponent<Animator>();
        stand = go.AddComponent<Collider2D>();
        crouch = go.AddComponent<Collider2D>();
        crouchAnti = Scene.Detector(go, "Crouch Anti", "Ground");
        ladderBottom = Scene.Detector(go, "Ladder Bottom", "Ground");
        boxStand = Scene.Collider(go, "MovableBox Collider (Stay Default)");
        boxTop = Scene.Detector(go, "Box Detector", "MovableBox");
        boxAnti = Scene.Detector(go, "Box Anti Detector", "MovableBox");
        shadow = Scene.Detector(go, "Shadow Detector", "Shadow");
        heartbeat = Scene.Sound("Heartbeat", loop: true);
        tone = Scene.Sound("Horror Tone", loop: true);
        var list = new System.Collections.Generic.List<Sound> { heartbeat, tone };
        foreach (var n in soundNames)
        {
            bool music = n.StartsWith("Night") || n == "Chase";
            list.Add(Scene.Sound(n, music ? global::Sound.Type.MUSIC : global::Sound.Type.FX, loop: music));
        }
        sounds = Scene.Add<SoundControllerScript>(go, ("masterVolume", 1f), ("fxVolumeMultiplier", 1f), ("musicVolumeMultiplier", 1f), ("musicFadeMultiplier", 1f), ("sounds", list));
        controller = Scene.Add<CharacterControllerScript>(go, ("speed", 5f), ("crouchMultiplier", 0.5f), ("jumpVel", 10f),
            ("standCollider", stand), ("crouchCollider", crouch), ("crouchAntiColliderObject", crouchAnti.gameObject),
            ("ladderBottomCollider", ladderBottom.GetComponent<Collider2D>()), ("ladderBottomColliderScript", ladderBottom),
            ("movableBoxCollider", boxStand), ("movableBoxDetectorScript", boxTop), ("movableBoxAntiDetectorScript", boxAnti),
            ("movingLoudness", 3f), ("crouchMovingLoudness", 1f), ("jumpLoudness", 5f));
        hide = Scene.Add<HideHandler>(go, ("colls", new System.Collections.Generic.List<CollisionDetector> { shadow }));
        bar = Scene.Obj("Fear Bar").AddComponent<Slider>();
        light = Scene.Obj("Global Light").AddComponent<Light2D>();
        lightFG = Scene.Obj("Global Light FG").AddComponent<Light2D>();
        fear = Scene.Add<FearMeter>(go, ("fearBar", bar), ("globalLight", light), ("globalLightFG", lightFG), ("fearDecreaseRate", 10f),
            ("heartbeat", heartbeat), ("horrorTone", tone));
        go.AddComponent<DeathHandler>();
        Scene.Add<Pocket>(go, ("teddyIcon", Scene.Obj("Teddy Icon")));
        // The ground is a 1000-wide collider one unit below the player's start, made only for
        // Ground to pass in trigger messages.
        ground = Scene.Obj("Ground", x, y - 1, "Ground").AddComponent<Collider2D>();
        ground.size = new Vector2(1000, 1);
        // The player goes last, so the objects its scripts were given are already active when its
        // Awake and OnEnable calls run.
        foreach (var o in new[] { ground.gameObject, bar.gameObject, light.gameObject, lightFG.gameObject, go }) o.SetActive(true);
    }

    /// <summary>
    /// A copy of the world position taken when read; moving the player afterwards does not change
    /// an earlier value.
    /// </summary>
    public Vector3 pos => go.transform.position;

    /// <summary>Puts the player on the ground, as the ground's trigger would each physics step.</summary>
    public void Ground() => Scene.Touch(go, "OnTriggerStay2D", ground);
}

/// <summary>The Dialogue UI: DialogueDisplay with its text, panels, response button template and jitter.</summary>
public class Dialogue
{
    public DialogueDisplay dd;
    public TMPro.TextMeshProUGUI text;
    public GameObject bg, sayer, prompt;
    public Text sayerText;

    public Dialogue()
    {
        // All UI parts are children of this one root, so the single SetActive below wakes
        // DialogueDisplay and its panels together.
        var o = Scene.Obj("Dialogue UI", 0, 0, "Dialogue");
        text = Scene.Obj("Text", 0, 0, "Untagged", o).AddComponent<TMPro.TextMeshProUGUI>();
        bg = Scene.Obj("Background", 0, 0, "Untagged", o);
        sayer = Scene.Obj("Sayer", 0, 0, "Untagged", o);
        sayerText = Scene.Obj("Sayer Text", 0, 0, "Untagged", sayer).AddComponent<Text>();
        prompt = Scene.Obj("Prompt", 0, 0, "Untagged", o);
        // Adding a RectTransform replaces the object's transform and keeps its parent and
        // position.
        prompt.AddComponent<RectTransform>();
        var button = Scene.Obj("Response", 0, -500, "Untagged", o);
        button.AddComponent<RectTransform>();
        button.AddComponent<Text>();
        button.AddComponent<Button>();
        dd = Scene.Add<DialogueDisplay>(o, ("myText", text), ("charTime", 0.02f), ("bg", bg), ("sayerUI", sayer), ("sayerText", sayerText),
            ("promptUI", prompt), ("responseHeight", 60f), ("responseButton", button), ("vj", o.AddComponent<TMPro.Examples.VertexJitter>()));
        o.SetActive(true);
        // The panels are active while DialogueDisplay wakes, then turned off, so the scene starts
        // with the box, sayer and prompt hidden.
        foreach (var panel in new[] { bg, sayer, prompt }) panel.SetActive(false);
    }

    /// <summary>A message component on its own object, fields set, then activated.</summary>
    public static T Message<T>(params (string field, object value)[] fields) where T : Message
    {
        // Each message gets its own root named after its type, for example "StatementMessage". Its
        // fields are set while it is inactive, and then it is activated. A message passed as a
        // field, like the note's LeafMessage, is built and activated first.
        var o = Scene.Obj(typeof(T).Name);
        var m = Scene.Add<T>(o, fields);
        o.SetActive(true);
        return m;
    }
}
