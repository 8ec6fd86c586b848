using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using RenneLorOraclePlugIn;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Oracle
{
    /// <summary>
    /// The Oracle plug-in (009), loaded the way the host loads it (PlugInDOType.CreateImplementation).
    /// No Oracle server runs here: EstablishConnection is tried where nothing listens, and the SQL jobs run on
    /// a manager that is never asked for a connection.
    /// </summary>
    [Collection("GlobalData")]
    public class OraclePlugInTests
    {
        private const string SAVED = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=dbhost)(PORT=1522))(CONNECT_DATA=(SERVICE_NAME=ORCL)));"
            + "User Id=scott;Password=tiger;DBA Privilege=SYSDBA;";

        public OraclePlugInTests()
        {
            GlobalData.RunningUnitTests = true;
        }

        private static PlugInInterface CreatePlugIn()
        {
            return HostPlugIns.Create("RenneLorOraclePlugIn");
        }

        /// <summary>The plug-in holding the given manager, as EstablishConnection leaves it once the server answers.</summary>
        private static PlugInInterface WithManager(OracleDbManager manager = null)
        {
            PlugInInterface plugIn = CreatePlugIn();
            manager = manager ?? new OracleDbManager(plugIn.DecodeConnectionString(SAVED));
            typeof(PlugInImpl).GetField("dbManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(plugIn, manager);
            return plugIn;
        }

        [Fact]
        public void DecodeConnectionStringReadsDescriptorLoginAndPrivilege()
        {
            PlugInInterface plugIn = CreatePlugIn();

            ConnectionParamsType cp = plugIn.DecodeConnectionString(SAVED);
            Assert.Equal(DataSourceEnumType.Oracle, cp.DataSourceType);
            Assert.Equal("dbhost", cp.ServerName);
            Assert.Equal("1522", cp.ServerPort);
            Assert.Equal("ORCL", cp.InstanceName);
            Assert.Equal("scott", cp.LoginId);
            Assert.Equal("tiger", cp.Password);
            Assert.Equal("SYSDBA", cp.DbaPrivilege);
            Assert.Equal(SAVED, cp.ConnectionString);
            Assert.DoesNotContain("tiger", cp.ConnectionStringForDisplay);

            // the other keys: Server=, Instance=, UserId=, Pwd=; the port stays 1521
            cp = plugIn.DecodeConnectionString("Server=db1;Instance=XE;UserId=u;Pwd=p");
            Assert.Equal("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=db1)(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=XE)));"
                + "User Id=u;Password=p;", cp.ConnectionString);

            // a net-service alias holds no host, port or service name: the login is still read
            Assert.Equal("scott", plugIn.DecodeConnectionString("Data Source=ORCL;User Id=scott;Password=tiger;").LoginId);

            // a password with ';' is read back whole and written as the Oracle provider reads it
            Assert.Equal("pa;ss", new global::Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder(plugIn.DecodeConnectionString(SAVED.Replace("tiger", "\"pa;ss\"")).ConnectionString).Password);
        }

        [Fact]
        public void ConnectionStringIsBuiltFromConnectionParams()
        {
            ConnectionParamsType cp = new ConnectionParamsType(DataSourceEnumType.Oracle);
            cp.ServerName = "dbhost";
            cp.ServerPort = "1521";
            cp.InstanceName = "XE";
            cp.LoginId = "hr";
            cp.Password = "pw";
            cp.DbaPrivilege = "Normal";
            string descriptor = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=dbhost)(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=XE)));";

            Assert.Equal(descriptor + "User Id=hr;Password=pw;", PlugInImpl.GetConnectionString(cp, false));
            Assert.Equal(descriptor + "User Id=hr;", PlugInImpl.GetConnectionString(cp));

            cp.DbaPrivilege = "SYSOPER";
            Assert.Equal(descriptor + "User Id=hr;DBA Privilege=SYSOPER;", PlugInImpl.GetConnectionString(cp));
        }

        [Fact]
        public void EstablishConnectionFailsWhereNothingListens()
        {
            // a port on 127.0.0.1 that was free a moment ago
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            PlugInInterface plugIn = CreatePlugIn();
            ConnectionParamsType cp = plugIn.DecodeConnectionString("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=127.0.0.1)(PORT="
                + port + "))(CONNECT_DATA=(SERVICE_NAME=XE)));User Id=hr;Password=x;");
            cp.ConnectionGuid = Guid.NewGuid().ToString();

            // GetConnection tries three times, a second apart: the managed provider's ORA-50201 is not among the
            // messages that end the tries early. EstablishConnection keeps no manager
            Assert.False(plugIn.EstablishConnection(cp));
            Assert.Null(((PlugInImpl)plugIn).DbManager);

            // what the manager reports after its tries
            OracleDbManager manager = new OracleDbManager(cp);
            Assert.Null(manager.GetConnection());
            Assert.StartsWith("ORA-50201", manager.LastErrorMessage);
        }

        [Fact]
        public void SqlPrototypesUseOraclesOwnAddColumnAndDropIndex()
        {
            PlugInInterface plugIn = WithManager();
            string table = Solvofen.Shared.NonUIConstants.AUTOTEXT_TABLE_NAME;
            string index = Solvofen.Shared.NonUIConstants.AUTOTEXT_INDEX_NAME;

            Assert.Equal("ALTER TABLE " + table + " ADD <Column Name> <Data Type> <NULL|NOT NULL>", plugIn.GetSQLPrototype(SQLType.ADD_COLUMN, null, "HR", "EMP"));
            Assert.Equal("DROP INDEX " + index, plugIn.GetSQLPrototype(SQLType.DROP_INDEX, null, "HR", "EMP"));
            Assert.Equal("DELETE " + table + " WHERE <Condition>", plugIn.GetSQLPrototype(SQLType.DELETE, null, "HR", "EMP"));
            Assert.StartsWith("SELECT ", plugIn.GetSQLPrototype(SQLType.SELECT, null, "HR", "EMP"));
            Assert.Equal("DROP TABLE " + table, plugIn.GetSQLPrototype(SQLType.DROP_TABLE, null, "HR", "EMP"));
        }

        /// <summary>A manager whose DataTypes collection is the given table instead of the server's.</summary>
        private class DataTypesManager : OracleDbManager
        {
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
        public void GenerateCreateTableSQLWritesSizesAndDefaultsBeforeNull()
        {
            // rows as the provider's DataTypes collection gives them
            DataTable dataTypes = new DataTable();
            dataTypes.Columns.Add("TypeName", typeof(string));
            dataTypes.Columns.Add("CreateParameters", typeof(string));
            dataTypes.Rows.Add("NUMBER", "precision,scale");
            dataTypes.Rows.Add("VARCHAR2", "size");
            dataTypes.Rows.Add("DATE", DBNull.Value);
            PlugInInterface plugIn = WithManager(new DataTypesManager(CreatePlugIn().DecodeConnectionString(SAVED), dataTypes));

            TableDefinitionType tableDef = new TableDefinitionType(null, "HR", "EMP", new List<ColumnDefinitionType>
            {
                new ColumnDefinitionType("ID", "NUMBER", 10, 0, false, null, false),
                new ColumnDefinitionType("NAME", "VARCHAR2", 50, 0, true, "\"none\"", false),
                new ColumnDefinitionType("SALARY", "NUMBER", 8, 2, true, "'0'", false),
                new ColumnDefinitionType("HIRED", "DATE", 7, 0, false, null, false),
            });

            // numeric defaults lose their quotes, others get them
            string nl = Environment.NewLine;
            Assert.Equal(nl + "CREATE TABLE \"HR\".\"EMP\"(" +
                "\t\"ID\" NUMBER(10) NOT NULL," + nl +
                "\t\"NAME\" VARCHAR2(50) DEFAULT 'none' NULL," + nl +
                "\t\"SALARY\" NUMBER(8,2) DEFAULT 0 NULL," + nl +
                "\t\"HIRED\" DATE NOT NULL)", plugIn.GenerateCreateTableSQL(tableDef));
        }

        [Fact]
        public void SelectForMaxRowsAndQuotingLeaveOutTheCatalog()
        {
            PlugInInterface plugIn = WithManager();

            Assert.Equal("SELECT * FROM \"HR\".\"EMP\" WHERE ROWNUM <= 100", plugIn.GetSelectSQLForMaxRows("\"HR\".\"EMP\"", 100));

            Assert.Equal("\"HR\".\"EMP\"", plugIn.GetFullyQualifiedTableName("ORCL", "HR", "EMP"));
            Assert.Equal("\"HR\"", plugIn.GetFullyQualifiedCatalogName("ORCL", "HR"));
            Assert.Equal(new[] { null, "HR", "EMP" }, plugIn.GetTableSegments("\"HR\".\"EMP\""));
            Assert.Null(plugIn.GetTableSegments("\"ORCL\".\"HR\".\"EMP\""));
            Assert.Equal("\"", plugIn.GetColumnNamePrefix());
            Assert.Equal(":p", plugIn.GetSQLParameterMarker());
            Assert.True(plugIn.AppendSQLParameterPosition());
            Assert.Equal("SELECT * FROM \"HR\".\"EMP\" WHERE ID = :p1", plugIn.GetSelectSQL(null, "HR", "EMP", new[] { "ID" }));
        }

        [Fact]
        public void DropDatabaseDropsTheUserByItsExactName()
        {
            // the name as the user list gives it; CreateDatabase quotes it the same way
            SqlCaptureManager manager = new SqlCaptureManager(CreatePlugIn().DecodeConnectionString(SAVED));
            Assert.True(WithManager(manager).DropDatabase("scott"));
            Assert.Equal("DROP USER \"scott\" CASCADE", manager.Sql);
        }

        /// <summary>A manager that keeps the last statement instead of sending it to a server.</summary>
        private class SqlCaptureManager : OracleDbManager
        {
            public string Sql;

            public SqlCaptureManager(ConnectionParamsType cp) : base(cp) { }

            public override int ExecuteSQL(string sql)
            {
                Sql = sql;
                return 0;
            }
        }
    }
}
