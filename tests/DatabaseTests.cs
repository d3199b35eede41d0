using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using BaseGui;
using Xunit;

namespace Tests
{
    /// <summary>
    /// SqlCeWrapper on a new database file. Open(file, parent, createNew) makes the file with
    /// CreateAndOpenDatabase and then stops: its schema check reads the version through a
    /// StringLookup placeholder and shows the upgrade dialog. The tests take the file as far as
    /// Open gets it (the same private step) and go on from there.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        readonly string file = Path.Combine(Path.GetTempPath(), "db" + Guid.NewGuid().ToString("N") + ".sdf");
        readonly SqlCeWrapper db = new SqlCeWrapper();

        public DatabaseTests()
        {
            db.fileName = file;
            typeof(SqlCeWrapper).GetMethod("CreateAndOpenDatabase", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(db, new object[] { file });
            Assert.True(db.IsOpen);
        }

        public void Dispose()
        {
            db.Close();
            File.Delete(file);
        }

        [Fact]
        public void LatestDataSummaryCountsARunOfEqualReadings()
        {
            DateTime t = new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            db.UpdateLatestData(7, 3, t, 1.5f, true, -1, false);
            db.UpdateLatestData(7, 3, t.AddSeconds(1), 1.5f, true, -1, false);
            db.UpdateLatestData(7, 3, t.AddSeconds(2), 1.5f, true, -1, false);
            SqlCeWrapper.LatestData latest = db.GetLatestData(7, 3);
            Assert.Equal(3, latest.count);
            Assert.Equal(t, latest.firstTimeStamp);
            Assert.Equal(t.AddSeconds(2), latest.lastTimeStamp);

            db.UpdateLatestData(7, 3, t.AddSeconds(1), 9f, true, -1, false);   // older: ignored
            Assert.Equal(1.5f, latest.data);
            db.UpdateLatestData(7, 3, t.AddSeconds(3), 2f, true, -1, false);   // new value: new run
            Assert.Equal(1, latest.count);
            Assert.Equal(t.AddSeconds(3), latest.firstTimeStamp);
            Assert.Equal(2f, latest.data);
        }

        [Fact]
        public void LatestDataRowsGetTheirIdentityAndSurviveCompaction()
        {
            // SetLatestData inserts and reads SELECT SCOPE_IDENTITY() back as a decimal.
            DateTime t = new DateTime(2024, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            db.UpdateLatestData(1, 1, t, 4f, true, -1, false);
            db.UpdateLatestData(1, 2, t, 5f, true, -1, false);
            int first = db.GetLatestData(1, 1).latestDataID, second = db.GetLatestData(1, 2).latestDataID;
            Assert.True(first > 0);
            Assert.Equal(first + 1, second);

            Assert.True(db.Compact());
            Assert.True(db.IsOpen);
            SqlCeCommand cmd = new SqlCeCommand("SELECT data FROM latestData WHERE latestDataID=@id");
            cmd.Parameters.Add("@id", second);
            SqlCeResultSet rs = db.ExecuteReader(cmd);
            Assert.True(rs.Read());
            Assert.Equal(5f, rs.GetFloat(0));
            rs.Close();
        }

        [Fact]
        public void ChannelNeverSyncedHasNoSyncTime()
        {
            DateTime t;
            Assert.False(db.GetAzureSyncTime(5, out t));
            Assert.Equal(1900, t.Year);
        }

        [Fact]
        public void CompactingAParametersOwnTableAfterAThousandDeletesRebuildsIt()
        {
            // The table is registered as Open registers stored tables (LoadTableDefinitions):
            // EnsureDataTable, the public route, casts the null scalar of its INSERT and throws.
            db.ExecuteNonQuery(new SqlCeCommand("CREATE TABLE [D4_P2] ([timeStamp] DATETIME NOT NULL PRIMARY KEY, data REAL, textID INTEGER)"));
            db.ExecuteNonQuery(new SqlCeCommand("INSERT INTO DataTables (ProductID, InfoStringID, ParamID) VALUES (4, 2, 0)"));
            typeof(SqlCeWrapper).GetMethod("LoadTableDefinitions", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(db, null);
            DateTime t = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            using (SqlCeTransaction writes = db.BeginTransaction())   // one commit, not 1100
            {
                for (int i = 1; i <= 1100; i++)
                    db.WriteData(4, 2, t.AddSeconds(i), i);
                writes.Commit();
            }

            // The purge's steps: count, delete that many, compact (DataLogger.PurgeAndSync).
            int old = db.CountData(4, 2, "WHERE [timeStamp] <= @time", new List<SqlCeParameter> { new SqlCeParameter("@time", t.AddSeconds(1050)) });
            db.DeleteData(4, 2, "[timeStamp] <= @time", new List<SqlCeParameter> { new SqlCeParameter("@time", t.AddSeconds(1050)) }, old);
            Assert.Equal(1050, db.DeletedRows(4, 2));
            db.CompactDataTable(4, 2);
            Assert.Equal(0, db.DeletedRows(4, 2));
            Assert.Equal(50, db.CountData(4, 2, "", null));
            SqlCeResultSet rs = db.ReadData(4, 2, "ORDER BY [timeStamp]", null);
            Assert.True(rs.Read());
            Assert.Equal(1051f, rs.GetFloat(1));
            rs.Close();
        }

        [Fact]
        public void FailedCompactionPutsTheFileBack()
        {
            byte[] junk = new byte[8192];
            for (int i = 0; i < junk.Length; i++) junk[i] = (byte)'x';
            File.WriteAllBytes(file, junk);
            Assert.ThrowsAny<Exception>(() => db.Compact());
            Assert.Equal(junk, File.ReadAllBytes(file));
        }
    }
}
