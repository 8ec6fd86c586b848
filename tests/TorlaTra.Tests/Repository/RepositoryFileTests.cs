/*
 * Checks two things on a throw-away repository file: that the file can be read only with its key,
 * and that key, index and column details are read back from its schema. Being in the "Repository"
 * xUnit collection keeps these tests from running in parallel with the other repository tests.
 */
using System;
using System.Data.SQLite;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.DbManager;
using Xunit;

namespace TorlaTra.Tests.Repository
{
    [Collection("Repository")]
    public class RepositoryFileTests
    {
        [Fact]
        public void NewRepositoryIsKeyedAndReopensOnlyWithItsKey()
        {
            using (TempRepository repo = new TempRepository())
            {
                // A file just made by the manager reports itself as new.
                Assert.True(repo.Manager.IsNewRepository);
                Assert.True(repo.Manager.SaveUserSettings(SettingID.SystemFontSize, "16"));

                // a later start: the file exists, the manager's connections carry the key
                SystemDbManager reopened = TempRepository.Open(repo.FilePath);
                // The second manager opens the existing file and sees the value written through
                // the first one.
                Assert.False(reopened.IsNewRepository);
                Assert.Equal("16", reopened.GetUserSettings(SettingID.SystemFontSize)[0].Value);

                // without the key, or with another, the file reads as no database
                foreach (byte[] key in new[] { null, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 } })
                {
                    // A plain connection carries no key unless SetPassword adds one. The second
                    // pass tries an unrelated 8-byte key.
                    using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + repo.FilePath + ";"))
                    {
                        if (key != null)
                            conn.SetPassword(key);
                        // The failure may surface at Open or at the first query, so both are
                        // inside the lambda.
                        SQLiteException e = Assert.Throws<SQLiteException>(() =>
                        {
                            conn.Open();
                            new SQLiteCommand("SELECT COUNT(*) FROM UserSettings", conn).ExecuteScalar();
                        });
                        // SQLite reports a file read with the wrong key, or no key, as "not a
                        // database".
                        Assert.Contains("not a database", e.Message);
                    }
                }
            }
        }

        [Fact]
        public void KeysAndColumnsOfRepositoryTablesAreReadFromTheSchema()
        {
            using (TempRepository repo = new TempRepository())
            {
                // IndexFields lists the bracketed key columns in key order, separated by ", ".
                IndexDO pk = repo.Manager.GetPrimaryKeys(null, null, "UserSettings");
                Assert.Equal("[UserID], [SettingID], [ConnectionGuid]", pk.IndexFields);
                // Exactly one non-primary index is expected on this table.
                IndexDO unique = Assert.Single(repo.Manager.GetIndexesEx(null, null, "ColumnSetColumnNames"), i => !i.IsPrimary);
                Assert.True(unique.IsUnique);
                Assert.Equal("[ColumnSetGuid], [DisplayIndex]", unique.IndexFields);

                TableDefinitionType table = repo.Manager.GetTableDefinition(null, null, "AutoOpenConnections");
                Assert.Equal(new[] { "UserID", "ConnectionGuid" }, table.ColumnDefinitions.ConvertAll(c => c.ColumnName).ToArray());
                // A table without a primary key gives null, not an empty IndexDO.
                Assert.Null(repo.Manager.GetPrimaryKeys(null, null, "EnumDescriptions"));
            }
        }
    }
}
