/*
 * Builds the build settings and both scenes in code. Register lists MainMenu at index 0 and
 * MainGame at index 1, and loading a scene calls its builder. Each builder makes objects through
 * Make and fills the fields an inspector would. MainGame makes prefab objects and then withdraws
 * them from the scene with Engine.Asset, so they serve only as templates. It also maps each
 * settings slider to its change method for the host's slide token.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The build settings and the two scenes, made in code with the fields that Unity's inspector would
/// hold. There is no art: a sprite is a blank object.
/// </summary>
public static class Scenes
{
    // The mixer asset outlives scene loads
    public static readonly AudioMixer mixer = new AudioMixer("MasterVol", "MusicVol", "SFXVol");

    // The method that each slider's change runs, as the scene wires it
    public static readonly Dictionary<Slider, Action> sliderChanged = new();

    public static void Register()
    {
        // Start runs Register each time, so this guard keeps exactly the two entries at indices 0
        // and 1.
        if (Engine.scenes.Count == 0)
        {
            Engine.scenes.Add(("MainMenu", MainMenuScene));
            Engine.scenes.Add(("MainGame", MainGameScene));
        }
    }

    static void MainMenuScene()
    {
        Camera();
        Make("GameManager", tag: "GameManager").AddComponent<GameManager>();
        Make("MainMenu").AddComponent<MainMenu>();
    }

    static void MainGameScene()
    {
        Camera();
        GameObject manager = Make("GameManager", tag: "GameManager");
        manager.AddComponent<GameManager>();

        // Prefabs
        GameObject projectile = Make("Projectile");
        projectile.AddComponent<Projectile>().validCollisionTags = new[] { "PlayerOne", "PlayerTwo", "Wall" };
        // With gravityScale 0, the stub's physics step moves it in a straight line at its
        // velocity; the trigger collider makes touches arrive as OnTriggerEnter2D.
        projectile.AddComponent<Rigidbody2D>().gravityScale = 0;
        projectile.AddComponent<CircleCollider2D>().isTrigger = true;
        GameObject hazard = Make("Hazard");
        hazard.AddComponent<Hazard>();
        hazard.AddComponent<Rigidbody2D>();
        hazard.AddComponent<CircleCollider2D>().isTrigger = true;
        GameObject warning = Make("Warning"), spikes = Make("Spikes");
        // Withdrawn from Engine.objects, these get no Awake, Start or Update and are not printed;
        // only their Instantiate clones join the scene.
        foreach (GameObject prefab in new[] { projectile, hazard, warning, spikes })
        {
            Engine.Asset(prefab);
        }

        StageHazards stageHazards = manager.AddComponent<StageHazards>();
        stageHazards.hazards = new[] { hazard };
        stageHazards.warning = warning;
        stageHazards.minCooldown = 3;
        stageHazards.maxCooldown = 6;
        stageHazards.spawnHeight = 8;

        // PlayerOne's actions have no binding, so they never perform and read as zero; PlayerTwo's
        // follow the gamepad right stick and trigger, which the host sets with control tokens.
        Player("PlayerOne", -5, PlayerMovement.InputType.Keyboard, projectile, spikes, new InputAction(), new InputAction());
        Player("PlayerTwo", 5, PlayerMovement.InputType.Gamepad, projectile, spikes,
            new InputAction(binding: "<Gamepad>/rightStick"), new InputAction(binding: "<Gamepad>/rightTrigger"));
        // Tagged Wall to match the projectile's validCollisionTags.
        Make("LeftWall", -10, 0, "Wall").AddComponent<BoxCollider2D>();
        Make("RightWall", 10, 0, "Wall").AddComponent<BoxCollider2D>();
        Make("PlayerSpriteFlip").AddComponent<PlayerSpriteFlip>();
        PowerUp("BubbleSpikes", -2);
        PowerUp("Toaster", 2);

        GameObject pausePanel = Make("PausePanel"), settingsPanel = Make("SettingsPanel");
        PauseMenu pauseMenu = Make("PauseMenu").AddComponent<PauseMenu>();
        pauseMenu.pauseMenu = pausePanel;
        pauseMenu.settingsPanel = settingsPanel;
        SettingsManager settings = Make("SettingsManager").AddComponent<SettingsManager>();
        settings.pauseMenu = pausePanel;
        settings.settingsPanel = settingsPanel;
        settings.audioMixer = mixer;
        // As children of the settings panel, the sliders are inactive in the hierarchy whenever
        // that panel is inactive.
        settings.masterVol = Make("MasterSlider", parent: settingsPanel.transform).AddComponent<Slider>();
        settings.musicVol = Make("MusicSlider", parent: settingsPanel.transform).AddComponent<Slider>();
        settings.sfxVol = Make("SFXSlider", parent: settingsPanel.transform).AddComponent<Slider>();
        // A reload builds new sliders, so the static dictionary is emptied to drop the old ones.
        sliderChanged.Clear();
        sliderChanged[settings.masterVol] = settings.ChangeMasterVolume;
        sliderChanged[settings.musicVol] = settings.ChangeMusicVolume;
        sliderChanged[settings.sfxVol] = settings.ChangeSFXVolume;
    }

    // A player: its scripts, body, collider and hearts; children 0 sprite, 1 ball, 2 gun
    static void Player(string tag, float x, PlayerMovement.InputType input, GameObject projectile, GameObject spikes, InputAction aim, InputAction fire)
    {
        GameObject player = Make(tag, x, 0, tag);
        player.AddComponent<Player>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        // inputType is not public, so it is set by reflection; if the field were absent, GetField
        // would give null and SetValue would throw.
        typeof(PlayerMovement).GetField("inputType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(movement, input);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CircleCollider2D>().radius = 1;
        HealthDisplay display = player.AddComponent<HealthDisplay>();
        display.hearts = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // Hearts sit at y 4, one unit apart around the player's x; PlayerOne at -5 gets
            // PlayerOneHeart1 to 3 at -6, -5 and -4.
            display.hearts[i] = Make(tag + "Heart" + (i + 1), x + i - 1, 4).AddComponent<Image>();
        }
        player.AddComponent<BubbleSpikes>().spikesPrefab = spikes;
        player.AddComponent<Toaster>();

        // Made in this order so that GetChild(0), (1) and (2) give the sprite, ball and gun.
        Make("Sprite", parent: player.transform).transform.localScale = Vector3.one * 3.56f;
        movement.ball = Make("Ball", parent: player.transform);
        movement.ball.transform.localScale = Vector3.one * 3.56f;
        GameObject gun = Make("Gun", parent: player.transform);
        Shooting shooting = gun.AddComponent<Shooting>();
        shooting.isPlayerTwo = tag == "PlayerTwo";
        shooting.gamepadAimAction = aim;
        shooting.gamepadShootAction = fire;
        shooting.projectile = projectile;
        gun.AddComponent<AudioSource>();
    }

    static void PowerUp(string name, float x)
    {
        GameObject pickup = Make(name, x, 0);
        PowerUp powerUp = pickup.AddComponent<PowerUp>();
        powerUp.powerUpName = name;
        powerUp.duration = 5;
        pickup.AddComponent<CircleCollider2D>().isTrigger = true;
    }

    static void Camera()
    {
        // At z -10 the camera sits in front of the z 0 plane where Make places objects.
        Make("Main Camera", 0, 0, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
    }

    static GameObject Make(string name, float x = 0, float y = 0, string tag = "Untagged", Transform parent = null)
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.SetParent(parent, false);
        // Set after parenting, so x and y are offsets from the parent; with no parent they are
        // world coordinates.
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }
}
