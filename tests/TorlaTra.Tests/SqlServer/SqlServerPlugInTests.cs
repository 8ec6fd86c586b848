/*
 * Tests the SQL Server plug-in as the host creates it, with no SQL Server reachable. Saved
 * connection strings are decoded into ConnectionParamsType and rebuilt from it. A connection
 * attempt is aimed at a loopback port that has just been freed, so it has to fail. SQL text is
 * generated by a plug-in whose DbManager is set by hand instead of by EstablishConnection. The
 * GlobalData collection keeps these tests from running in parallel with other tests in that
 * collection that set the same static state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using RenneLorSQLServerPlugIn;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.SqlServer
{
    /// <summary>
    /// The SQL Server plug-in (011), loaded the way the host loads it (PlugInDOType.CreateImplementation).
    /// No SQL Server runs here: EstablishConnection is tried where nothing listens, and the SQL jobs run on a
    /// manager that is never asked for a connection.
    /// </summary>
    [Collection("GlobalData")]
    public class SqlServerPlugInTests
    {
        /// <summary>
        /// Server and instance are joined by a backslash, and a SQL login is given; the decode test
        /// expects this exact string back as ConnectionString.
        /// </summary>
        private const string SAVED = @"Data Source=db1\SQLEXPRESS;Initial Catalog=Northwind;User ID=sa;Password=s3cret;";

        public SqlServerPlugInTests()
        {
            // xUnit makes a new instance of the class for each test, so the flag is set again
            // before every test.
            GlobalData.RunningUnitTests = true;
        }

        private static PlugInInterface CreatePlugIn()
        {
            // Loads the dll named after the assembly from the test output folder, and asserts that
            // an instance came back.
            return HostPlugIns.Create("RenneLorSQLServerPlugIn");
        }

        /// <summary>The plug-in with a manager on the decoded saved string, as EstablishConnection leaves it.</summary>
        private static PlugInInterface WithManager()
        {
            PlugInInterface plugIn = CreatePlugIn();
            ((PlugInImpl)plugIn).DbManager = new SqlServerDbManager(plugIn.DecodeConnectionString(SAVED));
            return plugIn;
        }

        [Fact]
        public void DecodeConnectionStringReadsServerInstanceCatalogAndLogin()
        {
            PlugInInterface plugIn = CreatePlugIn();

            // The Data Source value splits at the backslash into server and instance; with no
            // Integrated Security key, the login is taken as a SQL one.
            ConnectionParamsType cp = plugIn.DecodeConnectionString(SAVED);
            Assert.Equal(DataSourceEnumType.MicrosoftSqlServer, cp.DataSourceType);
            Assert.Equal("db1", cp.ServerName);
            Assert.Equal("SQLEXPRESS", cp.InstanceName);
            Assert.Equal("Northwind", cp.InitialCatalog);
            Assert.Equal("sa", cp.LoginId);
            Assert.Equal("s3cret", cp.Password);
            Assert.False(cp.IsNTAuthentication);
            Assert.Equal(SAVED, cp.ConnectionString);
            // The display form stops after the User ID pair and leaves the password pair out.
            Assert.Equal(@"Data Source=db1\SQLEXPRESS;Initial Catalog=Northwind;User ID=sa;", cp.ConnectionStringForDisplay);

            // the other keys: Server=, Instance=, Integrated Security=, UserId=, Pwd=
            cp = plugIn.DecodeConnectionString("Server=db2;Instance=INST;Integrated Security=True;UserId=u;Pwd=p");
            Assert.Equal("db2", cp.ServerName);
            Assert.Equal("INST", cp.InstanceName);
            Assert.True(cp.IsNTAuthentication);
            Assert.Equal("u", cp.LoginId);
            Assert.Equal("p", cp.Password);
            // Only Data Source and Integrated Security are written back: under Windows
            // authentication the UserId and Pwd just read are not included, and with no catalog
            // there is no Initial Catalog pair.
            Assert.Equal(@"Data Source=db2\INST;Integrated Security=True", cp.ConnectionString);

            // Integrated Security=SSPI is Windows authentication; Persist Security Info leaves a SQL login as it is
            Assert.True(plugIn.DecodeConnectionString("Data Source=db1;Integrated Security=SSPI").IsNTAuthentication);
            // The extra Persist Security Info pair is not written back, so the result equals SAVED
            // exactly.
            Assert.Equal(SAVED, plugIn.DecodeConnectionString("Persist Security Info=True;" + SAVED).ConnectionString);

            // a password with ';' is read back whole and written as SqlClient reads it
            Assert.Equal("pa;ss", new System.Data.SqlClient.SqlConnectionStringBuilder(plugIn.DecodeConnectionString(@"Data Source=db1;User ID=sa;Password=""pa;ss"";").ConnectionString).Password);
        }

        [Fact]
        public void ConnectionStringIsBuiltFromConnectionParams()
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.MicrosoftSqlServer);
            cp.InitialCatalog = "Shop";
            cp.IsNTAuthentication = true;

            // no server name: (local), written back to the params
            Assert.Equal("Data Source=(local);Initial Catalog=Shop;Integrated Security=True", PlugInImpl.GetConnectionString(cp, false));
            // GetConnectionString changes its argument: an empty ServerName is replaced by
            // "(local)" in cp itself, so later calls start from that value.
            Assert.Equal("(local)", cp.ServerName);

            cp.IsNTAuthentication = false;
            cp.InstanceName = "SQLEXPRESS";
            cp.LoginId = "sa";
            cp.Password = "pw";
            // With false as the second argument, the password pair is written, and the instance is
            // joined to "(local)" by a backslash.
            Assert.Equal(@"Data Source=(local)\SQLEXPRESS;Initial Catalog=Shop;User ID=sa;Password=pw;", PlugInImpl.GetConnectionString(cp, false));
            // The one-argument call leaves out the Password pair, which gives the same form as
            // ConnectionStringForDisplay.
            Assert.Equal(@"Data Source=(local)\SQLEXPRESS;Initial Catalog=Shop;User ID=sa;", PlugInImpl.GetConnectionString(cp));
        }

        [Fact]
        public void EstablishConnectionFailsWhereNothingListens()
        {
            // a port on 127.0.0.1 that was free a moment ago
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port; stopping the listener releases it again, so
            // the connect attempt meets a port where nothing listens.
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            PlugInInterface plugIn = CreatePlugIn();
            // "host,port" in Data Source is how SqlClient is given a TCP port.
            ConnectionParamsType cp = plugIn.DecodeConnectionString("Data Source=127.0.0.1," + port + ";Initial Catalog=master;User ID=sa;Password=x;");
            // A GUID is set here, the same step HostPlugIns.Connect takes before
            // EstablishConnection.
            cp.ConnectionGuid = Guid.NewGuid().ToString();
            // DecodeConnectionString writes the string anew from its parts, so a timeout in the saved string
            // is dropped; a short one is added here, or each of GetConnection's three tries waits seconds
            cp.ConnectionString += "Connect Timeout=1;";

            // GetConnection tries three times and keeps the last error; EstablishConnection keeps no manager
            Assert.False(plugIn.EstablishConnection(cp));
            Assert.Null(((PlugInImpl)plugIn).DbManager);

            // what the manager reports after its tries
            SqlServerDbManager manager = new SqlServerDbManager(cp);
            // A fresh manager on the same params repeats the tries; GetConnection returns null
            // instead of throwing and keeps the text of the last failure.
            Assert.Null(manager.GetConnection());
            Assert.Contains("error: 40", manager.LastErrorMessage);
        }

        [Fact]
        public void SqlPrototypesUseDeleteWithoutFromAndDropIndexOnTable()
        {
            PlugInInterface plugIn = WithManager();
            // The prototypes name these shared constants, not the catalog, schema and table passed
            // in, so the expected strings are built from the same constants.
            string table = Solvofen.Shared.NonUIConstants.AUTOTEXT_TABLE_NAME;
            string index = Solvofen.Shared.NonUIConstants.AUTOTEXT_INDEX_NAME;

            Assert.StartsWith("SELECT ", plugIn.GetSQLPrototype(SQLType.SELECT, "Northwind", "dbo", "Orders"));
            Assert.Equal("DELETE " + table + " WHERE <Condition>", plugIn.GetSQLPrototype(SQLType.DELETE, "Northwind", "dbo", "Orders"));
            Assert.Equal("DROP INDEX " + index + " ON " + table, plugIn.GetSQLPrototype(SQLType.DROP_INDEX, "Northwind", "dbo", "Orders"));
            Assert.StartsWith("ALTER TABLE " + table + " DROP COLUMN ", plugIn.GetSQLPrototype(SQLType.DROP_COLUMN, "Northwind", "dbo", "Orders"));
            Assert.Equal("TRUNCATE TABLE " + table, plugIn.GetSQLPrototype(SQLType.TRUNCATE_TABLE, "Northwind", "dbo", "Orders"));
        }

        /// <summary>A manager whose DataTypes collection is the given table instead of the server's.</summary>
        private class DataTypesManager : SqlServerDbManager
        {
            /// <summary>
            /// Replaces the server's DataTypes collection, so GenerateCreateTableSQL reads its
            /// sizing rules from a table built in the test.
            /// </summary>
            private readonly DataTable dataTypes;

            public DataTypesManager(ConnectionParamsType cp, DataTable dataTypes) : base(cp)
            {
                this.dataTypes = dataTypes;
            }

            public override DataTable GetDataTypes()
            {
                return dataTypes;
            }
        }

        [Fact]
        public void GenerateCreateTableSQLWritesSizesIdentityAndDefaults()
        {
            // rows as SqlClient's DataTypes collection gives them
            DataTable dataTypes = new DataTable();
            dataTypes.Columns.Add("TypeName", typeof(string));
            dataTypes.Columns.Add("CreateParameters", typeof(string));
            // CreateParameters sets the sizing: null for int writes no parentheses, "max length"
            // writes one size, and "precision,scale" writes two.
            dataTypes.Rows.Add("int", DBNull.Value);
            dataTypes.Rows.Add("varchar", "max length");
            dataTypes.Rows.Add("decimal", "precision,scale");
            PlugInInterface plugIn = CreatePlugIn();
            ((PlugInImpl)plugIn).DbManager = new DataTypesManager(plugIn.DecodeConnectionString(SAVED), dataTypes);

            // Traced: Name varchar with size 50 becomes varchar(50); Note with size 0 becomes
            // varchar(max); upper-case DECIMAL still matches the decimal row, keeps its own case,
            // and becomes DECIMAL(18,2); the defaults "('none')" and "(0)" lose their parentheses
            // and are written as 'none' and '0'; the last argument true marks Id as IDENTITY.
            TableDefinitionType tableDef = new TableDefinitionType("Shop", "dbo", "Orders", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("Id", "int", 0, 0, false, null, true),
                new ColumnDefinitionType("Name", "varchar", 50, 0, true, "('none')", false),
                new ColumnDefinitionType("Price", "DECIMAL", 18, 2, false, "(0)", false),
                new ColumnDefinitionType("Note", "varchar", 0, 0, true, null, false),
            });

            // Each column line starts with a tab, and lines are separated by Environment.NewLine,
            // so the expected text uses the same newline.
            string nl = Environment.NewLine;
            Assert.Equal("CREATE TABLE [Shop].[dbo].[Orders](" + nl +
                "\t[Id] int NOT NULL IDENTITY," + nl +
                "\t[Name] varchar(50) NULL DEFAULT 'none'," + nl +
                "\t[Price] DECIMAL(18,2) NOT NULL DEFAULT '0'," + nl +
                "\t[Note] varchar(max) NULL)", plugIn.GenerateCreateTableSQL(tableDef));
        }

        [Fact]
        public void SelectForMaxRowsAndQuoting()
        {
            PlugInInterface plugIn = WithManager();

            // The table name is used as given, already bracketed; TOP(n) goes right after SELECT.
            Assert.Equal("SELECT TOP(100) * FROM [dbo].[Orders]", plugIn.GetSelectSQLForMaxRows("[dbo].[Orders]", 100));

            Assert.Equal("[Northwind].[dbo].[Orders]", plugIn.GetFullyQualifiedTableName("Northwind", "dbo", "Orders"));
            Assert.Equal("[Northwind].[dbo]", plugIn.GetFullyQualifiedCatalogName("Northwind", "dbo"));
            // Three segments always come back; a two-part name leaves the catalog slot null.
            Assert.Equal(new[] { "Northwind", "dbo", "Orders" }, plugIn.GetTableSegments("[Northwind].[dbo].[Orders]"));
            Assert.Equal(new[] { null, "dbo", "Orders" }, plugIn.GetTableSegments("[dbo].[Orders]"));
            Assert.Equal("[", plugIn.GetColumnNamePrefix());
            Assert.Equal("]", plugIn.GetColumnNameSuffix());
            // Markers are "@p" plus each parameter's 1-based position, because
            // AppendSQLParameterPosition is true: Id gets @p1 and Name gets @p2.
            Assert.Equal("@p", plugIn.GetSQLParameterMarker());
            Assert.True(plugIn.AppendSQLParameterPosition());
            Assert.Equal("SELECT * FROM [Northwind].[dbo].[Orders] WHERE Id = @p1 AND Name = @p2",
                plugIn.GetSelectSQL("Northwind", "dbo", "Orders", new[] { "Id", "Name" }));
        }
    }
}
