namespace Dralavel
{
    public enum SoundType
    {
        /// <summary>
        /// SE is 0 and is the default for an unset field.
        /// </summary>
        SE, BGM
    }
}
