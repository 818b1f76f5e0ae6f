using System;

public class DialogLevelComplete : AbstractDialogData
{
    public const int ACTION_RESTART = 0;
    public const int ACTION_SELECT_LEVEL = 1;
    public const int ACTION_NEXT_LEVEL = 2;

    /// <summary>
    /// oldHighScore is shown first and pulses to highScore when the score beat it. Restart sends 0
    /// and next level 2; select level changes scene without a callback.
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
