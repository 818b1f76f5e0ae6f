/*
 * Level-complete reward tile with a coin amount, switching its background sprite and arrows.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCompleteRewardItem : MonoBehaviour
{
    public long coin;
    public Sprite[] bgSprites;
    public Image bacground;
    public GameObject arrowUp;
    public GameObject arrowDown;

    /// <summary>
    /// bgSprites[1] shows the active state and bgSprites[0] the inactive one.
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
