/*
 * Runs the game without a window, reading standard input: NewGame resets static engine state,
 * hands Build to Engine as the scene builder and loads scene 1. For each input line, Play sets the
 * held keys and mouse movement, applies button clicks at once, steps the engine frame by frame and
 * returns Show's status line. Build keeps the tools, texts, enemies, crate, music and bloom in
 * static fields that Click and Show read later. Engine.build must therefore be set before any
 * Load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds the game scene with the stand-in and plays it a frame of 1/60 s
/// for each line of input, printing what a player would see.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by Build only when scene 1 loads. After scene 0 loads, these still refer to destroyed
    /// objects, which is why Click and Show return before touching them outside scene 1.
    /// </summary>
    static GameObject pistol, targeter, scanner, ammoText, crate;
    /// <summary>
    /// Kept in creation order, so an enemy destroyed by damage keeps its slot and Show prints it as
    /// gone.
    /// </summary>
    static GameObject[] enemies;
    static Text header, info;
    static AudioSource music;
    static Bloom bloom;

    public static void Main()
    {
        NewGame();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Play(line));
        }
    }

    public static void NewGame()
    {
        // Makes float.Parse of mouse input and every formatted number use a dot, so "mouse=1.5,-2"
        // reads the same under any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Time.timeScale = 1f;
        Input.held.Clear();
        Application.quitRequested = false;
        LayerMask.names[8] = "Player";
        Engine.build = Build;
        Engine.Load(1);
        // Drops whatever was recorded while the scene was built, so the first Show lists only
        // sounds from frames that were played.
        Engine.played.Clear();
    }

    // A line holds the keys held, "mouse=X,Y", "wait N" and button clicks; its input is held for
    // each of its frames.
    public static string Play(string line)
    {
        // One frame unless "wait N" is given; a later wait replaces an earlier one, and "wait 0"
        // only shows the current state.
        int frames = 1;
        Input.held = new HashSet<KeyCode>();
        Input.mouseX = Input.mouseY = 0f;
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < words.Length; i++)
        {
            // A trailing "wait" with no number falls through to Click and is reported as unknown
            // input.
            if (words[i] == "wait" && i + 1 < words.Length)
            {
                frames = int.Parse(words[++i]);
            }
            else if (words[i].StartsWith("mouse="))
            {
                // Drops the six characters of "mouse="; "mouse=3,-2" gives mouseX 3 and mouseY -2
                // for every frame of the line.
                string[] xy = words[i].Substring(6).Split(',');
                Input.mouseX = float.Parse(xy[0]);
                Input.mouseY = float.Parse(xy[1]);
            }
            else if (Enum.TryParse(words[i], out KeyCode key))
            {
                Input.held.Add(key);
            }
            else
            {
                Click(words[i]);
            }
        }
        for (int i = 0; i < frames; i++)
        {
            // Engine.Step scales the 1/60 s by Time.timeScale, so with timeScale 0 frames still
            // pass but game time does not.
            Engine.Step(1f / 60f);
        }
        return Show();
    }

    static void Click(string word)
    {
        if (SceneManager.GetActiveScene().buildIndex != 1)
        {
            return;
        }
        TurretTool tool = scanner.GetComponent<TurretTool>();
        // Only the three pause-menu words depend on the panel being shown; unlocks and tool
        // switches also work while paused.
        bool onPauseMenu = PauseMenu.instance.pauseMenuPanel.activeSelf;
        switch (word)
        {
            case "resume": if (onPauseMenu) PauseMenu.instance.ResumeGame(); break;
            case "quit": if (onPauseMenu) PauseMenu.instance.QuitGame(); break;
            case "menu": if (onPauseMenu) PauseMenu.instance.GoToMainMenu(); break;
            case "unlock-arrows": tool.UnlockArrows(); break;
            case "unlock-rockets": tool.UnlockRockets(); break;
            case "unlock-semiburst": tool.UnlockSemiBurst(); break;
            case "unlock-burst": tool.UnlockBurst(); break;
            case "pistol":
            case "targeter":
            case "scanner":
                // The weapon switch honours GameManager.canSwitch, as the game's own would.
                if (GameManager.instance.canSwitch)
                {
                    // Exactly one of the three stays active, which Show relies on. They are
                    // switched in the fixed order pistol, targeter, scanner, so the new tool may
                    // be enabled before the old one is disabled.
                    pistol.SetActive(word == "pistol");
                    targeter.SetActive(word == "targeter");
                    scanner.SetActive(word == "scanner");
                }
                break;
            default: Console.WriteLine("unknown input: " + word); break;
        }
    }

    static string Show()
    {
        string played = string.Join(",", Engine.played);
        Engine.played.Clear();
        string seen = $"scene {SceneManager.GetActiveScene().buildIndex} | time {Time.timeScale}";
        if (SceneManager.GetActiveScene().buildIndex != 1)
        {
            return seen + " | played " + played;
        }
        Transform player = GameObject.Find("Player").transform;
        // Euler x runs from 0 to 360, with looking up giving large values. The pitch expression
        // maps 350 to 10 and 20 to -20, so a positive pitch means looking up.
        float pitch = Camera.main.transform.rotation.eulerAngles.x;
        // First throws if no tool is active; Click and Build keep exactly one active, with the
        // pistol at the start.
        string tool = new[] { pistol, targeter, scanner }.First(t => t.activeSelf).name;
        seen += $" | paused {GameManager.instance.isPaused} | cursor {Cursor.lockState} {(Cursor.visible ? "visible" : "hidden")}";
        seen += $" | panel {On(PauseMenu.instance.pauseMenuPanel)} | ui {On(PauseMenu.instance.UIHolder)} | music {(music.isPlaying ? "playing" : "paused")}";
        seen += $" | player {Show(player.position)} facing {player.rotation.eulerAngles.y:0.##} grounded {player.GetComponent<playerMovementScript>().isGrounded}";
        // Adding 0f turns a -0 pitch into +0, so a level view prints 0 rather than -0.
        seen += $" | pitch {(pitch > 180f ? 360f - pitch : -pitch) + 0f:0.##} | {tool} | {(ammoText.activeSelf ? ammoText.GetComponent<Text>().text : "-")} | {header.text}: {info.text.Replace("\n", ", ")}";
        foreach (TurretScript turret in Object.FindObjectsOfType<TurretScript>())
        {
            seen += $" | {turret.transform.parent.name} target {(turret.target != null ? turret.target.name : "none")} {turret.projectileType} {turret.turretType}";
        }
        // Bullets and arrows both carry BulletScript, so this counts all three projectile kinds
        // still alive.
        seen += $" | in flight {Object.FindObjectsOfType<BulletScript>().Length + Object.FindObjectsOfType<RocketScript>().Length}";
        seen += " | " + string.Join(", ", enemies.Select(e => e.name + " " + (e != null ? e.GetComponent<Enemy>().health.ToString("0.##") : "gone")));
        seen += $" | crate {(crate != null ? Show(crate.transform.position) : "gone")} | bloom {bloom.intensity.value:0.##} | played {played}";
        return seen;
    }

    static string On(GameObject panel) => panel.activeSelf ? "shown" : "hidden";
    /// <summary>
    /// Up to two decimals, with trailing zeros dropped, so 1.50 prints as 1.5 and 2.00 as 2.
    /// </summary>
    static string Show(Vector3 v) => $"{v.x:0.##},{v.y:0.##},{v.z:0.##}";

    /// <summary>
    /// The parent is set before the position, so position is taken as a world position whatever the
    /// parent. For example, a child made at Vector3.zero under an object at (0,1,0) gets a local
    /// offset of (0,-1,0).
    /// </summary>
    static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        made.transform.position = position;
        return made;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        GameObject box = Make(name, position, null, tag);
        box.AddComponent<Collider>().size = size;
        return box;
    }

    // A prefab is held inactive; its copies run. Projectiles have a small trigger box.
    static GameObject Prefab(string name, bool projectile = true)
    {
        GameObject prefab = Make(name, Vector3.zero);
        if (projectile)
        {
            Collider box = prefab.AddComponent<Collider>();
            box.size = Vector3.one * 0.2f;
            box.isTrigger = true;
        }
        prefab.SetActive(false);
        return prefab;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static GameObject Sound(string name, string clip, GameObject parent)
    {
        GameObject sound = Make(name, parent.transform.position, parent);
        sound.AddComponent<AudioSource>().clip = Clip(clip);
        return sound;
    }

    // Scene 0, the main menu, is empty; scene 1 is the game.
    static void Build(int index)
    {
        if (index != 1)
        {
            return;
        }
        // No trigger box: the explosion is only a particle effect, which SpawnExplosionParticle
        // copies and destroys after 2 s.
        GameObject explosion = Prefab("Explosion", false);
        explosion.AddComponent<ParticleSystem>();
        Make("Game Manager", Vector3.zero).AddComponent<GameManager>().explosionParticle = explosion;
        AudioManager audio = Make("Audio Manager", Vector3.zero).AddComponent<AudioManager>();
        audio.explosions = new[] { Clip("explosion") };
        audio.blasts = new[] { Clip("blast") };
        GameObject musicController = Make("Music Controller", Vector3.zero);
        music = Sound("Music", "music", musicController).GetComponent<AudioSource>();
        musicController.AddComponent<MusicController>().currentTrack = music;
        music.Play();

        GameObject holder = Make("UI Holder", Vector3.zero);
        ammoText = Make("Ammo Text", Vector3.zero, holder);
        ammoText.AddComponent<Text>();
        header = Make("Header Text", Vector3.zero, holder).AddComponent<Text>();
        info = Make("Scanner Text", Vector3.zero, holder).AddComponent<Text>();
        GameObject panel = Make("Pause Panel", Vector3.zero);
        panel.SetActive(false);
        PauseMenu pauseMenu = Make("Pause Menu", Vector3.zero).AddComponent<PauseMenu>();
        pauseMenu.pauseMenuPanel = panel;
        pauseMenu.UIHolder = holder;
        GameObject volume = Make("Post Processing", Vector3.zero);
        bloom = new Bloom();
        volume.AddComponent<PostProcessVolume>().profile.settings.Add(bloom);

        // A centre at y 1 with a controller 2 high puts the feet at y 0, the top of Ground (centre
        // -0.5, height 1).
        GameObject player = Make("Player", new Vector3(0f, 1f, 0f));
        player.layer = 8;
        CharacterController controller = player.AddComponent<CharacterController>();
        controller.size = new Vector3(1f, 2f, 1f);
        playerMovementScript movement = player.AddComponent<playerMovementScript>();
        movement.controller = controller;
        // Made at the world origin under the player at (0,1,0), so it sits 1 below the player's
        // centre, at the feet.
        movement.groundCheckObject = Make("Ground Check", Vector3.zero, player);
        player.AddComponent<PlayerDeath>().postProcessingVolumeObject = volume;
        // Tagged MainCamera so Camera.main finds it; it sits 0.6 above the player's centre.
        GameObject cam = Make("Main Camera", new Vector3(0f, 1.6f, 0f), player, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<mouseLook>().playerBody = player.transform;

        pistol = Make("pistol", cam.transform.position, cam);
        Animator animator = pistol.AddComponent<Animator>();
        animator.clipLengths["Shoot"] = 0.3f;
        animator.clipLengths["Shoot Empty"] = 0.3f;
        animator.clipLengths["Reload"] = 3.5f;
        shoot_reload gun = pistol.AddComponent<shoot_reload>();
        gun.effects = Make("Muzzle Flash", cam.transform.position, pistol).AddComponent<ParticleSystem>();
        gun.ammoText = ammoText;
        gun.shootFrom = cam;
        gun.shootObject = Sound("Shot Sound", "shot", pistol);
        gun.reloadObject = Sound("Reload Sound", "reload", pistol);
        gun.reloadTimeDelay = 0.5f;
        targeter = Make("targeter", cam.transform.position, cam);
        targeter.AddComponent<TargetingGun>().interactFrom = cam;
        // The targeter and scanner start inactive, leaving the pistol as the only active tool.
        targeter.SetActive(false);
        scanner = Make("scanner", cam.transform.position, cam);
        TurretTool tool = scanner.AddComponent<TurretTool>();
        tool.interactFrom = cam;
        tool.headerText = header;
        tool.scannerReadInfo = info;
        tool.ArrowX = Make("Arrow X", Vector3.zero, holder);
        tool.RocketX = Make("Rocket X", Vector3.zero, holder);
        tool.SemiBurstX = Make("Semi Burst X", Vector3.zero, holder);
        tool.BurstX = Make("Burst X", Vector3.zero, holder);
        scanner.SetActive(false);

        Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
        // A trigger spanning y -40 to -30, well below the ground, for anything that falls off the
        // 100 by 100 Ground.
        GameObject theVoid = Box("The Void", new Vector3(0f, -35f, 0f), new Vector3(1000f, 10f, 1000f));
        theVoid.GetComponent<Collider>().isTrigger = true;
        theVoid.AddComponent<TheVoid>();

        GameObject turret = Box("Turret", new Vector3(0f, 1f, 20f), new Vector3(1f, 2f, 1f), "Turret");
        // The barrel, base and summon point are tagged NoArrowCollision, so BulletScript passes
        // through them instead of stopping at its own turret.
        GameObject barrel = Make("Turret Barrel", turret.transform.position, turret, "NoArrowCollision");
        Make("Turret Base", turret.transform.position, turret, "NoArrowCollision").AddComponent<TurretBaseScript>().turretBarrel = barrel.transform;
        TurretScript turretScript = barrel.AddComponent<TurretScript>();
        turretScript.turretIsOn = true;
        // Projectiles start at (0,1,21), one unit beyond the turret at z 20.
        turretScript.projectileSummonTransform = Make("Summon Point", new Vector3(0f, 1f, 21f), barrel, "NoArrowCollision").transform;
        GameObject bullet = Prefab("Bullet");
        bullet.AddComponent<BulletScript>();
        GameObject arrow = Prefab("Arrow");
        arrow.AddComponent<BulletScript>();
        arrow.AddComponent<StaticArrow>();
        GameObject rocket = Prefab("Rocket");
        rocket.AddComponent<RocketScript>();
        turretScript.bulletPrefab = bullet;
        turretScript.arrowPrefab = arrow;
        turretScript.rocketPrefab = rocket;

        // Names come from the index: Enemy 1 and Enemy 2 stand at x 6 and 8, Enemy 3 at x -12, all
        // farther along z than the turret.
        enemies = new[] { new Vector3(6f, 1f, 28f), new Vector3(8f, 1f, 29f), new Vector3(-12f, 1f, 35f) }.Select((p, i) =>
        {
            GameObject enemy = Box("Enemy " + (i + 1), p, new Vector3(1f, 2f, 1f), "Enemy");
            enemy.AddComponent<Enemy>();
            enemy.AddComponent<Rigidbody>();
            return enemy;
        }).ToArray();
        crate = Box("Crate", new Vector3(-20f, 1f, 48f), new Vector3(2f, 2f, 2f));
        crate.AddComponent<Rigidbody>();
    }
}
