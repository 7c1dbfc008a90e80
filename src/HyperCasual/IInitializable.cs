namespace HyperCasual
{
    /// <summary>
    /// A settings object that is set up once when the game starts.
    /// </summary>
    public interface IInitializable
    {
        void Init();
    }
}
