using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test for each thing a player does, played through the example's scene from input lines,
/// then the rules that those rest on. Each test starts a fresh scene.
/// </summary>
public class GameTests
{
    const string Running = "time 1 | paused False | cursor Locked hidden | panel hidden | ui shown | music playing";

    /// <summary>
    /// xUnit builds a new instance for each test, so every test runs after its own NewGame.
    /// </summary>
    public GameTests() => Program.NewGame();

    /// <summary>
    /// Every line is played in order, but only the last line's output is returned, so a check on an
    /// earlier line needs its own Play call.
    /// </summary>
    static string Play(params string[] lines) => lines.Select(Program.Play).ToList().Last();
    static Vector3 Position(string name) => GameObject.Find(name).transform.position;
    static float Health(string name) => GameObject.Find(name).GetComponent<Enemy>().health;
    static TurretScript Turret => Object.FindObjectOfType<TurretScript>();

    [Fact]
    public void WalkSprintAndJump()
    {
        Play("A wait 60");
        Assert.InRange(Position("Player").x, -12.1f, -11.9f);
        Play("A LeftShift wait 60");
        // Sprinting adds about 24 in the same wait, twice the walking distance of 12.
        Assert.InRange(Position("Player").x, -36f, -35.6f);
        Play("", "S LeftShift wait 60");
        // With LeftShift held, moving back still covers about 12, the walking distance.
        Assert.InRange(Position("Player").z, -12.1f, -11.9f);
        Assert.Contains("grounded False", Play("Space", "wait 25"));
        float height = Position("Player").y;
        Assert.InRange(height, 3f, 4.1f);
        // A second Space in the air gives no new jump, so the player is lower than at the top.
        Play("Space");
        Assert.True(Position("Player").y < height);
        Assert.Contains(",1,-12 facing 0 grounded True", Play("wait 60"));
    }

    [Fact]
    public void FallingOutOfTheWorldReloadsTheScene()
    {
        Play("S wait 280");
        Assert.True(Position("Player").y < 0f);
        // The reload puts the player back at 0,1,0 with the game running.
        Assert.Contains("scene 1 | " + Running + " | player 0,1,0 ", Play("wait 60"));
    }

    [Fact]
    public void MouseLooksAndEachShotRecoils()
    {
        Assert.Contains("facing 10 grounded True | pitch 5 ", Play("mouse=10,5"));
        // One shot lifts the pitch by 0.1, from 5 to 5.1.
        Assert.Contains("pitch 5.1 ", Play("wait 40", "Mouse0", ""));
    }

