// Stand-in for the company's PHP API host: runs ApiServer on 127.0.0.1 at the port given on the command line.
using System;
using System.Threading;

namespace Server
{
    class Program
    {
        static void Main(string[] args)
        {
            ApiServer server = new ApiServer(args.Length > 0 ? int.Parse(args[0]) : 0);
            server.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
