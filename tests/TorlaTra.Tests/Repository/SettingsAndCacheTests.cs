/*
 * Checks SystemDbManager's per-user settings, user-defined data-type mappings and the cached lists
 * of tables and columns, each against a fresh SQLite file from TempRepository. Each test opens its
 * own repository in a using block, so the file is deleted even when an assert fails. Some steps go
 * through static entry points (PlugInConfigManager, the SystemDbManager licence methods) instead
 * of the local db variable, and their writes still show up in db. Tests also change GlobalData
 * fields partway through, which is why they run in the serial "Repository" collection.
 */
using System;
using System.Collections.Generic;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.DbManager;
using TorlaTra.Public;
using TorlaTra.Xml;
using Xunit;

namespace TorlaTra.Tests.Repository
{
    /// <summary>
    /// Joins the non-parallel collection defined beside TempRepository, because these tests
    /// overwrite static GlobalData fields that other tests also read.
    /// </summary>
    [Collection("Repository")]
    public class SettingsAndCacheTests
    {
        [Fact]
        public void UserSettingsKeepPreferencesEmailVersionHelpAndLicenceValues()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                // preferences, as MyPreferences saves them and the start reads them back
                Assert.True(db.SaveUserSettings(SettingID.ExecutionTimeOut, "30"));
                // Saving the same setting again replaces the stored value instead of adding a row,
                // which the Assert.Single reading "60" below proves.
                Assert.True(db.SaveUserSettings(SettingID.ExecutionTimeOut, "60"));
                Assert.True(db.SaveUserSettings(SettingID.SystemFontSize, "14"));
                // The extra argument scopes the setting to connection "c1". A read without it does
                // not see this row, as the Assert.Empty two lines down shows.
                Assert.True(db.SaveUserSettings(SettingID.EditorTextForConnection, "SELECT 1", "c1"));
                Assert.Equal("60", Assert.Single(db.GetUserSettings(SettingID.ExecutionTimeOut)).Value);
                Assert.Equal("SELECT 1", db.GetUserSettings(SettingID.EditorTextForConnection, "c1")[0].Value);
                Assert.Empty(db.GetUserSettings(SettingID.EditorTextForConnection));
                // Settings are kept per Windows user, so a different name sees none of them. The
                // name is then set back to the "winuser" that TempRepository set, so the later
                // saves and reads match.
                GlobalData.WindowsUserName = "other";
                Assert.Empty(db.GetUserSettings(SettingID.ExecutionTimeOut));
                GlobalData.WindowsUserName = "winuser";
                // Delete reports whether a row was removed, so the same call made a second time
                // returns false.
                Assert.True(db.DeleteUserSettings(SettingID.EditorTextForConnection, "c1"));
                Assert.False(db.DeleteUserSettings(SettingID.EditorTextForConnection, "c1"));

                // e-mail settings through PlugInConfigManager, on GlobalData.DbManager
                PlugInConfigManager.SaveEmailConfig(new EmailConfig { ServerName = "smtp.local", ServerPort = "587", UserName = "me", Password = "pw", UseSSL = true, From = "me@local", To = "you@local" });
                EmailConfig email = PlugInConfigManager.ReadEmailConfig();
                // Joining all seven fields checks the whole round trip in one assert, including
                // the bool UseSSL, which prints as "True".
                Assert.Equal("smtp.local|587|me|pw|True|me@local|you@local", string.Join("|", email.ServerName, email.ServerPort, email.UserName, email.Password, email.UseSSL, email.From, email.To));

                // version rows as AppInitializerType writes them, help links as RefreshHelpLinks does
                db.SaveUserSettings(new UserSettingsDOType { SettingID = ((int)SettingID.CurrentVersionMajor).ToString(), UserID = "winuser", Value = "3" });
                db.SaveUserSettings(new UserSettingsDOType { SettingID = ((int)SettingID.CurrentVersionMinor).ToString(), UserID = "winuser", Value = "1" });
                Assert.Equal("3", db.GetUserSettings(SettingID.CurrentVersionMajor, null, null)[0].Value);
                // Help links are stored under IDs offset from UserDefinedHelp. The read below uses
                // the literal "10008", so it relies on UserDefinedHelp having the value 10000.
                Assert.True(db.SaveUserSettings(((int)SettingID.UserDefinedHelp + 7).ToString(), "http://help/7"));
                Assert.True(db.SaveUserSettings(((int)SettingID.UserDefinedHelp + 8).ToString(), "http://help/8"));
                // The float is written with ToString and read back with Single.Parse, both under
                // the current culture, so 1.5 round-trips even where the decimal separator is a
                // comma.
                Assert.True(db.SaveUserSettings(((int)SettingID.HelpVersion).ToString(), 1.5f.ToString()));
                Assert.Equal("http://help/8", db.GetUserSettings("10008", null, null)[0].Value);
                Assert.Equal(1.5f, Single.Parse(db.GetUserSettings(SettingID.HelpVersion)[0].Value));

