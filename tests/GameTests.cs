/*
 * Drives the booted game through whole player journeys, J15 to J23, and holds helpers that
 * GameRuleTests uses too. Clear empties the power flags and stored purchases. Start picks a level,
 * changes to the game scene and runs the 3 s ready period. Put moves the player and runs 0.1 s so
 * contacts take effect, Pos reads world positions, Jump holds the up key, and Open looks for a
 * dialog name in the text Host.Screen returns. Input arrives as Game.Do commands (press, release,
 * click, wait) or as pointer calls on Loop, and time passes only through Loop.Run and Loop.Step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Game")]
public class GameTests
{
    public static void Clear()
    {
        // Resets the static flags, then spends stored purchases until none are left. The || stops
        // at the first use that succeeds, so each pass spends one, and the loop ends only when all
        // three calls return false.
        GameManager.isBig = GameManager.isBullet = GameManager.isStar = false;
        while (GameManager.me.UsePower() || GameManager.me.UseBullet() || GameManager.me.UseShowHiddenBlock()) { }
    }

    public static GameScene Start(int level, System.Action buy = null)
    {
        Clear();
        // Purchases are emptied before buy runs, so a test starts with exactly what buy adds.
        buy?.Invoke();
        GameManager.selectedLevel = level;
        Game.GoTo(EScene.GAME);
        // Three seconds cover the READY phase: J15 sees READY 0.4 s after picking a level and PLAY
        // 3 s later.
        Loop.Run(3);
        return GameManager.game;
    }

    public static Player Put(float x, float y)
    {
        Player p = GameManager.game.player;
        // Z is set to 0, and the 0.1 s run lets any contact at the new spot take effect before the
        // caller checks.
        p.transform.position = new Vector3(x, y, 0);
        Loop.Run(0.1f);
        return p;
    }

    public static Vector3 Pos(string name)
    {
        // Host.Find takes a name or a slash path such as Ladder1/Ob and gives null for a missing
        // object, so this line then throws.
        return Host.Find(name).transform.position;
    }

    public static void Jump(float hold)
    {
        // Holds UpArrow for hold seconds, then allows one more second so the player is back down
        // before the next step.
        Game.Do("press UpArrow");
        Loop.Run(hold);
        Game.Do("release UpArrow");
        Loop.Run(1);
    }

    public static bool Open(string dialog)
    {
        // A plain substring test on the screen text.
        return Host.Screen().Contains(dialog);
    }

    [Fact]
    public void J15_LevelStart_ShowsReadyAppliesPurchasesThenPlays()
    {
        // Unlocking up to level 3 lets the select-level screen accept the click on 3.
        GameManager.SetLastLevelUnlock(3);
        GameManager.SetLastLevelPlay(1);
        Clear();
        // One of each purchase is bought before the level. After it starts, the bullet and
        // hidden-block counts read 0 and power reads 1, while the player is big with bullets and
        // BrickHidden1 is shown.
        GameManager.me.BuyBullet();
        GameManager.me.BuyPower();
        GameManager.me.BuyShowHiddenBlock();
        Game.GoTo(EScene.SELECT_LEVEL);
        Game.Do("click 3");
        Loop.Run(0.4f);
        Assert.Contains("textReady: GET READY / LEVEL 3", Host.Screen());
        Assert.Equal(GameState.READY, GameManager.game.state);
        Loop.Run(3);
        GameScene game = GameManager.game;
        Assert.Equal(GameState.PLAY, game.state);
        // The timer shows 245 to 250 s left right after play begins.
        Assert.InRange(game.textTime.GetRemainTime(), 245f, 250f);
        Assert.True(game.player.isBig && game.player.isBullet);
        Assert.Equal(0, GameManager.me.buyBullet);
        Assert.Equal(1, GameManager.me.buyPower);
        Assert.Equal(0, GameManager.me.buyShowHiddenBlock);
        Assert.True(Host.Find("BrickHidden1").GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void J16_PlayerControl_MovesJumpsCameraFollowsSwims()
    {
        GameScene game = Start(3);
        Player p = game.player;
        float x0 = p.transform.position.x;
        // Holding RightArrow for one second moves the player 4 to 5.5 units.
        Game.Do("press RightArrow");
        Loop.Run(1);
        Game.Do("release RightArrow");
        Assert.InRange(p.transform.position.x - x0, 4f, 5.5f);
        // The camera has followed at least 3 units, but not past the player.
        float cam = Camera.main.transform.position.x;
        Assert.InRange(cam, x0 + 3, p.transform.position.x + 0.01f);
        float x1 = p.transform.position.x;
        Game.Do("press LeftArrow");
        Loop.Run(0.4f);
        Game.Do("release LeftArrow");
        Assert.True(p.transform.position.x < x1 - 1.5f);
        // Walking back left does not pull the camera back.
        Assert.True(Camera.main.transform.position.x >= cam);
        float x2 = p.transform.position.x;
        // ButtonMoveRight, pressed through pointer down and up, also moves the player right.
        Loop.PointerDown(Host.Find("ButtonMoveRight"));
        Loop.Run(0.4f);
        Loop.PointerUp(Host.Find("ButtonMoveRight"));
        Assert.True(p.transform.position.x > x2 + 1.5f);

        float ground = p.transform.position.y;
        // Peak measures the highest rise over 90 steps while UpArrow is held for hold seconds.
        // (int)(hold * 60) turns the hold into a step index, taking each step as a sixtieth of a
        // second: 0.02 releases at step 1 and 0.6 at step 36. One more second lets the player
        // land.
        float Peak(float hold)
        {
            float top = ground;
            Game.Do("press UpArrow");
            for (int i = 0; i < 90; i++)
            {
                if (i == (int)(hold * 60)) Game.Do("release UpArrow");
                Loop.Step();
                top = Mathf.Max(top, p.transform.position.y);
            }
            Loop.Run(1);
            return top - ground;
        }
        float tap = Peak(0.02f);
        float held = Peak(0.6f);
        // A tap must rise more than 0.5, and a held jump more than 1 above the tap.
        Assert.True(tap > 0.5f && held > tap + 1, "tap " + tap + " held " + held);
        // With the physics step at twice the frame time, the tap's release can come before any
        // physics step has run, yet the jump must stay within 0.5 of a normal tap. The step is set
        // back right after.
        Time.fixedDeltaTime = 2 * Loop.FrameTime;
        float slowTap = Peak(0.02f);
        Time.fixedDeltaTime = Loop.FrameTime;
        Assert.True(slowTap < tap + 0.5f, "tap released without a physics step " + slowTap);

        // One unit above Sea, after a second the player sinks at a fifth of minVelocityY, and
        // pressing up gives an upward speed of 2 to 2.3 at once.
        Vector3 sea = Pos("Sea");
        Put(sea.x, sea.y + 1);
        Loop.Run(1);
        Assert.Equal(game.minVelocityY / 5, p.velocity.y, 2);
        Game.Do("press UpArrow");
        Assert.InRange(p.velocity.y, 2f, 2.3f);
        Game.Do("release UpArrow");
    }

    [Fact]
    public void J17_CoinsAndBricks_PayCoinsScoreSkillsAndBreaks()
    {
        GameScene game = Start(3);
        // Coins are worth 50 points each, as Coin1 shows.
        Vector3 c = Pos("Coin1");
        Put(c.x, c.y - 0.5f);
        Assert.Equal(1, game.coin);
        Assert.Equal(50, game.score);

        // Three jumps under BrickCoin1 bring the totals to 3 coins and 150 points.
        Put(Pos("BrickCoin1").x, -3.5f);
        Jump(0.5f);
        Jump(0.5f);
        Jump(0.5f);
        Assert.Equal(3, game.coin);
        Assert.Equal(150, game.score);

        // The small player bumps BrickBreak1 without breaking it or scoring.
        Put(Pos("BrickBreak1").x, -3.5f);
        Jump(0.5f);
        Assert.NotNull(Host.Find("BrickBreak1"));
        Assert.Equal(150, game.score);

        // Hitting BrickSkill1 gives 50 points, and eating the skill it lets out makes the player
        // big for 100 more.
        Put(Pos("BrickSkill1").x, -3.5f);
        Jump(0.5f);
        Assert.Equal(200, game.score);
        Skill skill = Object.FindObjectOfType<Skill>();
        Put(skill.transform.position.x, skill.transform.position.y);
        Assert.True(game.player.isBig);
        Assert.Equal(300, game.score);

        // Once big, the player breaks the same brick for 50 points, and numBreakedBrick counts it.
        Put(Pos("BrickBreak1").x, -3.5f);
        Jump(0.5f);
        Assert.Null(Host.Find("BrickBreak1"));
        Assert.Equal(350, game.score);
        Assert.Equal(1, game.numBreakedBrick);

        // BrickHidden1 is invisible until it is hit from below; the hit shows it and pays one
        // coin, which the HUD also shows.
        SpriteRenderer hidden = Host.Find("BrickHidden1").GetComponent<SpriteRenderer>();
        Assert.False(hidden.enabled);
        Put(Pos("BrickHidden1").x, -3.5f);
        Jump(0.5f);
        Assert.True(hidden.enabled);
        Assert.Equal(4, game.coin);
        Assert.Contains("textCoin: 4", Host.Screen());

        // BrickSkill2 and BrickSkill3 give the bullet and star skills.
        foreach (string brick in new[] { "BrickSkill2", "BrickSkill3" })
        {
            Put(Pos(brick).x, -3.5f);
            Jump(0.5f);
            skill = Object.FindObjectOfType<Skill>();
            Put(skill.transform.position.x, skill.transform.position.y);
        }
        Assert.True(game.player.isBullet && game.player.isStar);
    }

    [Fact]
    public void J18_Enemies_StompKillsAndBouncesBulletKills()
    {
        // Buying a bullet lets the player fire.
        GameScene game = Start(3, () => GameManager.me.BuyBullet());
        Vector3 e = Pos("Enemy1");
        Enemy enemy = Host.Find("Enemy1").GetComponent<Enemy>();
        // The stomp kills the enemy, scores 100 and bounces the player upward.
        Player p = Put(e.x, e.y + 0.3f);
        Assert.True(enemy.died);
        Assert.Equal(100, game.score);
        Assert.True(p.velocity.y > 2);
        Assert.Equal(GameState.PLAY, game.state);

        Enemy enemy2 = Host.Find("Enemy2").GetComponent<Enemy>();
        // Fired from 4 units left, the shot kills Enemy2 within a second, the second kill of the
        // level.
        Put(Pos("Enemy2").x - 4, -3.5f);
        Game.Do("click ButtonFire");
        Loop.Run(1);
        Assert.True(enemy2.died);
        Assert.Equal(200, game.score);
        Assert.Equal(2, game.numKilledEnemy);

        // EnemyFlyCa1 moves on its own. While Escape has paused the game it holds still for a
        // second, and after btnResume it moves again.
        Transform fish = Host.Find("EnemyFlyCa1").transform;
        Put(fish.position.x + 2.5f, -3.5f);
        Loop.Run(0.5f);
        Game.Do("press Escape");
        Game.Do("release Escape");
        Vector3 f = fish.position;
        Loop.Run(1);
        Assert.Equal(f, fish.position);
        Game.Do("click DialogGamePausePrefab/dialog/btnResume");
        Loop.Run(0.5f);
        Assert.NotEqual(f, fish.position);
        // With the star, a touch kills it, and its body then stays where it died.
        p.EatSkill(BrickSkill.SkillType.STAR);
        Put(fish.position.x, fish.position.y);
        Assert.True(fish.GetComponent<Enemy>().died);
        f = fish.position;
        Loop.Run(1);
        Assert.Equal(f, fish.position);
    }

    [Fact]
    public void J19_LevelProps_PipeTrampolineMilestoneLadder()
    {
        GameScene game = Start(2);
        // On PipeIn, DownArrow is tapped twice 0.3 s apart. After 3.5 s the player is at PipeOut's
        // x, to one decimal place, with sorting order 5.
        Vector3 pipe = Pos("PipeIn");
        Player p = Put(pipe.x, pipe.y + 1);
        Loop.Run(0.3f);
        Game.Do("press DownArrow");
        Game.Do("release DownArrow");
        Loop.Run(0.3f);
        Game.Do("press DownArrow");
        Game.Do("release DownArrow");
        Loop.Run(3.5f);
        Assert.Equal(Pos("PipeOut").x, p.transform.position.x, 1);
        Assert.Equal(5, p.GetComponent<SpriteRenderer>().sortingOrder);

        // Landing on the spring throws the player more than 3 units above it within 40 steps.
        Vector3 spring = Pos("Trampoline1/Spring");
        Put(spring.x, spring.y + 1);
        float top = p.transform.position.y;
        for (int i = 0; i < 40; i++)
        {
            Loop.Step();
            top = Mathf.Max(top, p.transform.position.y);
        }
        Assert.True(top > spring.y + 3, "top " + top);

        // Passing MileStone1 swaps its sprite to milestone-pass and shows 50M.
        Vector3 ms = Pos("MileStone1");
        Put(ms.x + 1, -3.5f);
        Loop.Run(0.6f);
        Assert.Equal("milestone-pass", Host.Find("MileStone1").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Contains("Text: 50M", Host.Screen());

        // Ladder1's Ob moves on its own.
        float ob = Pos("Ladder1/Ob").x;
        Loop.Run(0.5f);
        Assert.NotEqual(ob, Pos("Ladder1/Ob").x);
    }

    [Fact]
    public void J20_Win_FlagCastleStarsUnlockCoinsDialogNextLevel()
    {
        // Resets unlock, high score and stars for level 1, so the win's results can be read
        // directly.
        GameManager.SetLastLevelUnlock(1);
        AntiCheatPref.SetInt("pref_highscore_level_1", 0);
        AntiCheatPref.SetInt("pref_num_star_level_1", 0);
        long coins = GameManager.me.coin;
        Start(1);
        // The level is played by keys alone: RightArrow held, a 0.8 s jump at 3.1 s, then 9.5 s
        // more to reach the flag and the complete dialog.
        Game.Do("press RightArrow");
        Game.Do("wait 3.1");
        Game.Do("press UpArrow");
        Game.Do("wait 0.8");
        Game.Do("release UpArrow");
        Game.Do("wait 9.5");
        string screen = Host.Screen();
        Assert.Contains("DialogLevelCompletePrefab", screen);
        Assert.DoesNotContain("DialogLevelCompleteRewardPrefab", screen);
        // 800 is six coins at 50 each plus 500 for touching the flag at ground height, as
        // Flag_PointsByHeight expects.
        Assert.Contains("textScore: 800", screen);
        Assert.Contains("textCoin: x6", screen);
        Assert.Equal(GameState.WIN, GameManager.game.state);
        Assert.Equal(800, GameManager.GetHighScore(1));
        Assert.Equal(1, GameManager.GetNumStar(1));
        Assert.Equal(2, GameManager.GetLastLevelUnlock());
        Assert.Equal(coins + 6, GameManager.me.coin);
        // RightArrow is let go before moving on, so it is not still held in level 2.
        Game.Do("release RightArrow");
        Game.Do("click DialogLevelCompletePrefab/dialog/btnNextLevel");
        Loop.Run(0.3f);
        screen = Host.Screen();
        Assert.Contains("textReady: GET READY / LEVEL 2", screen);
        Assert.Contains("dialogs: none", screen);
    }

    [Fact]
    public void J21_Lose_DeathShowsGameOverThenRestart()
    {
        GameScene game = Start(1);
        // A side hit on the small player at ground height ends the game at once; with no milestone
        // passed, only the game-over dialog appears.
        Vector3 e = Pos("Enemy1");
        Put(e.x - 0.5f, -3.5f);
        Assert.Equal(GameState.GAME_OVER, game.state);
        Loop.Run(3.5f);
        string screen = Host.Screen();
        Assert.Contains("DialogGameOverPrefab", screen);
        Assert.DoesNotContain("DialogRevivePrefab", screen);
        Assert.Contains("text: You died!", screen);
        // Restart puts the same level back in play with Enemy1 alive again.
        Game.Do("click DialogGameOverPrefab/dialog/btnRestart");
        Loop.Run(3);
        Assert.Equal(GameState.PLAY, game.state);
        Assert.Contains("dialogs: none", Host.Screen());
        Assert.False(Host.Find("Enemy1").GetComponent<Enemy>().died);
    }

    [Fact]
    public void J22_Pause_StopsTimerAndTweensThenResumeRestartSelect()
    {
        GameScene game = Start(2);
        // Escape pauses the game: the timer and Ladder1's tween stand still for a second, then
        // move again after btnResume.
        Game.Do("press Escape");
        Game.Do("release Escape");
        Assert.Contains("DialogGamePausePrefab", Host.Screen());
        Assert.Equal(GameState.PAUSE, game.state);
        float time = game.textTime.GetRemainTime();
        float ob = Pos("Ladder1/Ob").x;
        Loop.Run(1);
        Assert.Equal(time, game.textTime.GetRemainTime());
        Assert.Equal(ob, Pos("Ladder1/Ob").x);
        Game.Do("click DialogGamePausePrefab/dialog/btnResume");
        Loop.Run(0.5f);
        Assert.Equal(GameState.PLAY, game.state);
        Assert.True(game.textTime.GetRemainTime() < time);
        Assert.NotEqual(ob, Pos("Ladder1/Ob").x);

        // btnPause opens the same dialog. Restart returns to READY for level 2, and Select Level
        // changes the scene to SELECTLEVEL.
        Game.Do("click btnPause");
        Loop.Run(0.4f);
        Game.Do("click DialogGamePausePrefab/dialog/btnRestart");
        Loop.Run(0.2f);
        Assert.Equal(GameState.READY, game.state);
        Assert.Contains("textReady: GET READY / LEVEL 2", Host.Screen());
        Loop.Run(3);
        Game.Do("click btnPause");
        Loop.Run(0.4f);
        Game.Do("click DialogGamePausePrefab/dialog/btnSelectLevel");
        Loop.Run(1);
        Assert.Equal("SELECTLEVEL", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J23_ShopDuringPlay_PausesAndResumesOnClose()
    {
        GameScene game = Start(1);
        // Opening the shop mid-level pauses play and the timer; closing it resumes both.
        Game.Do("click MainCanvas/btnShop");
        Assert.Contains("DialogShopPrefab", Host.Screen());
        Assert.Equal(GameState.PAUSE, game.state);
        float time = game.textTime.GetRemainTime();
        Loop.Run(0.5f);
        Assert.Equal(time, game.textTime.GetRemainTime());
        Game.Do("click DialogShopPrefab/dialog/btnClose");
        Loop.Run(0.5f);
        Assert.Equal(GameState.PLAY, game.state);
        Assert.True(game.textTime.GetRemainTime() < time);
    }
}
