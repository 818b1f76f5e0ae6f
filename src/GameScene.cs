/*
 * Runs one level. Start picks the level number and calls RestartGame, which resets counters and
 * UI, spawns the level prefab and starts EffectReady. EffectReady finds the player, bosses,
 * enemies and coins in the spawned level, then sets the state to PLAY and starts the countdown.
 * Pause, shop and Escape freeze play through PauseGame. A timeout or GameOver leads either to a
 * revive from the last passed milestone or to a game-over dialog, and reaching the flag leads to
 * star rating and the level-complete dialogs. Other objects report coins, kills, bricks,
 * milestones and boss health back through its public methods.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameScene : BaseScene
{
    public Camera mainCamera;
    public GameObject viewLoading;
    public ImageAnimCanvas playerLoading;
    public TextLoading textLoading;
    public GameObject viewReady;
    public Text textReady;
    public GameObject viewBossBlood;
    public Image bossBloodProgress;
    public Button btnPause;
    public Button btnShop;
    public GameObject viewScore;
    public GameObject viewCoin;
    public Text textLevel;
    public Text textScore;
    public Text textCoin;
    public TimeCountDown textTime;

    public int debugLevel = 1;
    public float gravity = -30;
    public float gravitySea = -6;
    public float minVelocityY = -15;
    /// <summary>
    /// Caps how many revives one attempt may use; CheckCanRevive compares numUseRevive against it.
    /// </summary>
    public int maxUseReviveEachGame = 3;

    [HideInInspector]
    public GameState state = GameState.PLAY;
    [HideInInspector]
    public int level = 1;
    [HideInInspector]
    public bool useBuyHiddenBlock;
    [HideInInspector]
    public int score;
    [HideInInspector]
    public int coin;
    [HideInInspector]
    public Player player;
    [HideInInspector]
    public List<Boss> listBoss;
    [HideInInspector]
    public GameObject castle;
    [HideInInspector]
    public int numKilledEnemy;
    [HideInInspector]
    public int numKilledStarEnemy;
    [HideInInspector]
    public int numCollectedCoin;
    [HideInInspector]
    public int numBreakedBrick;

    private GameObject obLevel;
    private GameObject viewBoss;
    private bool stayInViewBoss;
    /// <summary>
    /// Snapshot from the furthest milestone passed, kept across a revive restart and used to
    /// restore progress.
    /// </summary>
    private MileStone.MileStoneValue passMileStoneValue;
    private float timeMax;
    private int numUseRevive;
    private int numEnemy;
    private int numCoin;
    /// <summary>
    /// Default countdown length, used unless a milestone snapshot supplies the remaining time.
    /// </summary>
    private float TIME_MAX_DEF = 250;

    /// <summary>
    /// Registers itself as GameManager.game, since other scripts read the state and counters
    /// through that reference. State starts as READY, so hazards that check for PLAY stay inactive
    /// while loading.
    /// </summary>
    protected new void Awake()
    {
        base.Awake();

        GameManager.game = this;
        state = GameState.READY;
        AdsManager.HideBanner();
    }

    public override void Start()
    {
        base.Start();

        btnPause.onClick.AddListener(() =>
        {
            OnPauseClick();
        });
        // When the shop closes, play resumes and power-ups are checked again, since the player may
        // have bought one.
        btnShop.onClick.AddListener(() =>
        {
            // Pressing shop outside PLAY does nothing.
            if (state != GameState.PLAY)
            {
                return;
            }

            AdsManager.ShowBanner();
            PauseGame();
            new DialogShop(action =>
            {
                ResumeGame();
                CheckPlayerStateWhenResumeGame();
                AdsManager.HideBanner();
            }).Show();
        });

        // A debug build with no level chosen (selectedLevel 0) plays debugLevel instead.
        if (Debug.isDebugBuild && GameManager.selectedLevel == 0)
        {
            level = debugLevel;
        }
        else
        {
            level = GameManager.selectedLevel;
        }
        RestartGame(false);
    }

    /// <summary>
    /// Ignored unless the state is PLAY, so a second pause cannot stack over a dialog or a finished
    /// game.
    /// </summary>
    private void OnPauseClick()
    {
        if (state != GameState.PLAY)
        {
            return;
        }

        AdsManager.ShowBanner();
        SoundManager.PlaySound(ESound.PAUSE);
        PauseGame();
        new DialogGamePause(action =>
        {
            AdsManager.HideBanner();
            // Any other action only hides the banner and leaves the game paused.
            if (action == DialogGamePause.ACTION_RESUME)
            {
                ResumeGame();
                CheckPlayerStateWhenResumeGame();
            }
            else if (action == DialogGamePause.ACTION_RESTART)
            {
                RestartGame(false);
            }
        }).Show();
    }

    private void PauseGame()
    {
        // The state changes after the event is pushed; FireFly checks for PLAY when pausing, which
        // matches the state before the change if handlers run inside PushEvent.
        PushEvent(new GamePauseEvent(true));
        textTime.running = false;
        state = GameState.PAUSE;
    }

    private void ResumeGame()
    {
        // Mirrors PauseGame: FireFly resumes only while the state is still PAUSE.
        PushEvent(new GamePauseEvent(false));
        textTime.running = true;
        state = GameState.PLAY;
    }

    /// <summary>
    /// A revive restart keeps passMileStoneValue and the revive count so EffectReady can restore
    /// the milestone snapshot; a normal restart clears both.
    /// </summary>
    private void RestartGame(bool isReviveGame = false)
    {
        AppUtils.Log("RestartGame");
        AdsManager.HideBanner();
        SoundManager.StopMusic();

        state = GameState.READY;
        if (!isReviveGame)
        {
            passMileStoneValue = null;
            numUseRevive = 0;
        }
        stayInViewBoss = false;

        viewLoading.SetActive(true);
        textLoading.SetRunning(true);
        playerLoading.SetRunning(true);

        // Puts the camera back at x 0, because MoveCamera only ever moves it to the right.
        mainCamera.transform.position = new Vector3(0, mainCamera.transform.position.y, mainCamera.transform.position.z);
        viewBossBlood.SetActive(false);
        viewReady.SetActive(true);
        viewReady.transform.localScale = Vector2.one;

        // All per-attempt counters start at zero; a revive then overwrites them from the snapshot
        // in EffectReady.
        numKilledEnemy = 0;
        numKilledStarEnemy = 0;
        numCollectedCoin = 0;
        numBreakedBrick = 0;
        numEnemy = 0;
        score = 0;
        coin = 0;

        textLevel.text = level.ToString();
        textScore.text = AppUtils.FormatNumber(score);
        textCoin.text = AppUtils.FormatNumber(coin);

        if (isReviveGame)
        {
            textReady.text = "READY TO REVIVE!";
        }
        else
        {
            textReady.text = "GET READY\nLEVEL " + level;
        }

        useBuyHiddenBlock = GameManager.me.UseShowHiddenBlock();

        // Destroys the previous level instance and clears the references into it, so MoveCamera
        // and other readers do not touch objects from the destroyed level.
        if (obLevel != null)
        {
            Destroy(obLevel);
            obLevel = null;
            player = null;
            castle = null;
            listBoss = null;
            viewBoss = null;
        }

        // The prefab is loaded by name; for example, level 12 loads Prefabs/Levels/Level12.
        obLevel = Instantiate(Resources.Load("Prefabs/Levels/Level" + level) as GameObject);
        obLevel.transform.parent = transform;
        obLevel.transform.localScale = new Vector2(1.15f, 1);
        obLevel.transform.localPosition = Vector3.zero;

        StartCoroutine(EffectReady());

        if (!isReviveGame)
        {
            FirebaseManager.LogLevelStart(level);
        }
        GameManager.SetLastLevelPlay(level);
    }

    /// <summary>
    /// Spans about 3 seconds: 0.5 s before the level is activated and scanned, 0.5 s before the
    /// loading view hides, 1 s of the ready banner, then a 0.5 s shrink before play starts.
    /// </summary>
    private IEnumerator EffectReady()
    {
        yield return new WaitForSeconds(0.5f);

        obLevel.SetActive(true);
        // The player is found by the object name Player, so the level prefab must contain an
        // object with exactly that name.
        player = GameObject.Find("Player").GetComponent<Player>();
        CheckPlayerStateWhenResumeGame();

        timeMax = TIME_MAX_DEF;
        // On revive, the milestone whose id matches is found; the player is placed one unit right
        // of and above it, and the time, score, coin and counters saved there are restored. If no
        // id matches, nothing is restored and timeMax stays at the default.
        if (passMileStoneValue != null)
        {
            foreach (GameObject obMileStone in GameObject.FindGameObjectsWithTag("MileStone"))
            {
                if (obMileStone.GetComponent<MileStone>().id == passMileStoneValue.id)
                {
                    player.transform.position = passMileStoneValue.pos + new Vector2(1, 1);
                    timeMax = passMileStoneValue.currentGameTime;
                    score = passMileStoneValue.currentGameScore;
                    coin = passMileStoneValue.currentGameCoin;
                    textScore.text = AppUtils.FormatNumber(score);
                    textCoin.text = AppUtils.FormatNumber(coin);

                    numKilledEnemy = passMileStoneValue.numKilledEnemy;
                    numKilledStarEnemy = passMileStoneValue.numKilledStarEnemy;
                    numCollectedCoin = passMileStoneValue.numCollectedCoin;
                    numBreakedBrick = passMileStoneValue.numBreakedBrick;
                    break;
                }
            }
            passMileStoneValue = null;
        }

        castle = GameObject.Find("Castle");
        viewBoss = GameObject.Find("ViewBoss");

        GameObject[] bosses = GameObject.FindGameObjectsWithTag("Boss");
        if (bosses != null && bosses.Length > 0)
        {
            listBoss = new List<Boss>();
            for (int i = 0; i < bosses.Length; i++)
            {
                listBoss.Add(bosses[i].GetComponentInChildren<Boss>());
            }
        }

        // numEnemy counts only enemies without ignoreStar and serves as the denominator for the
        // kill star in DelayToShowDialogWin.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        if (enemies != null)
        {
            foreach (GameObject obEnemy in enemies)
            {
                Enemy enemy = obEnemy.GetComponent<Enemy>();
                if (enemy != null && !enemy.ignoreStar)
                {
                    numEnemy++;
                }
            }
        }
        else
        {
            numEnemy = 0;
        }

        // numCoin adds the loose Coin objects to the numCoin of each Brick that carries a
        // BrickCoin, giving the denominator for the coin star.
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        numCoin = coins != null ? coins.Length : 0;

        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        if (bricks != null)
        {
            foreach (GameObject obBrick in bricks)
            {
                if (obBrick.GetComponent<BrickCoin>() != null)
                {
                    numCoin += obBrick.GetComponent<BrickCoin>().numCoin;
                }
            }
        }

        AppUtils.Log("Level: " + level + ", numEnemy: " + numEnemy + ", numCoin: " + numCoin);

        yield return new WaitForSeconds(0.5f);

        // The camera snaps to the player before the loading view hides, which matters on a revive
        // that starts far into the level.
        mainCamera.transform.position = new Vector3(player.transform.position.x, mainCamera.transform.position.y, mainCamera.transform.position.z);
        textLoading.SetRunning(false);
        playerLoading.SetRunning(false);
        viewLoading.SetActive(false);

        yield return new WaitForSeconds(1);

        viewReady.transform.DOScaleY(0, 0.5f);

        yield return new WaitForSeconds(0.5f);

        viewReady.SetActive(false);
        // Game music plays only when the level root has a Level component.
        if (obLevel != null && obLevel.GetComponent<Level>() != null)
        {
            SoundManager.PlayMusic(ESound.MUSIC_GAME_1);
        }

        state = GameState.PLAY;
        // The countdown starts from timeMax, which is 250 normally or the remaining time saved at
        // a milestone, and calls TimeOut when it runs out.
        textTime.RunDown(timeMax, TimeOut, false);
        CheckPlayerStateWhenResumeGame();
    }

    private void TimeOut()
    {
        GameOver(true);
    }

    /// <summary>
    /// Clears the carried-over power-ups so the next attempt starts without them, then waits 3
    /// seconds before showing the revive or game-over dialog.
    /// </summary>
    public void GameOver(bool isTimeout = false)
    {
        state = GameState.GAME_OVER;
        textTime.running = false;
        GameManager.isBig = false;
        GameManager.isBullet = false;
        GameManager.isStar = false;
        StartCoroutine(DelayToShowDialogGameOver(isTimeout));

        FirebaseManager.LogLevelFail(level);
        GameManager.me.UpdateGameParam(numKilledEnemy, numBreakedBrick, numCollectedCoin);
    }

    /// <summary>
    /// Unlike GameOver, keeps the player's big and bullet state in GameManager so the next level
    /// starts with them; only the star power is dropped.
    /// </summary>
    public void PlayerInFlag(int score)
    {
        state = GameState.WIN;
        UpdateScore(score);
        player.Win();
        textTime.running = false;
        GameManager.UnlockNextLevel(level);
        GameManager.me.UpdateCoin(coin);

        GameManager.isBig = player.isBig;
        GameManager.isBullet = player.isBullet;
        GameManager.isStar = false;
    }

    public void ShowDialogWin()
    {
        StartCoroutine(DelayToShowDialogWin());
    }

    private IEnumerator DelayToShowDialogWin()
    {
        yield return new WaitForSeconds(2);

        SoundManager.StopMusic();
        SoundManager.PlaySound(ESound.GAMEWIN);

        // The old high score is read before UpdateScore so the dialog can compare the old and new
        // values.
        int oldHighScore = GameManager.GetHighScore(level);
        int highscore = GameManager.UpdateScore(level, score);

        // One star for finishing, one more if over 66% of the level's coins were collected, and
        // one more if over 66% of star enemies were killed or the level has none. For example, 20
        // of 30 coins gives 0.667 and passes, and 2 of 3 enemies also gives 0.667 and passes.
        int numStar = 1;
        if (numCoin > 0 && numCollectedCoin * 1f / numCoin > 0.66f)
        {
            numStar++;
        }
        if (numEnemy == 0)
        {
            numStar++;
        }
        else if (numKilledStarEnemy * 1f / numEnemy > 0.66f)
        {
            numStar++;
        }
        GameManager.UpdateNumStar(level, numStar);

        AppUtils.Log("Level: " + level + ", numKilledStarEnemy: " + numKilledStarEnemy + ", numCollectedCoin: " + numCollectedCoin);

        System.Action<int?> handleLevelCompleteAction = action =>
        {
            if (action == DialogLevelComplete.ACTION_RESTART)
            {
                RestartGame(false);
            }
            else if (action == DialogLevelComplete.ACTION_NEXT_LEVEL)
            {
                // After level 80 the game goes back to level select instead of loading another
                // level.
                if (level == 80)
                {
                    MySceneManager.Instance.ChangeScene(EScene.SELECT_LEVEL);
                    return;
                }
                GameManager.selectedLevel = GameManager.GetNextLevel(level);
                level = GameManager.selectedLevel;
                RestartGame(false);
            }
        };

        System.Action<int?> onLevelComplete = action =>
        {
            // On every third level, while the app is not rated, the rate dialog appears first and
            // the chosen action runs after it closes.
            if (level % 3 == 0 && !AppUtils.IsRated())
            {
                new DialogRate(rateAction =>
                {
                    handleLevelCompleteAction(action);
                }).IgnoreEffectOpen().Show();
                return;
            }
            handleLevelCompleteAction(action);
        };

        // From level 3 on, a reward dialog comes before the level-complete dialog.
        if (level >= 3)
        {
            new DialogLevelCompleteReward(rewardAction =>
            {
                new DialogLevelComplete(score, oldHighScore, highscore, numStar, numCollectedCoin, onLevelComplete).Show();
            }).Show();
        }
        else
        {
            new DialogLevelComplete(score, oldHighScore, highscore, numStar, numCollectedCoin, onLevelComplete).Show();
        }

        FirebaseManager.LogLevelComplete(level);
        GameManager.me.UpdateGameParam(numKilledEnemy, numBreakedBrick, numCollectedCoin);
        AdsManager.ShowBanner();
    }

    private IEnumerator DelayToShowDialogGameOver(bool isTimeout)
    {
        yield return new WaitForSeconds(3);

        SoundManager.StopMusic();
        SoundManager.PlaySound(ESound.GAMEOVER);

        // A revive is offered only when CheckCanRevive passes, and the dialog shows how many
        // revives are left.
        if (CheckCanRevive())
        {
            new DialogRevive(maxUseReviveEachGame - numUseRevive, reviveAction =>
            {
                if (reviveAction == DialogRevive.ACTION_REVIVE_COMPLETE)
                {
                    // The count rises only after the rewarded video completes, so cancelling does
                    // not use up a revive.
                    numUseRevive++;
                    FirebaseManager.WatchVideoRevive(level);
                    viewLoading.SetActive(true);
                    textLoading.SetRunning(true);
                    playerLoading.SetRunning(true);
                    StartCoroutine(DelayToRevive());
                }
                else if (reviveAction == DialogRevive.ACTION_CANCEL)
                {
                    new DialogGameOver(isTimeout, action =>
                    {
                        if (action == DialogGameOver.ACTION_RESTART)
                        {
                            RestartGame(false);
                        }
                    }).Show();
                }
            }).IgnoreEffectClose().Show();
        }
        else
        {
            new DialogGameOver(isTimeout, action =>
            {
                if (action == DialogGameOver.ACTION_RESTART)
                {
                    RestartGame(false);
                }
            }).Show();
        }

        AdsManager.ShowBanner();
    }

    /// <summary>
    /// Waits one second with the loading view showing, then restarts in revive mode so the
    /// milestone snapshot is kept.
    /// </summary>
    private IEnumerator DelayToRevive()
    {
        yield return new WaitForSeconds(1);
        RestartGame(true);
    }

    /// <summary>
    /// Applies carried-over or purchased power-ups again. Bullet takes priority: granting it also
    /// grants big, so the big check is skipped when bullet was just given. Because of short-circuit
    /// evaluation, UseBullet and UsePower run only when the player lacks that power and the carried
    /// flag is false. The player must already be set.
    /// </summary>
    public void CheckPlayerStateWhenResumeGame()
    {
        bool usedBullet = false;
        if (!player.isBullet && (GameManager.isBullet || GameManager.me.UseBullet()))
        {
            usedBullet = true;
            player.EatSkill(BrickSkill.SkillType.BIG, false, true);
            player.EatSkill(BrickSkill.SkillType.BULLET, false, true);
        }

        if (!player.isBig && !usedBullet && (GameManager.isBig || GameManager.me.UsePower()))
        {
            player.EatSkill(BrickSkill.SkillType.BIG, false, true);
        }

        // The hidden-block purchase is checked again on each call, so one bought in the shop
        // mid-level takes effect on resume through ShowHiddenBlockEvent.
        if (!useBuyHiddenBlock)
        {
            useBuyHiddenBlock = GameManager.me.UseShowHiddenBlock();
            if (useBuyHiddenBlock)
            {
                PushEvent(new ShowHiddenBlockEvent());
            }
        }
    }

    private void Update()
    {
        // The camera keeps following during WIN so the player's finishing run stays in view.
        if (state == GameState.PLAY || state == GameState.WIN)
        {
            MoveCamera();
        }

        // Escape or the Menu key opens the pause only in PLAY with no dialog open.
        if (!DialogService.Instance.ShowingDialog() && state == GameState.PLAY)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
            {
                OnPauseClick();
            }
        }
    }

    /// <summary>
    /// The camera only follows to the right, when the player is ahead of it. While any boss
    /// remains, once the camera passes viewBoss it is pinned at that x and stays there until the
    /// boss list empties. A gap over 10 units is closed at once; otherwise it lerps with a factor
    /// of 10 times deltaTime, about 0.17 of the gap per frame at 60 fps.
    /// </summary>
    private void MoveCamera()
    {
        if (player != null && mainCamera.transform.position.x < player.transform.position.x)
        {
            if (viewBoss != null && listBoss != null && listBoss.Count > 0)
            {
                if (mainCamera.transform.position.x > viewBoss.transform.position.x)
                {
                    mainCamera.transform.position = new Vector2(viewBoss.transform.position.x, mainCamera.transform.position.y);
                    stayInViewBoss = true;
                    viewBossBlood.SetActive(true);
                }
            }
            else
            {
                stayInViewBoss = false;
                viewBossBlood.SetActive(false);
            }

            if (!stayInViewBoss)
            {
                if (Mathf.Abs(mainCamera.transform.position.x - player.transform.position.x) > 10)
                {
                    mainCamera.transform.DOMoveX(player.transform.position.x, 0);
                    return;
                }

                float x = Mathf.Lerp(mainCamera.transform.position.x, player.transform.position.x, 10 * Time.deltaTime);
                mainCamera.transform.position = new Vector2(x, mainCamera.transform.position.y);
            }
        }
    }

    public void UpdateBossBlood(int totalBlood, int currentBlood)
    {
        // fillAmount is current health over total health, so 3 of 10 gives 0.3; the bar appears
        // once the boss has lost any health.
        bossBloodProgress.fillAmount = currentBlood * 1f / totalBlood;
        if (currentBlood < totalBlood)
        {
            viewBossBlood.SetActive(true);
        }
    }

    /// <summary>
    /// Removes the first matching boss and returns at once, so the foreach never continues over a
    /// changed list; an empty list lets MoveCamera release the camera.
    /// </summary>
    public void KillBoss(int bossId)
    {
        if (listBoss != null && listBoss.Count > 0)
        {
            foreach (Boss boss in listBoss)
            {
                if (boss != null && boss.bossId == bossId)
                {
                    listBoss.Remove(boss);
                    return;
                }
            }
        }
    }

    public void UpdateCoin(int dCoin)
    {
        coin += dCoin;
        textCoin.text = AppUtils.FormatNumber(coin);
        // The counter pulses to 1.05 scale over 0.05 s, then snaps back to normal size.
        viewCoin.transform.DOScale(Vector2.one * 1.05f, 0.05f).OnComplete(() =>
        {
            viewCoin.transform.localScale = Vector2.one;
        });
    }

    public void UpdateScore(int dScore)
    {
        score += dScore;
        textScore.text = AppUtils.FormatNumber(score);
        viewScore.transform.DOScale(Vector2.one * 1.05f, 0.05f).OnComplete(() =>
        {
            viewScore.transform.localScale = Vector2.one;
        });
    }

    public void CollectedOneCoin()
    {
        numCollectedCoin++;
    }

    /// <summary>
    /// Every kill counts toward numKilledEnemy, but only enemies without ignoreStar count toward
    /// the star ratio.
    /// </summary>
    public void KillOneEnemy(Enemy enemy)
    {
        if (!enemy.ignoreStar)
        {
            numKilledStarEnemy++;
        }
        numKilledEnemy++;
    }

    /// <summary>
    /// Keeps the furthest milestone: a lower id than the stored one is ignored, while an equal or
    /// higher id replaces it.
    /// </summary>
    public void PlayerPassMileStone(MileStone mileStone)
    {
        if (passMileStoneValue != null && passMileStoneValue.id > mileStone.id)
        {
            return;
        }
        passMileStoneValue = mileStone.GetMileStoneValue();
    }

    /// <summary>
    /// A revive needs fewer than maxUseReviveEachGame uses (3 by default), a passed milestone, an
    /// available rewarded video and an internet connection.
    /// </summary>
    public bool CheckCanRevive()
    {
        if (numUseRevive >= maxUseReviveEachGame)
        {
            return false;
        }
        return passMileStoneValue != null && AdsManager.CheckCanShowVideoReward() && AppUtils.InternetAvaiable();
    }

    public void BreakOneBrick()
    {
        numBreakedBrick++;
    }
}
