/*
 * Acts as a checkpoint. The first time the player moves past its x position during play, it copies
 * the remaining time, coin, score and counters from GameManager.game and passes itself to
 * PlayerPassMileStone. GameScene keeps the resulting MileStoneValue, and on a revive it places the
 * player beside this position and restores those values. A scale bounce, a sound and a sprite swap
 * mark the pass.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class MileStone : BaseBehaviour
{
    public int id;
    public Sprite passSprite;
    public Text textContent;
    [HideInInspector]
    public float currentGameTime;
    [HideInInspector]
    public int currentGameCoin;
    [HideInInspector]
    public int currentGameScore;
    [HideInInspector]
    public int numKilledEnemy;
    [HideInInspector]
    public int numKilledStarEnemy;
    [HideInInspector]
    public int numCollectedCoin;
    [HideInInspector]
    public int numBreakedBrick;

    private bool playerPass;
    private Vector2 normalScale;
    public override void Start()
    {
        base.Start();

        normalScale = transform.localScale;
        // The label shows distance as id times 50, so id 3 shows 150M.
        textContent.text = (id * 50) + "M";
    }

    private void Update()
    {
        if (!playerPass)
        {
            if (GameManager.game.state == GameState.PLAY && transform.position.x < GameManager.game.player.transform.position.x)
            {
                // playerPass limits the capture to once per instance; a restart spawns new
                // instances.
                playerPass = true;

                // The remaining countdown time is saved so a revive resumes the timer from this
                // point instead of the full length.
                currentGameTime = GameManager.game.textTime.GetRemainTime();
                currentGameCoin = GameManager.game.coin;
                currentGameScore = GameManager.game.score;

                numKilledEnemy = GameManager.game.numKilledEnemy;
                numKilledStarEnemy = GameManager.game.numKilledStarEnemy;
                numCollectedCoin = GameManager.game.numCollectedCoin;
                numBreakedBrick = GameManager.game.numBreakedBrick;

                GameManager.game.PlayerPassMileStone(this);

                transform.DOScale(normalScale * 1.1f, 0.3f).OnComplete(() =>
                {
                    transform.DOScale(normalScale, 0.1f).OnComplete(() =>
                    {
                        SoundManager.PlaySound(ESound.MILESTONE);
                        // The sprite swaps only after the grow and shrink tweens finish.
                        GetComponent<SpriteRenderer>().sprite = passSprite;
                    });
                });
            }
        }
    }

    /// <summary>
    /// Returns a new snapshot object, so the values GameScene keeps do not depend on this
    /// MileStone, which is destroyed with the level on restart.
    /// </summary>
    public MileStoneValue GetMileStoneValue()
    {
        return new MileStoneValue
        {
            id = id,
            currentGameCoin = currentGameCoin,
            currentGameScore = currentGameScore,
            currentGameTime = currentGameTime,
            pos = transform.position,
            numKilledEnemy = numKilledEnemy,
            numKilledStarEnemy = numKilledStarEnemy,
            numCollectedCoin = numCollectedCoin,
            numBreakedBrick = numBreakedBrick
        };
    }

    /// <summary>
    /// Plain data that carries milestone progress across a level restart.
    /// </summary>
    public class MileStoneValue
    {
        public int id;
        public float currentGameTime;
        public int currentGameCoin;
        public int currentGameScore;
        public Vector2 pos;
        public int numKilledEnemy;
        public int numKilledStarEnemy;
        public int numCollectedCoin;
        public int numBreakedBrick;
    }
}
