// A stand-in for SQL Server, not SQL Server itself: a TCP server on 127.0.0.1 that speaks enough of the
// TDS protocol for the real System.Data.SqlClient and hands every statement to SQLite through
// Microsoft.Data.Sqlite. The tests and the example of Office.DAL run against it, since these machines
// have no SQL Server.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Listens on 127.0.0.1 and serves each client connection with its own SQLite connection on
    /// one database file.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        readonly TcpListener listener;
        readonly string databaseFile;

        StandInServer(int port, string databaseFile)
        {
            this.databaseFile = databaseFile;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// Starts serving the database file on the port. A new file gets the schema of db/Office.sql.
        /// </summary>
        public static StandInServer Start(int port, string databaseFile)
        {
            if (!File.Exists(databaseFile) || new System.IO.FileInfo(databaseFile).Length == 0)
            {
                CreateSchema(databaseFile);
            }
            var server = new StandInServer(port, databaseFile);
            server.listener.Start();
            new Thread(server.Accept) { IsBackground = true }.Start();
            return server;
        }

        static void CreateSchema(string databaseFile)
        {
            string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Office.sql"));
            using (var db = OpenDatabase(databaseFile))
            {
                foreach (string statement in SqlDialect.Statements(schema))
                {
                    using (var command = db.CreateCommand())
                    {
                        command.CommandText = statement;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        internal static SqliteConnection OpenDatabase(string databaseFile)
        {
            var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databaseFile }.ToString());
            db.Open();
            return db;
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => new ClientSession(client, databaseFile).Run()) { IsBackground = true }.Start();
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
