// Stand-in for Android Native Plugin's AndroidNativeUtility and AN_Locale: the locale is the
// machine's region ("US" when the culture names none).
using System;
using System.Globalization;
using SA.Common.Pattern;

public class AndroidNativeUtility : Singleton<AndroidNativeUtility>
{
    public static event Action<AN_Locale> LocaleInfoLoaded;

    public void LoadLocaleInfo()
    {
        AN_Locale locale = new AN_Locale(RegionCode());
        if (LocaleInfoLoaded != null)
            LocaleInfoLoaded(locale);
    }

    static string RegionCode()
    {
        if (CultureInfo.CurrentCulture.Name.Length == 0)
            return "US";
        try
        {
            string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            // "IV" is the invariant culture's region.
            if (code.Length == 2 && code != "IV")
                return code;
        }
        catch (ArgumentException)
        {
        }
        return "US";
    }
}

public class AN_Locale
{
    public AN_Locale(string countryCode)
    {
        CountryCode = countryCode;
    }

    public string CountryCode { get; private set; }
}
