/*
 * Runs scripted pieces in Night 2: two Animation components moving one box, the teddy-reveal
 * trigger and an object that disables itself. Only the Animation with followedByMessage opens its
 * message, and only after its movement ends. The message then shows the bg, puts "H", the first
 * letter of "Hi", in the text and disables the player controller.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;

public class ScriptedTests
{
    [Fact]
    public void MovesThenShowsFollowUpAndRevealsTeddyAndHidesOnce()
    {
        Player p = null;
        Dialogue d = null;
        GameObject box = null, teddy = null, hidden = null;
        Animation withMessage = null, plain = null;
        EnableTeddy trigger = null;
        Host.Open("Night 2", () =>
        {
            p = new Player();
            d = new Dialogue();
            var msg = Dialogue.Message<StatementMessage>(("content", "Hi"), ("next", Dialogue.Message<LeafMessage>()));
            box = Scene.Obj("Box");
            box.SetActive(true);
            withMessage = Scene.Add<Animation>(box, ("affected", box), ("movementChange", new Vector3(1, 0, 0)), ("time", 0.04f),
                ("followedByMessage", true), ("afterMsg", msg));
            // plain leaves followedByMessage unset, so its afterMsg never opens, as the checks
            // after it confirm.
            plain = Scene.Add<Animation>(box, ("affected", box), ("movementChange", new Vector3(0, 2, 0)), ("time", 0.04f), ("afterMsg", msg));
            teddy = Scene.Obj("Teddy");
            teddy.SetActive(true);
            trigger = Scene.Add<EnableTeddy>(Scene.Obj("Teddy Trigger"), ("teddy", teddy));
            trigger.gameObject.SetActive(true);
            hidden = Scene.Obj("Hidden");
            hidden.AddComponent<LitteralyJustDisables>();
            hidden.SetActive(true);
        });

        plain.apply();
        Engine.Step(3);
        Assert.Equal(new Vector3(0, 3, 0), box.transform.position);
        Assert.False(d.bg.activeSelf);

        withMessage.apply();
        Engine.Step(2);
        Assert.Equal(new Vector3(1.5f, 3, 0), box.transform.position);
        Assert.False(d.bg.activeSelf);
        // The message appears on the step after the movement finishes, not during it.
        Engine.Step();
        Assert.True(d.bg.activeSelf);
        Assert.Equal("H", d.text.text);
        Assert.False(p.controller.enabled);

        Assert.False(teddy.activeSelf);
        // The trigger's touch by the player activates the teddy.
        Scene.Touch(trigger.gameObject, "OnTriggerEnter2D", p.stand);
        Assert.True(teddy.activeSelf);

        Assert.False(hidden.activeSelf);
        // Re-enabling it afterwards sticks, so the object disables itself only once.
        hidden.SetActive(true);
        Assert.True(hidden.activeSelf);
    }
}
