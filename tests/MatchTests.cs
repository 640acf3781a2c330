/*
 * Tests for match rules: how bubbles bounce, kill or pop, the end of a round, the Crybubble boss's
 * states, FMOD music parameters, the audio singletons, camera shake, and the shuffle and map
 * helpers. Collisions and triggers are simulated by Host.Contact, which takes the message name,
 * the object receiving it, the other object and a contact normal. Boss tests first load scene 2
 * through Boss(). Then they wait on state with RunUntil, which takes a condition and a time limit
 * in seconds.
 */
using System.Linq;
using Boss;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;
using State = Boss.Boss_Crybubble.BossState;

public class MatchTests : Play
{
    [Fact]
    public void ABubbleBouncesOffWallsBubblesAndItsOwnerButKillsAnotherPlayer()
    {
        var (one, two) = Arena();
        var bubble = Shoot(one);
        var movement = bubble.GetComponent<BubbleMovement>();
        movement.Direction = Vector2.right;
        // Reflecting (1, 0) about the normal (-1, 0) gives (1, 0) − 2·(−1)·(−1, 0) = (−1, 0), the
        // left direction the assert expects.
        Host.Contact("OnCollisionEnter2D", bubble, GameObject.Find("Right Wall"), Vector2.left);
        Assert.Equal(Vector2.left, movement.Direction);
        Assert.True(Played("BubbleOnWall"));
        // Another bubble bounces it too. Reflecting (−1, 0) about the same normal gives (1, 0).
        Host.Contact("OnCollisionEnter2D", bubble, Pooled.Find(b => !b.activeSelf), Vector2.left);
        Assert.Equal(Vector2.right, movement.Direction);
        Assert.True(Played("BubbleOnBubble"));
        // The owner is bounced off and stays alive. Another player is deactivated, and the death
        // sound plays.
        Host.Contact("OnCollisionEnter2D", bubble, one.gameObject, Vector2.left);
        Assert.Equal(Vector2.left, movement.Direction);
        Assert.True(one.gameObject.activeSelf);
        Host.Contact("OnCollisionEnter2D", bubble, two.gameObject, Vector2.left);
        Assert.False(two.gameObject.activeSelf);
        Assert.True(Played("PlayerDeath"));
    }

