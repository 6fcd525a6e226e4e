using System;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    /// <summary>A fresh engine that builds the scene through build each time it loads, then loads name.</summary>
    public static void Open(string name, Action build)
    {
        Engine.Reset();
        Master.respawnPoint = Vector3.zero;
        SceneManager.sceneLoaded += (scene, mode) => build();
        SceneManager.LoadScene(name);
        Engine.Step();
    }

    /// <summary>Adds T to o with its fields set, then activates o.</summary>
    public static T Make<T>(GameObject o, params (string field, object value)[] fields) where T : Component
    {
        var c = Scene.Add<T>(o, fields);
        o.SetActive(true);
        return c;
    }

    /// <summary>Sends target a trigger or collision message from a collider tagged tag.</summary>
    public static void Contact(GameObject target, string message, string tag)
    {
        Scene.Touch(target, message, Scene.Collider(Scene.Obj(tag, 0, 0, tag), tag, tag));
    }

    /// <summary>Presses key for one frame, then steps frames more.</summary>
    public static void Key(KeyCode key, int frames = 0)
    {
        Input.Press(key);
        Engine.Step();
        Input.Release(key);
        Engine.Step(frames);
    }

    public static bool Playing(Player p, string sound) =>
        p.sounds.allAudioSources.Exists(a => a != null && a.name == sound + " Audio" && a.GetComponent<AudioSource>() != null && a.GetComponent<AudioSource>().isPlaying);
}
