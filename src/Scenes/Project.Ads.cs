using HyperCasual.Ads;
using UnityEngine;

namespace Scenes
{
    public static partial class Project
    {
        /// <summary>
        /// The AdManager asset, registered where SettingsObject looks for it, holding the Oppo
        /// mediation for Android; the Oppo SDK keeps its ad unit ids on its Java side.
        /// </summary>
        static partial void BuildAds()
        {
            var adManager = Kit.Asset<AdManager>("AdManager", asset => asset.Set("oppoAdMediations", new[]
            {
                new OppoAdMediation { Type = AdMediationType.Oppo, Platform = RuntimePlatform.Android },
            }));
            Resources.Register(nameof(AdManager), adManager);
        }
    }
}
