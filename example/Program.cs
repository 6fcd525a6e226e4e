// The start: plays Unity's part for one night. Its sceneLoaded handler builds each scene as the scene holds its
// objects; the script below steps frames with input and prints what the scripts computed.
using System;
using Pathfinding;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;

// Set by the sceneLoaded handler and read by the script below; the night's variables are replaced
// each time Night 1 is built, and master only when Death 1 is.
Player player = null;
Dialogue dialogue = null;
StatementMessage note = null;
TriggerScript checkpoint = null;
CollisionDetector noteReach = null;
SightEnemyAI enemy = null;
Master master = null;

SceneManager.sceneLoaded += (scene, mode) =>
{
    // Death 1 holds only the Master object, so the night's variables still point at objects that
    // this load has already destroyed.
    if (scene.name == "Death 1")
    {
        var death = Scene.Obj("Master");
        master = death.AddComponent<Master>();
        death.SetActive(true);
        return;
    }
    // Names starting with Night become looping music and the rest become effects, so "Night 1" is
    // music while "Jump" and "Char" are effects.
    player = new Player(0, 0, "Jump", "Char", "Night 1");
    dialogue = new Dialogue();
    note = Dialogue.Message<StatementMessage>(("content", "Don't go out at night."), ("from", "Note"), ("next", Dialogue.Message<LeafMessage>()));
    var camera = Scene.Obj("Main Camera", 0, 0, "MainCamera");
    var checkpointObject = Scene.Obj("Checkpoint", 3, 0, "Checkpoint");
    checkpointObject.AddComponent<Collider2D>();
    checkpoint = checkpointObject.AddComponent<TriggerScript>();
    var item = Scene.Obj("Note", 6, 0);
    noteReach = Scene.Detector(item, "Reach", "Player");
    Scene.Add<MessageItem>(item, ("messageGraphic", Scene.Obj("E Prompt", 6, 1, "Untagged", item)), ("msg", note), ("coll", noteReach));
    var shadow = Scene.Obj("Shadow", 30, 0, "Enemy");
    shadow.layer = 10;
    shadow.AddComponent<Animator>();
    shadow.AddComponent<Rigidbody2D>();
    shadow.AddComponent<Collider2D>();
    shadow.AddComponent<Seeker>();
    enemy = Scene.Add<SightEnemyAI>(shadow, ("enemyGFX", Scene.Obj("Graphics", 30, 0, "Untagged", shadow).transform),
        ("castPoint", Scene.Obj("Cast Point", 29.5f, 0, "Untagged", shadow).transform), ("patrolingTime", 2f), ("patrolingVelocity", 1f), ("confusedTime", 1f));
    Scene.Add<FearBuildup>(shadow, ("AI", enemy), ("nearEnemyDistance", 4f), ("nearEnemy", 5f), ("farAgro", 30f), ("midAgro", 50f), ("closeAgro", 80f), ("hitByEnemy", 100f));
    // Scene.Obj left each root inactive and the children follow their roots, so Awake and OnEnable
    // run only now, with every field above already set.
    foreach (var o in new[] { camera, checkpointObject, item, shadow }) o.SetActive(true);
};

// One frame, then the ground holds the player up as Unity's physics would.
void Frame()
{
    Engine.Step();
    // A frame that ends below y 0 is put back on the ground line with its vertical speed cut, so
    // every fall or jump stops at y 0.
    if (player.pos.y < 0)
    {
        player.go.transform.position = new Vector3(player.pos.x, 0, 0);
        player.rb.velocity = new Vector2(player.rb.velocity.x, 0);
    }
    player.Ground();
}

void Until(Func<bool> done)
{
    // done is checked before each frame, so a condition that is already true runs no frame; 3000
    // frames are 60 s at Engine's 0.02 s per frame.
    for (int frames = 0; !done(); frames++)
    {
        if (frames == 3000) throw new TimeoutException("the night did not go as scripted");
        Frame();
    }
}

void Key(KeyCode key)
{
    // The key is down for exactly one frame, so it reads as a single press.
    Input.Press(key);
    Frame();
    Input.Release(key);
}

// The handler builds the scene when the next Frame starts, and its scripts' Start runs in that
// same frame.
SceneManager.LoadScene("Night 1");
Frame();
Console.WriteLine($"Night 1 loaded: player at {player.pos}, fear {player.fear.fear:F1}");

Input.SetAxis("Horizontal", 1);
Until(() => player.pos.x >= 3);
// Touch plays the trigger contact: the checkpoint stores its own position (3, 0) as the respawn
// point, and because this scene has no FinalBoss, no boss index is saved.
Scene.Touch(checkpoint.gameObject, "OnTriggerEnter2D", player.stand);
Console.WriteLine($"walked right to the checkpoint: player at {player.pos}, respawn point {Master.respawnPoint}");

Until(() => player.pos.x >= 6);
Input.SetAxis("Horizontal", 0);
// The note's Reach detector is told that the standing collider is inside it, as a trigger stay
// would report, before E is pressed.
Scene.Touch(noteReach.gameObject, "OnTriggerStay2D", player.stand);
Key(KeyCode.E);
Until(() => dialogue.dd.hasCompleteMessage(note.content));
Console.WriteLine($"pressed E at the note: {dialogue.sayerText.text} says \"{dialogue.text.text}\", player control {player.controller.enabled}");

float readUntil = Time.time + 0.5f;
Until(() => Time.time >= readUntil);
Key(KeyCode.E);
Console.WriteLine($"closed the dialogue with a key: box shown {dialogue.bg.activeSelf}, player control {player.controller.enabled}");

Input.SetAxis("Horizontal", 1);
Until(() => enemy.chasing);
Input.SetAxis("Horizontal", 0);
Console.WriteLine($"walked on until the enemy saw the player: player at {player.pos}, enemy at {enemy.transform.position}, fear {player.fear.fear:F1}");

// Nothing is pressed here: frames run until some script loads another scene, and the loop throws
// after 3000 frames if none does.
Until(() => SceneManager.GetActiveScene().name != "Night 1");
Console.WriteLine($"fear reached {player.fear.fear:F1}: scene {SceneManager.GetActiveScene().name}");

// Master.respawnPoint is static, so it outlives both loads; this Frame rebuilds Night 1 through
// the handler, and player now names the new Player.
master.returnToDream("Night 1");
Frame();
Console.WriteLine($"returned to the dream: scene {SceneManager.GetActiveScene().name}, player respawned at {player.pos}");
