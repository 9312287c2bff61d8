// Starts the stand-in remote data service: mono RemoteDataService.exe PORT
using System;
using System.Threading;

namespace RemoteDataService
{
    static class Program
    {
        static void Main(string[] args)
        {
            StandInService.Open(int.Parse(args[0]));
            Console.WriteLine("Stand-in remote data service listening on net.tcp://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
