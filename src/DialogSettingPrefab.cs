/*
 * Settings view. Prepare sets each toggle's sprite from SoundManager's flags. A click flips the
 * flag through SoundManager, which stores it, and then reloads the sprite to match. Prepare and
 * Init each end by calling their volume-and-language step.
 */
using I2.Loc;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings dialog toggling sound and music, with button sprites mirroring the stored state.
/// Volume, language, rate us and more games are in DialogSettingPrefab.VolumeLanguageAndLinks.cs.
/// </summary>
[Prefab(name = "Prefabs/DialogSetting", siblingIndex = 100)]
public partial class DialogSettingPrefab : BaseDialog<DialogSetting, DialogSettingPrefab>
{
    public Button btnClose;
    public Button btnSound;
    public Button btnMusic;

    protected override void Prepare()
    {
        // Sprites load by path from a Resources folder; a path that is not found gives a null
        // sprite.
        btnSound.GetComponent<Image>().sprite = Resources.Load<Sprite>(SoundManager.IsOnSound() ? "Images/bt-sound-on" : "Images/bt-sound-off");
        btnMusic.GetComponent<Image>().sprite = Resources.Load<Sprite>(SoundManager.IsOnMusic() ? "Images/bt-music-on" : "Images/bt-music-off");
        PrepareVolumeAndLanguage();
    }

    protected override void Init()
    {
        btnClose.onClick.AddListener(OnCloseClick);

        btnSound.onClick.AddListener(() =>
        {
            // The flag is read again after setting it, so the sprite shows what SoundManager now
            // holds.
            SoundManager.SetOnSound(!SoundManager.IsOnSound());
            btnSound.GetComponent<Image>().sprite = Resources.Load<Sprite>(SoundManager.IsOnSound() ? "Images/bt-sound-on" : "Images/bt-sound-off");
        });

        btnMusic.onClick.AddListener(() =>
        {
            // Inside SetOnMusic, turning music on also starts MUSIC_GAME, and turning it off stops
            // all music.
            SoundManager.SetOnMusic(!SoundManager.IsOnMusic());
            btnMusic.GetComponent<Image>().sprite = Resources.Load<Sprite>(SoundManager.IsOnMusic() ? "Images/bt-music-on" : "Images/bt-music-off");
        });

        InitVolumeLanguageAndLinks();
    }

    /// <summary>
    /// The same 1.5 s sequence as the rate dialog: remove the toast, report ACTION_CLOSE, close.
    /// </summary>
    IEnumerator DelayToclose()
    {
        yield return new WaitForSeconds(1.5f);
        Toast.Close();

        if (data.callbackAction != null)
            data.callbackAction(DialogSetting.ACTION_CLOSE);

        Close();
    }

    private void OnCloseClick()
    {
        if (data.callbackAction != null)
            data.callbackAction(DialogSetting.ACTION_CLOSE);

        Close();
    }

    void Update()
    {
        // The back key closes with ACTION_CLOSE, like the close button.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnCloseClick();
        }
    }
}
