/*
 * Drives the Game scene with GameScene.Run commands (waits in seconds, lane swipes, "escape",
 * clicks) and checks the car, UI text and fills, Play.log lines and GameGlobal state after each
 * step. Every test begins with Play.New, which resets Host and the log and opens a fresh save, so
 * nothing from an earlier test, or from an earlier New in the same test, carries over. Many
 * expected numbers come from the scene's layout and speeds, such as notes in the right lane and
 * four obstacles in the left lane, so changing the scene shifts these asserts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// jobs 1 to 10: a run through the example's Game scene
public class RunTests
{
    [Fact]
    public void StartRunsTheSavedCarWithMusicAndBanner()
    {
        // The car id is saved before GameScene.Start, so the second of the three Player-tagged
        // cars is the only one left active.
        Play.New(carId: 1);
        GameObject[] cars = Host.objects.Where(g => g.CompareTag("Player")).ToArray();
        Assert.Equal(new[] { false, true, false }, cars.Select(c => c.activeSelf));
        Assert.InRange(cars[1].transform.position.z, 0, 0.5f);
        CamFollow cam = Play.Find("Camera").GetComponent<CamFollow>();
        // The camera has no target right after start and only takes the car's transform once a
        // second of play has passed.
        Assert.False(cam.target);
        GameScene.Run("wait 1");
        Assert.Same(cars[1].transform, cam.target);
        Assert.Contains("sound: start", Play.log);
        Assert.Contains("ad: banner", Play.log);
        Assert.Contains(Play.log, l => l.StartsWith("music: track"));
        Assert.True(AudioManager.instance.musicSource.isPlaying);
    }

    [Fact]
    public void SwipesChangeLaneBetweenWallsAndJumpOnce()
    {
        Play.New();
        CarController car = Play.Car;
        GameScene.Run("wait 1");
        // One second of normal driving covers about 10 units, and the distance label shows it
        // rounded to a whole number.
        Assert.InRange(car.distance, 9, 11);
        Assert.Equal(car.distance.ToString("0"), Play.Text("distance"));
        // From the middle lane the first right swipe reaches the right lane; the second meets the
        // wall and leaves traceId at Right, with x settling at 0.8.
        GameScene.Run("right");
        GameScene.Run("right");
        Assert.Equal(TraceId.Right, car.traceId);
        GameScene.Run("wait 1");
        Assert.Equal(0.8f, car.transform.position.x, 2);
        // The second up comes while the car is still above y 3, yet 2.1 s after the first jump the
        // car is back at exactly 0 with a Landing effect, so the air swipe adds no new jump.
        GameScene.Run("up");
        GameScene.Run("wait 0.9");
        GameScene.Run("up");
        Assert.True(car.transform.position.y > 3);
        GameScene.Run("wait 1.2");
        Assert.Equal(0, car.transform.position.y);
        Assert.Contains(Host.objects, g => g.name == "Landing" && g.activeInHierarchy);
        // Three lefts from the right lane pass the middle and reach Left; the third meets the left
        // wall.
        GameScene.Run("left");
        GameScene.Run("left");
        GameScene.Run("left");
        Assert.Equal(TraceId.Left, car.traceId);
    }

    [Fact]
    public void ItemsUseOneSavedCountForTenSeconds()
    {
        // items: 1 gives one of each item, so each click below uses the only saved count and the
        // label drops to "0".
        Play.New(items: 1);
        CarController car = Play.Car;
        GameScene.Run("click sprint");
        Assert.True(car.isSprint);
        Assert.Equal(0, PlayerData.instance.SprintTimes);
        Assert.Equal("0", Play.Text("sprintCount"));
        float distance = car.distance;
        GameScene.Run("wait 1");
        // While sprinting the car covers about 20 units a second, twice the normal pace checked in
        // the lane test.
        Assert.InRange(car.distance - distance, 19.5f, 20.5f);
        GameScene.Run("click shield");
        GameScene.Run("click magnet");
        Assert.True(car.isShield && car.goShield.activeSelf);
        Assert.True(car.isMagnet && car.goMagnet.activeSelf && NotesAnim.isAdsorbed);
        // The magnet fill starts near 0 and stands at 1 once the item's ten seconds are over.
        Assert.InRange(Play.Fill("magnetFill"), 0, 0.1f);
        GameScene.Run("wait 10.1");
        Assert.False(car.isSprint || car.isShield || car.isMagnet || NotesAnim.isAdsorbed);
        Assert.Equal(1, Play.Fill("magnetFill"));
        // All counts are now 0, so these clicks turn nothing on.
        GameScene.Run("click sprint");
        GameScene.Run("click shield");
        GameScene.Run("click magnet");
        Assert.False(car.isSprint || car.isShield || car.isMagnet);
    }

    [Fact]
    public void NotesGiveEnergyAndLeaveAFloorEffect()
    {
        Play.New();
        CarController car = Play.Car;
        // The first note is taken by 0.9 s; a destroyed Unity object compares as false, which the
        // later Assert.False calls rely on.
        GameObject first = Host.objects.First(g => g.CompareTag("NotesA"));
        GameScene.Run("wait 0.9");
        Assert.Equal(1, car.energy);
        Assert.Equal("1", Play.Text("energy"));
        Assert.False(first);
        GameObject shrink = Host.objects.Single(g => g.name == "BottomEffect1" && g.activeInHierarchy);
        GameScene.Run("wait 0.5");
        // By 1.4 s three more notes have raised energy from 1 to 4; the first pick-up leaves a
        // BottomEffect1, a later one a BottomEffect2.
        Assert.Equal(4, car.energy);
        GameObject grow = Host.objects.Single(g => g.name == "BottomEffect2" && g.activeInHierarchy);
        GameScene.Run("wait 0.5");
        Assert.True(grow.GetComponent<BottomEffect>().kongxin.activeSelf);
        GameScene.Run("wait 3");
        // Both floor effects are gone 3.5 s after they appeared.
        Assert.False(shrink);
        Assert.False(grow);
        // Energy stops at 120: from 119, a second of notes adds only 1.
        car.energy = 119;
        GameScene.Run("wait 1");
        Assert.Equal(120, car.energy);
    }

    [Fact]
    public void MagnetAndCar2PullNotesIn()
    {
        // the notes of the right lane, which the middle lane passes by
        Play.New(items: 1);
        // Notes with x above 0.7 lie in the right lane, which the middle-lane car passes without
        // touching, so right[0] still exists at 2 s.
        GameObject[] right = Host.objects.Where(g => g.CompareTag("NotesA") && g.transform.position.x > 0.7f).ToArray();
        GameScene.Run("wait 2");
        Assert.True(right[0]);
        GameScene.Run("click magnet");
        GameScene.Run("wait 1");
        Assert.False(right[0]);
        Assert.False(right[1]);

        // car 2 pulls without a magnet, and still after one ends or after a revival
        Play.New(carId: 2, items: 1);
        // For car 2 the magnet fill reads 0 from the start and never fills.
        Assert.Equal(0, Play.Fill("magnetFill"));
        right = Host.objects.Where(g => g.CompareTag("NotesA") && g.transform.position.x > 0.7f).ToArray();
        GameScene.Run("wait 2");
        Assert.False(right[0]);
        // its magnet button takes no item and stays empty, also after an item ends or a revival
        GameScene.Run("click magnet");
        Assert.Equal(1, PlayerData.instance.MagnetTimes);
        // Sprint runs its ten seconds out to check that an ending item does not switch car 2's
        // pull off; Revival is called directly for the same check.
        GameScene.Run("click sprint");
        GameScene.Run("wait 10.1");
        Assert.True(NotesAnim.isAdsorbed);
        Assert.Equal(0, Play.Fill("magnetFill"));
        Play.Car.Revival();
        Assert.True(NotesAnim.isAdsorbed);
        Assert.Equal(0, Play.Fill("magnetFill"));
    }

    [Fact]
    public void ShootingNeedsEnergyAndDestroysTheAICar()
    {
        Play.New();
        // A new start has 0 energy, so the shot makes no sound and fires no bullet.
        GameScene.Run("click shoot");
        Assert.DoesNotContain("sound: shoot", Play.log);
        Assert.DoesNotContain(Host.objects, g => g.CompareTag("Bullet") && g.activeInHierarchy);
        // By 10.5 s the first AI car is a child of AIManager and the notes have given enough
        // energy for a shot.
        GameScene.Run("wait 10.5");
        GameObject ai = AIManager.instance.transform.GetChild(0).gameObject;
        GameScene.Run("click shoot");
        Assert.Contains("sound: shoot", Play.log);
        GameObject bullet = Host.objects.Single(g => g.CompareTag("Bullet") && g.activeInHierarchy);
        GameScene.Run("wait 0.5");
        Assert.False(ai);
        Assert.False(bullet);
    }

    // below 15 no shot; then each piece of the curve in CarController.Light
    [Theory]
    [InlineData(14, 14)]
    [InlineData(32.5f, 7.5f)]
    [InlineData(85, 32.5f)]
    [InlineData(120, 50)]
    public void AShotCostsEnergyByTheCurve(float before, float after)
    {
        Play.New();
        Play.Car.energy = before;
        GameScene.Run("click shoot");
        Assert.Equal(after, Play.Car.energy, 3);
    }

    [Fact]
    public void ObstaclesCost30HpUntilTheRevivalOffer()
    {
        Play.New();
        // In the left lane the first obstacle is hit by 1.9 s, taking hp from 100 to 70 and the hp
        // fill to 0.7.
        GameScene.Run("left");
        GameScene.Run("wait 1.9");
        Assert.Equal(70, Play.Car.hp);
        Assert.Equal(0.7f, Play.Fill("hp"), 3);
        Assert.Contains("sound: obstacle", Play.log);
        // After the remaining hits, hp is used up and the game stops at GameOver with the revival
        // offer.
        GameScene.Run("wait 6");
        Assert.Equal(GameState.GameOver, Play.State);
        Assert.True(Play.Shown("RevivalPanel"));

        // car 1 has 30% more hp and takes a fourth hit
        Play.New(carId: 1);
        // Car 1 starts at 130 hp, so four 30-point hits leave 10 and play goes on.
        Play.Die();
        Assert.Equal(10, Play.Car.hp, 3);
        Assert.Equal(GameState.Playing, Play.State);
    }

    [Fact]
    public void WhileInvincibleObstaclesDoNothingAndAICarsAreDestroyed()
    {
        Play.New(items: 1);
        GameScene.Run("click shield");
        // Under the shield the left lane's obstacles leave hp at 100.
        GameScene.Run("left");
        GameScene.Run("wait 4");
        Assert.Equal(100, Play.Car.hp);
        GameScene.Run("right");
        GameScene.Run("click sprint");
        // The AI car meets the player at about 12 s, after the shield's ten seconds, so the sprint
        // started at 10 s is what destroys it and keeps play going.
        GameScene.Run("wait 6");
        Assert.Equal(1, AIManager.instance.transform.childCount);
        GameScene.Run("wait 2");
        Assert.Equal(0, AIManager.instance.transform.childCount);
        Assert.Equal(GameState.Playing, Play.State);
    }

    [Fact]
    public void AICarsComeAtThePlayerWhileMusicPlays()
    {
        Play.New();
        Transform player = Play.Car.transform;
        // The first AI car appears between 9.9 s and 10.1 s, 35 to 40 units ahead of the player.
        GameScene.Run("wait 9.9");
        Assert.Equal(0, AIManager.instance.transform.childCount);
        GameScene.Run("wait 0.2");
        Transform ai = AIManager.instance.transform.GetChild(0);
        Assert.InRange(ai.position.z - player.position.z, 35, 40);
        // The AI car stays at x 0 for 0.3 s after the player moves right, then steers into the
        // player's lane; without invincibility the crash ends the run.
        GameScene.Run("right");
        GameScene.Run("wait 0.3");
        Assert.Equal(0, ai.position.x, 2);
        GameScene.Run("wait 0.5");
        Assert.True(ai.position.x > 0.3f);
        GameScene.Run("wait 2");
        Assert.Equal(GameState.GameOver, Play.State);
        Assert.Contains("sound: car", Play.log);

        Play.New();
        // With the music stopped no AI car comes, even after 12 s.
        AudioManager.instance.musicSource.Stop();
        GameScene.Run("wait 12");
        Assert.Equal(0, AIManager.instance.transform.childCount);
    }

    [Fact]
    public void PauseStopsPlayUntilResume()
    {
        Play.New();
        AudioSource music = AudioManager.instance.musicSource;
        GameScene.Run("escape");
        Assert.Equal(GameState.Pause, Play.State);
        Assert.False(music.isPlaying);
        Assert.True(Play.Shown("PausePanel"));
        // While paused a second of waiting leaves distance and music time unchanged.
        float distance = Play.Car.distance, time = music.time;
        GameScene.Run("wait 1");
        Assert.Equal(distance, Play.Car.distance);
        GameScene.Run("click resume");
        Assert.Equal(GameState.Playing, Play.State);
        // The resume click runs one frame, so the music moves on by exactly 1/60 s.
        Assert.Equal(time + 1 / 60f, music.time, 3);
        Assert.False(Play.Shown("PausePanel"));
        GameScene.Run("click pause");
        Assert.Equal(GameState.Pause, Play.State);
    }

    [Fact]
    public void TwoRevivalsAtMostThenGameOverCountsTheRun()
    {
        Play.New();
        // A best distance of 1000 is above this run's distance, so the game-over panel shows
        // "1000" rather than the run.
        PlayerData.instance.BestDistance = 1000;
        Play.Die();
        Assert.Equal("5", Play.Text("countdown"));
        Assert.False(Play.Shown("oil"));
        // With no oil cards the oil button is hidden and GameRevivalByOil leaves the game over;
        // escape and the pause button do not open the pause panel then either.
        CarManager.instance.GameRevivalByOil();
        GameScene.Run("escape");
        GameScene.Run("click pause");
        Assert.False(Play.Shown("PausePanel"));
        Assert.Equal(GameState.GameOver, Play.State);
        for (int revival = 0; revival < 2; revival++)
        {
            // Each free revival shows a video ad, restores hp to 100 and waits paused; resuming in
            // the left lane ends the run again within 8 s.
            GameScene.Run("click free");
            Assert.Equal(GameState.Pause, Play.State);
            Assert.Equal(100, Play.Car.hp);
            GameScene.Run("click resume");
            GameScene.Run("wait 8");
        }
        Assert.Equal(2, Play.log.Count(l => l == "ad: video"));
        Assert.False(Play.Shown("RevivalPanel"));
        Assert.True(Play.Shown("GameOverPanel"));
        Assert.Contains("ad: native", Play.log);
        float distance = PlayerData.instance.Distance;
        Assert.Equal(distance.ToString("0"), Play.Text("runDistance"));
        Assert.Equal("1000", Play.Text("bestDistance"));
        // The run pays one oil card per 5 units, rounded up, e.g. 23 units give 5, and the count
        // is saved.
        Assert.Equal(Mathf.CeilToInt(distance / 5).ToString(), Play.Text("oilCards"));
        Assert.Equal(Mathf.CeilToInt(distance / 5), PlayerData.instance.OilCardCount);
    }

    [Fact]
    public void AHundredOilCardsRevive()
    {
        // Reviving with oil spends all 100 cards.
        Play.New(oilCards: 100);
        Play.Die();
        GameScene.Run("click oil");
        Assert.Equal(0, PlayerData.instance.OilCardCount);
        Assert.Equal(GameState.Pause, Play.State);
    }

    [Fact]
    public void RetryPlaysAnewAndLobbyLeaves()
    {
        Play.New();
        AudioManager audio = AudioManager.instance;
        Play.Die();
        GameScene.Run("wait 6");
        Assert.True(Play.Shown("GameOverPanel"));
        // The first run beats a best of 0, so both saved distances match.
        Assert.Equal(PlayerData.instance.Distance, PlayerData.instance.BestDistance);
        GameScene.Run("click retry");
        GameScene.Run("wait 0");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Retry reloads the Game scene but keeps the same AudioManager, and only one exists.
        Assert.Same(audio, AudioManager.instance);
        Assert.Single(Host.objects, g => g.GetComponent<AudioManager>());
        Assert.Equal(GameState.Playing, Play.State);
        Assert.InRange(Play.Car.distance, 0, 1);
        Play.Die();
        GameScene.Run("wait 6");
        Play.log.Clear();
        GameScene.Run("click lobby");
        Assert.Contains("ad: native", Play.log);
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
    }
}
