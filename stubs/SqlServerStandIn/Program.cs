using System;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        // mono SqlServerStandIn.exe <port> <rules.json> <log.jsonl>; port 0 picks a free one, printed on stdout.
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn <port> <rules.json> <log.jsonl>");
                return 2;
            }
            var server = new TdsServer(args[1], args[2], int.Parse(args[0]));
            server.Start();
            Console.WriteLine(server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
