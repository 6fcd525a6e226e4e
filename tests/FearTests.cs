/*
 * Drives the fear, enemy and sound components through counted frames and checks the numbers they
 * produce, with each Engine.Step counting as 0.02 s of game time. Open passes Host.Open a build
 * callback that runs on every scene load. It creates a fresh Player with the given sounds,
 * activates a camera, then runs the test's own setup, so a later load in the same test rebuilds
 * all of it and reassigns p. Fear and Sight set up enemies. The tests then move objects, send
 * contacts and read fear, light, audio and rigidbody values after set step counts.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FearTests
{
    Player p;

    // The player, a camera, then what more the scene holds.
    void Open(System.Action more, params string[] sounds)
    {
        // Host.Open subscribes this lambda to every sceneLoaded, so a death scene or a reload also
        // constructs a new Player with the same sounds and replaces the field.
        Host.Open("Night 1", () =>
        {
            p = new Player(0, 0, sounds);
            Scene.Obj("Main Camera", 0, 0, "MainCamera").SetActive(true);
            more();
        });
    }

    // An enemy whose fear bands are 8, 4 and 2 around it.
    FearBuildup Fear(EnemyAI ai, float x)
    {
        ai.transform.position = new Vector3(x, 0, 0);
        // Only the outer band is configured here; FearFollowsChaseBandsAndWallsBlockSight places
        // the enemy inside 2, 4 and 8 and outside all of them to measure the rate for each
        // position.
        ai.increasingFearRadius = 8;
        ai.target = p.go;
        // The three Agro values are the per-second chase rates measured later: 10 in the outer
        // band, 20 in the middle one and 40 in the closest. hitByEnemy is the level a hit brings
        // fear to, 60 in the first test.
        return Host.Make<FearBuildup>(ai.gameObject, ("AI", ai), ("nearEnemyDistance", 3f), ("nearEnemy", 5f),
            ("farAgro", 10f), ("midAgro", 20f), ("closeAgro", 40f), ("hitByEnemy", 60f));
    }

    SightEnemyAI Sight(float x)
    {
        // Tagged Enemy and put on layer 10; the graphics and cast point objects are created as its
        // children.
        var o = Scene.Obj("Shadow", x, 0, "Enemy");
        o.layer = 10;
        o.AddComponent<Animator>();
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<Seeker>();
        // castPoint sits 0.6 units left of the body. The 0.5 s patrol and confusion times equal 25
        // steps of 0.02 s, which the sight tests' step counts follow.
        return Host.Make<SightEnemyAI>(o, ("enemyGFX", Scene.Obj("Graphics", x, 0, "Untagged", o).transform),
            ("castPoint", Scene.Obj("Cast Point", x - 0.6f, 0, "Untagged", o).transform), ("patrolingTime", 0.5f), ("patrolingVelocity", 1f), ("confusedTime", 0.5f));
    }

    [Fact]
    public void FearRisesNearEnemiesJumpsOnHitsAndDrains()
    {
        FearBuildup near = null, other = null;
        Open(() =>
        {
            // near is at x = 2, inside the bands. other is at x = 30, beyond its outer radius of
            // 8, so only near reports nearPlayer.
            near = Fear(Scene.Add<EnemyAI>(Scene.Obj("Enemy", 0, 0, "Enemy")), 2);
            other = Fear(Scene.Add<EnemyAI>(Scene.Obj("Enemy 2", 0, 0, "Enemy")), 30);
        });
        Engine.Step(9);
        Assert.Equal(1f, p.fear.fear, 3);
        Assert.True(near.nearPlayer && !other.nearPlayer);

        // With near moved to x = 40 no enemy is close, and the fear gained drains back to 0 within
        // 5 steps.
        near.transform.position = new Vector3(40, 0, 0);
        Engine.Step(5);
        Assert.Equal(0f, p.fear.fear, 3);

        p.fear.fear = 50;
        // With the drain rate zeroed, fear stays at 50, so the bar, lights and audio are read at a
        // fixed value.
        Engine.Set(p.fear, "fearDecreaseRate", 0f);
        Engine.Step();
        Assert.Equal(50f, p.bar.value);
        Assert.Equal(0.3414f, p.light.intensity, 3);
        Assert.Equal(0.7f, p.lightFG.intensity, 3);
        // Heartbeat and tone volumes are asserted as the complement of the light intensity, so
        // they rise as the light dims.
        Assert.Equal(1 - 0.3414f, p.heartbeat.volume, 3);
        Assert.Equal(1 - 0.3414f, p.tone.volume, 3);

        // The bully at (1, 1) is √2 ≈ 1.41 from the player, inside radius 3. At 10 per second over
        // two 0.02 s steps, fear goes from 50 to 50.4.
        Host.Make<BullyFear>(Scene.Obj("Bully", 1, 1), ("radius", 3f), ("increaseBy", 10f));
        Engine.Step(2);
        Assert.Equal(50.4f, p.fear.fear, 3);

        var hazard = Host.Make<JustMoveRight>(Scene.Obj("Wall of Hands", -10, 0), ("speed", 3f));
        hazard.gameObject.AddComponent<Rigidbody2D>();
        Engine.Step(2);
        // -9.94 is -10 plus 0.06, the distance speed 3 covers in one 0.02 s step, so only one of
        // the two steps moves it.
        Assert.Equal(-9.94f, hazard.transform.position.x, 3);
        Scene.Touch(near.gameObject, "OnCollisionEnter2D", p.stand);
        // The hit takes fear from 50.4 to 60, the hitByEnemy value, rather than adding 60 to it.
        Assert.Equal(60f, p.fear.fear);
        Host.Contact(p.go, "OnTriggerEnter2D", "Instadeath");
        // An Instadeath contact sets fear to 999, and the moving hazard's touch below sets it to
        // 1000.
        Assert.Equal(999f, p.fear.fear);
        Scene.Touch(hazard.gameObject, "OnTriggerEnter2D", p.stand);
        Assert.Equal(1000f, p.fear.fear);
        // old keeps the first Player's references because a scene load caused by lethal fear would
        // rerun the build and reassign p.
        var old = p;
        Engine.Step();
        Assert.Equal(0.0086f, old.light.intensity, 3);
        Assert.Equal(0.2f, old.lightFG.intensity, 3);
        Assert.Equal(1 - 0.0086f, old.heartbeat.volume, 3);
    }

    [Fact]
    public void DiesOfFearOnlyAtNight()
    {
        // Each night scene should lead to its numbered death scene at fear 100, while Day 1 is
        // expected to stay loaded.
        foreach (var (scene, death) in new[] { ("Night 1", "Death 1"), ("Night 2", "Death 2"), ("Night 3", "Death 3"), ("Day 1", "Day 1") })
        {
            // The name check stops the death scene's load from constructing another Player and
            // replacing the one whose fear is set.
            Host.Open(scene, () => { if (SceneManager.GetActiveScene().name == scene) p = new Player(); });
            Engine.Set(p.fear, "fearDecreaseRate", 0f);
            p.fear.fear = 100;
            Engine.Step(2);
            Assert.Equal(death, SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void HidesOnlyWhileEveryDetectorCollides()
    {
        FearBuildup enemy = null;
        Open(() => enemy = Fear(Scene.Add<EnemyAI>(Scene.Obj("Enemy", 0, 0, "Enemy")), 2));
        var second = Scene.Detector(p.go, "Shadow Detector 2", "Shadow");
        // The hide component's list is replaced with both detectors, so hiding needs both of them
        // to report a Shadow contact.
        Engine.Set(p.hide, "colls", new List<CollisionDetector> { p.shadow, second });
        // A shadow contact on only the first detector leaves the player unhidden, still on layer
        // 0.
        Host.Contact(p.shadow.gameObject, "OnTriggerStay2D", "Shadow");
        Engine.Step();
        Assert.False(p.hide.hidden);
        Assert.Equal(0, p.go.layer);
        Host.Contact(second.gameObject, "OnTriggerStay2D", "Shadow");
        p.fear.fear = 10;
        Engine.Step(5);
        // Once both detectors stay in shadow the player is hidden and moves to layer 12, yet the
        // enemy at x = 2 still counts as near.
        Assert.True(p.hide.hidden && enemy.nearPlayer);
        Assert.Equal(12, p.go.layer);
        // While hidden, fear stays at 10 over 5 steps next to the enemy, and the collision below
        // adds nothing either.
        Assert.Equal(10f, p.fear.fear);
        Scene.Touch(enemy.gameObject, "OnCollisionEnter2D", p.stand);
        Assert.Equal(10f, p.fear.fear);
    }

    [Fact]
    public void SightEnemyPatrolsChasesWhatItSeesAndGetsConfused()
    {
        SightEnemyAI enemy = null;
        Open(() => enemy = Sight(10));
        // With the controller off and velocity zeroed, the player stays put at x = 20, to the
        // enemy's right.
        p.controller.enabled = false;
        p.go.transform.position = new Vector3(20, 0, 0);
        p.rb.velocity = Vector2.zero;
        var rb = enemy.GetComponent<Rigidbody2D>();
        var anim = enemy.GetComponent<Animator>();
        // Patrolling left, it does not see the player on its right; turned right, it does and chases.
        Engine.Step(6);
        Assert.True(enemy.patroling && !enemy.chasing);
        // Velocity is zeroed so the next step shows what the patrol sets: -1, the patrol speed,
        // heading left.
        rb.velocity = Vector2.zero;
        Engine.Step();
        Assert.Equal(-1f, rb.velocity.x);
        // 25 steps are 0.5 s, the patrol time. After it the patrol turns right, the player comes
        // into view and the chase speed exceeds 1.
        Engine.Step(25);
        Assert.True(enemy.chasing && !enemy.patroling);
        Assert.True(rb.velocity.x > 1);

        // A wall between them, or the player hidden, loses the player: the enemy stands confused, then patrols again.
        Engine.Step(30);
        // The wall at x = 19 stands between the chasing enemy and the player at 20.
        var wall = Host.Make<Collider2D>(Scene.Obj("Wall", 19, 0));
        Engine.Step(27);
        // While confused the enemy stands still. 25 more steps, its 0.5 s confusedTime, end the
        // confusion and restart the leftward patrol.
        Assert.True(!enemy.chasing && anim.GetBool("Confused"));
        Assert.Equal(0f, rb.velocity.x);
        Engine.Step(25);
        Assert.True(enemy.patroling && !anim.GetBool("Confused"));
        Assert.Equal(-1f, rb.velocity.x);

        wall.gameObject.SetActive(false);
        Engine.Step(55);
        Assert.True(enemy.chasing);
        // Hiding the player through the shadow detector breaks the chase the same way the wall
        // did.
        Host.Contact(p.shadow.gameObject, "OnTriggerStay2D", "Shadow");
        Engine.Step(27);
        Assert.True(!enemy.chasing && anim.GetBool("Confused"));
        Engine.Step(25);
        Assert.False(anim.GetBool("Confused"));
        Assert.Equal(-1f, rb.velocity.x);
    }

    [Fact]
    public void SoundEnemyHearsChasesSleepsAndIsLured()
    {
        SoundEnemyAI enemy = null;
        Open(() =>
        {
            var o = Scene.Obj("Listener", 2, 0, "Enemy");
            o.AddComponent<Rigidbody2D>();
            // Threshold 1 and dampening 0.8 per unit: at a distance of about 2, walking noise 3
            // arrives as 3 × 0.64 = 1.92, above the threshold.
            Scene.Add<SoundEnemy>(o, ("hearingThreshold", 1f), ("soundDampenMultiplier", 0.8f));
            enemy = Host.Make<SoundEnemyAI>(o, ("speed", 4f));
        });
        var se = enemy.GetComponent<SoundEnemy>();
        var rb = enemy.GetComponent<Rigidbody2D>();
        Engine.Step(5);
        Assert.False(enemy.chasing);
        Assert.Equal(10, enemy.gameObject.layer);
        // A tiny horizontal input still counts as walking and makes noise 3, though the player
        // barely moves.
        Input.SetAxis("Horizontal", 0.01f);
        Engine.Step(3);
        // The heard level is the noise, 3, damped by 0.8 for each unit between the listener and
        // the player.
        Assert.Equal(3 * Mathf.Pow(0.8f, se.transform.position.x - p.pos.x), se.currentSound, 2);
        Assert.True(enemy.chasing);
        // Chasing at speed 4 toward the player on its left gives -4.
        Assert.Equal(-4f, rb.velocity.x);

        Input.SetAxis("Horizontal", 0);
        // After the noise stops, the chase holds for 99 steps and is over by 104, about two
        // seconds, leaving the enemy still.
        Engine.Step(99);
        Assert.True(enemy.chasing);
        Engine.Step(5);
        Assert.False(enemy.chasing);
        Assert.Equal(0f, rb.velocity.x);

        // The lure at x = 20 pulls the enemy right at speed 4 for 0.5 s. 30 steps (0.6 s) later it
        // heads left toward the player again.
        enemy.changeTarget(Scene.Obj("Lure", 20, 0), 0.5f);
        Engine.Step(2);
        Assert.True(enemy.chasing);
        Assert.Equal(4f, rb.velocity.x);
        Engine.Step(30);
        Assert.Equal(-4f, rb.velocity.x);

        p.fear.fear = 20;
        Scene.Touch(enemy.gameObject, "OnCollisionEnter2D", p.stand);
        // This enemy's touch adds 100 to fear, unlike the FearBuildup hit, which brings it to 60.
        Assert.Equal(120f, p.fear.fear);
    }

    [Fact]
    public void WallsDampenTheSoundOnEitherSide()
    {
        SoundEnemy se = null;
        Open(() => se = Host.Make<SoundEnemy>(Scene.Obj("Listener", 2, 0), ("soundDampenMultiplier", 0.8f)));
        p.controller.enabled = false;
        // Noise is fixed at 3 with the controller off, so only distance and the wall change what
        // is heard.
        p.controller.sound = 3;
        foreach (float x in new[] { 2f, -2f })
        {
            se.transform.position = new Vector3(x, p.pos.y, 0);
            // The wall is at the midpoint, x = ±1, so it lies between the listener at ±2 and the
            // player on either side.
            var wall = Host.Make<Collider2D>(Scene.Obj("Wall", x / 2, 0, "Ground"));
            Engine.Step();
            // 3 damped over two units (0.8² = 0.64) and halved by the wall gives 0.96.
            Assert.Equal(3 * 0.64f * 0.5f, se.currentSound, 3);
            wall.gameObject.SetActive(false);
        }
    }

    [Fact]
    public void BossTeddyChasesFromWaypointToWaypoint()
    {
        BossTeddyAI boss = null;
        Open(() =>
        {
            Host.Make<TriggerScript>(Scene.Obj("Checkpoint", -5, 0, "Checkpoint"));
            // Boss() builds six waypoints at (10 + 2n, n). The Player gets the sounds Night 3 and
            // Chase.
            boss = LevelTests.Boss();
        }, "Night 3", "Chase");
        p.controller.enabled = false;
        // Night 3 is started by hand so that StartChase's swap to Chase can be seen.
        p.sounds.playSound("Night 3");
        var rb = boss.GetComponent<Rigidbody2D>();
        Engine.Step(2);
        // The boss is moved onto the first waypoint, (10, 0), with its collider off.
        Assert.Equal(new Vector3(10, 0, 0), boss.transform.position);
        Assert.False(boss.GetComponent<Collider2D>().enabled);
        boss.StartChase();
        Engine.Step(2);
        Assert.False(Host.Playing(p, "Night 3"));
        Assert.True(Host.Playing(p, "Chase"));
        // After StartChase the collider stays off through 147 steps and is on by step 152, about
        // three seconds.
        Engine.Step(145);
        Assert.False(boss.GetComponent<Collider2D>().enabled);
        Engine.Step(5);
        Assert.True(boss.GetComponent<Collider2D>().enabled);

        // Half a second to the leg's trigger halfway: the next leg takes a second.
        p.go.transform.position = new Vector3(10, 0, 0);
        Engine.Step(25);
        p.go.transform.position = new Vector3(11, 0, 0);
        Engine.Step();
        Assert.Equal(1, boss.i);
        // Each leg spans (2, 1), for example (12, 1) to (14, 2), so covering it in the second that
        // the comment above describes gives velocity (2, 1).
        Assert.Equal(2f, rb.velocity.x, 1);
        Assert.Equal(1f, rb.velocity.y, 1);

        // The player runs on; on the last leg the teddy arrives first and waits there, facing on.
        var errors = new System.IO.StringWriter();
        var stderr = System.Console.Error;
        // Console.Error is redirected to a StringWriter so the run can assert that nothing was
        // written to stderr while the player outruns the boss. The original writer is restored
        // before the assert.
        System.Console.SetError(errors);
        foreach (var x in new[] { 12f, 13, 14, 15, 16, 17, 18, 19 })
        {
            p.go.transform.position = new Vector3(x, 0, 0);
            Engine.Step();
        }
        Engine.Step(50);
        System.Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
        Assert.Equal(5, boss.i);
        Assert.Equal(Vector2.zero, rb.velocity);
        Assert.Equal(new Vector3(2, 2, 1), boss.transform.localScale);
    }

    [Fact]
    public void FearFollowsChaseBandsAndWallsBlockSight()
    {
        FearBuildup fear = null;
        SightEnemyAI enemy = null;
        Open(() =>
        {
            fear = Fear(Scene.Add<EnemyAI>(Scene.Obj("Enemy", 0, 0, "Enemy")), 0);
            enemy = Sight(10);
        });
        p.controller.enabled = false;
        // Marking the EnemyAI as chasing switches fear to the chase rate for each distance band.
        fear.GetComponent<EnemyAI>().chasing = true;
        Engine.Set(p.fear, "fearDecreaseRate", 0f);
        // Each step adds rate × 0.02 to fear: at x = 3, inside the band of 4, 20 per second adds
        // 0.4; at -9, beyond the outer radius 8, nothing is added.
        foreach (var (x, rate) in new[] { (1f, 40f), (3f, 20f), (6f, 10f), (-9f, 0f) })
        {
            fear.transform.position = new Vector3(x, 0, 0);
            float before = p.fear.fear;
            Engine.Step();
            Assert.Equal(before + rate * 0.02f, p.fear.fear, 3);
        }
        Assert.False(fear.nearPlayer);

        p.go.transform.position = new Vector3(5, 0, 0);
        // The wall at x = 7 sits between the player at 5 and the sight enemy at 10, so there is no
        // chase after 30 steps; two steps after the wall is removed, there is.
        var wall = Host.Make<Collider2D>(Scene.Obj("Wall", 7, 0));
        Engine.Step(30);
        Assert.False(enemy.chasing);
        wall.gameObject.SetActive(false);
        Engine.Step(2);
        Assert.True(enemy.chasing);
    }

    [Fact]
    public void PlaysSoundsByNameFollowingTheirSource()
    {
        Open(() => { }, "Step", "Night 1");
        var sc = p.sounds;
        // Effect volume is asserted as master × effect multiplier × the sound's volume: 0.8 × 0.5
        // × 0.5 = 0.2.
        sc.fxVolumeMultiplier = 0.5f;
        sc.masterVolume = 0.8f;
        var step = sc.sounds.Find(s => s.soundName == "Step");
        step.volume = 0.5f;
        // 4410 samples at 44100 Hz last 0.1 s, five steps. By six steps the effect's object is
        // gone and the list is back to count + 1, the music alone.
        step.clip = AudioClip.Create("Step", 4410, 1, 44100, false);
        int count = sc.allAudioSources.Count;
        // An unknown name adds no audio source.
        sc.playSound("Nothing");
        Assert.Equal(count, sc.allAudioSources.Count);
        sc.playSound("Step");
        // The radio at x = 5 is given as the music's source and yields the pan of 0.45 read below.
        // The effect, played without a source, is parented to AudioPlayer.
        sc.playSound("Night 1", Scene.Obj("Radio", 5, 0));
        Engine.Step();
        var fx = GameObject.Find("Step Audio").GetComponent<AudioSource>();
        var music = GameObject.Find("Night 1 Audio").GetComponent<AudioSource>();
        Assert.Same(GameObject.Find("AudioPlayer").transform, fx.transform.parent);
        Assert.Equal(0.2f, fx.volume, 3);
        Assert.Equal(0.4f, music.volume, 3);
        Assert.Equal(0.45f, music.panStereo, 3);
        Engine.Step(6);
        Assert.True(fx == null);
        Assert.Equal(count + 1, sc.allAudioSources.Count);
        // stopMusic removes the music's object, and the list returns to its starting count.
        sc.stopMusic();
        Engine.Step();
        Assert.True(music == null);
        Assert.Equal(count, sc.allAudioSources.Count);
    }

    [Fact]
    public void SwitchesMusicWithFadesAndSetsVolumesFromSliders()
    {
        MusicPlayer music = null;
        MasterSoundController mixer = null;
        Open(() =>
        {
            music = Host.Make<MusicPlayer>(Scene.Obj("Music"), ("firstMusic", p.sounds.sounds.Find(s => s.name == "Night 1")));
            mixer = Host.Make<MasterSoundController>(Scene.Obj("Mixer"), ("masterVolume", Scene.Obj("Master").AddComponent<Slider>()),
                ("musicVolume", Scene.Obj("Music").AddComponent<Slider>()), ("fxVolume", Scene.Obj("FX").AddComponent<Slider>()));
            // On Value Changed wired to UpdateSoundFX, as the scene does.
            foreach (var slider in new[] { mixer.masterVolume, mixer.musicVolume, mixer.fxVolume }) slider.onValueChanged.AddListener(v => mixer.UpdateSoundFX());
            (p.sounds.masterVolume, p.sounds.musicVolumeMultiplier, p.sounds.fxVolumeMultiplier) = (0.9f, 0.8f, 0.7f);
        }, "Night 1", "Night 2");
        // The values set in the build do not survive loading: all three read 1.
        Assert.Equal((1f, 1f, 1f), (p.sounds.masterVolume, p.sounds.musicVolumeMultiplier, p.sounds.fxVolumeMultiplier));
        Engine.Step();
        Assert.True(Host.Playing(p, "Night 1"));
        // The switch fades Night 1 to about half volume by 25 steps and stops it by 55. Night 2 is
        // then playing with a fade multiplier under 0.2 that reaches 1 within 50 more steps.
        music.switchMusic(p.sounds.sounds.Find(s => s.name == "Night 2"));
        Engine.Step(25);
        Assert.Equal(0.5f, GameObject.Find("Night 1 Audio").GetComponent<AudioSource>().volume, 2);
        Engine.Step(30);
        Assert.False(Host.Playing(p, "Night 1"));
        Assert.True(Host.Playing(p, "Night 2"));
        Assert.True(p.sounds.musicFadeMultiplier < 0.2f);
        Engine.Step(50);
        Assert.True(p.sounds.musicFadeMultiplier >= 1);

        mixer.masterVolume.value = 0.5f;
        mixer.musicVolume.value = 0.4f;
        mixer.fxVolume.value = 0.2f;
        Engine.Step();
        // Slider changes reach the sound controller through the listeners added in the build.
        // Night 2 at 0.2 equals 0.5 × 0.4, the master and music slider values.
        Assert.Equal((0.5f, 0.4f, 0.2f), (p.sounds.masterVolume, p.sounds.musicVolumeMultiplier, p.sounds.fxVolumeMultiplier));
        Assert.Equal(0.2f, GameObject.Find("Night 2 Audio").GetComponent<AudioSource>().volume, 2);
    }
}
