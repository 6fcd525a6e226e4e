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

    public static bool Playing(Player p, string sound) =>
        p.sounds.allAudioSources.Exists(a => a != null && a.name == sound + " Audio" && a.GetComponent<AudioSource>() != null && a.GetComponent<AudioSource>().isPlaying);
}
