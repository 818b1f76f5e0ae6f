/*
 * Shows one button of the level grid. The background sprite reflects the lock state, the star
 * sprite reflects the star count, and the level number is shown only when the level is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemLevel : BaseBehaviour
{
    public Image imgBackground;
    public Text textLevel;
    public Image imgStar;
    public Sprite[] spriteBgs, spriteStars;

    [HideInInspector]
    public int level;

    public void Display(int level, bool unlock, int numStar)
    {
        this.level = level;
        if (unlock)
        {
            // spriteBgs[0] is the unlocked background and spriteBgs[1] the locked one.
            imgBackground.sprite = spriteBgs[0];
        }
        else
        {
            imgBackground.sprite = spriteBgs[1];
        }

        // numStar indexes spriteStars directly, so the array needs an entry for each count from
        // zero up to the maximum.
        imgStar.sprite = spriteStars[numStar];

        textLevel.text = AppUtils.FormatNumber(level);
        textLevel.gameObject.SetActive(unlock);
    }

}
