namespace Dralavel
{
    /// <summary>
    /// The touch state: Began to Ended have TouchPhase's numbers, which TapUtility casts to this
    /// type, and None, outside them, is no touch.
    /// </summary>
    public enum TouchInfo
    {
        None = -1,
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }
}
