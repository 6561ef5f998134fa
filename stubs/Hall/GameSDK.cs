// Stand-in for the hall's hot-updated script assembly (see stubs/README.md): only logs that it ran.
using System;

namespace hall
{
    public class GameSDK
    {
        public static void LoadGame()
        {
            Console.WriteLine("hall.GameSDK.LoadGame ran");
        }

        public static void PlatCallU3d(string json)
        {
            Console.WriteLine("hall.GameSDK.PlatCallU3d got: " + json);
        }
    }
}
