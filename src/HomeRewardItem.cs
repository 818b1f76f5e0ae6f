/*
 * Home screen reward tile holding a kind and an amount, and switching its background and arrows.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeRewardItem : MonoBehaviour
{
    public enum HomeRewardType
    {
        COIN,
        POWER,
        BULLET,
    }
    public HomeRewardType type;
    public int numReward;
    public Sprite[] bgSprites;
    public Image bacground;
    public GameObject arrowUp;
    public GameObject arrowDown;

    /// <summary>
    /// Index 1 is the active sprite and index 0 the inactive one, so bgSprites needs two entries.
    /// </summary>
    public void SetActive(bool active)
    {
        if (active)
            bacground.sprite = bgSprites[1];
        else
            bacground.sprite = bgSprites[0];
    }

    public void ShowArrow(bool show)
    {
        arrowUp.SetActive(show);
        arrowDown.SetActive(show);
    }
}
