/*
 * Tests shared-library helpers: the CSV log writer with enabled and disabled categories, the log
 * writer's behaviour when a write to its file fails, ordering of index fields, and repository
 * transactions. The failing-write case uses a named pipe that a background task reads once and
 * closes. The transaction case runs inside a temporary repository that is disposed at the end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Data;
using Solvofen.Shared;
using TorlaTra.Tests.Repository;
using Xunit;

namespace TorlaTra.Tests.Shared
{
    /// <summary>
    /// The Repository collection stops these tests from running in parallel with other tests that
    /// use a repository.
    /// </summary>
    [Collection("Repository")]
    public class SharedLibraryTests
    {
        [Fact]
        public void LogManagerWritesEnabledCategoriesAndSkipsDisabledOnes()
        {
            string logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            try
            {
                LogManagerType logManager = new LogManagerType(new LogConfigType { LogFileName = logFile, BufferSize = 10 });
                logManager.Enable(LogCategory.Info);
                logManager.Enable(LogCategory.Exception);

                Assert.True(logManager.LogInfo("connected, 2 tables"));
                // Debug was never enabled, so nothing is written and false is returned.
                Assert.False(logManager.LogDebug("not wanted"));
                Assert.True(logManager.LogException(new InvalidOperationException("boom")));
                // The file is read only after Close.
                logManager.Close();

                string[] lines = File.ReadAllLines(logFile);
                Assert.Equal("Date/Time,Category,Message", lines[0]);
                // the exception gives two lines: its message, then its (here empty) stack trace
                Assert.Equal(4, lines.Length);
                Assert.EndsWith(",Info,\"connected, 2 tables\"", lines[1]);
                Assert.EndsWith(",Exception,\"boom\"", lines[2]);
                Assert.Contains(",Exception,", lines[3]);
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        [Fact]
        public async Task LogManagerKeepsLoggingAfterAWriteFails()
        {
            // The log file is a pipe whose reader leaves after the header, so later writes fail.
            string logFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            // mkfifo makes a named pipe, so this test needs that command on the system.
            Process.Start("mkfifo", logFile).WaitForExit();
            try
            {
                // Opening a pipe blocks until both ends are open, so the reader runs on another
                // task. It takes one line and closes its end.
                Task<string> reader = Task.Run(() => { using (StreamReader r = new StreamReader(logFile)) return r.ReadLine(); });
                LogManagerType logManager = new LogManagerType(new LogConfigType { LogFileName = logFile, BufferSize = 1 });
                Assert.Equal("Date/Time,Category,Message", await reader);
                logManager.Enable(LogCategory.Info);

                // a line longer than the writer's buffers reaches the pipe while the buffer is written out
                Assert.True(logManager.LogInfo(new string('x', 10000)));
                // The logger still returns true for the next entry after the earlier write failed.
                Assert.True(logManager.LogInfo("after the failed write"));
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        [Fact]
        public void IndexFieldsAreOrderedByOrdinalPositionAndQuoted()
        {
            IndexDO index = new IndexDO("[", "]");
            // With no fields added, IndexFields is an empty string.
            Assert.Equal(string.Empty, index.IndexFields);

            // The fields are added as 3, 1, 2 and come back sorted by OrdinalPosition as A, B, C.
            index.AddIndexField(new IndexField { ColumnName = "C", OrdinalPosition = 3 });
            index.AddIndexField(new IndexField { ColumnName = "A", OrdinalPosition = 1 });
            index.AddIndexField(new IndexField { ColumnName = "B", OrdinalPosition = 2 });

            Assert.Equal("[A], [B], [C]", index.IndexFields);
            Assert.Equal(new[] { "A", "B", "C" }, Array.ConvertAll(index.GetIndexFields(), f => f.ColumnName));
        }

        [Fact]
        public void TransactionModeWorksWhereGetConnectionGivesAClosedConnection()
        {
            // the repository's manager hands out its SQLite connections unopened
            using (TempRepository repo = new TempRepository())
            {
                repo.Manager.ExecuteSQL("CREATE TABLE TX (Id INT)");
                repo.Manager.StartTransaction();
                repo.Manager.ExecuteSQL("INSERT INTO TX (Id) VALUES (1)");
                // The rolled-back insert of 1 is discarded and the committed insert of 2 is kept,
                // so the sum is 2.
                repo.Manager.EndTransaction(false);
                repo.Manager.StartTransaction();
                repo.Manager.ExecuteBatch(new List<SQLStatementType> { new SQLStatementType("INSERT INTO TX (Id) VALUES (2)", null) });
                repo.Manager.EndTransaction(true);
                Assert.Equal(2L, Convert.ToInt64(((DataTable)repo.Manager.ExecuteSelectSQL("SELECT SUM(Id) FROM TX")).Rows[0][0]));
            }
        }
    }
}
