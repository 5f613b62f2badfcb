// Stand-in for PreciseLocale (Asset Store): the device's locale, here the process culture, in the "en_US" form.
using System.Globalization;

public static class PreciseLocale
{
    public static string GetLanguageID() => CultureInfo.CurrentCulture.Name.Replace('-', '_');
}
