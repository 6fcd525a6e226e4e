/*
 * Drives the player with input and checks speed, facing, colliders and noise after each move. One
 * step is 0.02 s, so walking at 5 moves 0.1 units.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WalksCrouchesJumpsAndMakesNoise()
    {
        Player p = null;
        Host.Open("Day 1", () => p = new Player(0, 0, "Jump"));
        p.Ground();
        Input.SetAxis("Horizontal", 1);
        Engine.Step();
        Assert.Equal(5f, p.rb.velocity.x);
        Assert.Equal(0.1f, p.pos.x, 4);
        // Facing right shows as an x scale of -1.
        Assert.Equal(-1f, p.go.transform.localScale.x);
        Assert.Equal(3f, p.controller.sound);

        Input.SetAxis("Horizontal", -1);
        Input.Press(KeyCode.S);
        Engine.Step();
        // Crouching halves the walk to 2.5 and cuts the noise to 1.
        Assert.Equal(-2.5f, p.rb.velocity.x);
        Assert.Equal(1f, p.go.transform.localScale.x);
        Assert.True(p.crouch.enabled && !p.stand.enabled && p.controller.crouching);
        Assert.Equal(1f, p.controller.sound);

        Input.Release(KeyCode.S);
        Input.Press(KeyCode.Space);
        Engine.Step();
        Assert.Equal(9.9f, p.rb.velocity.y, 3);
        Assert.True(p.stand.enabled && !p.crouch.enabled);
        // Jump noise 5 adds to the walking noise 3.
        Assert.Equal(3f + 5f, p.controller.sound);
        Engine.Step();
        // The jump sound is checked a step later.
        Assert.True(Host.Playing(p, "Jump"));
    }
}
