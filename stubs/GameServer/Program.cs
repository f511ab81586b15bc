// Stands in for the game's server program: runs GameServer.Server until killed. Args: port dataDir resourcesDir.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] a)
        {
            var s = new Server(a[1], a[2]);
            s.Start(int.Parse(a[0]));
            Console.WriteLine("GameServer at " + s.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
