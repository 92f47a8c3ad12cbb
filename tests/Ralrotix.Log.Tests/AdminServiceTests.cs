/*
 * Checks the admin-operation log service against the shared test database, which the constructor
 * empties before each test. A single test inserts, reads back, updates, counts, pages and deletes
 * records. It also expects a second record with the same user, type and operation text to be
 * refused.
 */
using System;
using System.Linq;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Services;
using Ralrotix.Utility;
using Xunit;

namespace Ralrotix.Log.Tests
{
    public class AdminServiceTests
    {
        private readonly AdminService admins = new AdminService();

        public AdminServiceTests()
        {
            // xUnit creates a new instance for each test, so every test starts from freshly
            // emptied tables.
            Db.Reset();
        }

        private static AdminEntity Operation(string content, DateTime time)
        {
            return new AdminEntity { UserID = 1, AdminType = ContentEnum.ContentTypeEnum.Article, OperationContent = content, CreatedTime = time };
        }

        [Fact]
        public void LogsAdminOperationsOnce()
        {
            DateTime time = new DateTime(2026, 3, 2, 9, 0, 0);
            int first = admins.Insert(Operation("delete article 5", time));
            int second = admins.Insert(Operation("edit article 6", time.AddMinutes(1)));
            // This repeats the first record's user, type and text two minutes later and is
            // expected to return 0, so the count below stays at two.
            Assert.Equal(0, admins.Insert(Operation("delete article 5", time.AddMinutes(2))));
            Assert.NotEqual(0, first);
            Assert.Equal(2, admins.GetListCount());

            AdminEntity entity = admins.GetEntity(first);
            Assert.Equal(new object[] { 1, ContentEnum.ContentTypeEnum.Article, "delete article 5", time },
                new object[] { entity.UserID, entity.AdminType, entity.OperationContent, entity.CreatedTime });
            entity.UserID = 2;
            Assert.True(admins.Update(entity));
            Assert.Equal(2, admins.GetEntity(first).UserID);

            Assert.Equal(1, admins.GetListCount("UserID = 2"));
            // The default listing is expected to be newest first, and second was logged one minute
            // after first.
            Assert.Equal(new[] { second, first }, admins.GetList().Select(a => a.AdminID));
            // GetList with a leading count takes that many rows in the given order, here the
            // oldest one.
            Assert.Equal(new[] { first }, admins.GetList(1, "", "CreatedTime ASC").Select(a => a.AdminID));
            // With an empty order the newest-first default applies, giving second, then first;
            // page 2 with a page size of 1 holds first.
            Assert.Equal(new[] { first }, admins.GetList("", 2, 1).Select(a => a.AdminID));

            // Delete accepts several ids in one call.
            Assert.True(admins.Delete(first, second));
            Assert.Equal(0, admins.GetListCount());
        }
    }
}
