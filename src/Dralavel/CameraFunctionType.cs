namespace Dralavel
{
    /// <summary>
    /// The camera functions CameraAction can play.
    /// </summary>
    public enum CameraFunctionType
    {
        ZOOM_IN,
        ZOOM_OUT,
        SHAKE
    }
}
