// Stand-in for Microsoft SQL Server, which can't be had on these machines: serves the TDS
// protocol on 127.0.0.1 over one in-memory SQLite database. Not a SQL Server.
using System;
using System.IO;
using System.Threading;

namespace Fas.Stubs.SqlServer
{
    /// <summary>
    /// dotnet run --project stubs/SqlServer -- PORT [script.sql ...]: runs each script, then serves
    /// until stopped. Port 0 takes a free port; the port is printed.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            TdsServer server = new TdsServer(int.Parse(args[0]));
            for (int i = 1; i < args.Length; i++)
            {
                server.Execute(File.ReadAllText(args[i]));
            }
            server.Start();
            Console.WriteLine("listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
