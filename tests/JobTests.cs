/*
 * The tests play the game through inherited helpers and then check scene lists, object states,
 * volumes and the sound lines written to Output. Circle traces a round stroke about a point, which
 * both presses menu buttons and attacks. Play runs a newline-separated script of press, axis,
 * down, up and wait steps, and WalkTo moves the player to a point given relative to S. StartGame,
 * ReachMain and ReachBoss bring a test to its starting state. Each check depends on how much time
 * the Wait calls before it have passed, so moving or shortening a wait can change what the check
 * sees.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job the game offers, played from the Menu by input.</summary>
public class JobTests : Player {
    [Fact]
    public void MenuStartLoadsPersistantAndTutorial() {
        Circle(new Vector3(0, 1, 0), 1.5f);
        // One wait into the start sequence the cursor is hidden, the darkness is below y 8 and the
        // menu music is fading, while Menu is still the only scene loaded.
        Wait(1);
        Assert.False(Find("Cursor").activeSelf);
        Assert.True(Find("Darkness").transform.position.y < 8);
        Assert.True(Script<AudioSource>("Menu Music").volume < 1);
        Assert.Equal("Menu", Scenes());
        // After four more waits the loads have finished, and the scene names are expected in this
        // order, joined by a comma and a space.
        Wait(4);
        Assert.Equal("Persistant, Tutorial", Scenes());
        Assert.Equal(S, PlayerController.main.transform.position);
        Assert.False(PlayerController.main.lockInput);
    }

    [Fact]
    public void MenuCreditsAndTestButtonsLogTheirLines() {
        Circle(new Vector3(-2.5f, -1.5f, 0), 1f);
        Assert.Contains("Credits button hit!", Output);
        Wait(1);
        Circle(new Vector3(2.5f, -1.5f, 0), 1f);
        Assert.Contains("Test button hit!", Output);
        // Neither button loads a scene; each only writes its line to Output.
        Assert.Equal("Menu", Scenes());
    }

    [Fact]
    public void RoundStrokeHurtsTheEnemiesInsideOnceTheWeaponIsFound() {
        StartGame();
        var slime = Script<Enemy>("Slime");
        // The stroke does nothing before the weapon is taken, so the slime's health stays at 20.
        Circle(slime.transform.position);
        Assert.Equal(20, slime.health);
        WalkTo(S + new Vector3(2, 0, 0));
        // Interact at S+(2,0,0) picks up the weapon. Holding down raises the Cursor volume to 0.5
        // and releasing up drops it to 0, so the stroke sound follows the held button.
        Play("press Interact\nwait 1\ndown\nwait 1");
        Assert.Equal(0.5f, Script<AudioSource>("Cursor").volume);
        Play("up\nwait 1");
        Assert.Equal(0, Script<AudioSource>("Cursor").volume);
        // With the weapon, one stroke takes 10 off, from 20 to 10. It also plays Hit, leaves a
        // Circle clone active and turns the camera shake on.
        Circle(slime.transform.position);
        Assert.Equal(10, slime.health);
        Assert.Contains("♪ Hit", Output);
        Assert.True(Find("Circle(Clone)").activeSelf);
        Assert.True(Camera.main.GetComponent<CameraShake>().enabled);
    }

    [Fact]
    public void EscapePausesAndResumes() {
        StartGame();
        // Escape pauses the game, and the axis is then held so the checks below can prove that a
        // paused wait moves nothing and that Time.time stands still.
        Play("press Escape\nwait 1\naxis Horizontal 1");
        var at = PlayerController.main.transform.position;
        float time = Time.time;
        Wait(1);
        Assert.True(Find("Pause").activeSelf);
        Assert.Equal(at, PlayerController.main.transform.position);
        Assert.Equal(time, Time.time);
        // A second Escape resumes, and with the axis still at 1 the player moves right over the
        // next ten waits.
        Play("press Escape\nwait 10");
        Assert.False(Find("Pause").activeSelf);
        Assert.True(PlayerController.main.transform.position.x > at.x);
    }

    [Fact]
    public void AxesWalkThePlayerAndTheCameraFollows() {
        StartGame();
        // Holding left for 50 waits carries the player between 5.5 and 6.5 units left of S, turns
        // them to y 180 and keeps walking set. The camera trails within 0.5 to 3 units of the
        // player.
        Play("axis Horizontal -1\nwait 50");
        var player = PlayerController.main.transform;
        Assert.InRange(player.position.x - S.x, -6.5f, -5.5f);
        Assert.Equal(180, player.eulerAngles.y);
        Assert.True(player.GetComponent<Animator>().GetBool("walking"));
        Assert.InRange(Vector2.Distance(Camera.main.transform.position, player.position), 0.5f, 3f);
        // A short press right turns the player back to y 0, and once the axis is released walking
        // is cleared within the 50 waits.
        Play("axis Horizontal 1\nwait 5\naxis Horizontal 0\nwait 50");
        Assert.Equal(0, player.eulerAngles.y);
        Assert.False(player.GetComponent<Animator>().GetBool("walking"));
    }

    [Fact]
    public void DashChestLetsSpaceDashTheWayHeld() {
        ReachMain();
        WalkTo(S + new Vector3(6, 1, 0));
        // Opening the dash chest at S+(6,1,0) allows dashing, but Space with no axis held does not
        // start a dash.
        Play("press Interact\nwait 1\npress Space\nwait 1");
        var player = PlayerController.main;
        Assert.False(player.isDashing);
        // With the axis held right, Space starts a dash and its particles.
        Play("axis Horizontal 1\npress Space\nwait 1");
        Assert.True(player.isDashing);
        Assert.True(Script<ParticleSystem>("Dash Particles").isPlaying);
        float x = player.transform.position.x;
        // The dash ends within 13 waits even with the axis released, having covered 2.8 to 3.6
        // units to the right.
        Play("axis Horizontal 0\nwait 13");
        Assert.False(player.isDashing);
        Assert.InRange(player.transform.position.x - x, 2.8f, 3.6f);
    }

    [Fact]
    public void EnemyChasesHurtsAndDiesToCircles() {
        StartGame();
        WalkTo(S + new Vector3(2, 0, 0));
        Play("press Interact\nwait 1");
        var slime = Script<Enemy>("Slime");
        var start = slime.transform.position;
        // At 3.5 right of S the player is within the slime's reach. Within half a wait the slime
        // has a target and has moved left toward the player.
        WalkTo(S + new Vector3(3.5f, 0, 0));
        Wait(0.5f);
        Assert.True(slime.hasTarget);
        Assert.True(slime.transform.position.x < start.x);
        // Two more waits of contact cost 10 health, 100 down to 90.
        Wait(2);
        Assert.Equal(90, PlayerController.main.health);
        // The slime has 20 health and each stroke deals 10, so the first stroke plays Enemy Hit
        // and the second, a wait later, plays Enemy Death. By 0.1 after that the destroyed slime
        // tests false.
        Circle(slime.transform.position);
        Assert.Contains("♪ Enemy Hit", Output);
        Wait(1);
        Circle(slime.transform.position);
        Assert.Contains("♪ Enemy Death", Output);
        Wait(0.1f);
        Assert.False(slime);
    }

    [Fact]
    public void PlayerIsHurtGuardedThenDiesAndTheRunResets() {
        StartGame();
        var player = PlayerController.main;
        // Slime contact without the weapon costs 10, which leaves health at 90 and the health bar
        // at scale 0.9.
        WalkTo(S + new Vector3(3.5f, 0, 0));
        Wait(2);
        Assert.Equal(90, player.health);
        Assert.Equal(0.9f, Find("Health Bar").transform.localScale.x, 3);
        // TestInvuln is true straight after a hit and false one wait later.
        Assert.True(player.TestInvuln(null));
        Wait(1);
        Assert.False(player.TestInvuln(null));
        // 90 damage takes the remaining 90 to 0. The sprite is hidden and the death particles
        // play, but the reset lock is set only after a further wait.
        player.TakeDamage(90, Find("Slime").transform);
        Wait(0.1f);
        Assert.False(player.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Script<ParticleSystem>("Death Particles").isPlaying);
        Assert.False(GameManager.main.lockResetting);
        Wait(1);
        Assert.True(GameManager.main.lockResetting);
    }

    [Fact]
    public void ResetCycleFadesReloadsMainAndPutsThePlayerBack() {
        StartGame();
        // The flag is set by hand so the check below can show that the reset clears it.
        MusicHandler.main.hasPlayedBossSting = true;
        // S+(0,-4,0) is a pit, so within 2.1 the player has fallen, the reset has started and the
        // reset sound is at full volume.
        WalkTo(S + new Vector3(0, -4, 0));
        Wait(2.1f);
        Assert.True(GameManager.main.lockResetting);
        Assert.Equal(1, Script<AudioSource>("Reset Sound").volume);
        Wait(0.3f);
        // 0.3 into the reset the fade is partly in, with alpha between 0.5 and 0.9.
        Assert.InRange(Script<Image>("Fade").color.a, 0.5f, 0.9f);
        Wait(1);
        // A wait later only Persistant is loaded and the Loading image is turning. 1.2 after that
        // Main is back, with the boss flag cleared, health at 100 and the counter at 30.
        Assert.Equal("Persistant", Scenes());
        Assert.True(Find("Loading").transform.eulerAngles.z > 0);
        Wait(1.2f);
        Assert.Equal("Persistant, Main", Scenes());
        Assert.False(MusicHandler.main.hasPlayedBossSting);
        Assert.Equal(100, PlayerController.main.health);
        Assert.Equal(30, TimerMain.main.counter);
        // 1.5 later the lock is cleared, the fade is off and the reset sound is silent. One wait
        // after that the player stands at S.
        Wait(1.5f);
        Assert.False(GameManager.main.lockResetting);
        Assert.False(Find("Fade").activeSelf);
        Assert.Equal(0, Script<AudioSource>("Reset Sound").volume);
        Wait(1);
        Assert.Equal(S, PlayerController.main.transform.position);
    }

    [Fact]
    public void TimerCountsDownShowsItsBarAndResetsTheRun() {
        StartGame();
        // In the Tutorial the timer is not yet running, so the time bar is full at scale 1.
        Assert.Equal(1, Find("Time Bar").transform.localScale.x);
        ReachMainFromTutorial();
        var timer = TimerMain.main;
        float left = timer.counter;
        Wait(2);
        // The counter drops by the 2 waited, and the bar's scale is counter/30; for example, 28
        // left gives about 0.933.
        Assert.Equal(left - 2, timer.counter, 1);
        Assert.Equal(timer.counter / 30, Find("Time Bar").transform.localScale.x, 3);
        // S+(-3,-2,0) holds bonus time. Taking it sets timeBeforeReset to 45 and refills the
        // counter above 44. By 0.1 later the Bonus Time object is gone, so Find throws.
        WalkTo(S + new Vector3(-3, -2, 0));
        Assert.Equal(45, timer.timeBeforeReset);
        Assert.True(timer.counter > 44);
        Wait(0.1f);
        Assert.Throws<Xunit.Sdk.NotNullException>(() => Find("Bonus Time"));
        // 45 waits run that counter out and start a reset.
        Wait(45);
        Assert.True(GameManager.main.lockResetting);
    }

    [Fact]
    public void ChestsGrantTheirItemsAndStayOpenAfterAReset() {
        ReachMain();
        var player = PlayerController.main;
        // The damage chest at S+(3,1,0) turns to its open sprite, shows its text, plays Power Up,
        // raises damage to 20 and shows its icon.
        WalkTo(S + new Vector3(3, 1, 0));
        Play("press Interact\nwait 1");
        Assert.Equal("Damage Chest Open", Script<SpriteRenderer>("Damage Chest").sprite.name);
        Assert.True(Find("Damage Chest Text").activeSelf);
        Assert.Contains("♪ Power Up", Output);
        Assert.Equal(20, player.damage);
        Assert.True(Find("Damage Icon").activeSelf);
        WalkTo(S + new Vector3(9, 1, 0));
        // The time chest at S+(9,1,0) sets timeBeforeReset to 42.
        Play("press Interact\nwait 1");
        Assert.Equal(42, TimerMain.main.timeBeforeReset, 3);
        WalkTo(S + new Vector3(12, 1, 0));
        // The key chest at S+(12,1,0) allows entering doors and shows both the time and key icons.
        Play("press Interact\nwait 1");
        Assert.True(player.allowEnteringDoors);
        Assert.True(Find("Time Icon").activeSelf);
        Assert.True(Find("Key Icon").activeSelf);
        // S+(6,-4,0) starts a reset. After 8 waits the opened chests are still open and their
        // gains are kept, while the dash chest, never opened, stays closed and dashing stays off.
        WalkTo(S + new Vector3(6, -4, 0));
        Wait(8);
        Assert.Equal("Damage Chest Open", Script<SpriteRenderer>("Damage Chest").sprite.name);
        Assert.Equal("Dash Chest", Script<SpriteRenderer>("Dash Chest").sprite.name);
        Assert.Equal(20, player.damage);
        Assert.Equal(42, TimerMain.main.timeBeforeReset, 3);
        Assert.True(player.allowEnteringDoors);
        Assert.False(player.allowDashing);
    }

    [Fact]
    public void DoorsTakeTheKeyHolderThroughAndTheBossDoorSetsTheFlag() {
        ReachMain();
        var player = PlayerController.main;
        WalkTo(S + new Vector3(0, -5.2f, 0));
        // Without the key, Interact at the door leaves the player where they stand, 5.2 below S.
        Play("press Interact\nwait 30");
        Assert.Equal(-5.2f, player.transform.position.y - S.y, 1);
        WalkTo(S);
        WalkTo(S + new Vector3(12, 1, 0));
        Play("press Interact\nwait 1");
        WalkTo(S);
        WalkTo(S + new Vector3(0, -5.2f, 0));
        // With the key the gate opens and the player is part faded while passing; a wait later
        // they stand about 6.5 below S, fully opaque, and can still enter doors.
        Play("press Interact\nwait 25");
        Assert.True(Script<SpriteRenderer>("Gate Open").enabled);
        Assert.InRange(player.GetComponent<SpriteRenderer>().color.a, 0.01f, 0.99f);
        Wait(1);
        Near(S + new Vector3(0, -6.5f, 0), player.transform.position);
        Assert.Equal(1, player.GetComponent<SpriteRenderer>().color.a);
        Assert.True(player.allowEnteringDoors);
        Assert.False(GameManager.main.bossDoorOpened);
        // The boss door 9.2 below S takes the player to about 10.5 below, uses up the door
        // permission and sets bossDoorOpened.
        WalkTo(S + new Vector3(0, -9.2f, 0));
        Play("press Interact\nwait 60");
        Near(S + new Vector3(0, -10.5f, 0), player.transform.position);
        Assert.False(player.allowEnteringDoors);
        Assert.True(GameManager.main.bossDoorOpened);
    }

    [Fact]
    public void PitsSwallowThePlayerAndAnEnemyOnce() {
        StartGame();
        // This path draws the slime over the pit so it falls. Enemy Death must be logged once
        // only, with no exception in Output.
        WalkTo(S + new Vector3(3.5f, 0, 0));
        WalkTo(S + new Vector3(3.5f, -5.5f, 0));
        WalkTo(S + new Vector3(0, -5.5f, 0));
        var slime = Script<Enemy>("Slime");
        Wait(6);
        Assert.False(slime);
        Assert.Single(Output.Split('\n'), line => line == "♪ Enemy Death");
        Assert.DoesNotContain("Exception", Output);
        var player = PlayerController.main;
        // Then the player falls in. They are dead after a wait with scale between 0.3 and 0.7, and
        // the reset starts within about 1.1 more.
        WalkTo(S + new Vector3(0, -4, 0));
        Wait(1);
        Assert.True(player.isDead);
        Assert.InRange(player.transform.localScale.x, 0.3f, 0.7f);
        Assert.False(GameManager.main.lockResetting);
        Wait(1.1f);
        Assert.True(GameManager.main.lockResetting);
    }

    [Fact]
    public void HeartGivesFiveHealthAndVanishes() {
        ReachMain();
        var player = PlayerController.main;
        // Slime contact first lowers health to 90 so the heart's 5 can show. Taking the heart at
        // S+(-2,2,0) gives 95 and hides it.
        WalkTo(S + new Vector3(-4, -1, 0));
        Wait(2);
        Assert.Equal(90, player.health);
        WalkTo(S + new Vector3(-2, 2, 0));
        Assert.Equal(95, player.health);
        Assert.False(Find("Heart").activeSelf);
    }

    [Fact]
    public void BossWakesHidesBehindAStatueAndBurstsWhenBeaten() {
        ReachBoss();
        var boss = BossHead.main;
        Assert.True(boss.hasTarget);
        Near(S + new Vector3(0, -12, 0), StartPos.main.transform.position);
        WalkTo(S + new Vector3(0, -14.5f, 0));
        // Up to eight strokes are made until health is 40 or less. The boss stops at 30, and
        // timeBeforeReset is cut to 10.
        for (int i = 0; i < 8 && boss.health > 40; i++) Circle(boss.transform.position, 0.9f, 8);
        Assert.Equal(30, boss.health);
        Assert.Equal(10, TimerMain.main.timeBeforeReset, 3);
        var statue = boss.statues.Find(s => s.isActive);
        Assert.Equal(statue.name + " Active", statue.GetComponent<SpriteRenderer>().sprite.name);
        // While a statue is active the boss takes no damage and the counter keeps running, so 0.5
        // waited takes 0.5 off.
        Circle(boss.transform.position, 0.9f, 8);
        Assert.Equal(30, boss.health);
        float left = TimerMain.main.counter;
        Wait(0.5f);
        Assert.Equal(left - 0.5f, TimerMain.main.counter, 1);
        // The player stands 2 units out from the statue on the side away from S and 0.5 up. Up to
        // four strokes break it, which puts both timeBeforeReset and the counter back to 30.
        WalkTo(statue.transform.position + new Vector3(statue.transform.position.x < S.x ? 2 : -2, 0.5f, 0));
        for (int i = 0; i < 4 && !statue.isDead; i++) Circle(statue.transform.position, 0.9f, 8);
        Assert.Equal(statue.name + " Dead", statue.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(30, TimerMain.main.timeBeforeReset, 3);
        Assert.Equal(30, TimerMain.main.counter, 0);
        Wait(0.6f);
        // Once the boss is beaten its object goes inactive and the segments burst in turn. 0.76
        // later segment 1 is hidden while segment 2 still shows, and 0.6 after that segment 3 is
        // hidden with its particles playing.
        for (int i = 0; i < 8 && boss.health > 0; i++) Circle(boss.transform.position, 0.9f, 8);
        Assert.False(boss.gameObject.activeSelf);
        Wait(0.76f);
        Assert.False(Script<SpriteRenderer>("Segment 1").enabled);
        Assert.True(Script<SpriteRenderer>("Segment 2").enabled);
        Wait(0.6f);
        Assert.False(Script<SpriteRenderer>("Segment 3").enabled);
        Assert.True(Script<ParticleSystem>("Segment 3").isPlaying);
    }

    [Fact]
    public void MusicFollowsTheScenesAndTheBoss() {
        StartGame();
        var music = MusicHandler.main;
        Assert.True(music.m1.isPlaying);
        ReachMainFromTutorial();
        Assert.True(music.m2.isPlaying);
        Assert.False(music.m1.isPlaying);
        Assert.False(music.m3.isPlaying);
        ThroughTheDoors();
        Assert.True(music.m3.isPlaying);
        Assert.True(music.enterBoss.isPlaying);
        Assert.False(music.m2.isPlaying);
        BossHead.main.TakeDamage(90, PlayerController.main.transform);
        Wait(0.1f);
        Assert.True(music.bossDead.isPlaying);
        Assert.False(music.m3.isPlaying);
        // Output must hold these sound lines in this exact order, with no other lines between
        // them.
        Assert.Contains("♪ Tutorial Music\n♪ Main Music\n♪ Power Up\n♪ Boss Music\n♪ Boss Sting\n♪ Boss Dead\n", Output);
    }

    [Fact]
    public void BeatingTheBossRollsTheCreditsThenReturnsToTheMenu() {
        ReachBoss();
        // 90 damage given directly ends the fight without any strokes.
        BossHead.main.TakeDamage(90, PlayerController.main.transform);
        Wait(1);
        Assert.False(Find("Cursor").activeSelf);
        // One wait later the cursor is hidden and the wall has come down below y S+8. 2.2 after
        // that the Credits scene is loaded.
        Assert.True(Find("Wall").transform.position.y < S.y + 8);
        Wait(2.2f);
        Assert.Equal("Credits", Scenes());
        var credits = Object.FindObjectOfType<CreditText>();
        // After 46 waits the text has scrolled to y 45 to 48 with the music still full. In the
        // next 1.5 the music fades and moveWall turns off, and 3 more waits return to the Menu.
        Wait(46);
        Assert.InRange(credits.transform.position.y, 45, 48);
        Assert.Equal(1, credits.music.volume);
        Wait(1.5f);
        Assert.InRange(credits.music.volume, 0.5f, 0.99f);
        Assert.False(credits.moveWall);
        Wait(3);
        Assert.Equal("Menu", Scenes());
    }

    [Fact]
    public void TitleFontTurnsToPointFiltering() {
        var font = Script<PixelateFont>("Title").font;
        Assert.Equal(FilterMode.Bilinear, font.material.mainTexture.filterMode);
        // This test runs in the Menu without starting a game, and a single 0.02 wait is enough for
        // the title font's texture to change from bilinear to point filtering.
        Wait(0.02f);
        Assert.Equal(FilterMode.Point, font.material.mainTexture.filterMode);
    }
}
