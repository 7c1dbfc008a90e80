// Stand-in for the Facebook SDK's app event name constants (Facebook.Unity).
namespace Facebook.Unity
{
    /// <summary>
    /// Only four of the SDK's event names; Facebook.Unity defines many more.
    /// </summary>
    public static class AppEventNames
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
        public const string Rated = "fb_mobile_rate";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    }

    public static class AppEventParameterNames
    {
        public const string ContentID = "fb_content_id";
        public const string Level = "fb_level";
        public const string Success = "fb_success";
        public const string MaxRatingValue = "fb_max_rating_value";
    }
}
