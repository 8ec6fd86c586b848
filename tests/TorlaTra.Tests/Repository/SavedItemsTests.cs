/*
 * Drives SystemDbManager through adding, reading, changing and deleting each kind of saved item:
 * connections and their auto-open rows, queries, filters, relations with their fields, column sets
 * with their columns, and enum descriptions. Each test opens a fresh TempRepository, so no rows
 * carry over between tests. The assertions pin the rules the repository keeps. Lists are sorted by
 * title or name. CreatedBy and LastModifiedBy come from the static GlobalData.WindowsUserName. A
 * duplicate key surfaces as a SQLiteException rather than a false result. Update and delete return
 * false when no row matched. Because the user name is static state, the class is placed in the
 * "Repository" xUnit collection so that those tests don't run in parallel with it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Solvofen.Shared;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Repository
{
    /// <summary>
    /// What the connection, query, filter, relation, column-set and enum dialogs keep in the local
    /// repository.
    /// </summary>
    [Collection("Repository")]
    public class SavedItemsTests
    {
        /// <summary>
        /// The connection string is derived from the title. Every connection built here names the
        /// SQLite plug-in.
        /// </summary>
        static ConnectionDOType Connection(string guid, string title, bool isPublic)
        {
            return new ConnectionDOType { ConnectionGuid = guid, Title = title, ConnectionString = "Data Source=" + title, AssemblyGuid = NonUIConstants.GUID_SQLITE_PLUGIN, IsPublic = isPublic };
        }

        [Fact]
        public void ConnectionsAndAutoOpenRowsAreKeptPerUser()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                Assert.True(db.AddConnection(Connection("c1", "Zeta", false)));
                Assert.True(db.AddConnection(Connection("c2", "Alpha", true)));
                // A second connection with guid c1 breaks the key and throws, rather than
                // returning false.
                Assert.Throws<SQLiteException>(() => db.AddConnection(Connection("c1", "Again", false)));
                // Rows added from here on belong to "other", not to the current user.
                GlobalData.WindowsUserName = "other";
                Assert.True(db.AddConnection(Connection("c3", "Theirs", false)));
                Assert.True(db.AddAutoOpenConnection(new AutoOpenConnectionDOType { ConnectionGuid = "c3" }));
                // Restoring the user name matters because later reads filter by it.
                GlobalData.WindowsUserName = "winuser";

                // Only the current user's c1 and c2 come back, sorted by title (Alpha before
                // Zeta). Other's private c3 is left out.
                ConnectionDOType[] mine = db.GetConnectionsAvailable();
                Assert.Equal(new[] { "Alpha", "Zeta" }, Array.ConvertAll(mine, c => c.Title));
                Assert.Equal("winuser", mine[1].CreatedBy);
                // GetAllConnections ignores the user, so it counts all three.
                Assert.Equal(3, db.GetAllConnections().Length);

                mine[1].Title = "Omega";
                mine[1].IsPublic = true;
                Assert.True(db.UpdateConnection(mine[1]));
                ConnectionDOType updated = db.GetConnectionsAvailable()[1];
                Assert.Equal("Omega", updated.Title);
                Assert.True(updated.IsPublic);
                // LastModifiedBy is filled from the user who made the update.
                Assert.Equal("winuser", updated.LastModifiedBy);
                // only the creator may change or (unless administrator) delete a connection
                Assert.False(db.UpdateConnection(Connection("c3", "Mine now", true)));
                Assert.False(db.DeleteConnection("c3"));

                Assert.True(db.AddAutoOpenConnection(new AutoOpenConnectionDOType { ConnectionGuid = "c1" }));
                Assert.True(db.AddAutoOpenConnection(new AutoOpenConnectionDOType { ConnectionGuid = "c2" }));
                // Other's auto-open row for c3 is not counted among this user's two.
                Assert.Equal(2, db.GetAutoOpenConnectionsForUser().Count);
                Assert.True(db.DeleteAutoOpenConnection(new AutoOpenConnectionDOType { ConnectionGuid = "c2" }));
                Assert.Equal("c1", db.GetAutoOpenConnectionsForUser()[0].ConnectionGuid);
                Assert.True(db.DeleteAllAutoOpenConnectionsForCurrentUser());
                Assert.Empty(db.GetAutoOpenConnectionsForUser());
                // Called with null, it still returns one row. That row is other's c3 entry, since
                // every row of the current user was just deleted.
                Assert.Equal(1, db.GetAutoOpenConnectionsForUserAsDataTable(null).Rows.Count);

                Assert.True(db.DeleteConnection("c1"));
                // A second delete finds no row and returns false.
                Assert.False(db.DeleteConnection("c1"));
                // c2 is the one connection left.
                Assert.Single(db.GetConnectionsAvailable());
            }
        }

        [Fact]
        public void SavedQueriesAreAddedEditedAndDeleted()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                // q2 is stored with schema "main", and q3 with another connection.
                Assert.True(db.AddQuery(new QueryDOType { QueryGuid = "q1", Title = "Orders", Description = "all", SQLCmd = "SELECT * FROM Orders", ConnectionGuid = "c1" }));
                Assert.True(db.AddQuery(new QueryDOType { QueryGuid = "q2", Title = "Customers", Description = "", SQLCmd = "SELECT 1", ConnectionGuid = "c1", SchemaName = "main" }));
                Assert.True(db.AddQuery(new QueryDOType { QueryGuid = "q3", Title = "Other", Description = "", SQLCmd = "SELECT 2", ConnectionGuid = "c2" }));
                // A duplicate QueryGuid throws, as connections do.
                Assert.Throws<SQLiteException>(() => db.AddQuery(new QueryDOType { QueryGuid = "q1", Title = "Dup", Description = "", SQLCmd = "", ConnectionGuid = "c1" }));

                // A null schema matches only queries saved without one, so q2 is not returned
                // here.
                List<QueryDOType> queries = db.GetAllQueriesForConnection("c1", null, null);
                Assert.Equal("Orders", Assert.Single(queries).Title);
                Assert.Equal("winuser", queries[0].CreatedBy);
                Assert.Equal("Customers", db.GetAllQueriesForConnection("c1", null, "main")[0].Title);

                queries[0].SQLCmd = "SELECT Id FROM Orders";
                queries[0].Title = "Order ids";
                Assert.True(db.UpdateQuery(queries[0]));
                QueryDOType edited = db.GetAllQueriesForConnection("c1", null, null)[0];
                Assert.Equal("SELECT Id FROM Orders", edited.SQLCmd);
                Assert.Equal("winuser", edited.LastModifiedBy);
                // GetAllQueries spans every connection and sorts by title.
                Assert.Equal(new[] { "Customers", "Order ids", "Other" }, Array.ConvertAll(db.GetAllQueries(), q => q.Title));

                Assert.True(db.DeleteQuery("q1"));
                Assert.False(db.DeleteQuery("q1"));
                // An update of a deleted query matches no row and returns false.
                Assert.False(db.UpdateQuery(edited));
                Assert.Empty(db.GetAllQueriesForConnection("c1", null, null));
            }
        }

        [Fact]
        public void FiltersOfATableAreAddedEditedAndDeleted()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                FilterDOType big = new FilterDOType { Title = "Big", ConnectionGuid = "c1", TableName = "Orders", WhereClause = "Total > 100" };
                Assert.True(db.AddFilter(big));
                Assert.True(db.AddFilter(new FilterDOType { Title = "Alpha", ConnectionGuid = "c1", TableName = "Orders", WhereClause = "Name LIKE 'A%'", ColumnSetGuid = "cs1" }));
                Assert.True(db.AddFilter(new FilterDOType { Title = "Else", ConnectionGuid = "c1", TableName = "Items", WhereClause = "1=1" }));

                // Only the Orders filters of c1 are returned, sorted by title. The Items filter is
                // excluded.
                List<FilterDOType> filters = db.GetAllFiltersForTable("c1", null, null, "Orders");
                Assert.Equal(new[] { "Alpha", "Big" }, filters.ConvertAll(f => f.Title).ToArray());
                Assert.Equal("cs1", filters[0].ColumnSetGuid);

                // After sorting, index 1 is "Big".
                filters[1].WhereClause = "Total > 500";
                Assert.True(db.UpdateFilter(filters[1]));
                Assert.Equal("Total > 500", db.GetAllFiltersForTable("c1", null, null, "Orders")[1].WhereClause);

                Assert.True(db.DeleteFilter(big.FilterGuid));
                Assert.False(db.DeleteFilter(big.FilterGuid));
                Assert.Single(db.GetAllFiltersForTable("c1", null, null, "Orders"));
            }
        }

        /// <summary>
        /// Reads columnPairs two at a time as source and target column, so it expects an even
        /// count.
        /// </summary>
        static TableRelationDOType Relation(string title, params string[] columnPairs)
        {
            TableRelationDOType relation = new TableRelationDOType { Title = title, SrcConnectionGuid = "c1", SrcTableName = "Orders", TarConnectionGuid = "c1", TarTableName = "Customers", SrcWhereClause = "1=1" };
            relation.RelationFields = new List<TableRelationFieldDOType>();
            for (int i = 0; i < columnPairs.Length; i += 2)
                relation.RelationFields.Add(new TableRelationFieldDOType { SrcColumnName = columnPairs[i], TarColumnName = columnPairs[i + 1] });
            return relation;
        }

        [Fact]
        public void RelationsAreSavedWithTheirFieldsInOneTransaction()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                TableRelationDOType byCustomer = Relation("By customer", "CustomerId", "Id", "Region", "Region");
                Assert.True(db.AddRelation(byCustomer));
                Assert.True(db.AddRelation(Relation("A single", "X", "Y")));

                // Sorted by title, "A single" comes before "By customer".
                List<TableRelationDOType> relations = db.GetAllRelationsForSourceTable("c1", null, null, "Orders");
                Assert.Equal(new[] { "A single", "By customer" }, relations.ConvertAll(r => r.Title).ToArray());
                List<TableRelationFieldDOType> fields = db.GetAllRelationsFieldsForRelation(byCustomer.RelationGuid);
                // Sno numbers the fields from 1 in the order they were given.
                Assert.Equal(new[] { "1 CustomerId=Id", "2 Region=Region" }, fields.ConvertAll(f => f.Sno + " " + f.SrcColumnName + "=" + f.TarColumnName).ToArray());

                // Index 1 is "By customer".
                relations[1].TarTableName = "Clients";
                Assert.True(db.UpdateRelation(relations[1]));
                Assert.Equal("Clients", db.GetAllRelationsForSourceTable("c1", null, null, "Orders")[1].TarTableName);

                // a relation that can't be written leaves neither it nor its fields behind
                TableRelationDOType untitled = Relation(null, "A", "B");
                // A null title makes the add fail. Because the relation and its fields go in one
                // transaction, none of its fields remain either.
                Assert.False(db.AddRelation(untitled));
                Assert.Empty(db.GetAllRelationsFieldsForRelation(untitled.RelationGuid));
                Assert.Equal(2, db.GetAllRelationsForSourceTable("c1", null, null, "Orders").Count);

                // Deleting a relation removes its fields along with it.
                Assert.True(db.DeleteRelation(byCustomer.RelationGuid));
                Assert.Empty(db.GetAllRelationsFieldsForRelation(byCustomer.RelationGuid));
                Assert.Single(db.GetAllRelationsForSourceTable("c1", null, null, "Orders"));
            }
        }

        [Fact]
        public void ColumnSetsKeepTheirColumnNamesInDisplayOrder()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                ColumnSetDOType names = new ColumnSetDOType { Name = "Names", ConnectionGuid = "c1", TableName = "Customers" };
                names.SelectedColumns = new List<ListOfColumnsDOType> { new ListOfColumnsDOType { ColumnName = "First" }, new ListOfColumnsDOType { ColumnName = "Last" } };
                Assert.True(db.SaveColumnSet(names));
                ColumnSetDOType ids = new ColumnSetDOType { Name = "Ids", ConnectionGuid = "c1", TableName = "Customers" };
                ids.SelectedColumns = new List<ListOfColumnsDOType> { new ListOfColumnsDOType { ColumnName = "Id" } };
                Assert.True(db.SaveColumnSet(ids));

                // Sorted by name, so "Ids" comes before "Names".
                Assert.Equal(new[] { "Ids", "Names" }, db.GetColumnSetsForTable("c1", null, null, "Customers").ConvertAll(c => c.Name).ToArray());
                Assert.Equal("winuser", db.GetColumnSetByColumnSetGuid(names.ColumnSetGuid).CreatedBy);

                // saving again updates it and replaces its columns
                names.Name = "Full names";
                names.SelectedColumns.Reverse();
                names.SelectedColumns.Add(new ListOfColumnsDOType { ColumnName = "Middle" });
                // The column set already has a guid from the first save, so this save updates that
                // row instead of adding one.
                Assert.True(db.SaveColumnSet(names));
                Assert.Equal("Full names", db.GetColumnSetByColumnSetGuid(names.ColumnSetGuid).Name);
                Assert.Equal(new[] { "1 Last", "2 First", "3 Middle" },
                    Array.ConvertAll(db.GetColumnSetColumnNamesByColumnSetGuid(names.ColumnSetGuid), c => c.DisplayIndex + " " + c.ColumnName));

                // Deleting a set removes only its own columns; the "Ids" set keeps its one column.
                Assert.True(db.DeleteColumnSetByColumnSetGuid(names.ColumnSetGuid));
                Assert.Null(db.GetColumnSetByColumnSetGuid(names.ColumnSetGuid));
                Assert.Empty(db.GetColumnSetColumnNamesByColumnSetGuid(names.ColumnSetGuid));
                Assert.Single(db.GetColumnSetColumnNamesByColumnSetGuid(ids.ColumnSetGuid));
            }
        }

        [Fact]
        public void EnumDescriptionsOfAColumnAreReplacedAsAWhole()
        {
            using (TempRepository repo = new TempRepository())
            {
                var db = repo.Manager;
                Assert.True(db.SaveEnumDescriptions("c1", null, null, "Orders", "Status", new List<EnumDescriptionDOType> { new EnumDescriptionDOType("0", "open"), new EnumDescriptionDOType("1", "shipped") }));
                Assert.True(db.SaveEnumDescriptions("c1", null, null, "Orders", "Kind", new List<EnumDescriptionDOType> { new EnumDescriptionDOType("A", "retail") }));

                List<EnumDescriptionDOType> status = db.GetEnumDescriptionsForColumn("c1", null, null, "Orders", "Status");
                Assert.Equal(new[] { "Status 0=open", "Status 1=shipped" }, status.ConvertAll(e => e.ColumnName + " " + e.Value + "=" + e.Description).ToArray());
                // Three rows: two for Status and one for Kind.
                Assert.Equal(3, db.GetEnumDescriptionsForTable("c1", null, null, "Orders").Count);

                // Saving a column's list replaces every earlier value for that column.
                Assert.True(db.SaveEnumDescriptions("c1", null, null, "Orders", "Status", new List<EnumDescriptionDOType> { new EnumDescriptionDOType("9", "lost") }));
                Assert.Equal("lost", Assert.Single(db.GetEnumDescriptionsForColumn("c1", null, null, "Orders", "Status")).Description);
                // A null list clears the column, and reading it back then gives null, not an empty
                // list.
                Assert.True(db.SaveEnumDescriptions("c1", null, null, "Orders", "Status", null));
                Assert.Null(db.GetEnumDescriptionsForColumn("c1", null, null, "Orders", "Status"));

                // two equal values for one column break the unique key
                Assert.Throws<SQLiteException>(() => db.SaveEnumDescriptions("c1", null, null, "Orders", "Kind",
                    new List<EnumDescriptionDOType> { new EnumDescriptionDOType("B", "x"), new EnumDescriptionDOType("B", "y") }));
                // The failed save left Kind's earlier single row in place, so a replacement
                // happens either completely or not at all.
                Assert.Equal("retail", Assert.Single(db.GetEnumDescriptionsForColumn("c1", null, null, "Orders", "Kind")).Description);
            }
        }
    }
}
