/*
 * Maps a provider name to an AdMediationType after lowercasing it and removing spaces, underscores
 * and hyphens.
 */
namespace HyperCasual.Ads
{
    public static class AdMediationTypeConverter
    {
        public static AdMediationType ConvertToAdMediationType(this string str)
        {
            var processedStr = str
                .ToLower()
				.Replace(" ", string.Empty)
				.Replace("_", string.Empty)
				.Replace("-", string.Empty);
            
            // Both the match and the fallback return Oppo, so any non-null string yields Oppo. A
            // null string throws at ToLower.
            if (processedStr == AdMediationType.Oppo.ToString().ToLower())
                return AdMediationType.Oppo;
                
            return AdMediationType.Oppo;
        }
    }
}