    [Fact]
    public void EscapePausesAndEscapeOrResumeUndoesIt()
    {
        Assert.Contains("time 0 | paused True | cursor None visible | panel shown | ui hidden | music paused", Play("Escape"));
        // The empty line releases Escape, so the next Escape is a new press for GetKeyDown.
        Assert.Contains(Running, Play("", "Escape"));
        Play("", "Escape");
        Assert.Contains(Running, Play("resume"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Console.SetIn(new StringReader("Escape\nquit\nW\n"));
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Program.Main();
        Assert.True(Application.quitRequested);
        // Only the Escape and quit lines print a status, so W is never played after quit.
        Assert.Equal(2, output.ToString().Split('\n').Count(l => l.StartsWith("scene")));
    }

    [Fact]
    public void MainMenuLoadsSceneZeroAtFullSpeed()
    {
        Assert.StartsWith("scene 0 | time 1 ", Play("Escape", "menu"));
    }

    [Fact]
    public void PistolShootsAndReloads()
    {
        string shot = Play("wait 40", "mouse=15.7,0", "Mouse0");
        Assert.Contains("Muzzle Flash,shot", shot);
        // One pistol shot takes 20 health: 100 to 80.
        Assert.Equal(80f, Health("Enemy 2"));
        Assert.Contains("Ammo: 14", Play("wait 15"));
        Assert.True(Position("Enemy 2").z > 29f);
        // Switching to the targeter while reloading leaves the pistol in hand.
        Assert.Contains("| pistol |", Play("wait 30", "R", "targeter"));
        string reloaded = Play("wait 240");
        Assert.Contains("reload", reloaded);
        Assert.Contains("Ammo: 15", reloaded);
    }

    [Fact]
    public void FullMagazineIsNotReloadedAndTheLastRoundStartsTheEmptyReload()
    {
        Assert.DoesNotContain("reload", Play("R wait 60"));
        // One round left, so the next shot empties the magazine.
        shoot_reload.instance.bulletsInMag = 1;
        Assert.Contains("Ammo: 0", Play("wait 40", "Mouse0", "wait 15"));
        Assert.Contains("| pistol |", Play("targeter"));
        Assert.Contains("Ammo: 15", Play("wait 240"));
    }

    [Fact]
    public void EnemyIsRemovedAtZeroHealth()
    {
        // Exactly one pistol shot's damage, so that shot brings health to zero.
        GameObject.Find("Enemy 2").GetComponent<Enemy>().health = 20f;
        Assert.Contains("Enemy 2 gone", Play("wait 40", "mouse=15.7,0", "Mouse0"));
    }

    [Fact]
    public void TurretTurnsToTheNearestEnemyAndShootsIt()
    {
        Assert.Contains("blast", Play("wait 130"));
        Assert.Equal(Turret.projectileSpeed, Object.FindObjectOfType<BulletScript>().defaultVelocity);
        Assert.Contains("Turret target Enemy 1 BULLET SINGLE_SHOT", Play("wait 70"));
        // One turret bullet takes 10 health: 100 to 90.
        Assert.Equal(90f, Health("Enemy 1"));
        Assert.InRange(GameObject.Find("Turret Base").transform.rotation.eulerAngles.y, 30f, 40f);
    }

    [Theory]
    [InlineData(10f, 2f, true, "none")]
    [InlineData(50f, 10f, true, "none")]
    [InlineData(50f, 2f, false, "Enemy 1")]
    public void TurretHoldsFireAndFacesForwardOutOfRangeOrSwitchedOff(float maxRange, float minRange, bool on, string target)
    {
        Play("wait 200");
        Turret.maxRange = maxRange;
        Turret.minRange = minRange;
        Turret.turretIsOn = on;
        string seen = Play("wait 300");
        // Switched off, the turret still reports Enemy 1 but neither fires nor turns.
        Assert.Contains("Turret target " + target, seen);
        Assert.DoesNotContain("blast", seen);
        Assert.True(Turret.transform.forward.z > 0.99f);
    }

    [Theory]
    [InlineData("Alpha4", 5)]
    [InlineData("unlock-semiburst Alpha5", 7)]
    [InlineData("unlock-burst Alpha6", 13)]
    public void FireModesShootTheirCounts(string mode, int shots)
    {
        // Mouse0 with the scanner selects the turret that the key then changes.
        Play("scanner", "Mouse0", mode);
        // The count of "blast" is one less than the number of pieces the split gives.
        Assert.Equal(shots, Play("wait 650").Split("blast").Length - 1);
    }

    [Fact]
    public void RocketHurtsTheNearEnemyMoreThanTheFarOne()
    {
        string seen = Play("scanner", "Mouse0", "unlock-rockets Alpha3", "wait 200");
        Assert.Contains("Explosion,explosion", seen);
        Assert.True(Health("Enemy 1") < Health("Enemy 2"));
        Assert.True(Health("Enemy 2") < 100f);
    }

    [Fact]
    public void RocketHoldsStillWhilePaused()
    {
        Turret.turretIsOn = false;
        Transform rocket = Object.Instantiate(Turret.rocketPrefab, new Vector3(0f, 5f, 0f), Quaternion.Euler(-90f, 0f, 0f)).transform;
        Play("Escape");
        float height = rocket.position.y;
        Play("wait 30");
        Assert.Equal(height, rocket.position.y);
        Play("", "Escape", "wait 30");
        // Once unpaused, the rocket rises about 6 in a wait of 30.
        Assert.InRange(rocket.position.y - height, 5.9f, 6.1f);
    }

    [Fact]
    public void ProjectilesThatHitNothingAreRemovedAfterTheirLifetime()
    {
        Turret.turretIsOn = false;
        Object.Instantiate(Turret.rocketPrefab, new Vector3(0f, 5f, 0f), Quaternion.Euler(-90f, 0f, 0f));
        Object.Instantiate(Turret.arrowPrefab, new Vector3(3f, 5f, 0f), Quaternion.Euler(-90f, 0f, 0f));
        Assert.Contains("in flight 2", Play("wait 590"));
        Assert.Contains("in flight 1", Play("wait 20"));
        // One lifetime ends between waits 590 and 610, the other before 1210.
        Assert.Contains("in flight 0", Play("wait 600"));
    }

    [Fact]
    public void TargetingGunSetsAndClearsTheMainTarget()
    {
        Assert.Contains("Turret target Enemy 3", Play("targeter", "mouse=-19.2,0", "Mouse0", "wait 40"));
        // Nulling mainTarget directly keeps the turret on Enemy 3; only Mouse1 with the targeter
        // sends it back to the nearest enemy.
        Turret.mainTarget = null;
        Assert.Contains("Turret target Enemy 3", Play("wait 130"));
        Assert.Contains("Turret target Enemy 1", Play("Mouse1", "wait 40"));
    }

    [Fact]
    public void TurretToolShowsAndChangesTheSelectedTurret()
    {
        Assert.Contains("Turret Info: Ammo Type: BULLET, Fire Type: SINGLE_SHOT", Play("scanner", "Mouse0"));
        Assert.Contains("Ammo Type: ARROW, Fire Type: SINGLE_SHOT | Turret target Enemy 1 ARROW", Play("unlock-arrows Alpha2"));
        // Mouse1 with the scanner clears the selection, so both types read Unknown.
        Assert.Contains("Turret Info: Ammo Type: Unknown, Fire Type: Unknown", Play("Mouse1"));
        Assert.Contains("Turret target Enemy 1 ARROW", Play("Alpha1"));
    }

    [Theory]
    [InlineData("Alpha2", "unlock-arrows", "Ammo Type: ARROW", "Arrow X")]
    [InlineData("Alpha3", "unlock-rockets", "Ammo Type: ROCKET", "Rocket X")]
    [InlineData("Alpha5", "unlock-semiburst", "Fire Type: SHOT_AND_BURST", "Semi Burst X")]
    [InlineData("Alpha6", "unlock-burst", "Fire Type: BURST", "Burst X")]
    public void LockedChoicesWaitForTheirUnlock(string key, string unlock, string choice, string marker)
    {
        Assert.DoesNotContain(choice, Play("scanner", "Mouse0", key));
        // The marker stays while the choice is locked and goes once it is unlocked.
        Assert.NotNull(GameObject.Find(marker));
        Assert.Contains(choice, Play("", unlock + " " + key));
        Assert.Null(GameObject.Find(marker));
    }

    [Fact]
    public void TheVoidDestroysWhatFallsIntoIt()
    {
        Assert.Contains("crate gone", Play("mouse=-23,-1", "wait 40", "Mouse0", "wait 500"));
    }

    [Fact]
    public void DeathEffectCranksTheBloom()
    {
        Assert.Contains("bloom 0.8 ", Play("K"));
        Assert.Contains("bloom 320 ", Play("wait 1000"));
    }
}
