/*
 * Drives the game through Player's helpers (strokes of the mouse, walking with the axes, Interact
 * presses) and checks what it prints and the state of scripts found by name. Each test starts from
 * a fresh game made by Player's constructor, and the tests run one at a time because printed
 * output is caught through Console. Some tests reach a level by playing, then call TakeDamage
 * directly to check its return values and ranges.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests : Player {
    /// <summary>
    /// World point where a recognised round stroke prints "Test button hit!".
    /// </summary>
    static readonly Vector2 TestButton = new Vector2(2.5f, -1.5f);

    [Fact]
    public void StrokesThatAreNotRoundTooBigOrTooShortDoNoHarm() {
        // Squash 0.2 makes an ellipse 1.2 wide but only 0.24 tall, so it is not round.
        Stroke(Ring(TestButton, 1.2f, 12, squash: 0.2f));
        Stroke(Ring(TestButton, 3.2f, 24));
        // With one point, Ring gives k = -4..0, and every angle is a whole turn, so all five
        // points sit at the same spot and the stroke has no extent.
        Stroke(Ring(TestButton, 1.2f, 1));
        Assert.DoesNotContain("Test button hit!", Output);
        Assert.DoesNotContain("♪ Hit", Output);
        // A plain circle afterwards still hits, so the misses above came from the stroke's shape.
        Circle(TestButton);
        Assert.Contains("Test button hit!", Output);
    }

    [Fact]
    public void StrokePointsDieAfterFourSeconds() {
        var scribble = Enumerable.Range(0, 10).Select(i => new Vector2(-3.5f + 0.5f * i, 2)).ToArray();
        var ring = Ring(TestButton, 1.2f, 12);
        // The button stays down for 200 frames, which is four seconds at Wait's 50 frames a
        // second; the ring is only recognised if the scribble's points have died by then.
        Play(Moves(scribble.Take(1)) + "down\n" + Moves(scribble.Skip(1)) + "wait 200\n" + Moves(ring) + "up\nwait 2");
        Assert.Contains("Test button hit!", Output);
    }

    [Fact]
    public void HitsAreGuardedAndHealthStaysWithinItsRange() {
        StartGame();
        WalkTo(S + new Vector3(2, 0, 0));
        Play("press Interact\nwait 1");
        var slime = Script<Enemy>("Slime");
        Circle(slime.transform.position, 1.2f, 8);
        Circle(slime.transform.position, 1.2f, 8);
        Assert.Equal(10, slime.health);
        // Negative damage heals, but only up to 20.
        slime.TakeDamage(-50, null);
        Assert.Equal(20, slime.health);

        var player = PlayerController.main;
        player.TakeDamage(30, null);
        // 100 - 30 + 50 would be 120, but health stops at 100.
        player.TakeDamage(-50, null);
        Assert.Equal(100, player.health);
        player.TakeDamage(500, null);
        Assert.Equal(0, player.health);
        Assert.True(player.isDead);
    }

    [Fact]
    public void EnemyGivesUpBeyondItsLockRadius() {
        StartGame();
        var slime = Script<Enemy>("Slime");
        WalkTo(S + new Vector3(3.5f, 0, 0));
        Assert.True(slime.hasTarget);
        WalkTo(S + new Vector3(-4, 0, 0));
        Assert.True(slime.hasTarget);
        WalkTo(S + new Vector3(-10, 0, 0));
        Assert.False(slime.hasTarget);
    }

    [Fact]
    public void DashWaitsForItsCoolDown() {
        ReachMain();
        WalkTo(S + new Vector3(6, 1, 0));
        // The second dash comes 20 frames (0.4 s) after the first, inside the cooldown.
        Play("press Interact\nwait 1\naxis Horizontal -1\npress Space\nwait 20\npress Space\nwait 1");
        var player = PlayerController.main;
        Assert.False(player.isDashing);
        Play("axis Horizontal 0\nwait 80\naxis Horizontal 1\npress Space\nwait 1");
        Assert.True(player.isDashing);
    }

    [Fact]
    public void ASecondResetDuringOneIsIgnored() {
        StartGame();
        GameManager.ResetCycle();
        Wait(1);
        GameManager.ResetCycle();
        Wait(2.5f);
        Assert.False(GameManager.main.lockResetting);
        Assert.False(Find("Fade").activeSelf);
        Assert.Equal("Persistant, Main", Scenes());
    }

    [Fact]
    public void StatueHitsAddTimeUpToTheLimitOnlyWhileActive() {
        ReachMain();
        var boss = BossHead.main;
        var timer = TimerMain.main;
        Assert.False(boss.statues[0].TakeDamage(10, null));
        boss.TakeDamage(50, null);
        var statue = boss.statues.Single(s => s.isActive);
        Assert.Equal(10, timer.timeBeforeReset, 3);
        timer.counter = 5;
        // Here 5 damage adds one second to the counter: 5 becomes 6.
        Assert.True(statue.TakeDamage(5, null));
        Assert.Equal(6, timer.counter);
        timer.counter = 9.5f;
        // 9.5 + 1 is capped at the limit of 10.
        statue.TakeDamage(5, null);
        Assert.Equal(10, timer.counter, 3);
        // The boss refuses damage while an active statue stands.
        Assert.False(boss.TakeDamage(10, null));
        statue.TakeDamage(10, null);
        Assert.True(statue.isDead);
        Assert.Equal(30, timer.timeBeforeReset, 3);
        Assert.Equal(30, timer.counter, 3);
        Assert.DoesNotContain(statue, boss.statues);
        Assert.True(boss.TakeDamage(10, null));
    }

    [Fact]
    public void HeartGivesNoHealthAtFullHealth() {
        ReachMain();
        WalkTo(S + new Vector3(-2, 2, 0));
        Assert.False(Find("Heart").activeSelf);
        Assert.Equal(100, PlayerController.main.health);
    }
}
