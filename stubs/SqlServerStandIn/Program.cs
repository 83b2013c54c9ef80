// Part of the SQL Server stand-in for the tests and the example (see StandInServer.cs), not of the library.
using System;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Runs the SQL Server stand-in from the command line: SqlServerStandIn PORT DATABASE_FILE.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: SqlServerStandIn PORT DATABASE_FILE");
                return 2;
            }
            StandInServer.Start(port, args[1]);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port + ", database " + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
