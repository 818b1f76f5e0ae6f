using System;

public class DialogLevelComplete : AbstractDialogData
{
    public const int ACTION_RESTART = 0;
    public const int ACTION_SELECT_LEVEL = 1;
    public const int ACTION_NEXT_LEVEL = 2;

    /// <summary>
    /// highScore is shown only when score exceeds oldHighScore. Codes 0 to 2 map to the three
    /// buttons.
    /// </summary>
    public int score, oldHighScore, highScore, numStar, collectedCoin;

    public DialogLevelComplete(int score, int oldHighScore, int highScore, int numStar, int collectedCoin, Action<int?> callbackAction = null)
    {
        this.score = score;
        this.oldHighScore = oldHighScore;
        this.highScore = highScore;
        this.numStar = numStar;
        this.collectedCoin = collectedCoin;
        this.callbackAction = callbackAction;
    }

    public override void ShowDialog()
    {
        DialogLevelCompletePrefab.Instance.ShowDialog(this);
    }
}
