using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[Prefab(name = "Prefabs/DialogSetting", siblingIndex = 100)]
public class DialogSettingPrefab : BaseDialog<DialogSetting, DialogSettingPrefab>
{
    public Button btnSound;
    public Button btnMusic;
    public Button btnVolume;
    public Button btnLanguage;
    public Button btnRateUs;
    public Button btnMoreGame;
    public Button btnClose;
    public Transform toggleSoundCheckmark;
    public Transform handSoundOn;
    public Transform handSoundOff;
    public Transform toggleMusicCheckmark;
    public Transform handMusicOn;
    public Transform handMusicOff;
    public Transform toggleVolumeCheckmark;
    public Transform handVolumeOn;
    public Transform handVolumeOff;
    public Text textLanguage;
    /// <summary>
    /// x = 25 is the on position of each toggle; -25 is used for off.
    /// </summary>
    Vector3 posCheckmarkOn = new Vector3(25, 0);

    /// <summary>
    /// Only the on state is applied here; when a setting is off, the prefab's own layout is left as
    /// it is.
    /// </summary>
    protected override void Prepare()
    {
        if (SoundManager.IsOnSound())
        {
            toggleSoundCheckmark.localPosition = posCheckmarkOn;
            handSoundOn.gameObject.SetActive(true);
            handSoundOff.gameObject.SetActive(false);
        }

        if (SoundManager.IsOnMusic())
        {
            toggleMusicCheckmark.localPosition = posCheckmarkOn;
            handMusicOn.gameObject.SetActive(true);
            handMusicOff.gameObject.SetActive(false);
        }
        // Volume counts as on only when it equals exactly 1.
        if (AppUtils.GetVolume() == 1)
        {
            toggleVolumeCheckmark.localPosition = posCheckmarkOn;
            handVolumeOn.gameObject.SetActive(true);
            handVolumeOff.gameObject.SetActive(false);
        }
        ChangeLanguageText(LocalizationManager.CurrentLanguage);
    }

    protected override void Init()
    {
        btnClose.onClick.AddListener(OnClose);
        btnRateUs.onClick.AddListener(OnRate);
        btnMoreGame.onClick.AddListener(OnMore);
        btnLanguage.onClick.AddListener(OnLanguage);
        btnSound.onClick.AddListener(OnSoundClick);
        btnMusic.onClick.AddListener(OnMusicClick);
        btnVolume.onClick.AddListener(OnVolumeClick);
    }

    void OnClose()
    {
        if (data.callbackAction != null)
        {
            data.callbackAction(DialogSetting.ACTION_CLOSE);
        }
        Close();
    }

    void OnRate()
    {
        // Store URI built from the app's bundle identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    void OnMore()
    {

    }

    void OnSoundClick()
    {
        // The visuals switch to the opposite of the current state before the state is flipped, so
        // this check reads the old value.
        if (SoundManager.IsOnSound())
        {
            toggleSoundCheckmark.localPosition = new Vector3(-25, 0);
            handSoundOn.gameObject.SetActive(false);
            handSoundOff.gameObject.SetActive(true);
        }
        else
        {
            toggleSoundCheckmark.localPosition = posCheckmarkOn;
            handSoundOn.gameObject.SetActive(true);
            handSoundOff.gameObject.SetActive(false);
        }

        // SetOnSound also persists the new value.
        SoundManager.SetOnSound(!SoundManager.IsOnSound());
    }

    void OnMusicClick()
    {
        if (SoundManager.IsOnMusic())
        {
            toggleMusicCheckmark.localPosition = new Vector3(-25, 0);
            handMusicOn.gameObject.SetActive(false);
            handMusicOff.gameObject.SetActive(true);
        }
        else
        {
            toggleMusicCheckmark.localPosition = posCheckmarkOn;
            handMusicOn.gameObject.SetActive(true);
            handMusicOff.gameObject.SetActive(false);
        }

        // Turning music back on restarts MUSIC_GAME inside SetOnMusic.
        SoundManager.SetOnMusic(!SoundManager.IsOnMusic());
    }

    void OnVolumeClick()
    {
        // Any volume other than 1 counts as off, and a click then sets it to 1.
        if (AppUtils.GetVolume() == 1)
        {
            toggleVolumeCheckmark.localPosition = new Vector3(-25, 0);
            handVolumeOn.gameObject.SetActive(false);
            handVolumeOff.gameObject.SetActive(true);

            AppUtils.SetVolume(0);
        }
        else
        {
            toggleVolumeCheckmark.localPosition = posCheckmarkOn;
            handVolumeOn.gameObject.SetActive(true);
            handVolumeOff.gameObject.SetActive(false);

            AppUtils.SetVolume(1);
        }
    }

    void OnLanguage()
    {
        // Toggles only between EN and VN; any other current language switches to EN.
        if (LocalizationManager.CurrentLanguage == LanguageCode.EN)
        {
            LocalizationManager.CurrentLanguage = LanguageCode.VN;
        }
        else 
        {
            LocalizationManager.CurrentLanguage = LanguageCode.EN;
        }
        // Persists the choice under the "LanguageCode" key.
        AntiCheatPref.SetString("LanguageCode", LocalizationManager.CurrentLanguage);
        ChangeLanguageText(LocalizationManager.CurrentLanguage);
    }

    /// <summary>
    /// Any code other than EN is labelled Vietnamese.
    /// </summary>
    void ChangeLanguageText(string lang)
    {
        if (lang == LanguageCode.EN)
        {
            textLanguage.text = "English";
        }
        else
        {
            textLanguage.text = "Tiếng Việt";
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
        {
            OnClose();
        }
    }
}
