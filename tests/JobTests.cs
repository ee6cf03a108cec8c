/*
 * Runs the game end to end: each test loads a scene with Host.Start, then feeds Host.Run lines
 * made of a frame count followed by held keys, axis values, pointer and stick positions, clicks,
 * slider moves and touches between named objects. It reads the outcome back from Engine.objects,
 * Engine.drawn, Engine.quit and the active scene. Engine, Time, PauseMenu.isPaused and
 * GameManager's event are static and shared by every test, so parallel runs are switched off and
 * the constructor resets the pause flag. Objects are found by exact name, so where several share a
 * name the first in Engine.objects wins.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs, played through play's scenes and input lines on the stand-in's frames. Each test
/// starts from a freshly loaded MainGame.
/// </summary>
public class JobTests
{
    /// <summary>
    /// The pause flag is reset before Host.Start(1) loads MainGame because it is static and a test
    /// that ends paused would leave it set.
    /// </summary>
    public JobTests()
    {
        PauseMenu.isPaused = false;
        Host.Start(1);
    }

    /// <summary>
    /// Gives null when no such object is left, which the tests use to show that something was
    /// destroyed.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// Throws a NullReferenceException when the object is gone, so checks that expect absence use
    /// Find instead.
    /// </summary>
    static T Get<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>
    /// The tests use child 0 as the sprite that flips to face, child 1 as the part scaled by the W
    /// stretch and child 2 as the gun.
    /// </summary>
    static Transform Child(string name, int index) => Find(name).transform.GetChild(index);

    static int Count(string name) => Engine.objects.Count(o => o.name == name);

    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Steps single frames and stops on the first frame the object exists, so Time.time afterwards
    /// marks when it appeared; gives null if it never does within the limit.
    /// </summary>
    static GameObject WaitFor(string name, int frames)
    {
        for (int i = 0; i < frames && Find(name) == null; i++)
        {
            Engine.Frame();
        }
        return Find(name);
    }

    [Fact]
    public void MenuStartsTheGame()
    {
        // Scene 0 is the main menu.
        Host.Start(0);
        Host.Run("1 click=MainMenu.PlayGame");
        Assert.Equal("MainGame", Scene);
        Assert.NotNull(Find("PlayerOne"));

        Host.Start(0);
        GameState told = GameState.GameStart;
        Action<GameState> handler = state => told = state;
        GameManager.OnGameStateChange += handler;
        // The handler starts from GameStart, so seeing RoundStart proves StartGame raised the
        // event.
        Host.Run("1 click=GameManager.StartGame");
        // Removed at once because the static event would otherwise keep the handler for later
        // tests.
        GameManager.OnGameStateChange -= handler;
        Assert.Equal(GameState.RoundStart, told);
        Assert.Equal("MainGame", Scene);
    }

    [Theory]
    [InlineData(0, "MainMenu.QuitGame")]
    [InlineData(1, "PauseMenu.QuitGame")]
    [InlineData(1, "GameManager.QuitGame")]
    public void QuitEndsTheHost(int scene, string button)
    {
        // Each QuitGame only sets the stub's quit flag, so the test can read it instead of the
        // process ending.
        Host.Start(scene);
        Host.Run("1 click=" + button);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void StateIsStoredBeforeSubscribersAreTold()
    {
        GameState seen = GameState.GameStart;
        // Reads the manager's stored state rather than the argument, so it passes only if the
        // state is assigned before subscribers are called.
        Action<GameState> handler = state => seen = GameManager.instance.state;
        GameManager.OnGameStateChange += handler;
        GameManager.instance.UpdateGameState(GameState.PlayerTwoWin);
        GameManager.OnGameStateChange -= handler;
        Assert.Equal(GameState.PlayerTwoWin, seen);
    }

    [Fact]
    public void KeyboardMovesPlayerOne()
    {
        Rigidbody2D one = Get<Rigidbody2D>("PlayerOne"), two = Get<Rigidbody2D>("PlayerTwo");
        Host.Run("2 Horizontal=1");
        Assert.Equal(5, one.linearVelocityX, 3);
        // An axis of 9 must still give a speed, 25, different from the 5 that 1 gives.
        Host.Run("2 Horizontal=9");
        Assert.Equal(25, one.linearVelocityX, 3);

        // Holding W multiplies speed and collider radius by 1.5 and the body child's scale from
        // 3.56 to 5.34 (3.56 × 1.5), and quarters gravity; one frame without W restores all three.
        Host.Run("2 Horizontal=1 W");
        Assert.Equal(7.5, one.linearVelocityX, 3);
        Assert.Equal(0.25f, one.gravityScale);
        Assert.Equal(1.5f, Get<CircleCollider2D>("PlayerOne").radius);
        Assert.Equal(5.34f, Child("PlayerOne", 1).localScale.x, 3);
        Host.Run("1");
        Assert.Equal(1f, one.gravityScale);
        Assert.Equal(1f, Get<CircleCollider2D>("PlayerOne").radius);
        Assert.Equal(3.56f, Child("PlayerOne", 1).localScale.x, 3);

        // Compared as a difference between the players so that gravity, acting on both, cancels:
        // ten frames of Space lower player one's vertical velocity by 2 relative to player two.
        float apart = one.linearVelocityY - two.linearVelocityY;
        Host.Run("10 Space");
        Assert.Equal(apart - 2, one.linearVelocityY - two.linearVelocityY, 3);
    }

    [Fact]
    public void GamepadMovesPlayerTwo()
    {
        Rigidbody2D one = Get<Rigidbody2D>("PlayerOne"), two = Get<Rigidbody2D>("PlayerTwo");
        // Horizontal2 and Joystick1Button2 play the roles of Horizontal and W for player two,
        // while player one keeps full gravity.
        Host.Run("2 Horizontal2=-1 Joystick1Button2");
        Assert.Equal(-7.5, two.linearVelocityX, 3);
        Assert.Equal(0.25f, two.gravityScale);
        Assert.Equal(1f, one.gravityScale);
        Host.Run("1");
        float apart = two.linearVelocityY - one.linearVelocityY;
        // Joystick1Button1 is player two's Space.
        Host.Run("10 Joystick1Button1");
        Assert.Equal(apart - 2, two.linearVelocityY - one.linearVelocityY, 3);
    }

    [Theory]
    [InlineData("LeftWall", 10, "1.00")]
    [InlineData("RightWall", -10, "-1.00")]
    public void WallPushesThePlayerAway(string wall, float push, string normalX)
    {
        // The debug label prints the contact normal's x with two decimals; it points from the wall
        // to the player, so +1 at the left wall and -1 at the right, and the push velocity follows
        // its sign.
        Host.Run("1 touch=PlayerOne," + wall);
        Assert.Equal(push, Get<Rigidbody2D>("PlayerOne").linearVelocityX, 3);
        Assert.Contains(Engine.drawn, line => line.StartsWith("label Wall Normal: " + normalX));
    }

    [Fact]
    public void DebugViewDrawsBehindItsSwitches()
    {
        Host.Run("1 Horizontal=1 W");
        Assert.Contains("label Horizontal Input: 1.00", Engine.drawn);
        Assert.Contains("label Up Key Held: True", Engine.drawn);
        Assert.Contains(Engine.drawn, line => line.StartsWith("line "));
        Assert.Contains(Engine.drawn, line => line.StartsWith("sphere "));

        // The switches are private instance fields, set by reflection on both players; turning off
        // showVelocityDebug alone already removes the input labels.
        foreach (string switchName in new[] { "showVelocityDebug", "showWallNormalDebug" })
        {
            foreach (string player in new[] { "PlayerOne", "PlayerTwo" })
            {
                typeof(PlayerMovement).GetField(switchName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Get<PlayerMovement>(player), false);
            }
            Host.Run("1");
            Assert.DoesNotContain(Engine.drawn, line => line.StartsWith("label Horizontal"));
        }
        // With both switches off nothing is drawn at all, which relies on Engine.drawn holding
        // only the latest run's output.
        Assert.Empty(Engine.drawn);
    }

    [Fact]
    public void SpritesFaceByWhichPlayerIsRight()
    {
        Host.Run("1");
        Assert.Equal(3.56f, Child("PlayerOne", 0).localScale.x);
        // After 160 frames of moving right both sprites flip to -3.56, so facing follows which
        // player is on the right rather than each player's own input.
        Host.Run("160 Horizontal=1");
        Assert.Equal(-3.56f, Child("PlayerOne", 0).localScale.x);
        Assert.Equal(-3.56f, Child("PlayerTwo", 0).localScale.x);
    }

    [Fact]
    public void PlayerOneShootsAtThePointerUnderTheCooldown()
    {
        // Pixel (420, 1080) is straight above player one's x
        Host.Run("101 mouse=420,1080");
        // 90 degrees is straight up; the 101 frames first let the opening wait before firing pass.
        Assert.Equal(90, Child("PlayerOne", 2).rotation.eulerAngles.z, 1);
        Host.Run("1 Mouse0");
        Assert.Equal("PlayerOneProjectile", Find("Projectile(Clone)").tag);
        Assert.Contains("sound Gun", Engine.drawn);
        // Holding the mouse button through 95 more frames adds no shot but 10 more do, so the
        // cooldown ends between those and holding fires again without a new press.
        Host.Run("95 Mouse0");
        Assert.Equal(1, Count("Projectile(Clone)"));
        Host.Run("10 Mouse0");
        Assert.Equal(2, Count("Projectile(Clone)"));
    }

    [Fact]
    public void PlayerTwoAimsWithTheStickAndFiresOncePerPress()
    {
        Transform gun = Child("PlayerTwo", 2);
        Host.Run("1 <Gamepad>/rightStick=0,1");
        // A stick pushed straight up aims at 90 degrees; the tiny push that follows leaves the aim
        // unchanged rather than turning the gun.
        Assert.Equal(90, gun.rotation.eulerAngles.z, 1);
        Host.Run("1 <Gamepad>/rightStick=0.05,-0.05");
        Assert.Equal(90, gun.rotation.eulerAngles.z, 1);

        // Holding the trigger through the first 110 frames fires nothing; the shot comes on the
        // next line, and the line after it adds none, leaving one projectile.
        Host.Run("110 <Gamepad>/rightTrigger");
        Assert.Equal(0, Count("Projectile(Clone)"));
        Host.Run("1 <Gamepad>/rightTrigger");
        Assert.Equal("PlayerTwoProjectile", Find("Projectile(Clone)").tag);
        Host.Run("1 <Gamepad>/rightTrigger");
        Assert.Equal(1, Count("Projectile(Clone)"));
    }

    [Fact]
    public void NothingIsFiredWhilePaused()
    {
        // Both guns are ready after 101 frames, so no projectiles here is due to the pause alone.
        Host.Run("101");
        Host.Run("1 Escape");
        Host.Run("5 Mouse0 <Gamepad>/rightTrigger");
        Assert.Equal(0, Count("Projectile(Clone)"));
    }

    [Fact]
    public void ProjectileFliesAlongTheGunAndHitsOnlyTheOtherPlayer()
    {
        Host.Run("101 mouse=1920,540");
        float aim = Child("PlayerOne", 2).rotation.eulerAngles.z;
        Host.Run("1 Mouse0");
        Host.Run("1");
        GameObject shot = Find("Projectile(Clone)");
        Vector2 velocity = shot.GetComponent<Rigidbody2D>().linearVelocity;
        // The shot moves at speed 2 along the gun's angle, and its own rotation matches that
        // angle.
        Assert.Equal(2, velocity.magnitude, 3);
        Assert.Equal(aim, Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg, 1);
        Assert.Equal(aim, shot.transform.rotation.eulerAngles.z, 1);

        // Touching its own shooter neither removes the shot nor costs a life; touching the other
        // player removes it and takes one of three lives.
        Host.Run("1 touch=Projectile(Clone),PlayerOne");
        Assert.NotNull(Find("Projectile(Clone)"));
        Assert.Equal(3, Get<Player>("PlayerOne").playerLives);
        Host.Run("1 touch=Projectile(Clone),PlayerTwo");
        Assert.Null(Find("Projectile(Clone)"));
        Assert.Equal(2, Get<Player>("PlayerTwo").playerLives);
    }

    [Fact]
    public void ProjectileGoesAtAWallOrAfterThreeSeconds()
    {
        Host.Run("101");
        Host.Run("1 Mouse0");
        Host.Run("1 touch=Projectile(Clone),LeftWall");
        Assert.Null(Find("Projectile(Clone)"));

        // Fires again at 4.06 s
        Host.Run("101 Mouse0");
        // The shot survives 145 frames and is gone within 5 more, about three seconds by the
        // tests' 0.02 s frames.
        Host.Run("145");
        Assert.NotNull(Find("Projectile(Clone)"));
        Host.Run("5");
        Assert.Null(Find("Projectile(Clone)"));
    }

    [Fact]
    public void HitCostsALifeAndProtectsForThreeSeconds()
    {
        Player one = Get<Player>("PlayerOne");
        Host.Run("10");
        // GetHit is called directly: the first takes a life and moves the player to (0, 5, 0); the
        // second, at once, is ignored.
        one.GetHit();
        Assert.Equal(2, one.playerLives);
        Assert.Equal(new Vector3(0, 5, 0), one.transform.position);
        one.GetHit();
        // Still protected 149 frames after the hit; two frames later a hit lands, so protection
        // lasts about 150 frames.
        Host.Run("149");
        one.GetHit();
        Assert.Equal(2, one.playerLives);
        Host.Run("2");
        one.GetHit();
        Assert.Equal(1, one.playerLives);
    }

    [Fact]
    public void HeartsShowTheLives()
    {
        Get<Player>("PlayerTwo").GetHit();
        Host.Run("1");
        // One hit leaves two lives, so hearts 1 and 2 stay on and heart 3 goes off, while player
        // one keeps all three.
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Get<Image>("PlayerTwoHeart" + i).enabled));
        Assert.All(new[] { 1, 2, 3 }, i => Assert.True(Get<Image>("PlayerOneHeart" + i).enabled));
    }

    [Fact]
    public void LastLifeEndsTheRoundAndTheMenuFollows()
    {
        Player two = Get<Player>("PlayerTwo");
        Host.Run("1");
        two.playerLives = 1;
        two.GetHit();
        // A frame after the last life is lost, the player object is destroyed and every
        // StageHazards component is removed from the manager.
        Host.Run("1");
        Assert.Null(Find("PlayerTwo"));
        Assert.Empty(Find("GameManager").GetComponents<StageHazards>());

        // The celebration waits while time is frozen
        Host.Run("1 Escape");
        // 300 paused frames pass without the scene changing, so the wait counts only unpaused
        // time.
        Host.Run("300");
        Assert.Equal("MainGame", Scene);
        Host.Run("1 Escape");
        // After unpausing, the scene is still MainGame at 247 frames and the main menu by 250,
        // about five seconds.
        Host.Run("246");
        Assert.Equal("MainGame", Scene);
        Host.Run("3");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void HazardsDropAfterAWarningBetweenThePlayers()
    {
        GameObject warning = WaitFor("Warning(Clone)", 310);
        // The first warning must appear between 3 and 6.02 seconds, somewhere between x -5 and 5
        // at height 4.
        Assert.InRange(Time.time, 3, 6.02f);
        float shown = Time.time, x = warning.transform.position.x;
        Assert.InRange(x, -5, 5);
        Assert.Equal(4, warning.transform.position.y, 3);

        GameObject hazard = WaitFor("Hazard(Clone)", 110);
        // The hazard appears exactly two seconds after its warning, which is removed, at the
        // warning's x and height 8; spawning then repeats.
        Assert.Equal(2, Time.time - shown, 3);
        Assert.Null(Find("Warning(Clone)"));
        Assert.Equal(new Vector3(x, 8, 0), hazard.transform.position);
        Assert.NotNull(WaitFor("Warning(Clone)", 310));
    }

    [Fact]
    public void HazardHitsAPlayerAndGoesFourSecondsAfterAnyContact()
    {
        GameObject prefab = Get<StageHazards>("GameManager").hazards[0];
        // The spawner is destroyed so no random hazard interferes, and one hazard is placed by
        // hand from its prefab.
        UnityEngine.Object.Destroy(Get<StageHazards>("GameManager"));
        UnityEngine.Object.Instantiate(prefab, new Vector3(0, 8, 0), prefab.transform.rotation);
        Host.Run("1 touch=Hazard(Clone),PlayerOne");
        Assert.Equal(2, Get<Player>("PlayerOne").playerLives);
        // Gone between 196 and 206 frames after the touch, about four seconds; the later wall
        // contact shows any contact starts that countdown, not only a player.
        Host.Run("195");
        Assert.NotNull(Find("Hazard(Clone)"));
        Host.Run("10");
        Assert.Null(Find("Hazard(Clone)"));

        UnityEngine.Object.Instantiate(prefab, new Vector3(0, 8, 0), prefab.transform.rotation);
        Host.Run("1 touch=Hazard(Clone),LeftWall");
        Host.Run("205");
        Assert.Null(Find("Hazard(Clone)"));
    }

    [Fact]
    public void BubbleSpikesFollowThePlayerForTheDuration()
    {
        Host.Run("1 touch=PlayerOne,BubbleSpikes");
        // Touching the pickup removes it, and the spikes then track the moving player's exact
        // position.
        Assert.Null(Find("BubbleSpikes"));
        Host.Run("20 Horizontal=1");
        Assert.Equal(Find("PlayerOne").transform.position, Find("Spikes(Clone)").transform.position);
        // The spikes exist 241 frames after the pickup and are gone by 251.
        Host.Run("220");
        Assert.NotNull(Find("Spikes(Clone)"));
        Host.Run("10");
        Assert.Null(Find("Spikes(Clone)"));
    }

    [Fact]
    public void ToasterFreezesTheOtherPlayerForTheDuration()
    {
        Rigidbody2D one = Get<Rigidbody2D>("PlayerOne");
        // Player two's pickup freezes player one: kinematic body, movement script off, position
        // unchanged despite 100 frames of input.
        Host.Run("1 touch=PlayerTwo,Toaster");
        Assert.Null(Find("Toaster"));
        Assert.Equal(RigidbodyType2D.Kinematic, one.bodyType);
        Assert.False(Get<PlayerMovement>("PlayerOne").enabled);
        Vector3 frozenAt = one.transform.position;
        Host.Run("100 Horizontal=1");
        Assert.Equal(frozenAt, one.transform.position);
        Host.Run("148");
        Assert.Equal(RigidbodyType2D.Kinematic, one.bodyType);

        // The 250th frame releases player one: dynamic body, movement back on and a vertical
        // velocity of -2.
        Host.Run("1");
        Assert.Equal(RigidbodyType2D.Dynamic, one.bodyType);
        Assert.True(Get<PlayerMovement>("PlayerOne").enabled);
        Assert.Equal(-2, one.linearVelocityY, 3);
    }

    [Fact]
    public void PickupNeedsAPlayerAndAKnownName()
    {
        // A touch from a wall leaves the pickup; with an unknown name a player still consumes it
        // but nobody is frozen.
        Host.Run("1 touch=LeftWall,Toaster");
        Assert.NotNull(Find("Toaster"));
        Get<PowerUp>("Toaster").powerUpName = "Jetpack";
        Host.Run("1 touch=PlayerTwo,Toaster");
        Assert.Null(Find("Toaster"));
        Assert.Equal(RigidbodyType2D.Dynamic, Get<Rigidbody2D>("PlayerOne").bodyType);
    }

    [Fact]
    public void EscapePausesAndThePanelsSwap()
    {
        Host.Run("1 Escape");
        Assert.True(Find("PausePanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.True(PauseMenu.isPaused);
        Host.Run("1 Escape");
        Assert.False(Find("PausePanel").activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseMenu.isPaused);

        Host.Run("1 Escape");
        // Opening settings hides the pause panel while staying paused, and Escape from settings
        // resumes fully.
        Host.Run("1 click=PauseMenu.GoToSettingsMenu");
        Assert.False(Find("PausePanel").activeSelf);
        Assert.True(Find("SettingsPanel").activeSelf);
        Assert.True(PauseMenu.isPaused);
        Host.Run("1 Escape");
        Assert.False(Find("SettingsPanel").activeSelf);
        Assert.Equal(1, Time.timeScale);

        Host.Run("1 Escape");
        Host.Run("1 click=PauseMenu.GoToSettingsMenu");
        // Leaving for the main menu restores timeScale and clears the pause flag, so the menu does
        // not start frozen.
        Host.Run("1 click=PauseMenu.GoToMainMenu");
        Assert.Equal(1, Time.timeScale);
        Assert.False(PauseMenu.isPaused);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void SlidersSetTheMixerAndBackReturnsToPause()
    {
        Host.Run("1 Escape");
        Host.Run("1 click=PauseMenu.GoToSettingsMenu");
        // Each slide token sets a SettingsManager slider, and each value must reach the mixer
        // under its own parameter name.
        Host.Run("1 slide=SettingsManager.masterVol=-20 slide=SettingsManager.musicVol=-10 slide=SettingsManager.sfxVol=5");
        foreach ((string parameter, float value) in new[] { ("MasterVol", -20f), ("MusicVol", -10f), ("SFXVol", 5f) })
        {
            Scenes.mixer.GetFloat(parameter, out float set);
            Assert.Equal(value, set);
        }
        Host.Run("1 click=SettingsManager.BackToPauseMenu");
        Assert.True(Find("PausePanel").activeSelf);
        Assert.False(Find("SettingsPanel").activeSelf);
    }
}
