// Stand-in for the Vivo SDK part of the game's activity: it only logs what it is called with.
namespace JavaSide
{
    public static class VivoActivity
    {
        /// <summary>On a device this opens the Vivo exit dialog; here nobody confirms it.</summary>
        internal static void Exitgame() => JavaSides.Log("exitgame");
    }
}
