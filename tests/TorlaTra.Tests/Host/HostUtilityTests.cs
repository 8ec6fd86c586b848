/*
 * Checks three host utilities, each from plain inputs to expected outputs: turning `<<$name,
 * title, type, min, max>>` markers in SQL into numbered parameter markers, building provider
 * connection strings from key=value fields, and mapping a source list of data types onto a target
 * list. Extraction takes its marker style from the static GlobalData.CurrentOwner, so that value
 * must be set before any SQL is parsed. Putting the class in the "GlobalData" xUnit collection
 * keeps it from running in parallel with the other classes that change that static state.
 */
using System.Collections.Generic;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using TorlaTra.Utilities;
using Xunit;

namespace TorlaTra.Tests.Host
{
    [Collection("GlobalData")]
    public class HostUtilityTests
    {
        /// <summary>An owner whose SQL parameter marker is "@p", numbered by position.</summary>
        private class NumberedMarkerOwner : BasePlugInImpl
        {
            public override string GetSQLParameterMarker() { return "@p"; }
            public override bool AppendSQLParameterPosition() { return true; }
        }

        /// <summary>
        /// ExtractQueryParameterNames works on the QueryData in place and leaves its results in
        /// ErrorMessage, RealSqlStatement and QueryParameters, which the caller reads back.
        /// </summary>
        private static QueryData Extract(string sql)
        {
            QueryData queryData = new QueryData { SqlStatement = sql };
            queryData.ExtractQueryParameterNames();
            return queryData;
        }

        [Fact]
        public void QueryParametersBecomeNumberedMarkersAndBadOnesLeaveAnError()
        {
            // Extraction asks the current owner for its marker, so the owner must be in place
            // before the first Extract call.
            GlobalData.CurrentOwner = new NumberedMarkerOwner();

            // $id and $ID are kept as two parameters with their case intact, so the three markers
            // become @p1, @p2 and @p3 by position, not by name.
            QueryData ok = Extract("SELECT * FROM T WHERE Id = <<$id, Customer id, n>> AND Name = <<$name>> OR Id = <<$ID>>");
            Assert.Equal(string.Empty, ok.ErrorMessage);
            Assert.Equal("SELECT * FROM T WHERE Id = @p1 AND Name = @p2 OR Id = @p3", ok.RealSqlStatement);
            // Names are stored without the leading '$'.
            Assert.Equal(new[] { "id", "name", "ID" }, ok.QueryParameters.ConvertAll(p => p.Name).ToArray());
            // The second field inside the brackets is the title shown for the parameter, and the
            // third ("n") is its data type.
            Assert.Equal("Customer id", ok.QueryParameters[0].Title);

            // "x" is not an accepted type, so the whole extraction fails: it keeps no parameters
            // and leaves an empty real statement.
            QueryData badType = Extract("SELECT * FROM T WHERE Id = <<$id, Id, x>>");
            Assert.StartsWith("Parameter data type can be one of", badType.ErrorMessage);
            Assert.Empty(badType.QueryParameters);
            Assert.Equal(string.Empty, badType.RealSqlStatement);

            // The fourth and fifth fields are the minimum and maximum, and 3 > 2 is rejected.
            Assert.Equal("MinValue can not be more than MaxValue", Extract("SELECT <<$a, A, n, 3, 2>>").ErrorMessage);
            Assert.Equal("The 'Table' keyword must be followed by '['", Extract("SELECT <<$a, A, n, table 1|0|T|id>>").ErrorMessage);
        }

        [Fact]
        public void ConnectionStringsAreBuiltFromTheirFields()
        {
            // Path becomes Data Source and Pwd becomes the Jet database password. Each pair is
            // written with a trailing ';'.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\\db.mdb;Jet OLEDB:Database Password=x;",
                ConnectionStringHelper.GetConnectionStringForAccess("Path=C:\\db.mdb;Pwd=x"));
            // A lower-case key is still read. An .xls path gets the Excel 8.0 extended property
            // and, with no Pwd, no password part.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\\b.xls;Extended Properties=Excel 8.0;",
                ConnectionStringHelper.GetConnectionStringForAccess("path=C:\\b.xls;"));
            // Server and Instance are joined with a backslash. Windows authentication gives
            // Integrated Security in place of a user id and password.
            Assert.Equal("Data Source=db1\\SQLEXPRESS;Integrated Security=True;",
                ConnectionStringHelper.GetConnectionStringForSQLServer("Server=db1;Instance=SQLEXPRESS;IsWindowsAuthentication=true"));
            Assert.Equal("Data Source=db1;Initial Catalog=Shop;User Id=sa;Password=x;",
                ConnectionStringHelper.GetConnectionStringForSQLServer("Server=db1;InitialCatalog=Shop;UserId=sa;Pwd=x"));
            // A SQLite string gains a trailing ';', and a Password key is passed through as it is.
            Assert.Equal("Data Source=a.db;", ConnectionStringHelper.GetConnectionStringForSQLite("Data Source=a.db"));
            Assert.Equal("Data Source=a.db;Password=s;", ConnectionStringHelper.GetConnectionStringForSQLite("Data Source=a.db;Password=s"));
        }

        /// <summary>
        /// Builds one data type row. By default it has size 0, no create parameters and variable
        /// length.
        /// </summary>
        private static DataTypeDOType Type(string name, string dataType, long size = 0, string createParameters = null, bool fixedLength = false)
        {
            return new DataTypeDOType { TypeName = name, DataType = dataType, ColumnSize = size, CreateParameters = createParameters, IsFixedLength = fixedLength };
        }

        [Fact]
        public void DataTypesMapByNameThenBySmallestFittingTypeThenByLargest()
        {
            DataTypeDOType integer = Type("INTEGER", "System.Int64");
            DataTypeDOType varchar50 = Type("varchar", "System.String", 50, "max length");
            DataTypeDOType text = Type("text", "System.String", 100);
            DataTypeDOType blob = Type("blob", "System.Byte[]");
            DataTypeDOType nvarchar4000 = Type("nvarchar", "System.String", 4000, "length");
            DataTypeDOType char255 = Type("char255", "System.String", 255, "length");
            DataTypeDOType ntext = Type("ntext", "System.String", 8000);
            DataTypeDOType bigint = Type("integer", "System.Int64");
            DataTypeDOType noDataType = Type("blob", null);

            // Both constructor arguments are null here. DoAutoMapping returns one entry per source
            // type, with null where no target fits.
            IDictionary<DataTypeDOType, DataTypeDOType> map = new DataTypeMapper(null, null).DoAutoMapping(
                new List<DataTypeDOType> { integer, varchar50, text, blob },
                new List<DataTypeDOType> { nvarchar4000, noDataType, char255, ntext, bigint });

            Assert.Same(bigint, map[integer]);       // same name, ignoring case
            Assert.Same(char255, map[varchar50]);    // smallest sized type with create parameters that fits
            Assert.Same(ntext, map[text]);           // no create parameters: ntext is the one candidate
            Assert.Null(map[blob]);                  // nothing of that DataType (the nameless row is skipped)
        }
    }
}