                // licence keys are kept per plug-in GUID, under the setting of that plug-in
                GlobalData.MajorVersion = 4;
                SystemDbManager.SaveLicenseKeyForPlugInInLocalRepository(NonUIConstants.GUID_ACCESS_PLUGIN, "ACCESS-KEY");
                SystemDbManager.SaveLicenseKeyForPlugInInLocalRepository(NonUIConstants.GUID_SQLITE_PLUGIN, "SQLITE-KEY");
                Assert.Equal("ACCESS-KEY", SystemDbManager.GetLicenseKeyForPlugInFromLocalRepository(NonUIConstants.GUID_ACCESS_PLUGIN));
                Assert.Equal("SQLITE-KEY", SystemDbManager.GetLicenseKeyForPlugInFromLocalRepository(NonUIConstants.GUID_SQLITE_PLUGIN));
                // A plug-in with no saved key gives an empty string, not null.
                Assert.Equal(string.Empty, SystemDbManager.GetLicenseKeyForPlugInFromLocalRepository(NonUIConstants.GUID_ORACLE_PLUGIN));
                // The licence is stored under a composite setting ID: the AccessLicenseKey number,
                // then major version, minor version, edition and release type, joined by commas.
                // Rebuilding that ID here and reading through db checks the layout.
                string accessSetting = (int)SettingID.AccessLicenseKey + ",4," + GlobalData.MinorVersion + "," + (int)GlobalData.Edition + "," + (int)GlobalData.ReleaseType;
                Assert.Equal("ACCESS-KEY", db.GetUserSettings(accessSetting)[0].Value);
            }
        }

        [Fact]
        public void UserDataTypeMappingsAreSavedPerSourceTargetAndType()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                // A mapping is identified by its source plug-in GUID, target plug-in GUID and
                // source type name. The target type and size are the values it stores.
                UserDataTypeMappingsDOType intMap = new UserDataTypeMappingsDOType { SourceAssemblyGuid = NonUIConstants.GUID_SQLITE_PLUGIN, TargetAssemblyGuid = NonUIConstants.GUID_MYSQL_PLUGIN, SourceTypeName = "integer", SourceDataType = "Int64", TargetTypeName = "INT", TargetDataSize = "4" };
                Assert.True(db.SaveUserDefinedMapping(intMap));
                intMap.TargetTypeName = "BIGINT";
                intMap.TargetDataSize = "8";
                // A second save with the same key replaces the target type and size, so the read
                // below gives "BIGINT 8" rather than "INT 4".
                Assert.True(db.SaveUserDefinedMapping(intMap));
                Assert.True(db.SaveUserDefinedMapping(new UserDataTypeMappingsDOType { SourceAssemblyGuid = NonUIConstants.GUID_SQLITE_PLUGIN, TargetAssemblyGuid = NonUIConstants.GUID_MYSQL_PLUGIN, SourceTypeName = "text", SourceDataType = "String", TargetTypeName = "LONGTEXT", TargetDataSize = "0" }));

                // The lookup needs only the three key fields. The other fields of the probe object
                // are left unset.
                UserDataTypeMappingsDOType read = db.GetUserDefinedMappingForSourceTypeName(new UserDataTypeMappingsDOType { SourceAssemblyGuid = NonUIConstants.GUID_SQLITE_PLUGIN, TargetAssemblyGuid = NonUIConstants.GUID_MYSQL_PLUGIN, SourceTypeName = "integer" });
                Assert.Equal("Int64 BIGINT 8", read.SourceDataType + " " + read.TargetTypeName + " " + read.TargetDataSize);
                Assert.Equal("LONGTEXT", db.GetUserDefinedMappingForSourceTypeName(new UserDataTypeMappingsDOType { SourceAssemblyGuid = NonUIConstants.GUID_SQLITE_PLUGIN, TargetAssemblyGuid = NonUIConstants.GUID_MYSQL_PLUGIN, SourceTypeName = "text" }).TargetTypeName);

                // Delete is true only while the row exists. Once it is gone, the lookup returns
                // null rather than an empty object.
                Assert.True(db.DeleteUserDefinedMapping(intMap));
                Assert.False(db.DeleteUserDefinedMapping(intMap));
                Assert.Null(db.GetUserDefinedMappingForSourceTypeName(intMap));
            }
        }

        /// <summary>
        /// Fixes nullable, length 50 and TypeName equal to DataType, so the tests vary only the
        /// name, position and type. The 50 is what GetListOfColumns reads back below.
        /// </summary>
        static ListOfColumnsDOType Column(string tableGuid, string name, int position, string dataType)
        {
            return new ListOfColumnsDOType { TableGuid = tableGuid, ColumnName = name, OrdinalPosition = position, DataType = dataType, IsNullable = true, CharacterMaxLength = 50, TypeName = dataType };
        }

        [Fact]
        public void ListOfTablesAndColumnsCacheFollowsTheLatestSave()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                ListOfTablesDOType orders = new ListOfTablesDOType { ConnectionGuid = "c1", TableName = "Orders", TableDefinition = "CREATE TABLE Orders", Description = "orders", NumberOfRows = 10, NumberOfColumns = 2 };
                ListOfTablesDOType items = new ListOfTablesDOType { ConnectionGuid = "c1", TableName = "Items", NumberOfRows = 1, NumberOfColumns = 1 };
                // SaveListOfTables stores the whole cached table list of one connection.
                Assert.True(db.SaveListOfTables("c1", new[] { orders, items }));
                Assert.Equal(2, db.GetListOfTablesForConnection("c1").Length);

                ListOfTablesDOType ordersNow = new ListOfTablesDOType { ConnectionGuid = "c1", TableName = "Orders", TableDefinition = "CREATE TABLE Orders2", Description = "all orders", NumberOfRows = 12, NumberOfColumns = 3 };
                // Saving just Orders replaces the whole list, so Items is dropped. The assert on
                // TableGuid shows that the save gives ordersNow the GUID of the existing Orders
                // row, writing it back into the object passed in.
                Assert.True(db.SaveListOfTables("c1", new[] { ordersNow }));
                ListOfTablesDOType cached = Assert.Single(db.GetListOfTablesForConnection("c1"));
                Assert.Equal(orders.TableGuid, ordersNow.TableGuid);
                Assert.Equal("Orders|CREATE TABLE Orders2|all orders|12|3", string.Join("|", cached.TableName, cached.TableDefinition, cached.Description, cached.NumberOfRows, cached.NumberOfColumns));
                // The dropped table cannot be found by its old GUID either.
                Assert.Null(db.GetListOfTables(items.TableGuid));

                string t = orders.TableGuid;
                Assert.True(db.SaveListOfColumnsForTable(t, new List<ListOfColumnsDOType> { Column(t, "Id", 1, "int"), Column(t, "Total", 2, "real") }));
                // The second save replaces all columns of the table: Total disappears, Id changes
                // from int to bigint, and Note is new.
                Assert.True(db.SaveListOfColumnsForTable(t, new List<ListOfColumnsDOType> { Column(t, "Id", 1, "bigint"), Column(t, "Note", 2, "text") }));
                List<ListOfColumnsDOType> columns = db.GetListOfColumnsForTable(t);
                Assert.Equal(new[] { "Id bigint 1", "Note text 2" }, columns.ConvertAll(c => c.ColumnName + " " + c.DataType + " " + c.OrdinalPosition).ToArray());
                Assert.Equal(50, db.GetListOfColumns(t, "Note").CharacterMaxLength);
                Assert.Null(db.GetListOfColumns(t, "Total"));
                // Deleting a column that is not there returns false.
                Assert.False(db.DeleteListOfColumns(t, "Total"));
                Assert.True(db.DeleteAllListOfColumnsForTable(t));
                // Once every column is deleted, the read returns null, not an empty list.
                Assert.Null(db.GetListOfColumnsForTable(t));
            }
        }
    }
}
