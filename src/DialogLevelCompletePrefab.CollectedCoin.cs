using UnityEngine;
using UnityEngine.UI;

public partial class DialogLevelCompletePrefab : BaseDialog<DialogLevelComplete, DialogLevelCompletePrefab>
{
    public Text textCoin;

    /// <summary>
    /// Shows the collected coins; Prepare calls it.
    /// </summary>
    void ShowCollectedCoin()
    {
        // A raw count with an "x" prefix and no FormatNumber, e.g. "x35".
        textCoin.text = "x" + data.collectedCoin;
    }
}
