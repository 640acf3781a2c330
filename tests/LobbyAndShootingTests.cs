/*
 * Tests for the lobby, aiming, shooting, bubble pooling, bubble flight and play-area wrapping,
 * each run against a fresh game through the Play base class. Each test moves time with Host.Frame
 * or Host.Run and feeds actions through PlayerInput.Perform, which reaches the player's scripts as
 * an On-prefixed message only while input is active and the named map is current. It then asserts
 * on components and on the sounds reported by Played. Most tests start from Arena(), which gives a
 * pair of players already in play, and fire with Shoot, which gives the bubble fired or null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D.Animation;
using Xunit;

public class LobbyAndShootingTests : Play
{
    /// <summary>
    /// JoinPlayer instantiates the player prefab with the next index, so the first joiner gets
    /// index 0 and with it the first lobby spawn, sprite library and bubble library.
    /// </summary>
    [Fact]
    public void AJoiningPlayerWaitsInItsLobbySpotUntilReadyInputComesOn()
    {
        var setup = Manager.GetComponent<CharacterSetup>();
        var player = Manager.JoinPlayer();
        Assert.Same(setup.UISpawns[0], player.transform.parent);
        Assert.False(player.inputIsActive);
        Assert.False(player.GetComponent<Rigidbody2D>().simulated);
        Assert.Same(setup.spriteLibrary[0], player.GetComponent<SpriteLibrary>().spriteLibraryAsset);
        Assert.Same(setup.bubbleLibrary[0], player.transform.Find("BubbleGun").GetComponent<BasicBubbleGun>().bubbleLibrary);
        // Input is off right after joining and on after 0.1 s. This shows activation waits a
        // little. The lobby map is "UI", not "Player", so gameplay actions sent as "Player" are
        // ignored there.
        Host.Run(0.1f);
        Assert.True(player.inputIsActive);
        Assert.Equal("UI", player.currentActionMap.name);
    }

    [Fact]
    public void WhenEveryoneIsReadyThePlayersLeaveTheLobbyForTheArena()
    {
        var setup = Manager.GetComponent<CharacterSetup>();
        var manager = Manager;
        var one = manager.JoinPlayer();
        var two = manager.JoinPlayer();
        Host.Run(0.2f);
        setup.OnPlayerReady(0);
        // Only player 0 is ready, so one frame is enough to turn its lobby marker green, while the
        // scene stays at build index 0.
        Host.Frame();
        Assert.Equal(Color.green, setup.UISpawns[0].GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        setup.OnPlayerReady(1);
        // Once both joined players are ready, joining is disabled, and the stub manager then gives
        // null for every JoinPlayer.
        Assert.Null(manager.JoinPlayer());
        // LoadScene only records the next scene and the load happens at the end of the frame, so
        // the build index reads 1 only after this frame.
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // GameManager keeps the players in join order. In the arena each player is unparented from
        // its lobby spot, simulated by physics, and back on the "Player" map.
        Assert.Equal(new[] { one.gameObject, two.gameObject }, GameManager.Instance.players);
        Assert.True(one.gameObject.activeInHierarchy);
        Assert.Null(one.transform.parent);
        Assert.True(one.GetComponent<Rigidbody2D>().simulated);
        Assert.Equal("Player", one.currentActionMap.name);
    }

    [Fact]
    public void AimingPointsTheGunAndMirrorsThePlayerForLeftAndRight()
    {
        var (one, _) = Arena();
        var controller = one.GetComponent<PlayerController>();
        var gun = one.transform.Find("BubbleGun");
        // Aim values are read from the CallbackContext as a Vector2. Here (-0.8, 0.3) is mostly
        // horizontal and gives LR, while (0.2, -0.9) below is mostly vertical and gives Down. The
        // third Assert.Equal argument rounds both sides to four decimals.
        one.Perform("Player", "Aim", new Vector2(-0.8f, 0.3f));
        Assert.Equal(LookDir.LR, controller.lookDir);
        Assert.Equal(-7.4f, gun.position.x, 4);
        one.Perform("Player", "Aim", new Vector2(0.2f, -0.9f));
        Assert.Equal(LookDir.Down, controller.lookDir);
        Assert.Equal(-1.2f, gun.position.y, 4);
        // A shot after aiming down flies with y below -0.99, so any spread keeps it nearly
        // straight down.
        Assert.True(Shoot(one).GetComponent<BubbleMovement>().Direction.y < -0.99f);
    }

    [Fact]
    public void AShotTakesABubbleFromThePoolAndSetsItUpForItsOwner()
    {
        var (_, two) = Arena();
        two.GetComponent<PlayerController>().scaleModifier = 1;
        two.Perform("Player", "Aim", Vector2.left);
        // Shoot takes the bubble from the pool and sets it up for its owner. For player two that
        // means lifetime 3, owner p2, the "Bubbles 2" sprite library, the gun's SHOOT bool and the
        // BubbleGun sound. With scaleModifier 1, the scale's x reads 1.732 to three decimals.
        var bubble = Shoot(two);
        Assert.Contains(bubble, Pooled);
        Assert.Equal(3, bubble.GetComponent<BubbleLifespan>().lifetime);
        Assert.Equal(1.732f, bubble.GetComponent<BubbleScaleController>().scale.x, 3);
        Assert.Equal(ownedBy.p2, bubble.GetComponent<BubbleCollisionHandler>().owner);
        Assert.Equal("Bubbles 2", bubble.GetComponent<SpriteLibrary>().spriteLibraryAsset.name);
        Assert.True(two.transform.Find("BubbleGun").GetComponent<Animator>().GetBool("SHOOT"));
        Assert.True(Played("BubbleGun"));
        Assert.True(bubble.transform.position.x < 6);
        // Left shots keep their sign whatever the jitter.
        for (int i = 0; i < 6; i++, Host.Run(0.5f))
            Assert.True((i == 0 ? bubble : Shoot(two)).GetComponent<BubbleMovement>().Direction.x < -0.99f);
    }

    [Fact]
    public void TheCooldownHoldsTheNextShotForTheFireRateLessRapidFire()
    {
        var (one, _) = Arena();
        Assert.NotNull(Shoot(one));
        // A second shot in the same instant is refused and gives null.
        Assert.Null(Shoot(one));
        one.GetComponent<PlayerController>().rapidFire = 0.3f;
        Host.Run(0.5f);
        Assert.NotNull(Shoot(one));
        // With rapidFire 0.3, a shot 0.2 s after the last one is allowed, so the cooldown must
        // have been shortened to 0.2 s or less.
        Host.Run(0.2f);
        Assert.NotNull(Shoot(one));
    }

    [Fact]
    public void PinsFaceTheirFlightWithoutJitterOrBoost()
    {
        var (one, _) = Arena();
        one.transform.Find("BubbleGun").GetComponent<BasicBubbleGun>().isPin = true;
        one.Perform("Player", "Aim", Vector2.up);
        var pin = Shoot(one);
        // A pin aimed up is turned to 90 degrees about z and flies exactly along Vector2.up. Its
        // speed is already in the 70 to 72 band that a normal bubble reaches only after its boost.
        Assert.Equal(90, pin.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(Vector2.up, pin.GetComponent<BubbleMovement>().Direction);
        Assert.InRange(pin.GetComponent<BubbleMovement>().speed, 70, 72);
        Assert.True(Played("PinGun"));
    }

    [Fact]
    public void ABubbleFliesBoostedThenAtItsSpeedWrapsAndTakesForces()
    {
        var (one, _) = Arena();
        var bubble = Shoot(one);
        var movement = bubble.GetComponent<BubbleMovement>();
        var body = bubble.GetComponent<Rigidbody2D>();
        // One frame after firing, the bubble is still boosted. After a second it has settled in 70
        // to 72, and the boosted speed was more than 1.9 times that.
        Host.Frame();
        float boosted = movement.speed;
        Host.Run(1);
        Assert.InRange(movement.speed, 70, 72);
        Assert.True(boosted > 1.9f * movement.speed);
        float x = bubble.transform.position.x;
        Host.Frame();
        // linearVelocity holds direction × speed × step, and the position advances by that
        // velocity × step each frame.
        Assert.Equal(movement.Direction * movement.speed * Host.Step, body.linearVelocity);
        Assert.Equal(x + body.linearVelocity.x * Host.Step, bubble.transform.position.x, 4);
        // At x 20.5 the bubble is past the right edge of 20, so one frame moves it to the left
        // side, below -19.
        bubble.transform.position = new Vector3(20.5f, 0, 0);
        Host.Frame();
        Assert.True(bubble.transform.position.x < -19);
        movement.Direction = Vector2.right;
        float y = bubble.transform.position.y;
        // A push of 2000 upward for 0.2 s lifts a bubble that flies to the right by more than 0.1
        // within 0.4 s.
        movement.ApplyForceOverTime(Vector2.up, 2000, 0.2f);
        Host.Run(0.4f);
        Assert.True(bubble.transform.position.y > y + 0.1f);
    }

    [Fact]
    public void ThePlayAreaWrapsOnEverySideAndKeepsZ()
    {
        var wrapping = ObjectWrapping.Instance;
        // Crossing an edge moves a point to the opposite edge, not by the overshoot: x 21 becomes
        // -20 and y 13 becomes -12, as the asserts show. z is kept, and a point inside the area is
        // left as it is.
        Assert.Equal(new Vector3(-20, 1, 5), wrapping.Wrap(new Vector3(21, 1, 5)));
        Assert.Equal(new Vector3(20, 1, 5), wrapping.Wrap(new Vector3(-21, 1, 5)));
        Assert.Equal(new Vector3(1, -12, 5), wrapping.Wrap(new Vector3(1, 13, 5)));
        Assert.Equal(new Vector3(1, 12, 5), wrapping.Wrap(new Vector3(1, -13, 5)));
        Assert.Equal(new Vector3(1, 2, 5), wrapping.Wrap(new Vector3(1, 2, 5)));
    }

    [Fact]
    public void ThePoolHandsBackOnlyInactiveObjectsAndGrowsWhenAllAreInUse()
    {
        var pool = ObjectPool.Instance;
        var thing = Host.Prefab("Thing");
        // GetInstance never activates what it gives. The test activates each object to mark it as
        // in use.
        pool.AddPool(thing, 2);
        var first = pool.GetInstance(thing);
        first.SetActive(true);
        var second = pool.GetInstance(thing);
        Assert.NotSame(first, second);
        second.SetActive(true);
        // With both pooled objects active, the pool grows by one, so it then holds 3. The new
        // object is inactive and parented under the pool.
        var third = pool.GetInstance(thing);
        Assert.False(third.activeSelf);
        Assert.Same(pool.transform, third.transform.parent);
        Assert.Equal(3, pool.PoolContainers.Find(c => c.prefab == thing).objects.Count);
        first.SetActive(false);
        // Deactivating an object returns it to the pool, and it is the one handed back next.
        Assert.Same(first, pool.GetInstance(thing));
    }

    [Fact]
    public void AnExpiredBubblePopsThroughItsAnimatorBackIntoThePool()
    {
        var (one, _) = Arena();
        var bubble = Shoot(one);
        // The lifetime is 3 s. At 2.9 s the bubble is still solid, and by 3.1 s its collider is
        // off and the pop sound has played.
        Host.Run(2.9f);
        Assert.True(bubble.GetComponent<Collider2D>().enabled);
        Host.Run(0.2f);
        Assert.False(bubble.GetComponent<Collider2D>().enabled);
        Assert.True(Played("BubblePop"));
        // By 3.4 s the pop has finished. The bubble is inactive with its collider on again, ready
        // for reuse, and the pool gives this same object for Scenes.Bubble.
        Host.Run(0.3f);
        Assert.False(bubble.activeSelf);
        Assert.True(bubble.GetComponent<Collider2D>().enabled);
        Assert.Same(bubble, ObjectPool.Instance.GetInstance(Scenes.Bubble));
    }
}
