// Stand-in for the Precise Locale plug-in: the device locale is what the host sets.
public static class PreciseLocale
{
    public static string Region { get; set; } = "CN";
    public static string Language { get; set; } = "zh";
    public static string CurrencyCode { get; set; } = "CNY";
    public static string CurrencySymbol { get; set; } = "¥";

    public static string GetRegion() => Region;
    public static string GetLanguage() => Language;
    public static string GetLanguageID() => Language + "_" + Region;
    public static string GetCurrencyCode() => CurrencyCode;
    public static string GetCurrencySymbol() => CurrencySymbol;
}
