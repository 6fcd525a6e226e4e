/*
 * Checks that touching a checkpoint stores the respawn point and that reloading the scene restores
 * the player there. In Night 3 the same reload also puts the boss back on the chase and resumes
 * the scene's music. Checkpoint and Boss build active objects; the fear tests reuse Boss for its
 * waypoint layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    static TriggerScript Checkpoint(float x, float y)
    {
        var o = Scene.Obj("Checkpoint", x, y, "Checkpoint");
        o.AddComponent<Collider2D>();
        var t = o.AddComponent<TriggerScript>();
        o.SetActive(true);
        return t;
    }

    // Six waypoints from x = 10 on, two apart.
    public static BossTeddyAI Boss()
    {
        var o = Scene.Obj("FinalBoss", 0, 0, "Enemy");
        var steps = new List<GameObject>();
        // Waypoint n sits at (10 + 2n, n), so the list runs from (10, 0) to (20, 5); the five
        // percentTriggers pair with the five legs between the six waypoints.
        for (int n = 0; n < 6; n++) steps.Add(Scene.Obj("Step " + n, 10 + 2 * n, n));
        o.AddComponent<Animator>();
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<Collider2D>();
        var boss = Scene.Add<BossTeddyAI>(o, ("steps", steps), ("percentTriggers", new List<float> { 0.5f, 0.25f, 0.5f, 0.5f, 0.5f }),
            ("speedMultipliers", new List<float> { 1f, 1f, 1f, 1f, 1f, 1f }));
        o.SetActive(true);
        return boss;
    }

    [Fact]
    public void CheckpointKeepsRespawnPointAndBossWaypoint()
    {
        Player p = null;
        TriggerScript checkpoint = null;
        BossTeddyAI boss = null;
        Host.Open("Night 3", () => { p = new Player(0, 0, "Chase"); checkpoint = Checkpoint(5, 1); boss = Boss(); });
        Engine.Step();
        // i is set to 5 before the touch so the reload can show what the checkpoint keeps for the
        // boss.
        boss.i = 5;
        Scene.Touch(checkpoint.gameObject, "OnTriggerEnter2D", p.stand);
        Assert.Equal(new Vector3(5, 1, 0), Master.respawnPoint);

        // Reloaded after a death: the player starts at the checkpoint, the boss one waypoint behind its band, chasing.
        SceneManager.LoadScene("Night 3");
        // The build runs again on this load and creates the new Player and boss that the asserts
        // read.
        Engine.Step();
        Assert.Equal(new Vector3(5, 1, 0), p.pos);
        Assert.Equal(3, boss.i);
        // (16, 3) is the position of waypoint 3.
        Assert.Equal(new Vector3(16, 3, 0), boss.transform.position);
        Engine.Step();
        Assert.True(Host.Playing(p, "Chase"));

        // Host.Open resets the respawn point, and the Night 1 music is not yet playing right after
        // this first load.
        Host.Open("Night 1", () => { p = new Player(0, 0, "Night 1"); checkpoint = Checkpoint(5, 1); });
        Assert.False(Host.Playing(p, "Night 1"));
        Scene.Touch(checkpoint.gameObject, "OnTriggerEnter2D", p.stand);
        SceneManager.LoadScene("Night 1");
        Engine.Step();
        Assert.Equal(new Vector3(5, 1, 0), p.pos);
        Engine.Step();
        Assert.True(Host.Playing(p, "Night 1"));
    }
}
