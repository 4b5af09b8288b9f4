using System.Globalization;

public static class PlatformServiceManager
{
    // Two-letter language code of the machine's UI culture, e.g. "fr".
    public static string GetLanguageCode()
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }
}
