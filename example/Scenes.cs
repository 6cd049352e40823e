/*
 * Supplies the builders for the five scenes that Engine runs when a script loads one by name; each
 * creates its objects and sets the component fields that scripts read. Small helpers make a named
 * object at a world position and add a box, a sound or a blank sprite. Near places things relative
 * to S, where Persistant's camera, player and start marker sit. Main's Heart looks the player up
 * while Main is built, so it finds one only if Persistant is already loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene that the scripts load, with the objects and the inspector's values the scripts
/// need. Sprites, sounds and fonts are blank placeholders named after their object.
/// </summary>
public static class Scenes {
    /// <summary>The Start Position; the game's places are relative to it.</summary>
    public static readonly Vector3 S = new Vector3(-453, -469, 0);

    /// <summary>
    /// The names must match what scripts pass to LoadScene; a name with no builder makes
    /// Engine.Load print the build settings message and load nothing, and registering a name again
    /// replaces its builder.
    /// </summary>
    public static void Register() {
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Persistant", Persistant);
        Engine.RegisterScene("Tutorial", Tutorial);
        Engine.RegisterScene("Main", MainScene);
        Engine.RegisterScene("Credits", Credits);
    }

    /// <summary>
    /// The position is set after parenting, so at is a world position: a child made at its parent's
    /// spot has a zero local offset.
    /// </summary>
    static GameObject Make(string name, Vector3 at, GameObject parent = null, string tag = "Untagged") {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = at;
        return go;
    }

    /// <summary>
    /// For example, Near(3, 0) is (-450, -469, 0).
    /// </summary>
    static Vector3 Near(float x, float y) => S + new Vector3(x, y, 0);

    static Sprite Art(string name) => new Sprite { name = name };

    static Sprite[] Facings(string name) => new[] { Art(name + " Side"), Art(name + " Down"), Art(name + " Up") };

    /// <summary>
    /// With playOnAwake, Engine.Wake plays the sound, printing its name, as the scene's roots
    /// activate; otherwise it stays silent until a script calls Play.
    /// </summary>
    static AudioSource Sound(GameObject go, bool playOnAwake = false) {
        var sound = go.AddComponent<AudioSource>();
        sound.playOnAwake = playOnAwake;
        return sound;
    }

    /// <summary>
    /// Physics2D.Meet multiplies this size by the object's lossyScale, so scaling an object scales
    /// its box too.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float width = 1, float height = 1) {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static GameObject MainCamera(Vector3 at) {
        // The MainCamera tag is what Camera.main searches for, so each scene's camera can be found
        // that way.
        var camera = Make("Main Camera", at + new Vector3(0, 0, -10), tag: "MainCamera");
        camera.AddComponent<Camera>();
        return camera;
    }

    static void Shake(GameObject camera) {
        var shake = camera.AddComponent<CameraShake>();
        // Added disabled, the shake gets no Start or Update from Engine until a script enables it.
        shake.enabled = false;
        shake.divider = 20;
    }

    /// <summary>Cursor, Hit and Pause, as in the Menu and Persistant.</summary>
    static GameObject Cursor(GameObject camera) {
        var cursor = new GameObject("Cursor");
        var brush = Make("Brush", Vector3.zero, cursor);
        var hit = new GameObject("Hit");
        Sound(hit);
        var prefab = Engine.Prefab("Circle");
        prefab.AddComponent<SpriteRenderer>().sprite = Art("Circle");
        var custom = cursor.AddComponent<CustomCursor>();
        custom.maxShakeCounter = 0.25f;
        custom.cursorParticles = brush.AddComponent<ParticleSystem>();
        custom.circlePrefab = prefab;
        custom.hit = hit.AddComponent<Hit>();
        custom.relativeTransform = camera.transform;
        cursor.AddComponent<Drawing>();
        // The cursor's own sound plays on load, while Hit's waits for a Play call.
        Sound(cursor, true);
        new GameObject("Pause") { tag = "PauseUI" };
        return cursor;
    }

    static void Menu() {
        var camera = MainCamera(Vector3.zero);
        Shake(camera);
        var cursor = Cursor(camera);
        var darkness = Make("Darkness", new Vector3(0, 8, 0));
        var music = Sound(new GameObject("Menu Music"), true);
        Make("Title", new Vector3(0, 2.5f, 0)).AddComponent<PixelateFont>().font = new Font { name = "Title Font" };
        // Every button shares the one Darkness object, cursor and menu music made above.
        void Button(string name, MenuEnemy.ButtonType type, float x, float y) {
            var go = Make(name, new Vector3(x, y, 0));
            var button = go.AddComponent<MenuEnemy>();
            button.type = type;
            button.counterMax = 2;
            button.darkness = darkness;
            button.cursorBrush = cursor;
            button.music = music;
            Box(go);
            go.AddComponent<SpriteRenderer>().sprite = Art(name);
        }
        Button("Start", MenuEnemy.ButtonType.Start, 0, 1);
        Button("Credits", MenuEnemy.ButtonType.Credits, -2.5f, -1.5f);
        Button("Test", MenuEnemy.ButtonType.TestButton, 2.5f, -1.5f);
    }

    static void Persistant() {
        var camera = MainCamera(S);
        var follow = camera.AddComponent<CameraController>();
        follow.playerMaxDist = 3;
        follow.timeToCenter = 0.2f;
        Shake(camera);

        var canvas = new GameObject("Canvas");
        GameObject Ui(string name) {
            // Giving RectTransform at construction makes transform a RectTransform, which
            // Image.rectTransform needs to be non-null.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.parent = canvas.transform;
            return go;
        }
        Ui("Health Bar").AddComponent<HealthBar>();
        Ui("Time Bar").AddComponent<TimeBar>();
        var fade = Ui("Fade").AddComponent<Image>();
        fade.color = new Color(0, 0, 0, 1);
        // Fade and Loading are built inactive, so Show leaves them out until something activates
        // them.
        fade.gameObject.SetActive(false);
        var loading = Ui("Loading").AddComponent<Image>();
        loading.gameObject.SetActive(false);

        var manager = new GameObject("Game Manager").AddComponent<GameManager>();
        manager.fadeOut = fade;
        manager.loadingIcon = loading;
        manager.loadScenesOnReset = new List<string> { "Main" };
        new GameObject("Save").AddComponent<SaveController>();
        new GameObject("Timer").AddComponent<TimerMain>().timeBeforeReset = 30;
        Make("Start Position", S, tag: "Start Position").AddComponent<StartPos>();

        var player = Make("Player", S, tag: "Player");
        var controller = player.AddComponent<PlayerController>();
        controller.speed = 6;
        controller.dashSpeed = 12;
        controller.dashTime = 0.25f;
        controller.dashCoolDown = 2;
        controller.invulnTime = 1;
        controller.health = controller.maxHealth = 100;
        controller.damage = 10;
        controller.dashParticles = Make("Dash Particles", S, player).AddComponent<ParticleSystem>();
        controller.deathParticles = Make("Death Particles", S, player).AddComponent<ParticleSystem>();
        player.AddComponent<SpriteRenderer>().sprite = Art("Player");
        Box(player, 0.8f, 0.8f);
        player.AddComponent<Animator>();
        // With drag 5 and 0.02 s frames at time scale 1, Physics2D.Simulate multiplies the
        // velocity by 1 / 1.1, about 0.91, each frame.
        controller.rb2d = player.AddComponent<Rigidbody2D>();
        controller.rb2d.drag = 5;
        player.AddComponent<PlayerManager>().player = player;

        var cursor = Cursor(camera);

        var music = new GameObject("Music").AddComponent<MusicHandler>();
        // Each track is a silent child of Music at the origin; none plays on load.
        AudioSource Track(string name) => Sound(Make(name, Vector3.zero, music.gameObject));
        music.m1 = Track("Tutorial Music");
        music.m2 = Track("Main Music");
        music.m3 = Track("Boss Music");
        music.enterBoss = Track("Boss Sting");
        music.bossDead = Track("Boss Dead");

        var powerUp = new GameObject("Power Up");
        Sound(powerUp);
        powerUp.AddComponent<PowerUp>();
        var resetSound = new GameObject("Reset Sound");
        // Of these four effect sounds only the reset sound plays on load, so each load of
        // Persistant prints its name.
        Sound(resetSound, true);
        resetSound.AddComponent<ResetCycle>();
        var enemyHit = new GameObject("Enemy Hit");
        Sound(enemyHit);
        enemyHit.AddComponent<EnemyHit>();
        var enemyDeath = new GameObject("Enemy Death");
        Sound(enemyDeath);
        enemyDeath.AddComponent<EnemyDeath>();

        var switcher = new GameObject("Credit Switcher").AddComponent<CreditSwitcher>();
        switcher.counterMax = 3;
        switcher.wall = Make("Wall", Near(0, 8));
        switcher.cursorBrush = cursor;
    }

    /// <summary>
    /// Returns the item object, a child of the chest at the same spot, so callers add the power-up
    /// script to the item rather than the chest.
    /// </summary>
    static GameObject Chest(string name, Vector3 at, string item) {
        var go = Make(name, at);
        var chest = go.AddComponent<ChestController>();
        chest.maxRange = 2;
        chest.chestRenderer = go.AddComponent<SpriteRenderer>();
        chest.chestRenderer.sprite = Art(name);
        chest.openChest = Art(name + " Open");
        chest.itemDesc = Make(name + " Text", at, go);
        chest.itemDesc.SetActive(false);
        return Make(item, at, go);
    }

    /// <summary>An enemy on layer 8 with its body and a child holding the death particles.</summary>
    static T Enemy<T>(string name, Vector3 at, float health, float damage) where T : Enemy {
        var go = Make(name, at);
        // Layer 8 is the layer Game.Start sets to ignore itself, so enemies never trigger one
        // another but still meet objects on other layers.
        go.layer = 8;
        var enemy = go.AddComponent<T>();
        enemy.health = enemy.maxHealth = health;
        enemy.damage = damage;
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        // The death particles sit on a child at the enemy's position, kept as both the object and
        // its ParticleSystem.
        enemy.deathParticlesGameObject = Make(name + " Death", at, go);
        enemy.deathParticles = enemy.deathParticlesGameObject.AddComponent<ParticleSystem>();
        return enemy;
    }

    static void Slime(Vector3 at) {
        var slime = Enemy<Enemy>("Slime", at, 20, 10);
        slime.moveSpeed = 2;
        slime.lookRadius = 5;
        slime.lookLockRadius = 10;
        // Enemy<T> adds no collider, so each caller adds its own box.
        Box(slime.gameObject, 0.8f, 0.8f);
    }

    static void Pit(Vector3 at) {
        var pit = Make("Pit", at);
        pit.AddComponent<Pitfall>();
        // The box is centred on the pit, reaching 1 unit either side horizontally and half a unit
        // vertically.
        Box(pit, 2, 1);
    }

    static void Tutorial() {
        var noLimit = Make("No Time Limit", S);
        noLimit.AddComponent<TimeScaleTrigger>().scale = Mathf.Infinity;
        Box(noLimit);
        Chest("Weapon Chest", Near(3, 0), "Weapon").AddComponent<WeaponPowerup>();
        Slime(Near(8, 0));
        Pit(Near(0, -4));
    }

    static Door Door(string name, Vector3 at) {
        var go = Make(name, at);
        var door = go.AddComponent<Door>();
        door.openDoorSprite = Make(name + " Open", at, go).AddComponent<SpriteRenderer>();
        // The open sprite starts disabled, so Show marks it hidden until a script enables it.
        door.openDoorSprite.enabled = false;
        Box(go);
        return door;
    }

    static void MainScene() {
        var damage = Chest("Damage Chest", Near(3, 2), "Damage Up");
        damage.AddComponent<DamagePowerup>().dmgMultiplier = 2;
        var dash = Chest("Dash Chest", Near(6, 2), "Dash Up");
        dash.AddComponent<DashPowerup>();
        var time = Chest("Time Chest", Near(9, 2), "Time Up");
        time.AddComponent<TimePowerup>();
        var key = Chest("Key Chest", Near(12, 2), "Key Up");
        key.AddComponent<KeyPowerup>();
        // Each item's parent is its chest, as Chest built it, so ChestOf(damage) gives the
        // ChestController on Damage Chest.
        ChestController ChestOf(GameObject item) => item.transform.parent.GetComponent<ChestController>();
        new GameObject("Damage").AddComponent<Damage>().chest = ChestOf(damage);
        new GameObject("Dash").AddComponent<Dash>().chest = ChestOf(dash);
        new GameObject("TimeUp").AddComponent<TimeUp>().chest = ChestOf(time);
        new GameObject("Key").AddComponent<Key>().chest = ChestOf(key);
        var icons = new GameObject("Power Up Icons").AddComponent<PowerUpIcons>();
        icons.timeIcon = Make("Time Icon", Vector3.zero, icons.gameObject);
        icons.dashIcon = Make("Dash Icon", Vector3.zero, icons.gameObject);
        icons.damageIcon = Make("Damage Icon", Vector3.zero, icons.gameObject);
        icons.keyIcon = Make("Key Icon", Vector3.zero, icons.gameObject);

        var heart = Make("Heart", Near(-2, 2)).AddComponent<Heart>();
        heart.maxRange = 0.7f;
        heart.minRange = 0;
        // FindObjectOfType runs while Main is built, so the heart finds the player only if
        // Persistant was loaded first; otherwise player stays null.
        heart.player = Object.FindObjectOfType<PlayerController>();

        Slime(Near(-8, -2));
        var bonus = Make("Bonus Time", Near(-3, -2));
        var trigger = bonus.AddComponent<TimeScaleTrigger>();
        trigger.scale = 1.5f;
        trigger.refillTime = true;
        Box(bonus);
        Pit(Near(6, -4));

        Door("Gate", Near(0, -6));
        var bossDoor = Door("Boss Door", Near(0, -10));
        bossDoor.deleteKey = true;
        bossDoor.gameObject.AddComponent<BoosDoor>().door = bossDoor;

        BossStatue Statue(string name, float x) {
            // Statues have 20 health and 0 damage, at x -4 and 4 on the row y -15 relative to S.
            var statue = Enemy<BossStatue>(name, Near(x, -15), 20, 0);
            statue.activeSprite = Art(name + " Active");
            statue.deadSprite = Art(name + " Dead");
            Box(statue.gameObject);
            return statue;
        }
        var statues = new List<BossStatue> { Statue("Statue L", -4), Statue("Statue R", 4) };

        var boss = Enemy<BossHead>("Boss", Near(0, -17), 90, 20);
        boss.moveSpeed = 4;
        boss.lookRadius = 6;
        boss.lookLockRadius = 40;
        boss.statues = statues;
        boss.sprites = Facings("Boss");
        // protectPos is the point midway between the two statues, whose x values are -4 and 4.
        boss.protectPos = Near(0, -15);
        boss.bossDoor = bossDoor;
        Box(boss.gameObject);

        // The loop builds a chain behind the boss: each segment's nextSegment is the transform
        // ahead of it, the boss for the first, and childSegment links back the other way.
        Transform ahead = boss.transform;
        BossSegment last = null;
        for (int i = 1; i <= 3; i++) {
            // Segments are spaced 0.6 apart below the boss: relative y -17.6, -18.2 and -18.8.
            var go = Make("Segment " + i, Near(0, -17 - 0.6f * i));
            // Segments are not made with Enemy<T>, so their layer is set here to match the other
            // enemies.
            go.layer = 8;
            var segment = go.AddComponent<BossSegment>();
            segment.nextSegment = ahead;
            segment.sprites = Facings("Segment");
            segment.damage = 35;
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<ParticleSystem>();
            Box(go, 0.5f, 0.5f);
            // On the first pass last is null, so the first segment becomes the boss's
            // firstSegment.
            if (last) last.childSegment = segment;
            else boss.firstSegment = segment;
            last = segment;
            ahead = go.transform;
        }
    }

    static void Credits() {
        MainCamera(Vector3.zero);
        var credits = new GameObject("Credits").AddComponent<CreditText>();
        credits.counterMax = 50;
        credits.speed = 1;
        credits.music = Sound(new GameObject("Credits Music"), true);
    }
}
