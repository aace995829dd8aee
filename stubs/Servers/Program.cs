// Stand-ins for the outside servers: registers each stand-in and serves them on one port.
using System;
using System.Threading;

namespace StandIns
{
    public static class Program
    {
        /// <summary>Registers every stand-in's paths.</summary>
        public static void RegisterAll()
        {
            AppStandIn.Register();
            HisStandIn.Register();
            PlatformStandIn.Register();
        }

        public static void Main(string[] args)
        {
            RegisterAll();
            int port = args.Length > 0 ? int.Parse(args[0]) : 7080;
            StandInServer.Start(port);
            Console.WriteLine("stand-ins on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
