// Stand-in for Unity namespaces the game imports and takes nothing from (Analytics, SocialPlatforms,
// Assertions): each needs to exist for its using directive.
namespace UnityEngine.Analytics
{
    public static class Analytics { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Assertions.Must
{
    public static class MustExtensions { }
}