    [Fact]
    public void Layer9PopsABubbleUnlessItIsTheOwnersAndTriggersDoTheSame()
    {
        var (one, two) = Arena();
        var bubble = Shoot(one);
        // On layer 9, the owner still leaves the bubble whole, while the other player pops it,
        // turning its collider off.
        one.gameObject.layer = two.gameObject.layer = 9;
        Host.Contact("OnCollisionEnter2D", bubble, one.gameObject, Vector2.up);
        Assert.True(bubble.GetComponent<Collider2D>().enabled);
        Host.Contact("OnCollisionEnter2D", bubble, two.gameObject, Vector2.up);
        Assert.False(bubble.GetComponent<Collider2D>().enabled);
        var spikes = new GameObject("Spikes") { layer = 9 };
        spikes.AddComponent<Collider2D>();
        // Waiting half a second clears the shot cooldown, since an immediate second shot gives
        // null. Spikes on layer 9 then pop the new bubble through a trigger as well.
        Host.Run(0.5f);
        bubble = Shoot(one);
        Host.Contact("OnTriggerEnter2D", bubble, spikes, Vector2.up);
        Assert.False(bubble.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void ABubbleStuckOnAWallFlipsAfterTwoContactsAndPopsAfterTen()
    {
        var (one, _) = Arena();
        var bubble = Shoot(one);
        var movement = bubble.GetComponent<BubbleMovement>();
        movement.Direction = Vector2.right;
        var floor = GameObject.Find("Floor");
        Host.Contact("OnCollisionEnter2D", bubble, floor, Vector2.up);
        // After one enter, stays 1 and 2 leave the direction alone. From stay 3 it flips on each
        // stay (checked at 3 and 4). The collider stays on through stay 10 and turns off at stay
        // 11.
        for (int stay = 1; stay <= 11; stay++)
        {
            Host.Contact("OnCollisionStay2D", bubble, floor, Vector2.up);
            if (stay == 2) Assert.Equal(Vector2.right, movement.Direction);
            if (stay == 3) Assert.Equal(Vector2.left, movement.Direction);
            if (stay == 4) Assert.Equal(Vector2.right, movement.Direction);
            Assert.Equal(stay <= 10, bubble.GetComponent<Collider2D>().enabled);
        }
    }

    [Fact]
    public void TheLastPlayerStandingIsZoomedOnAndTheMatchMovesOn()
    {
        var (one, two) = Arena();
        // Once player two dies, player one is the last player standing.
        two.GetComponent<DeathHandler>().Die(one.gameObject);
        Host.Run(1.05f);
        // After just over a second, the camera is at x -6 with size 5, and the scene has not
        // changed yet.
        Assert.Equal(-6, Camera.main.transform.position.x, 3);
        Assert.Equal(5, Camera.main.orthographicSize);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Host.Run(2);
        // Two seconds later the next scene, 2, is loaded and player two is active again.
        // AdvanceScene from scene 2 goes back to 1, applied after a frame.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(two.gameObject.activeSelf);
        GameManager.Instance.AdvanceScene();
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    static Boss_Crybubble Boss()
    {
        // The load takes effect at the end of the frame, so Crybubble can only be found after
        // Host.Frame.
        SceneManager.LoadScene(2);
        Host.Frame();
        return GameObject.Find("Crybubble").GetComponent<Boss_Crybubble>();
    }

    [Fact]
    public void TheRisenBossBlepsARingOutwardThenIdlesIntoAPickedAttack()
    {
        var boss = Boss();
        boss.state = State.BLEP;
        // Allowing only CRYING makes the attack picked after idling known in advance.
        boss.attacks = new[] { State.CRYING };
        Assert.False(boss.colliders[0].enabled);
        // The boss's colliders stay off until it has risen, which ends with it near y -1.
        RunUntil(() => boss.colliders[0].enabled, 10);
        Assert.InRange(boss.transform.position.y, -1.1f, -0.8f);
        Host.Run(0.5f);
        Host.Frame();
        // The blep leaves exactly 10 active pooled bubbles, each 10 to 10.1 from the boss.
        var ring = Pooled.FindAll(b => b.activeSelf);
        Assert.Equal(10, ring.Count);
        foreach (var bubble in ring)
            Assert.InRange(Vector3.Distance(bubble.transform.position, boss.transform.position), 10, 10.1f);
        // Another 4.75 s is enough to idle and move into the picked CRYING state.
        Host.Run(2.5f + 2.25f);
        Assert.Equal(State.CRYING, boss.state);
    }

    [Fact]
    public void CryingOpensAPathBehindAWaterWallUntilTheWallIsDown()
    {
        var boss = Boss();
        RunUntil(() => boss.waterRaiser.raised, 30);
        Assert.True(boss.animator.GetBool("CryAttack"));
        // While the water is up, the CryAttack bool is set, exactly one path object is active and
        // a WaterWall exists.
        Assert.Single(boss.pathActivator.pathObjects, p => p.activeSelf);
        Assert.NotNull(GameObject.Find("WaterWall"));
        RunUntil(() => !boss.waterRaiser.raised, 10);
        // The frame after the water goes down, every path is off, WaterWall is gone and the boss
        // is idle.
        Host.Frame();
        Assert.DoesNotContain(boss.pathActivator.pathObjects, p => p.activeSelf);
        Assert.Null(GameObject.Find("WaterWall"));
        Assert.Equal(State.IDLE, boss.state);
    }

    [Fact]
    public void OnlyLayer7HurtsTheBossWhichDiesOnceAndScalesTheMoonOut()
    {
        var boss = Boss();
        RunUntil(() => boss.colliders[0].enabled, 10);
        // A contact from the camera leaves the boss's health at 5.
        Host.Contact("OnCollisionEnter2D", GameObject.Find("Main Camera"), boss.gameObject, Vector2.up);
        Assert.Equal(5, boss.bossHeath);
        for (int i = 0; i < 5; i++)
        {
            // Five pooled bubbles, each deactivated on hitting the boss, bring it down. After a
            // frame the boss is inactive and its paths are off.
            var bubble = ObjectPool.Instance.GetInstance(Scenes.Bubble);
            bubble.SetActive(true);
            Host.Contact("OnCollisionEnter2D", bubble, boss.gameObject, Vector2.left);
            Assert.False(bubble.activeSelf);
        }
        Host.Frame();
        Assert.False(boss.gameObject.activeSelf);
        Assert.DoesNotContain(boss.pathActivator.pathObjects, p => p.activeSelf);
        // The moon's light radius is 30 a second after the death, between 25 and 30 at 1.35 s, and
        // 0 by 2.35 s.
        Host.Run(1);
        Assert.Equal(30, GameObject.Find("Moon").GetComponent<Light2D>().pointLightOuterRadius, 3);
        Host.Run(0.35f);
        Assert.InRange(GameObject.Find("Moon").GetComponent<Light2D>().pointLightOuterRadius, 25, 30);
        Host.Run(1);
        Assert.Equal(0, GameObject.Find("Moon").GetComponent<Light2D>().pointLightOuterRadius);
    }

    [Fact]
    public void GameMusicFollowsTheBubblesOnScreenAndThePauseTriggers()
    {
        Host.Frame();
        var music = RuntimeManager.Events.Find(e => e.path == "event:/GameMusic");
        Assert.Equal(PLAYBACK_STATE.PLAYING, music.state);
        Assert.Equal(0.5f, music.volume);
        var thing = Host.Prefab("Thing");
        ObjectPool.Instance.AddPool(thing, 20);
        // With 20 pooled objects active, the bubble-count parameter reads 3 after a frame.
        ObjectPool.Instance.PoolContainers[0].objects.ForEach(o => o.SetActive(true));
        Host.Frame();
        Assert.Equal(3, music.parameters["Amount of Bubbles on Screen"], 4);
        // Pause and resume each set their trigger parameter to 1, and one frame later it is back
        // to 0.
        AudioManager.instance.GameMusicPause(true);
        Assert.Equal(1, music.parameters["Menu Pause"]);
        Host.Frame();
        Assert.Equal(0, music.parameters["Menu Pause"]);
        AudioManager.instance.GameMusicPause(false);
        Assert.Equal(1, music.parameters["Game Resume"]);
        Host.Frame();
        Assert.Equal(0, music.parameters["Game Resume"]);
        AudioManager.instance.StopAll();
        Assert.Equal(PLAYBACK_STATE.STOPPED, music.state);
        // The one-shot is created with volume 0.3, started and released at once.
        AudioManager.instance.PlayOneShotWithVolume(FMODEvents.instance.Jump, Vector3.one, Camera.main.transform, null, 0.3f);
        var jump = RuntimeManager.Events.Last();
        Assert.Equal(("event:/Jump", 0.3f, PLAYBACK_STATE.PLAYING, true), (jump.path, jump.volume, jump.state, jump.released));
    }

    [Fact]
    public void ASecondAudioManagerOrFMODEventsDestroysItself()
    {
        var audio = AudioManager.instance;
        var events = FMODEvents.instance;
        var copy = new GameObject("Copy");
        copy.AddComponent<FMODEvents>();
        // A second FMODEvents or AudioManager destroys its own GameObject. The check uses Unity's
        // ==, which treats a destroyed object as null, where Assert.Null would only see a live
        // reference. The first instances stay in place.
        Assert.True(copy == null);
        copy = new GameObject("Copy");
        copy.AddComponent<AudioManager>();
        Assert.True(copy == null);
        Assert.Same(audio, AudioManager.instance);
        Assert.Same(events, FMODEvents.instance);
    }

    [Fact]
    public void ReleasingSpaceShakesTheCameraThenPutsItBack()
    {
        var camera = Camera.main.transform;
        Host.ReleaseKey(KeyCode.Space);
        Host.Run(0.1f);
        // Casting to Vector2 drops z, so this checks only that x or y has moved. The shake stays
        // within 0.1 and keeps z at -10, and by 0.6 s the camera is back at (0, 0, -10).
        Assert.NotEqual(Vector2.zero, (Vector2)camera.position);
        Assert.InRange(camera.position.x, -0.1f, 0.1f);
        Assert.InRange(camera.position.y, -0.1f, 0.1f);
        Assert.Equal(-10, camera.position.z);
        Host.Run(0.5f);
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
    }

    [Fact]
    public void ShuffleGivesAShuffledCopyAndMapIsAnUnclampedLine()
    {
        int[] original = Enumerable.Range(0, 20).ToArray();
        // The shuffle leaves the source array untouched. It gives a copy in a different order
        // holding the same 20 numbers.
        int[] shuffled = original.FisherYatesShuffle(50);
        Assert.Equal(Enumerable.Range(0, 20), original);
        Assert.NotEqual(original, shuffled);
        Assert.Equal(original, shuffled.OrderBy(n => n));
        // Map is linear: 20 in 0..40 maps to 3 in 0..6. 60 maps to 9, past the output range, so
        // nothing is clamped.
        Assert.Equal(3, 20f.Map(0, 40, 0, 6), 4);
        Assert.Equal(9, 60f.Map(0, 40, 0, 6), 4);
    }
}
