using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in engine is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts in a freshly loaded lobby.</summary>
public abstract class Play
{
    protected Play()
    {
        Host.Reset();
        RuntimeManager.Events.Clear();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
    }

    protected static PlayerInputManager Manager => GameObject.Find("CharacterSetup").GetComponent<PlayerInputManager>();
    protected static List<GameObject> Pooled => ObjectPool.Instance.PoolContainers[0].objects;

    /// <summary>Two players join, ready up and stand apart in the arena.</summary>
    protected static (PlayerInput, PlayerInput) Arena()
    {
        var one = Manager.JoinPlayer();
        var two = Manager.JoinPlayer();
        Host.Run(0.2f);
        Manager.GetComponent<CharacterSetup>().OnPlayerReady(0);
        Manager.GetComponent<CharacterSetup>().OnPlayerReady(1);
        Host.Frame();
        one.transform.position = new Vector3(-6, 0, 0);
        two.transform.position = new Vector3(6, 0, 0);
        return (one, two);
    }

    /// <summary>The bubble the shot took from the pool, or null when the gun did not fire.</summary>
    protected static GameObject Shoot(PlayerInput player)
    {
        var before = Pooled.FindAll(bubble => bubble.activeSelf);
        player.Perform("Player", "Shoot");
        return Pooled.Find(bubble => bubble.activeSelf && !before.Contains(bubble));
    }

    protected static void RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Host.Step) Host.Frame();
        Assert.True(done());
    }

    protected static bool Played(string name) => RuntimeManager.Events.Exists(e => e.path == "event:/" + name);
}
