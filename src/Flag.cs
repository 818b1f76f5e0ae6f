/*
 * The end-of-level flag. When the player touches it during play, the flag slides down to
 * bottomFlag and the player receives a bonus that depends on how high the touch was.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Flag : BaseBehaviour
{
    public GameObject waving;
    public GameObject[] steps;
    public GameObject bottomFlag;
    public Text textBonus;

    /// <summary>
    /// Indexed together with steps, so steps must be ordered highest first and hold at most four
    /// entries. A player at y 6 with steps at y 8, 5, 3, 1 matches index 1 and gets 1500.
    /// </summary>
    private int[] scores = new int[]
    {
        2000,
        1500,
        1000,
        500
    };

    public override void Start()
    {
        base.Start();
        textBonus.gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameManager.game.state == GameState.PLAY)
        {
            if (collision.gameObject.tag.Equals("Player"))
            {
                waving.transform.DOMoveY(bottomFlag.transform.position.y, 1f);
                for (int i = 0; i < steps.Length; i++)
                {
                    // The first step below the player wins. If the player is below every step, no
                    // bonus is shown and PlayerInFlag is not called, although the flag still
                    // slides down.
                    if (collision.gameObject.transform.position.y > steps[i].transform.position.y)
                    {
                        textBonus.gameObject.SetActive(true);
                        textBonus.text = "+" + AppUtils.FormatNumber(scores[i]);
                        textBonus.transform.DOLocalMoveY(textBonus.transform.localPosition.y + 2f, 2f).OnComplete(() =>
                        {
                            textBonus.gameObject.SetActive(false);
                        });
                        SoundManager.PlaySound(ESound.KEO_CO);
                        GameManager.game.PlayerInFlag(scores[i]);
                        // Returning stops lower steps from awarding a second bonus.
                        return;
                    }
                }
            }
        }
    }
}
