/*
 * Drives the dialogue scripts frame by frame on the in-memory engine. Each test opens a scene
 * through Host.Open, whose builder creates the Player and Dialogue kept in p and d, then wires
 * messages through Dialogue.Message field pairs. It alternates Engine.Step and Host.Key, checking
 * the dialogue text, which boxes show and whether the player's controller is enabled. The expected
 * character counts, such as "He" after two steps, track one typed character per 0.02 s frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using Xunit;

public class DialogueTests
{
    Player p;
    Dialogue d;

    void Open() => Host.Open("Night 1", () => { p = new Player(0, 0, "Char", "Get Teddy"); d = new Dialogue(); });

    /// <summary>
    /// Builds a statement from field-name and value pairs; from defaults to an empty speaker, which
    /// the check that d.sayer hides for "Bye" relies on.
    /// </summary>
    static StatementMessage Say(string content, Message next, string from = "") =>
        Dialogue.Message<StatementMessage>(("content", content), ("from", from), ("next", next));

    [Fact]
    public void TalksToThings()
    {
        Open();
        var msg = Say("Hello there", Say("Bye", Dialogue.Message<LeafMessage>()), "Mom");
        var reach = Scene.Detector(Scene.Obj("Item"), "Reach", "Player");
        Host.Make<MessageItem>(reach.transform.parent.gameObject, ("messageGraphic", Scene.Obj("Prompt")), ("msg", msg), ("coll", reach));
        Scene.Touch(reach.gameObject, "OnTriggerStay2D", p.stand);
        // The axis is held before E so the test can check that starting the dialogue zeroes the
        // velocity the player had gained.
        Input.SetAxis("Horizontal", 1);
        Engine.Step();
        Host.Key(KeyCode.E);
        Assert.False(p.controller.enabled);
        Assert.Equal(Vector2.zero, p.rb.velocity);
        Engine.Step(2);
        Assert.Equal("He", d.text.text);
        Assert.True(d.sayer.activeSelf && d.bg.activeSelf);
        Assert.Equal("Mom", d.sayerText.text);
        Assert.True(Host.Playing(p, "Char"));
        Engine.Step(4);
        // Six frames in, the line is still typing, so Space is expected to show all of "Hello
        // there" rather than move on.
        Host.Key(KeyCode.Space);
        Assert.Equal("Hello there", d.text.text);
        Engine.Step(3);
        // With the line complete, Space moves on to "Bye", which has no speaker, so the speaker
        // box is expected to hide.
        Host.Key(KeyCode.Space, 1);
        Assert.Equal("B", d.text.text);
        Assert.False(d.sayer.activeSelf);
        Engine.Step(5);
        Host.Key(KeyCode.Space);
        // Space after the last statement reaches the leaf: the box closes, the message is no
        // longer started and control returns.
        Assert.False(d.bg.activeSelf || msg.messageStarted);
        Assert.True(p.controller.enabled);
        Host.Key(KeyCode.E, 1);
        Assert.Equal("H", d.text.text);
    }

    [Fact]
    public void AnswersPrompts()
    {
        Open();
        var nexts = new List<Message> { Say("Yes!", null), Say("No way", Dialogue.Message<LeafMessage>()), Say("Hm", null) };
        var prompt = Dialogue.Message<PromptMessage>(("content", "Go out?"), ("options", new List<string> { "Yes", "No", "Maybe" }), ("nexts", nexts));
        prompt.HandleMessageDisplay();
        Assert.True(d.prompt.activeSelf && !p.controller.enabled);
        // Three options are expected to give a box 180 high and buttons 60 apart, from -365 down
        // to -485.
        Assert.Equal(180f, d.prompt.GetComponent<RectTransform>().sizeDelta.y);
        var buttons = prompt.existingButtons;
        Assert.Equal(new[] { "Yes", "No", "Maybe" }, buttons.ConvertAll(b => b.GetComponent<Text>().text));
        Assert.Equal(new[] { -365f, -425f, -485f }, buttons.ConvertAll(b => b.transform.position.y));
        Assert.All(buttons, b => Assert.Same(d.prompt.transform, b.transform.parent));
        buttons[1].GetComponent<Button>().onClick.Invoke();
        Engine.Step(10);
        // Choosing an option destroys every button; a destroyed object compares equal to null
        // through UnityEngine.Object's ==, which is what TrueForAll checks.
        Assert.True(buttons.TrueForAll(b => b == null));
        Assert.False(d.prompt.activeSelf);
        Assert.Equal("No way", d.text.text);
        Host.Key(KeyCode.Space);
        Assert.True(p.controller.enabled);
        Assert.False(prompt.messageStarted);
    }

    [Fact]
    public void BranchesOnTheTeddy()
    {
        Open();
        var leaf = Dialogue.Message<LeafMessage>();
        var branch = Dialogue.Message<ConditionalMessage>(("condition", Host.Make<TeddyHeld>(Scene.Obj("Held?"))),
            ("trueMsg", Say("Teddy!", leaf)), ("falseMsg", Say("Where is Teddy?", leaf)));
        var pocket = p.go.GetComponent<Pocket>();
        var icon = GameObject.Find("Teddy Icon");
        branch.HandleMessageDisplay();
        Engine.Step(20);
        Assert.Equal("Where is Teddy?", d.text.text);
        Host.Key(KeyCode.Space);
        Assert.True(p.controller.enabled && !branch.messageStarted);
        // Find returns only active objects, so null here means the icon is not shown before the
        // teddy is stored.
        Assert.Null(icon);

        pocket.storeTeddy();
        Engine.Step(2);
        Assert.True(pocket.hasTeddy && Host.Playing(p, "Get Teddy"));
        Assert.True(GameObject.Find("Teddy Icon").activeSelf);
        branch.HandleMessageDisplay();
        Engine.Step(20);
        Assert.Equal("Teddy!", d.text.text);
    }

    [Fact]
    public void ActsAtADialoguesEnd()
    {
        Open();
        var leaf = Dialogue.Message<LeafActionMessage>();
        var pocket = p.go.GetComponent<Pocket>();
        bool controlBack = false;
        // onLeafReached is not public, so it is read by reflection; the first listener records
        // whether control was already back when the event fired, before the second stores the
        // teddy.
        var onLeaf = (UnityEngine.Events.UnityEvent)typeof(LeafActionMessage).GetField("onLeafReached", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(leaf);
        onLeaf.AddListener(() => controlBack = p.controller.enabled);
        onLeaf.AddListener(pocket.storeTeddy);
        var msg = Say("Take it.", leaf);
        msg.HandleMessageDisplay();
        Engine.Step(15);
        Assert.False(pocket.hasTeddy);
        Host.Key(KeyCode.Space);
        Assert.True(controlBack && pocket.hasTeddy);
        Assert.False(d.bg.activeSelf || msg.messageStarted);
    }

    [Fact]
    public void ShowsTimedAndSceneStartMessages()
    {
        Host.Open("Night 1", () =>
        {
            p = new Player(0, 0, "Char");
            d = new Dialogue();
            Host.Make<AutoDialogue>(Scene.Obj("Auto"), ("msg", Say("Night falls.", null)));
        });
        // The automatic dialogue starts with the scene, so two characters are expected after two
        // frames.
        Engine.Step(2);
        Assert.Equal("Ni", d.text.text);

        Open();
        // A delay of 0.1 s is five 0.02 s frames: nothing is expected after four frames, and seven
        // characters after eleven.
        var timed = Dialogue.Message<PlatformMessage>(("content", "Jump over the gap!"), ("delay", 0.1f));
        timed.HandleMessageDisplay();
        Input.SetAxis("Horizontal", 1);
        Engine.Step(4);
        Assert.False(d.bg.activeSelf);
        Engine.Step(7);
        Assert.Equal("Jump ov", d.text.text);
        // A platform message leaves control with the player, so Space is expected to add just one
        // character while the axis keeps the player moving at 5.
        Host.Key(KeyCode.Space);
        Assert.Equal("Jump ove", d.text.text);
        Assert.True(p.controller.enabled);
        Assert.Equal(5f, p.rb.velocity.x);
    }

    [Fact]
    public void BulliesMoveWhileThePlayerIsHeldThenTalkAndGo()
    {
        Open();
        var leaf = Dialogue.Message<LeafMessage>();
        // Two movements and two messages: "Ha!" is expected after the first walk and "Bye!" after
        // the walk back, once the bully is deactivated.
        var bully = Host.Make<Bullies>(Scene.Obj("Bully", 5, 0), ("movements", 2), ("messages", new List<Message> { Say("Ha!", leaf), Say("Bye!", leaf) }));
        Engine.Step();
        Assert.Equal(1f, bully.transform.localScale.x);
        bully.GoRight(0.5f);
        Assert.Equal(-1f, bully.transform.localScale.x);
        Engine.Step(20);
        Assert.False(p.controller.enabled || d.bg.activeSelf);
        Engine.Step(10);
        // Over 30 frames after GoRight(0.5f), the bully is expected to move from x 5 to about 7,
        // to one decimal place, and to face back to scale 1.
        Assert.Equal(7f, bully.transform.position.x, 1);
        Assert.Equal(1f, bully.transform.localScale.x);
        Assert.Equal("Ha!", d.text.text);
        Host.Key(KeyCode.Space);
        Assert.True(p.controller.enabled && bully.gameObject.activeSelf);

        bully.GoLeft(0.5f);
        Engine.Step(30);
        Assert.Equal(5f, bully.transform.position.x, 1);
        Assert.False(bully.gameObject.activeSelf);
        Assert.Equal("Bye!", d.text.text);
    }

    [Fact]
    public void DialogueRules()
    {
        Open();
        var msg = Say("Hello there", Dialogue.Message<LeafMessage>());
        var reach = Scene.Detector(Scene.Obj("Item"), "Reach", "Player");
        Host.Make<MessageItem>(reach.transform.parent.gameObject, ("messageGraphic", Scene.Obj("Prompt")), ("msg", msg), ("coll", reach));
        Scene.Touch(reach.gameObject, "OnTriggerStay2D", p.stand);
        Host.Key(KeyCode.E, 2);
        Assert.Equal("He", d.text.text);
        // E again within 0.1 s neither restarts the dialogue nor skips its typing.
        Host.Key(KeyCode.E);
        Assert.Equal("Hel", d.text.text);

        // A leaf called directly is an error and gives nothing back.
        Dialogue.Message<LeafMessage>().HandleMessageDisplay();
        Assert.False(p.controller.enabled);
        Assert.True(d.bg.activeSelf);

        // Without a player, a statement does not start.
        Host.Open("Night 1", () => d = new Dialogue());
        var alone = Say("Anyone?", null);
        alone.HandleMessageDisplay();
        Engine.Step(3);
        Assert.False(alone.messageStarted || d.bg.activeSelf);
    }
}
