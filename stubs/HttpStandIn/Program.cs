using System;
using System.Threading;

namespace HttpStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: HttpStandIn.exe <port> <rules.json> <log.jsonl>");
                return 2;
            }
            var server = new HttpServer(args[1], args[2], port);
            server.Start();
            Console.WriteLine(server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
