/*
 * Describes one promoted app: its title, its identifier (matched against the running app so the
 * app never promotes itself), its video, and click and impression links for each platform. An
 * empty link skips that step.
 */
using UnityEngine.Video;

namespace HyperCasual.CrossPromotion
{
    [System.Serializable]
    public class CrossPromotionAdSetting
    {
        public string AppTitleText;
        public string AppIdentifier;
        public VideoClip VideoClip;
        public string IOSClickLink;
        public string IOSImpressionLink;
        public string AndroidClickLink;
        public string AndroidImpressionLink;
    }
}
