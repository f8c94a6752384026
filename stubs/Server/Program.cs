// Runs the stub server: `dotnet run --project stubs/Server -- 8089` (port optional, default 8089) until killed.
using System;
using System.Threading;

namespace StubServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server server = Server.Start(args.Length > 0 ? int.Parse(args[0]) : 8089);
            Console.WriteLine("stub server listening on port " + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
