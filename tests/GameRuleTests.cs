/*
 * Checks the game's rules on the one booted game that the Game collection shares, so these tests
 * run one after another and each starts its level again through GameTests.Start. Small helpers
 * place the player with GameTests.Put and run the loop, and the tests then read state, score,
 * coins, stars and the text of Host.Screen. Win collects coins and touches the flag, Stomp lands
 * on an enemy, and Die drops the player out of the level. Tests that change saved prefs, ad fill
 * or reachability set them back in a finally block, so later tests see the usual values.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GameRuleTests
{
    /// <summary>
    /// Each coin is taken by standing half a unit under its centre. The player then touches the
    /// pole 0.3 left of the flag at y -3.5, the ground height the tests use, and five seconds let
    /// the win play out to the complete dialog.
    /// </summary>
    static GameScene Win(int level, params string[] coins)
    {
        foreach (string coin in coins)
        {
            Vector3 c = GameTests.Pos(coin);
            GameTests.Put(c.x, c.y - 0.5f);
        }
        GameTests.Put(GameTests.Pos("Flag").x - 0.3f, -3.5f);
        Loop.Run(5);
        return GameManager.game;
    }

    /// <summary>
    /// Standing 0.3 above the enemy's centre counts as landing on it, as the stomp asserts in the
    /// collision test show.
    /// </summary>
    static void Stomp(string enemy)
    {
        Vector3 e = GameTests.Pos(enemy);
        GameTests.Put(e.x, e.y + 0.3f);
    }

    /// <summary>
    /// Y -9 lies below the level, so the player falls out; 3.5 s lets the death run on to the
    /// dialog that follows it.
    /// </summary>
    static void Die()
    {
        GameTests.Put(GameManager.game.player.transform.position.x, -9);
        Loop.Run(3.5f);
    }

    [Fact]
    public void Stars_OnePlusCoinsOver66PercentPlusEnemiesOver66Percent()
    {
        // What each set earns follows from the asserts: the six coins add no star, adding CoinB2
        // adds one, and stomping Enemy1 adds one.
        string[] six = { "Coin1", "Coin2", "Coin3", "CoinHigh1", "CoinHigh2", "CoinB1" };
        string[] seven = { "Coin1", "Coin2", "Coin3", "CoinHigh1", "CoinHigh2", "CoinB1", "CoinB2" };
        int Stars(string[] coins, bool kill)
        {
            // Clears the stored star count for level 1 before each run.
            AntiCheatPref.SetInt("pref_num_star_level_1", 0);
            GameTests.Start(1);
            if (kill) Stomp("Enemy1");
            Win(1, coins);
            Assert.True(GameTests.Open("DialogLevelCompletePrefab"));
            return GameManager.GetNumStar(1);
        }
        // One star for finishing, two with seven coins or with the kill, and three with both.
        Assert.Equal(1, Stars(six, false));
        Assert.Equal(2, Stars(seven, false));
        Assert.Equal(2, Stars(new string[0], true));
        Assert.Equal(3, Stars(seven, true));
        AntiCheatPref.SetInt("pref_num_star_level_1", 1);
        Stars(new string[0], false);
        Assert.Equal(1, GameManager.GetNumStar(1));
    }

    [Fact]
    public void Flag_PointsByHeight()
    {
        // Touch height sets the points: y 3 gives 2000, 1.5 gives 1500, 0 gives 1000 and the
        // ground at -3.5 gives 500. WIN is already set once Put's 0.1 s has run.
        foreach (var (y, points) in new[] { (3f, 2000), (1.5f, 1500), (0f, 1000), (-3.5f, 500) })
        {
            GameScene game = GameTests.Start(1);
            GameTests.Put(GameTests.Pos("Flag").x - 0.3f, y);
            Assert.Equal(GameState.WIN, game.state);
            Assert.Equal(points, game.score);
        }
    }

    [Fact]
    public void Collision_StompKillsSideHitShrinksBigKillsSmallStarKills()
    {
        // BuyPower before the level starts makes the player start big, as the first assert checks.
        GameScene game = GameTests.Start(1, () => GameManager.me.BuyPower());
        Player p = game.player;
        Enemy enemy = Host.Find("Enemy1").GetComponent<Enemy>();
        Assert.True(p.isBig);
        // A side hit 0.5 left of the enemy at ground height shrinks a big player, and both the
        // enemy and the game go on.
        GameTests.Put(enemy.transform.position.x - 0.5f, -3.5f);
        Assert.False(p.isBig);
        Assert.False(enemy.died);
        Assert.Equal(GameState.PLAY, game.state);
        // After a second the player steps 3 units away and comes back 0.6 left; this second side
        // hit, on the now small player, ends the game while the enemy lives.
        Loop.Run(1);
        GameTests.Put(enemy.transform.position.x - 3, -1);
        GameTests.Put(enemy.transform.position.x - 0.6f, -3.45f);
        Assert.Equal(GameState.GAME_OVER, game.state);
        Assert.False(enemy.died);

        game = GameTests.Start(1);
        enemy = Host.Find("Enemy1").GetComponent<Enemy>();
        // With the star skill the same side hit kills the enemy for 100 points and play goes on.
        game.player.EatSkill(BrickSkill.SkillType.STAR);
        GameTests.Put(enemy.transform.position.x - 0.5f, -3.5f);
        Assert.True(enemy.died);
        Assert.Equal(100, game.score);
        Assert.Equal(GameState.PLAY, game.state);

        game = GameTests.Start(1);
        enemy = Host.Find("Enemy1").GetComponent<Enemy>();
        // A stomp kills the enemy and bounces the player up faster than 2.
        Stomp("Enemy1");
        Assert.True(enemy.died);
        Assert.True(game.player.velocity.y > 2);
        Assert.Equal(GameState.PLAY, game.state);
    }

    [Fact]
    public void Revive_NeedsMilestoneVideoInternetAndFewerThan3()
    {
        try
        {
            // Level 2 has MileStone1. Taking Coin1 first gives a score of 50 and one coin, which
            // every revive must keep.
            GameScene game = GameTests.Start(2);
            Vector3 coin = GameTests.Pos("Coin1");
            GameTests.Put(coin.x, coin.y - 0.5f);
            Vector3 ms = GameTests.Pos("MileStone1");
            // Three revives are allowed: the dialog counts 3, 2 and 1 remaining. Each btnOk click
            // brings READY TO REVIVE 1.3 s later and PLAY 2.5 s after that.
            for (int left = 3; left > 0; left--)
            {
                // Standing 1 unit past the milestone marks it as passed before each death.
                GameTests.Put(ms.x + 1, -3.5f);
                Die();
                Assert.Contains("textRemainNumRevive: " + left + " MORE TIMES", Host.Screen());
                Loop.Run(0.4f);
                Game.Do("click DialogRevivePrefab/dialog/btnOk");
                Loop.Run(1.3f);
                Assert.Contains("textReady: READY TO REVIVE!", Host.Screen());
                Loop.Run(2.5f);
                Assert.Equal(GameState.PLAY, game.state);
                // The player comes back 1 unit past the milestone, to one decimal place, with
                // score and coins as they were.
                Assert.Equal(ms.x + 1, game.player.transform.position.x, 1);
                Assert.Equal(50, game.score);
                Assert.Equal(1, game.coin);
            }
            // The fourth death brings only the game-over dialog.
            Die();
            Assert.True(GameTests.Open("DialogGameOverPrefab"));
            Assert.False(GameTests.Open("DialogRevivePrefab"));

            // With MobileAds.NoFill set there is no rewarded video, so after restarting and
            // passing the milestone again no revive is offered.
            MobileAds.NoFill = true;
            Loop.Run(0.4f);
            Game.Do("click DialogGameOverPrefab/dialog/btnWatchVideo");
            Game.Do("click DialogGameOverPrefab/dialog/btnRestart");
            Loop.Run(3);
            GameTests.Put(ms.x + 1, -3.5f);
            Die();
            Assert.False(GameTests.Open("DialogRevivePrefab"));

            // Fill returns and a video is loaded again, but with no internet the revive is still
            // withheld.
            MobileAds.NoFill = false;
            ISManager.Instance.LoadVideoReward();
            Application.internetReachability = NetworkReachability.NotReachable;
            Loop.Run(0.4f);
            Game.Do("click DialogGameOverPrefab/dialog/btnRestart");
            Loop.Run(3);
            GameTests.Put(ms.x + 1, -3.5f);
            Die();
            Assert.True(GameTests.Open("DialogGameOverPrefab"));
            Assert.False(GameTests.Open("DialogRevivePrefab"));
        }
        finally
        {
            // Restores ad fill, a loaded video and reachability for the tests that follow, whether
            // or not the asserts passed.
            MobileAds.NoFill = false;
            ISManager.Instance.LoadVideoReward();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    [Fact]
    public void LevelComplete_RewardWheelFromLevel3_RateEveryThirdLevelUntilRated()
    {
        // The rate dialog is expected only while this pref is 0; the finally block sets it back to
        // 0 afterwards.
        AntiCheatPref.SetInt("pref_rated", 0);
        try
        {
            GameTests.Start(2);
            // A level 2 win brings the plain complete dialog without the reward wheel, and
            // restarting from it opens no rate dialog.
            Win(2);
            Assert.True(GameTests.Open("DialogLevelCompletePrefab"));
            Assert.False(GameTests.Open("DialogLevelCompleteRewardPrefab"));
            Loop.Run(0.4f);
            Game.Do("click DialogLevelCompletePrefab/dialog/btnRestart");
            Assert.False(GameTests.Open("DialogRatePrefab"));
            Assert.Equal(GameState.READY, GameManager.game.state);

            // Level 3 is won twice. The reward dialog comes first each time, and the rate dialog
            // appears only in the first round, because rating there makes IsRated true.
            for (int round = 0; round < 2; round++)
            {
                GameTests.Start(3);
                Win(3);
                Assert.True(GameTests.Open("DialogLevelCompleteRewardPrefab"));
                Assert.False(GameTests.Open("DialogLevelCompletePrefab"));
                long coins = GameManager.me.coin;
                // At one second btnNoThanks pays nothing and the dialog stays, since btnClaim
                // still adds coins five seconds later.
                Loop.Run(1);
                Game.Do("click DialogLevelCompleteRewardPrefab/dialog/btnNoThanks");
                Assert.Equal(coins, GameManager.me.coin);
                Loop.Run(5);
                Game.Do("click DialogLevelCompleteRewardPrefab/dialog/btnClaim");
                Assert.True(GameManager.me.coin > coins);
                // Three more seconds bring the plain complete dialog after the reward.
                Loop.Run(3);
                Assert.True(GameTests.Open("DialogLevelCompletePrefab"));
                Game.Do("click DialogLevelCompletePrefab/dialog/btnRestart");
                Assert.Equal(round == 0, GameTests.Open("DialogRatePrefab"));
                if (round == 0)
                {
                    Loop.Run(0.4f);
                    // A rating of one to four stars counts as rated two seconds later.
                    Game.Do("click DialogRatePrefab/dialog/btnStar1To4");
                    Loop.Run(2);
                    Assert.True(AppUtils.IsRated());
                }
                Assert.Equal(GameState.READY, GameManager.game.state);
            }
        }
        finally
        {
            AntiCheatPref.SetInt("pref_rated", 0);
        }
    }

    [Fact]
    public void Timer_TimeOutEndsTheGame()
    {
        GameScene game = GameTests.Start(1);
        // The timer starts near 250 s (J15 expects 245 to 250 once play begins), so 245 s later
        // the game still runs and 5 s more end it.
        Loop.Run(245);
        Assert.Equal(GameState.PLAY, game.state);
        Loop.Run(5);
        Assert.Equal(GameState.GAME_OVER, game.state);
        // The time-out text shows on screen 3.5 s after the game ends.
        Loop.Run(3.5f);
        Assert.Contains("text: Time out!", Host.Screen());
    }

    [Fact]
    public void Enemies_KickedShellKillsOthers_CannonShootsSmallPlayer()
    {
        // EnemyRua1 is stomped after the player stands 3 units left of it. Its body then lies
        // still, and a touch on its side from 0.8 left sends it more than 4 units right within a
        // second, into EnemyRuaGai1.
        GameScene game = GameTests.Start(2);
        Enemy gai = Host.Find("EnemyRuaGai1").GetComponent<Enemy>();
        Vector3 r = GameTests.Pos("EnemyRua1");
        GameTests.Put(r.x - 3, -3.5f);
        Stomp("EnemyRua1");
        r = GameTests.Pos("EnemyRua1");
        GameTests.Put(r.x - 3, -3.5f);
        Loop.Run(0.5f);
        // After the stomp the body stays at the same x, to two decimals, while the player stands
        // clear.
        Assert.Equal(r.x, GameTests.Pos("EnemyRua1").x, 2);
        GameTests.Put(r.x - 0.8f, -3.5f);
        Loop.Run(1);
        Assert.True(GameTests.Pos("EnemyRua1").x > r.x + 4);
        Assert.True(gai.died);
        // The score ends at 100 and the player is still alive.
        Assert.Equal(100, game.score);
        Assert.Equal(GameState.PLAY, game.state);

        // A small player standing 2.5 left of the cannon is shot, and the game ends within 3.5 s.
        GameTests.Put(GameTests.Pos("EnemyCannon1").x - 2.5f, -3.5f);
        Loop.Run(3.5f);
        Assert.Equal(GameState.GAME_OVER, game.state);
    }

    [Fact]
    public void Enemies_FlowerRisesAndBites_BossLosesBloodPerStompBarFollowsDiesAfterThree()
    {
        // 450 steps give the flower time to pass both its lowest and its highest point.
        GameScene game = GameTests.Start(3);
        Transform flower = Host.Find("EnemyFlower1").transform;
        float low = flower.position.y, high = low;
        for (int i = 0; i < 450; i++)
        {
            Loop.Step();
            low = Mathf.Min(low, flower.position.y);
            high = Mathf.Max(high, flower.position.y);
        }
        // The flower travels 1.5 units, and the pipe top, 1 above PipeFlower's centre, lies inside
        // that path with 0.45 to spare at each end.
        Assert.Equal(1.5f, high - low, 2);
        Assert.InRange(GameTests.Pos("PipeFlower").y + 1, low + 0.45f, high - 0.45f);

        Boss boss = Host.Find("BossArea/Boss").GetComponent<Boss>();
        // Three units past ViewBoss is where the player waits between stomps, after a first half
        // second there.
        float safe = GameTests.Pos("ViewBoss").x + 3;
        GameTests.Put(safe, -3.5f);
        Loop.Run(0.5f);
        // Each stomp takes a third off the boss's blood bar (2/3, 1/3, then 0) while the bar stays
        // shown, with 1.6 s between stomps.
        for (int hit = 1; hit <= 3; hit++)
        {
            Vector3 b = boss.transform.position;
            GameTests.Put(b.x, b.y + 0.3f);
            GameTests.Put(safe, -3.5f);
            Assert.Equal((3 - hit) / 3f, game.bossBloodProgress.fillAmount, 2);
            Assert.True(game.viewBossBlood.activeSelf);
            Loop.Run(1.6f);
        }
        // Two units further on, the bar hides, the boss is dead and gone from listBoss, and the
        // score is 1000.
        GameTests.Put(safe + 2, -3.5f);
        Assert.False(game.viewBossBlood.activeSelf);
        Assert.True(boss.died);
        Assert.Empty(game.listBoss);
        Assert.Equal(1000, game.score);

        // Waits up to 480 steps for the flower to come within 0.05 of its top. Landing on it then
        // ends the game, unlike the stomps on other enemies.
        for (int i = 0; i < 480 && flower.position.y < high - 0.05f; i++) Loop.Step();
        GameTests.Put(flower.position.x, flower.position.y + 0.3f);
        Assert.Equal(GameState.GAME_OVER, game.state);
    }

    [Fact]
    public void Props_ThornsShrinkThenKill_WaterKillsEvenBig()
    {
        // The thorn first shrinks the big player without ending the game; after a second away, a
        // second touch kills.
        GameScene game = GameTests.Start(2, () => GameManager.me.BuyPower());
        float x = GameTests.Pos("Thorn1").x;
        Player p = GameTests.Put(x, -3.5f);
        Assert.False(p.isBig);
        Assert.Equal(GameState.PLAY, game.state);
        GameTests.Put(x - 3, -3.5f);
        Loop.Run(1);
        GameTests.Put(x, -3.5f);
        Assert.Equal(GameState.GAME_OVER, game.state);

        game = GameTests.Start(2, () => GameManager.me.BuyPower());
        Assert.True(game.player.isBig);
        // Water ends the game even for a player that starts big.
        GameTests.Put(GameTests.Pos("Water1").x, -3.5f);
        Assert.Equal(GameState.GAME_OVER, game.state);
    }

    [Fact]
    public void Props_FallingLadderFalls_SeesawTips_MusicAreaSwitchesMusic()
    {
        GameTests.Start(2);
        // The falling ladder's Ob holds still for half a second on its own. It drops more than 0.3
        // once the player stands 0.4 above it.
        Transform fall = Host.Find("LadderFall1/Ob").transform;
        float y = fall.position.y;
        Loop.Run(0.5f);
        Assert.Equal(y, fall.position.y);
        GameTests.Put(fall.position.x, y + 0.4f);
        Loop.Run(0.5f);
        Assert.True(fall.position.y < y - 0.3f);

        Transform seesaw = Host.Find("LadderSeesaw1/Ob").transform;
        // Weight 1 unit left of the seesaw's centre tips it to between 10 and 40 degrees around z.
        GameTests.Put(seesaw.position.x - 1, seesaw.position.y + 0.4f);
        Loop.Run(0.5f);
        Assert.InRange(seesaw.eulerAngles.z, 10f, 40f);

        // MUSIC_GAME is silent until the player enters MusicArea1, which starts it while
        // MUSIC_GAME_1 stays silent.
        AudioSource music = Host.Find("GameMusic/MUSIC_GAME").GetComponent<AudioSource>();
        Assert.False(music.isPlaying);
        GameTests.Put(GameTests.Pos("MusicArea1").x, -3.5f);
        Assert.True(music.isPlaying);
        Assert.False(Host.Find("GameMusic/MUSIC_GAME_1").GetComponent<AudioSource>().isPlaying);
        // A second after it fell, LadderFall1 can no longer be found.
        Loop.Run(1);
        Assert.Null(Host.Find("LadderFall1"));
    }
}
