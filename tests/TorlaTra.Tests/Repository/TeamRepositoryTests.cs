/*
 * Checks the Team edition repository: users and login, schema groups that let connections share
 * saved queries and filters, and the local list of repositories the user has saved. The first two
 * tests open a shared repository and the third a local one. A duplicate name or path is rejected
 * with a SQLiteException from the database rather than a false return, so those cases are asserted
 * with Assert.Throws.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using TorlaTra.RenneLorWebServices;
using Xunit;

namespace TorlaTra.Tests.Repository
{
    /// <summary>
    /// Team edition: users and schema groups live in the shared repository, the list of
    /// repositories in the local one.
    /// </summary>
    [Collection("Repository")]
    public class TeamRepositoryTests
    {
        [Fact]
        public void FirstUserIsAdministratorAndLoginComparesTheSaltedPassword()
        {
            // Opens a shared repository, so TempRepository registers the manager as
            // GlobalData.SharedSysDbManager and sets ConnectedToRepository.
            using (TempRepository repo = new TempRepository(EditionType.TeamEdition, isLocalRepository: false))
            {
                var db = repo.Manager;
                Assert.Equal(0, db.GetNumberOfUsers());
                UserDOType ann = new UserDOType { UserID = "ann", Pwd = "secret1" };
                UserDOType bob = new UserDOType { UserID = "bob", Pwd = "secret2" };
                // AddUser sets IsAdmin on the object passed in. The first user in an empty
                // repository becomes administrator and later users do not, as the next two asserts
                // show.
                Assert.True(db.AddUser(ann));
                Assert.True(db.AddUser(bob));
                Assert.True(ann.IsAdmin);
                Assert.False(bob.IsAdmin);
                // A second user with the same UserID fails with a database constraint error, not a
                // false.
                Assert.Throws<SQLiteException>(() => db.AddUser(new UserDOType { UserID = "ann", Pwd = "other" }));
                List<UserDOType> users = db.GetAllUsers();
                Assert.Equal(new[] { "ann True", "bob False" }, users.ConvertAll(u => u.UserID + " " + u.IsAdmin).ToArray());
                // The stored Salt equals Utils.EncryptString of the password. A caller that
                // already holds that value can log in without the plain password, as the login for
                // bob below does.
                Assert.Equal(Utils.EncryptString("secret2"), users[1].Salt);

                // the login dialog sets Pwd; the start's auto-login sets the stored Salt
                UserDOType login = new UserDOType { UserID = "ann", Pwd = "secret1" };
                // A successful login fills in IsAdmin on the object passed in.
                Assert.True(db.LoginUser(login));
                Assert.True(login.IsAdmin);
                Assert.True(db.LoginUser(new UserDOType { UserID = "bob", Salt = Utils.EncryptString("secret2") }));
                // Both a wrong password and an unknown user give false.
                Assert.False(db.LoginUser(new UserDOType { UserID = "ann", Pwd = "secret2" }));
                Assert.False(db.LoginUser(new UserDOType { UserID = "nobody", Pwd = "secret1" }));

                bob.IsAdmin = true;
                // EditUser stores the admin flag, which the next login then reports.
                Assert.True(db.EditUser(bob));
                UserDOType bobLogin = new UserDOType { UserID = "bob", Pwd = "secret2" };
                Assert.True(db.LoginUser(bobLogin) && bobLogin.IsAdmin);
                Assert.True(db.DeleteUser("bob"));
                Assert.False(db.DeleteUser("bob"));
                // Editing a user that has been deleted returns false, and only ann is counted
                // afterwards.
                Assert.False(db.EditUser(bob));
                Assert.Equal(1, db.GetNumberOfUsers());
            }
        }

        [Fact]
        public void SchemaGroupMembersShareTheirSavedItems()
        {
            using (TempRepository repo = new TempRepository(EditionType.TeamEdition, isLocalRepository: false))
            {
                var db = repo.Manager;
                // The current user is recorded as CreatedBy on queries saved later, as the check
                // on the "live" query shows.
                GlobalData.CurrentUser = "ann";
                SchemaGroupDOType sales = new SchemaGroupDOType { Name = "Sales" };
                SchemaGroupDOType stock = new SchemaGroupDOType { Name = "Stock" };
                Assert.True(db.SaveSchemaGroup(sales));
                Assert.True(db.SaveSchemaGroup(stock));
                // Group names are unique, so a second "Sales" is rejected by the database.
                Assert.Throws<SQLiteException>(() => db.SaveSchemaGroup(new SchemaGroupDOType { Name = "Sales" }));
                stock.Name = "Inventory";
                // Saving a group that already has a GUID from its first save renames it. The
                // groups are then listed in name order, with Inventory before Sales.
                Assert.True(db.SaveSchemaGroup(stock));
                Assert.Equal(new[] { "Inventory", "Sales" }, db.GetAllSchemaGroups().ConvertAll(g => g.Name).ToArray());

                // the same schema on a test and a live connection, both in Sales
                Assert.True(db.SaveSchemaGroupMember(new SchemaGroupMembersDOType { ConnectionGuid = "test", SchemaName = "dbo", SchemaGroupGuid = stock.SchemaGroupGuid }));
                // Membership is held per connection and schema. Saving test/dbo again moves it
                // from Stock to Sales, which leaves Stock with no members.
                Assert.True(db.SaveSchemaGroupMember(new SchemaGroupMembersDOType { ConnectionGuid = "test", SchemaName = "dbo", SchemaGroupGuid = sales.SchemaGroupGuid }));
                Assert.True(db.SaveSchemaGroupMember(new SchemaGroupMembersDOType { ConnectionGuid = "live", SchemaName = "dbo", SchemaGroupGuid = sales.SchemaGroupGuid }));
                Assert.Equal(sales.SchemaGroupGuid, db.GetSchemaGroupMembershipDetailsForMember("test", null, "dbo").SchemaGroupGuid);
                Assert.Equal(2, db.GetMembersInSchemaGroup(sales.SchemaGroupGuid).Length);
                Assert.Empty(db.GetMembersInSchemaGroup(stock.SchemaGroupGuid));

                Assert.True(db.AddQuery(new QueryDOType { QueryGuid = "q1", Title = "On test", Description = "", SQLCmd = "SELECT 1", ConnectionGuid = "test", SchemaName = "dbo" }));
                Assert.True(db.AddQuery(new QueryDOType { QueryGuid = "q2", Title = "On live", Description = "", SQLCmd = "SELECT 2", ConnectionGuid = "live", SchemaName = "dbo" }));
                Assert.True(db.AddFilter(new FilterDOType { Title = "Recent", ConnectionGuid = "live", SchemaName = "dbo", TableName = "Orders", WhereClause = "1=1" }));
                Assert.Equal("ann", db.GetAllQueriesForConnection("live", null, "dbo")[0].CreatedBy);
                // With includeGroupMembers, queries from other connections in the same group are
                // added: q1 from test plus q2 from live gives 2. Without it, only q1 is returned.
                Assert.Equal(2, db.GetAllQueriesForConnection("test", null, "dbo", includeGroupMembers: true).Count);
                Assert.Single(db.GetAllQueriesForConnection("test", null, "dbo"));
                // The filter saved on live is visible from test because both are in Sales. It
                // comes back with the ConnectionGuid that was asked for, "test".
                FilterDOType shared = Assert.Single(db.GetAllFiltersForTable("test", null, "dbo", "Orders"));
                Assert.Equal("test", shared.ConnectionGuid);

                // Removing every member reports true only while there were members to remove.
                // After that, test/dbo has no group and the shared filter is no longer visible
                // from it.
                Assert.True(db.DeleteAllSchemaGroupMembersForSchemaGroup(sales.SchemaGroupGuid));
                Assert.False(db.DeleteAllSchemaGroupMembersForSchemaGroup(sales.SchemaGroupGuid));
                Assert.Null(db.GetSchemaGroupMembershipDetailsForMember("test", null, "dbo"));
                Assert.Empty(db.GetAllFiltersForTable("test", null, "dbo", "Orders"));
                Assert.True(db.DeleteSchemaGroup(sales.SchemaGroupGuid));
                Assert.False(db.DeleteSchemaGroup(sales.SchemaGroupGuid));
                // Only Inventory is left.
                Assert.Single(db.GetAllSchemaGroups());
            }
        }

        [Fact]
        public void MyRepositoriesKeepOneDefaultAndTheirPasswords()
        {
            // A local repository, where the list of saved repositories is kept.
            using (TempRepository repo = new TempRepository(EditionType.TeamEdition))
            {
                var db = repo.Manager;
                MyRepositoryDOType office = new MyRepositoryDOType { UNCPath = @"\\server\office.db", UserID = "ann", Salt = Utils.EncryptString("pw"), Title = "Office" };
                MyRepositoryDOType home = new MyRepositoryDOType { UNCPath = @"\\server\home.db", UserID = "ann", Salt = Utils.EncryptString("pw"), Title = "Home" };
                // The first saved repository becomes the default, which is why Office shows True
                // in the listing below.
                Assert.True(db.SaveMyRepository(office));
                Assert.True(db.SaveMyRepository(home));
                // UNCPath must be unique whatever the UserID, so a second Office entry is
                // rejected.
                Assert.Throws<SQLiteException>(() => db.SaveMyRepository(new MyRepositoryDOType { UNCPath = @"\\server\office.db", UserID = "bob", Salt = "", Title = "Again" }));
                // The list is ordered by Title, so index 0 is Home and index 1 is Office in the
                // checks that follow.
                Assert.Equal(new[] { "Home False", "Office True" }, db.GetMyRepositories().ConvertAll(r => r.Title + " " + r.IsDefault).ToArray());

                // Setting a new default clears the flag on the previous one.
                Assert.True(db.SetDefaultRepository(home.RepositoryGuid));
                Assert.Equal(new[] { "Home True", "Office False" }, db.GetMyRepositories().ConvertAll(r => r.Title + " " + r.IsDefault).ToArray());

                // The new password is stored as Utils.EncryptString of it in Salt. An unknown
                // repository GUID returns false.
                Assert.True(db.UpdateRepositoryPassword(home.RepositoryGuid, "new password"));
                Assert.False(db.UpdateRepositoryPassword(Guid.NewGuid().ToString(), "x"));
                Assert.Equal(Utils.EncryptString("new password"), db.GetMyRepositories()[0].Salt);

                office.Title = "Main office";
                // Saving an existing entry again updates it in place rather than adding one.
                Assert.True(db.SaveMyRepository(office));
                Assert.Equal("Main office", db.GetMyRepositories()[1].Title);
            }
        }
    }
}
