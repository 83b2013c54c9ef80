using System;
using System.IO;
using SqlServerStandIn;
using Xunit;

// The tests share one database, so no two of them run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Office.DAL.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in once for the run, on a new database file, at the port that
    /// App.config names.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        readonly string databaseFile = Path.Combine(Path.GetTempPath(), "office-tests-" + Guid.NewGuid().ToString("N") + ".db");
        readonly StandInServer server;

        public StandInFixture()
        {
            server = StandInServer.Start(14332, databaseFile);
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(databaseFile);
        }
    }

    [CollectionDefinition("database")]
    public sealed class DatabaseCollection : ICollectionFixture<StandInFixture>
    {
    }
}
