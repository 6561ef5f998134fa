// Stand-in for a game's hot-updated script assembly (see stubs/README.md): only logs that it ran.
using System;

namespace mj
{
    public class GameSDK
    {
        public static void LoadGame()
        {
            Console.WriteLine("mj.GameSDK.LoadGame ran");
        }

        public static void UnLoadGame()
        {
            Console.WriteLine("mj.GameSDK.UnLoadGame ran");
        }
    }
}
