/*
 * Builds the three scenes in code and registers them with Host so that each builder's list
 * position is its build index. The lobby makes GameManager, ObjectPool, ObjectWrapping and the
 * other objects meant to outlive scene loads, plus the CharacterSetup that joins players from the
 * Player prefab; both arenas add only a camera and their level pieces. Bubble, Player and the
 * water wall are built lazily as Host prefabs and cached in static fields, so the guns and the
 * boss clone one Bubble prefab.
 */
using Boss;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering.Universal;
using UnityEngine.U2D.Animation;

/// <summary>
/// The engine's part: the scenes as Unity would load them, built in code. 0 is the lobby, 1 an
/// arena, 2 the boss arena. Prefabs are assets, made once and kept across scene loads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Prefab caches, each built on first use; Host.Load never destroys prefab roots, so one build
    /// serves every later scene.
    /// </summary>
    static GameObject bubble, player, waterWall;

    public static void Register()
    {
        // Clearing first keeps a second Register from adding the builders twice.
        Host.Scenes.Clear();
        Host.Scenes.Add(Lobby);
        Host.Scenes.Add(Arena);
        Host.Scenes.Add(BossArena);
    }

    public static GameObject Bubble
    {
        get
        {
            if (bubble != null) return bubble;
            bubble = Host.Prefab("Bubble");
            bubble.layer = 7;
            var body = bubble.AddComponent<Rigidbody2D>();
            bubble.AddComponent<Collider2D>();
            var movement = bubble.AddComponent<BubbleMovement>();
            // _body2D is private, so Host.Set writes it the way Unity fills serialised fields.
            Host.Set(movement, "_body2D", body);
            var handler = bubble.AddComponent<BubbleCollisionHandler>();
            handler.movement = movement;
            bubble.AddComponent<BubbleScaleController>();
            bubble.AddComponent<BubbleLifespan>();
            bubble.AddComponent<SpriteLibrary>();
            var sprite = Child(bubble, "Sprite");
            sprite.AddComponent<SpriteRenderer>();
            handler.animator = sprite.AddComponent<Animator>();
            handler.animator.AddState("POP", 0.25f, new popend());
            return bubble;
        }
    }

    public static GameObject Player
    {
        get
        {
            if (player != null) return player;
            player = Host.Prefab("Player");
            player.layer = 8;
            player.AddComponent<PlayerInput>();
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<SpriteLibrary>();
            player.AddComponent<PlayerController>();
            player.AddComponent<DeathHandler>();
            var gunObject = Child(player, "BubbleGun");
            var gun = gunObject.AddComponent<BasicBubbleGun>();
            // Reading Bubble builds that prefab first if it doesn't exist yet, so the gun
            // references the same cached bubble the boss arena uses.
            gun.bulletPrefab = Bubble;
            gun.bubbleSpeed = 60;
            gun.bubbleFireRate = 0.5f;
            gun.BubbleLifespan = 3;
            Host.Set(gun, "anim", gunObject.AddComponent<Animator>());
            return player;
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static void MainCamera()
    {
        var camera = new GameObject("Main Camera");
        // z -10 keeps the camera behind the XY plane where the level lies at z 0.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        var tester = camera.AddComponent<CShakeTester>();
        tester.cameraShake = camera.AddComponent<CShake>();
        tester.duration = 0.5f;
        tester.magnitude = 0.1f;
    }

    static void Lobby()
    {
        var events = new GameObject("FMODEvents").AddComponent<FMODEvents>();
        // Each field gets the path event:/ plus its name, for example event:/GameMusic, the path
        // Program searches for the music parameter.
        foreach (var name in new[] { "BubbleOnBubble", "BubbleOnWall", "BubbleGun", "BubblePop", "Jump", "PlayerDeath", "PinGun", "GameMusic" })
            Host.Set(events, name, new EventReference { Path = "event:/" + name });
        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("ObjectPool").AddComponent<ObjectPool>();
        new GameObject("ObjectWrapping").AddComponent<ObjectWrapping>();
        new GameObject("GameManager").AddComponent<GameManager>();
        MainCamera();

        var setupObject = new GameObject("CharacterSetup");
        var manager = setupObject.AddComponent<PlayerInputManager>();
        manager.playerPrefab = Player;
        var setup = setupObject.AddComponent<CharacterSetup>();
        setup.playerInputManager = manager;
        setup.UISpawns = new Transform[4];
        setup.spriteLibrary = new SpriteLibraryAsset[4];
        setup.bubbleLibrary = new SpriteLibraryAsset[4];
        for (int i = 0; i < 4; i++)
        {
            var spawn = new GameObject("UISpawn " + (i + 1));
            // Spawns sit 4 apart from x -6: -6, -2, 2 and 6.
            spawn.transform.position = new Vector3(-6 + 4 * i, 0, 0);
            spawn.AddComponent<SpriteRenderer>();
            setup.UISpawns[i] = spawn.transform;
            setup.spriteLibrary[i] = new SpriteLibraryAsset { name = "Player " + (i + 1) };
            setup.bubbleLibrary[i] = new SpriteLibraryAsset { name = "Bubbles " + (i + 1) };
        }
    }

    /// <summary>
    /// The pool, GameManager and the other lobby objects carry over, so none are made here.
    /// </summary>
    static void Arena()
    {
        MainCamera();
        // Walls sit at x ±18 and floor and ceiling at y ±10, inside ObjectWrapping's default
        // bounds of ±20 and ±12.
        foreach (var (name, x, y) in new[] { ("Floor", 0, -10), ("Ceiling", 0, 10), ("Left Wall", -18, 0), ("Right Wall", 18, 0) })
        {
            var wall = new GameObject(name) { layer = 6 };
            wall.transform.position = new Vector3(x, y, 0);
            wall.AddComponent<Collider2D>();
        }
    }

    static void BossArena()
    {
        MainCamera();
        var moon = new GameObject("Moon");
        var moonScaler = moon.AddComponent<MoonScaler>();
        moonScaler.moonlight = moon.AddComponent<Light2D>();
        moonScaler.moonlight.pointLightOuterRadius = 10;

        // The water wall is a prefab too, built once and reused each time scene 2 is built again.
        if (waterWall == null)
        {
            waterWall = Host.Prefab("WaterWall");
            waterWall.AddComponent<Collider2D>();
        }

        var boss = new GameObject("Crybubble");
        boss.transform.position = new Vector3(0, -2, 0);
        var crybubble = boss.AddComponent<Boss_Crybubble>();
        crybubble.animator = boss.AddComponent<Animator>();
        var collider = boss.AddComponent<Collider2D>();
        // Starts disabled; Host.Contact delivers nothing while it stays so, and Program waits for
        // it to be enabled before shooting.
        collider.enabled = false;
        crybubble.colliders = new[] { collider };
        crybubble.startPos = 3;
        crybubble.endPos = 1;
        crybubble.bossHeath = 5;
        crybubble.prefabBullet = Bubble;
        crybubble.moonScaler = moonScaler;
        crybubble.waterRaiser = new WaterRaiser { waterWallPrefab = waterWall, minYWater = 2, maxYWater = 1 };
        crybubble.pathActivator = new PlatformPathActivator { pathObjects = new GameObject[3] };
        for (int i = 0; i < 3; i++)
        {
            crybubble.pathActivator.pathObjects[i] = new GameObject("Platform Path " + (i + 1));
            // Every path starts inactive; Program later counts how many are active.
            crybubble.pathActivator.pathObjects[i].SetActive(false);
        }
    }
}
