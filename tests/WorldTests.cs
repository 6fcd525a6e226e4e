/*
 * Exercises world objects by building each one in a loaded scene, feeding input or trigger
 * messages, and reading the result after counted 0.02 s steps. It covers ladders, pushable boxes,
 * title menu saves, level changes, fades, pause, platforms and sprite helpers. Box serves both box
 * tests. It builds a box whose child trigger detects the player, and tells both sides they
 * overlap; only the hidable kind gets an inner detector and a semi-solid top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    [Fact]
    public void ClimbsLadders()
    {
        Player p = null;
        Host.Open("Night 1", () => p = new Player());
        var ladder = Host.Make<CollisionDetector>(Scene.Obj("Ladder", 0, 0, "Ladder"), ("reqLayer", "Player"));
        // Both the player and the ladder are told of the overlap, since each one reacts to its own
        // trigger message.
        Scene.Touch(p.go, "OnTriggerStay2D", ladder.gameObject.AddComponent<Collider2D>());
        Scene.Touch(ladder.gameObject, "OnTriggerStay2D", p.stand);
        Input.Press(KeyCode.W);
        Engine.Step();
        Assert.True(p.controller.climbingLadder && p.ladderBottom.GetComponent<Collider2D>().enabled);
        Engine.Step();
        // Climbing moves at 5 up, or down with S, with no sideways drift. Space leaves the ladder
        // with the usual jump speed of 9.9.
        Assert.Equal(new Vector2(0, 5), p.rb.velocity);
        Input.Release(KeyCode.W);
        Input.Press(KeyCode.S);
        Engine.Step();
        Assert.Equal(new Vector2(0, -5), p.rb.velocity);
        Input.Press(KeyCode.Space);
        Engine.Step();
        Assert.False(p.controller.climbingLadder);
        Assert.Equal(9.9f, p.rb.velocity.y, 3);
    }

    static (BoxPush push, CollisionDetector inner) Box(Player p, bool hidable)
    {
        var o = Scene.Obj("Box", 1, 0, "MovableBox");
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<Collider2D>();
        var trigger = Scene.Obj("Push Trigger", 1, 0, "BoxTrigger", o);
        var detector = Scene.Add<CollisionDetector>(trigger, ("reqLayer", "Player"));
        var inner = hidable ? Scene.Detector(o, "Inner", "Player") : null;
        // For a plain box innerCollDet and semiSolid stay null.
        var push = Host.Make<BoxPush>(o, ("pushCollDet", detector), ("innerCollDet", inner), ("semiSolid", hidable ? Scene.Collider(o, "Top") : null));
        Scene.Touch(p.go, "OnTriggerStay2D", trigger.AddComponent<Collider2D>());
        Scene.Touch(trigger, "OnTriggerStay2D", p.stand);
        return (push, inner);
    }

    [Fact]
    public void PushesBoxesAndStandsOnThem()
    {
        Player p = null;
        Host.Open("Night 1", () => p = new Player());
        var box = Box(p, false).push;
        Input.Press(KeyCode.E);
        Input.SetAxis("Horizontal", 1);
        Engine.Step(2);
        var rb = box.GetComponent<Rigidbody2D>();
        Assert.True(p.controller.pushing);
        // Pushing slows the player to 1.5. With its X position unfrozen, the box moves at the same
        // speed.
        Assert.Equal(1.5f, p.rb.velocity.x, 4);
        Assert.Equal(RigidbodyConstraints2D.None, rb.constraints & RigidbodyConstraints2D.FreezePositionX);
        Assert.Equal(1.5f, rb.velocity.x, 4);
        Assert.True(box.transform.position.x > 1);
        Input.Release(KeyCode.E);
        Engine.Step();
        Assert.False(p.controller.pushing);
        // Releasing E freezes the box's X position and rotation again.
        Assert.Equal(RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation, rb.constraints);

        Assert.False(p.boxStand.enabled);
        // boxStand turns on once the player's box-top detector overlaps the box's collider.
        Scene.Touch(p.boxTop.gameObject, "OnTriggerStay2D", box.GetComponent<Collider2D>());
        Engine.Step();
        Assert.True(p.boxStand.enabled);
    }

    [Fact]
    public void OccupiedHidableBoxIsNotPushable()
    {
        Player p = null;
        Host.Open("Night 1", () => p = new Player());
        var (box, inner) = Box(p, true);
        // With the player inside it the hidable box is not pushable, so E and walking leave it at
        // x = 1.
        Scene.Touch(inner.gameObject, "OnTriggerStay2D", p.stand);
        Input.Press(KeyCode.E);
        Input.SetAxis("Horizontal", 1);
        Engine.Step(2);
        Assert.False(box.pushable);
        Assert.False(p.controller.pushing);
        Assert.Equal(1f, box.transform.position.x);
    }

    [Fact]
    public void TitleMenuSavesContinuesAndStartsNewGame()
    {
        ContinueButton cont = null;
        NewGameButton newGame = null;
        Host.Open("Day 2", () =>
        {
            // The build runs on every load, so the Autosaver exists only in Day 2 and the buttons
            // only in Title.
            if (SceneManager.GetActiveScene().name == "Day 2") Scene.Obj("Saver").AddComponent<Autosaver>().gameObject.SetActive(true);
            if (SceneManager.GetActiveScene().name != "Title") return;
            var o = Scene.Obj("Continue");
            o.AddComponent<Text>();
            cont = Host.Make<ContinueButton>(o);
            newGame = Host.Make<NewGameButton>(Scene.Obj("New Game"));
        });
        Assert.Equal("Day 2", PlayerPrefs.GetString("Scene"));
        SceneManager.LoadScene("Title");
        Engine.Step();
        Assert.Equal("Continue (Day 2)", cont.GetComponent<Text>().text);
        // Continue shows the saved name in its label and loads that scene.
        cont.apply();
        Engine.Step();
        Assert.Equal("Day 2", SceneManager.GetActiveScene().name);

        SceneManager.LoadScene("Title");
        Engine.Step();
        Master.respawnPoint = new Vector3(4, 0, 0);
        // New game loads _Morning 1, resets the save to Day 1 and clears the respawn point set
        // just before.
        newGame.apply();
        Engine.Step();
        Assert.Equal("_Morning 1", SceneManager.GetActiveScene().name);
        Assert.Equal("Day 1", PlayerPrefs.GetString("Scene"));
        Assert.Equal(Vector3.zero, Master.respawnPoint);

        // With no save at all, or none past "Day 1", Continue hides.
        PlayerPrefs.SetString("Scene", "Day 1");
        SceneManager.LoadScene("Title");
        Engine.Step();
        Assert.False(cont.gameObject.activeSelf);
        Engine.Reset();
        // After Engine.Reset a fresh sceneLoaded handler builds only the Continue button for the
        // next Title load, which still finds Day 1 saved.
        SceneManager.sceneLoaded += (s, m) => { var o = Scene.Obj("Continue"); o.AddComponent<Text>(); cont = Host.Make<ContinueButton>(o); };
        SceneManager.LoadScene("Title");
        Engine.Step();
        Assert.False(cont.gameObject.activeSelf);
        Assert.Equal("Day 1", PlayerPrefs.GetString("Scene"));
    }

    [Fact]
    public void ChangesLevelsAndTeleports()
    {
        StartNewLevel next = null;
        // Leaving Night 2 for Day 3 clears the respawn point. The second apply, made from Day 3,
        // keeps it.
        Host.Open("Night 2", () => next = Host.Make<StartNewLevel>(Scene.Obj("Exit"), ("levelName", "Day 3")));
        Master.respawnPoint = new Vector3(4, 0, 0);
        next.apply();
        Engine.Step();
        Assert.Equal("Day 3", SceneManager.GetActiveScene().name);
        Assert.Equal(Vector3.zero, Master.respawnPoint);

        // Leaving a scene that is not a night keeps the respawn point.
        Master.respawnPoint = new Vector3(4, 0, 0);
        next.apply();
        Engine.Step();
        Assert.Equal(new Vector3(4, 0, 0), Master.respawnPoint);

        // returnToDream loads the named scene.
        Host.Make<Master>(Scene.Obj("Master")).returnToDream("Night 2");
        Engine.Step();
        Assert.Equal("Night 2", SceneManager.GetActiveScene().name);

        var traveler = Scene.Obj("Traveler", 1, 1);
        Host.Make<Teleporter>(Scene.Obj("Teleporter"), ("traveler", traveler), ("destination", Scene.Obj("Door", 7, 2))).apply();
        // Teleporter.apply moves the traveler at once, without a step.
        Assert.Equal(new Vector3(7, 2, 0), traveler.transform.position);
    }

    [Fact]
    public void FadesTheScreenAndSprites()
    {
        Host.Open("Night 1", () => { new Player(); new Dialogue(); });
        var screen = Scene.Obj("Fader");
        var image = screen.AddComponent<Image>();
        var fade = Host.Make<Fade>(screen, ("fadesInAtStart", true));
        Engine.Step();
        // The opening fade starts fully covered and loses 0.02 alpha per step, so it is clear
        // after about 50 steps.
        Assert.Equal(0.98f, image.color.a, 3);
        Engine.Step(51);
        Assert.True(image.color.a <= 0);

        var traveler = Scene.Obj("Traveler");
        var teleport = Host.Make<Teleporter>(Scene.Obj("Teleporter"), ("traveler", traveler), ("destination", Scene.Obj("Door", 7, 2)));
        // doFade covers the screen within about 48 steps and teleports after that. It then clears
        // within about 50 more.
        fade.doFade(teleport);
        Engine.Step(47);
        Assert.True(image.color.a > 0.9f);
        Assert.Equal(Vector3.zero, traveler.transform.position);
        Engine.Step(10);
        Assert.Equal(new Vector3(7, 2, 0), traveler.transform.position);
        Engine.Step(52);
        Assert.True(image.color.a <= 0);

        // The screen stays covered while the message is open; the action waits for it to end.
        foreach (bool withAction in new[] { false, true })
        {
            var msg = Dialogue.Message<StatementMessage>(("content", "Hm"), ("next", Dialogue.Message<LeafMessage>()));
            traveler.transform.position = Vector3.zero;
            // Both message fades hold full cover until E dismisses the message; only the
            // MessageAction variant then teleports.
            if (withAction) fade.doMessageActionFade(Host.Make<MessageAction>(Scene.Obj("Then"), ("msg", msg), ("action", teleport)));
            else fade.doMessageFade(msg);
            Engine.Step(100);
            Assert.True(image.color.a >= 1 && msg.messageStarted);
            Assert.Equal(Vector3.zero, traveler.transform.position);
            Host.Key(KeyCode.E, 1);
            Assert.Equal(withAction ? new Vector3(7, 2, 0) : Vector3.zero, traveler.transform.position);
            Engine.Step(52);
            Assert.True(image.color.a <= 0);
        }

        // Asked for while the scene's opening fade-out runs, a fade still covers the screen and acts.
        var late = Scene.Obj("Fader 2");
        late.AddComponent<Image>();
        Host.Make<Fade>(late, ("fadesInAtStart", true));
        traveler.transform.position = Vector3.zero;
        Engine.Step(25);
        // doFade is asked for 25 steps into the opening fade-out, and the teleport still happens
        // within 30 steps.
        late.GetComponent<Fade>().doFade(teleport);
        Engine.Step(30);
        Assert.Equal(new Vector3(7, 2, 0), traveler.transform.position);

        var sprite = Scene.Obj("Ghost").AddComponent<SpriteRenderer>();
        Host.Make<FadeIntoExistence>(sprite.gameObject);
        Engine.Step(10);
        // Alpha rises 0.02 per step, so 10 steps give 0.2.
        Assert.Equal(0.2f, sprite.color.a, 3);

        var group = Scene.Obj("Group");
        var child = Scene.Obj("Child", 0, 0, "Untagged", group).AddComponent<SpriteRenderer>();
        var grandchild = Scene.Obj("Grandchild", 0, 0, "Untagged", child.gameObject).AddComponent<SpriteRenderer>();
        var other = Scene.Obj("Other", 0, 0, "Untagged", group);
        // The child and grandchild sprites under the group fade together. The listed child and
        // Other stay active through 50 steps and are inactive after 101.
        var fader = Host.Make<FadeSprites>(group, ("objectToFade", group), ("objectsToDestroy", new List<GameObject> { child.gameObject, other }), ("totalTime", 0.5f));
        Engine.Step();
        fader.fadeAllSprites();
        Engine.Step(50);
        Assert.Equal(0.51f, child.color.a, 3);
        Assert.Equal(0.51f, grandchild.color.a, 3);
        Assert.True(child.gameObject.activeSelf && other.activeSelf);
        Engine.Step(51);
        Assert.False(child.gameObject.activeSelf || other.activeSelf);
    }

    [Fact]
    public void PausesAndQuits()
    {
        PauseHandler pause = null;
        GameObject menu = null;
        Host.Open("Night 1", () =>
        {
            menu = Scene.Obj("Menu");
            pause = Host.Make<PauseHandler>(Scene.Obj("Pause"), ("pauseMenu", menu));
        });
        Assert.False(menu.activeSelf);
        Input.Press(KeyCode.Escape);
        // Escape shows the menu and sets timeScale to 0; Unpause hides it and restores 1.
        Engine.Step();
        Assert.True(menu.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        pause.Unpause();
        Assert.False(menu.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        bool quit = false;
        // Quit is observed through the Application.quitting event.
        Application.quitting += () => quit = true;
        pause.Quit();
        Assert.True(quit);
    }

    [Fact]
    public void PlatformsMoveFallReturnAndCrush()
    {
        Host.Open("Night 1", () => { });
        var mover = Scene.Obj("Mover");
        var blocked = Scene.Detector(mover, "Bottom", "Player");
        var rb = mover.AddComponent<Rigidbody2D>();
        // xDistance 1 over timeToEnd 0.5 is speed 2: x reaches 1 after 25 steps, and the return
        // trip runs at -2.
        Host.Make<MovingPlatform>(mover, ("xDistance", 1f), ("timeToEnd", 0.5f), ("bottomCollider", blocked));
        Engine.Step(25);
        Assert.Equal(1f, mover.transform.position.x, 1);
        Engine.Step(2);
        Assert.Equal(-2f, rb.velocity.x, 3);
        // A player on the bottom detector holds the platform still.
        Host.Contact(blocked.gameObject, "OnTriggerStay2D", "Player");
        Engine.Step();
        float x = mover.transform.position.x;
        Engine.Step(5);
        Assert.Equal(x, mover.transform.position.x);

        var faller = Scene.Obj("Faller", 0, 5);
        var touched = Scene.Detector(faller, "Touched", "Player");
        var top = Scene.Detector(faller, "Top", "Box");
        var body = faller.AddComponent<Rigidbody2D>();
        // The platform starts falling once touched, and 26 steps after the touch began it is back
        // at (0, 5) with zero velocity.
        Host.Make<FallingPlatform>(faller, ("playerDetector", touched), ("respawnTime", 0.5f), ("fallGravity", 10f), ("topCollider", top));
        Host.Contact(touched.gameObject, "OnTriggerStay2D", "Player");
        Engine.Step(10);
        Host.Contact(touched.gameObject, "OnTriggerExit2D", "Player");
        Assert.Equal(-1.8f, body.velocity.y, 3);
        Assert.True(faller.transform.position.y < 5);
        Engine.Step(16);
        Assert.Equal(new Vector3(0, 5, 0), faller.transform.position);
        Assert.Equal(Vector2.zero, body.velocity);

        // Hidden when hit on top, it still comes back after respawnTime.
        Host.Contact(touched.gameObject, "OnTriggerStay2D", "Player");
        // A box on the top detector deactivates the platform, and it reappears at its start within
        // 25 steps.
        Host.Contact(top.gameObject, "OnTriggerStay2D", "Box");
        Engine.Step();
        Assert.False(faller.activeSelf);
        Host.Contact(top.gameObject, "OnTriggerExit2D", "Box");
        Host.Contact(touched.gameObject, "OnTriggerExit2D", "Player");
        Engine.Step(25);
        Assert.True(faller.activeSelf);
        Assert.Equal(new Vector3(0, 5, 0), faller.transform.position);

        var crushable = Scene.Obj("Crate");
        var crush = Scene.Detector(crushable, "Crush", "Ground");
        Host.Make<Crushed>(crush.gameObject);
        crushable.SetActive(true);
        Engine.Step();
        Assert.True(crushable != null);
        // Ground entering the crush detector destroys the crate, which Unity's null comparison
        // then reports as null.
        Host.Contact(crush.gameObject, "OnTriggerStay2D", "Ground");
        Engine.Step();
        Assert.True(crushable == null);
    }

    [Fact]
    public void SpritesFlipBobAndCopyThePlayer()
    {
        Player p = null;
        Host.Open("Night 1", () => p = new Player());
        var flip = Scene.Obj("Flip");
        var sprite = flip.AddComponent<SpriteRenderer>();
        Host.Make<FlipSprite>(flip);
        // FlipSprite follows the sign of the x scale: -1 flips the sprite, 2 does not.
        flip.transform.localScale = new Vector3(-1, 1, 1);
        Engine.Step();
        Assert.True(sprite.flipX);
        flip.transform.localScale = new Vector3(2, 1, 1);
        Engine.Step();
        Assert.False(sprite.flipX);

        var indicator = Host.Make<IndicatorMovement>(Scene.Obj("Indicator"), ("height", 1f), ("speed", 6.2832f));
        Engine.Step(13);
        // The indicator bobs vertically and after 50 steps in all is back near 0.
        Assert.Equal(0.15f, indicator.transform.position.y, 2);
        Engine.Step(37);
        Assert.Equal(0f, indicator.transform.position.y, 1);

        var silhouette = Scene.Obj("Silhouette");
        var anim = silhouette.AddComponent<Animator>();
        Host.Make<SilhouetteAnimation>(silhouette, ("playerScript", p.controller));
        // Walking while crouched sets Moving and Crawling on the silhouette's animator but not
        // Climbing or Pushing.
        Input.SetAxis("Horizontal", 1);
        Input.Press(KeyCode.S);
        Engine.Step(2);
        Assert.True(anim.GetBool("Moving") && anim.GetBool("Crawling"));
        Assert.False(anim.GetBool("Climbing") || anim.GetBool("Pushing"));
    }
}
