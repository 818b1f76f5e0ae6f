using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public partial class DialogSettingPrefab : BaseDialog<DialogSetting, DialogSettingPrefab>
{
    public Button btnVolume;
    public Button btnLanguage;
    public Button btnRateUs;
    public Button btnMoreGame;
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
    /// Prepare calls it.
    /// </summary>
    void PrepareVolumeAndLanguage()
    {
        // Volume counts as on only when it equals exactly 1.
        if (AppUtils.GetVolume() == 1)
        {
            toggleVolumeCheckmark.localPosition = posCheckmarkOn;
            handVolumeOn.gameObject.SetActive(true);
            handVolumeOff.gameObject.SetActive(false);
        }
        ChangeLanguageText(LocalizationManager.CurrentLanguage);
    }

    /// <summary>
    /// Wires the volume, language, rate-us and more-games buttons; Init calls it.
    /// </summary>
    void InitVolumeLanguageAndLinks()
    {
        btnRateUs.onClick.AddListener(OnRate);
        btnMoreGame.onClick.AddListener(OnMore);
        btnLanguage.onClick.AddListener(OnLanguage);
        btnVolume.onClick.AddListener(OnVolumeClick);
    }

    void OnRate()
    {
        // Store URI built from the app's bundle identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    void OnMore()
    {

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
}
