// The start: plays the engine's part for a short scripted match. It loads the lobby, delivers the
// players' input, the contacts that physics would find and the frames, and prints what happens.
using System;
using System.Collections.Generic;
using Boss;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

Scenes.Register();
SceneManager.LoadScene(0);
Host.Frame();
Console.WriteLine("== Lobby");
var manager = GameObject.Find("CharacterSetup").GetComponent<PlayerInputManager>();
var one = manager.JoinPlayer();
var two = manager.JoinPlayer();
// 0.2 seconds at a Step of 0.02 runs exactly 10 frames; 1 second runs 50.
Host.Run(0.2f);
Console.WriteLine($"{manager.playerCount} players joined, input on the {one.currentActionMap.name} map");
// The lobby's ready buttons call CharacterSetup.OnPlayerReady with the player's index.
manager.GetComponent<CharacterSetup>().OnPlayerReady(0);
manager.GetComponent<CharacterSetup>().OnPlayerReady(1);
Host.Frame();

Console.WriteLine($"== Scene {SceneManager.GetActiveScene().buildIndex}: arena");
one.transform.position = new Vector3(-6, 0, 0);
two.transform.position = new Vector3(6, 0, 0);
// Up has the stronger y axis, so PlayerController sets lookDir to Up and aims the gun at (0, 1).
one.Perform("Player", "Aim", Vector2.up);
var bubble = Shoot(one);
Host.Run(1);
Console.WriteLine($"Bubble at {bubble.transform.position}, music bubble parameter {Music()}");
Host.Contact("OnCollisionEnter2D", bubble, GameObject.Find("Ceiling"), Vector2.down);
Console.WriteLine($"Bounced off the ceiling, now heading {bubble.GetComponent<BubbleMovement>().Direction}");
one.Perform("Player", "Aim", Vector2.right);
bubble = Shoot(one);
Host.Run(1);
Host.Contact("OnCollisionEnter2D", bubble, two.gameObject, Vector2.left);
Host.Run(1);
// Only players still active count: if player two was popped, FindIndex finds index 0 and this
// prints 1.
Console.WriteLine($"Player {GameManager.Instance.players.FindIndex(p => p.activeSelf) + 1} wins the round; camera at {Camera.main.transform.position}, size {Camera.main.orthographicSize}");
// Waits out the winner zoom, which moves the match on to the next scene.
Host.Run(2.1f);

// GameManager.AdvanceScene reactivates every player before loading, so player two is back for the
// boss arena.
Console.WriteLine($"== Scene {SceneManager.GetActiveScene().buildIndex}: boss arena, both players back: {two.gameObject.activeSelf}");
var boss = GameObject.Find("Crybubble").GetComponent<Boss_Crybubble>();
RunUntil(() => boss.colliders[0].enabled, 20);
Console.WriteLine($"The boss has risen to {boss.transform.position}");
RunUntil(() => boss.waterRaiser.raised, 30);
Console.WriteLine($"The boss cries: water wall raised, {Array.FindAll(boss.pathActivator.pathObjects, p => p.activeSelf).Length} platform path open");
RunUntil(() => boss.state == Boss_Crybubble.BossState.BLEP, 120);
Host.Run(0.6f);
Console.WriteLine($"The boss bleps a ring of {ObjectPool.Instance.PoolContainers[0].objects.FindAll(b => b.activeSelf).Count} bubbles");
one.transform.position = new Vector3(-6, -1, 0);
// The loop ends only when a hit brings the boss's health to 0 or below.
while (boss.bossHeath > 0)
{
    bubble = Shoot(one);
    Host.Run(0.5f);
    Host.Contact("OnCollisionEnter2D", bubble, boss.gameObject, Vector2.left);
    Console.WriteLine($"Hit: boss health {boss.bossHeath}");
}
Host.Run(3.5f);
var moonlight = GameObject.Find("Moon").GetComponent<UnityEngine.Rendering.Universal.Light2D>();
Console.WriteLine($"The boss is gone: {!boss.gameObject.activeSelf}; moonlight radius {moonlight.pointLightOuterRadius}");

// Space reads as released for one frame only, since Frame clears the released keys at its end.
Host.ReleaseKey(KeyCode.Space);
Host.Run(0.2f);
Console.WriteLine($"Space: the camera shakes to {Camera.main.transform.position}");
Host.Run(0.5f);
Console.WriteLine($"and settles back at {Camera.main.transform.position}");
var sounds = new SortedDictionary<string, int>();
// Counts playbacks per event path; the sorted dictionary prints them in path order, one-shots and
// long-lived instances alike.
foreach (var playback in RuntimeManager.Events) sounds[playback.path] = sounds.GetValueOrDefault(playback.path) + 1;
Console.WriteLine("Sounds played: " + string.Join(", ", sounds));

// Finds the bubble this shot activated by comparing the first pool container's active objects
// before and after the Shoot action; when no new bubble came out it gives null.
GameObject Shoot(PlayerInput player)
{
    var pool = ObjectPool.Instance.PoolContainers[0].objects;
    var before = pool.FindAll(b => b.activeSelf);
    player.Perform("Player", "Shoot");
    return pool.Find(b => b.activeSelf && !before.Contains(b));
}

void RunUntil(Func<bool> done, float seconds)
{
    // Time advances one Step per frame, so 20 seconds allows at most 1000 frames; the condition is
    // checked before each one.
    for (float t = 0; t < seconds && !done(); t += Host.Step) Host.Frame();
}

float Music()
{
    // TryGetValue leaves value at 0 when the music instance never had the parameter set.
    RuntimeManager.Events.Find(e => e.path == "event:/GameMusic").parameters.TryGetValue("Amount of Bubbles on Screen", out float value);
    return value;
}
