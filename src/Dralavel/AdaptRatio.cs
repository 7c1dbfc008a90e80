/*
 * Defines two enum members, Height and Width, implicitly numbered 0 and 1.
 */
namespace Dralavel
{
    public enum AdaptRatio
    {
        Height,
        Width,
    }
}
