// Console start of the SQL Server stand-in (see README): listens on 127.0.0.1 and prints each
// row it keeps, until the process is stopped.
using System;
using System.Threading;

namespace SqlServerStub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(args.Length > 0 ? Int32.Parse(args[0]) : 14330);
            server.RowCommitted += row => Console.WriteLine(row);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
