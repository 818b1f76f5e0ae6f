/// <summary>
/// Language names as the language data names them (LocalizationManager.CurrentLanguage).
/// </summary>
public class LanguageCode
{
    public const string EN = "English";
    public const string VN = "Vietnamese";
}
