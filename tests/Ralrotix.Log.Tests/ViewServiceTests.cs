/*
 * Checks the view-counter service and, in a second test, how all three list services handle where
 * and order fragments. Counters are keyed by content type and content id, and a second insert for
 * an existing key is expected to leave the first row unchanged. Fragments that hold a second
 * statement, a trailing comment marker or over-long text are expected to give a count of 0 and
 * empty lists from each overload the test calls. Padded or multi-column fragments are expected to
 * keep working.
 */
using System;
using System.Linq;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Services;
using Ralrotix.Utility;
using Xunit;

// The tests share one database.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralrotix.Log.Tests
{
    public class ViewServiceTests
    {
        private const ContentEnum.ContentTypeEnum Article = ContentEnum.ContentTypeEnum.Article;

        private readonly ViewService views = new ViewService();

        public ViewServiceTests()
        {
            Db.Reset();
        }

        /// <summary>
        /// Builds a counter whose tallies all equal view and whose period dates are today, so none
        /// of them counts as lapsed.
        /// </summary>
        private static ViewEntity Counter(int contentID, int view)
        {
            DateTime today = DateTime.Today;
            return new ViewEntity
            {
                ContentType = Article, ContentID = contentID, View = view,
                DayView = view, DayViewTime = today, WeekView = view, WeekViewTime = today,
                MouthView = view, MouthViewTime = today, YearView = view, YearViewTime = today
            };
        }

        [Fact]
        public void KeepsViewCounters()
        {
            int first = views.Insert(Counter(5, 3));
            int second = views.Insert(Counter(6, 1));
            // This has the same type and id as first; later checks expect no second row to appear
            // and first's View to stay at 3.
            views.Insert(Counter(5, 1));

            Assert.True(views.Exists(Article, 5));
            Assert.False(views.Exists(Article, 7));
            ViewEntity entity = views.GetEntity(Article, 5);
            // Lookup by type and content id is expected to return the first row inserted for that
            // key.
            Assert.Equal(first, entity.ViewID);
            Assert.Equal(3, entity.View);
            entity.View = 10;
            Assert.True(views.Update(entity));
            Assert.Equal(10, views.GetEntity(Article, 5).View);

            Assert.Equal(2, views.GetListCount());
            // Only content 5, raised to 10, passes the filter; content 6 has View 1.
            Assert.Equal(1, views.GetListCount("View > 5"));
            Assert.Equal(new[] { second, first }, views.GetList().Select(v => v.ViewID));
            // The top row by View in descending order is first, at 10.
            Assert.Equal(new[] { first }, views.GetList(1, "", "View DESC").Select(v => v.ViewID));
            // In ascending order by View the rows run second (1), then first (10); page 2 with a
            // page size of 1 is first.
            Assert.Equal(new[] { first }, views.GetList("View ASC", 2, 1).Select(v => v.ViewID));

            Assert.True(views.Delete(first, second));
            Assert.Equal(0, views.GetListCount());
        }

        [Fact]
        public void BadWhereOrOrderFragmentsAnswerNothing()
        {
            views.Insert(Counter(5, 1));
            ContentVisitService contentVisits = new ContentVisitService();
            contentVisits.Insert(new ContentVisitEntity { ContentType = Article, ContentID = 5, VisitIP = "192.0.2.1", VisitTime = DateTime.Now });
            AdminService admins = new AdminService();
            admins.Insert(new AdminEntity { UserID = 1, AdminType = Article, OperationContent = "edit 5", CreatedTime = DateTime.Now });
            // A valid condition followed by a second statement.
            string injected = "1 = 1; DELETE FROM log_views";
            // Fifteen copies of an 18-character clause plus the 5-character ending make 275
            // characters; every clause is valid on its own, so only the length differs.
            string tooLong = string.Concat(Enumerable.Repeat("ContentID > 0 AND ", 15)) + "1 = 1";

            // The third fragment ends in an SQL line-comment marker.
            foreach (string where in new[] { injected, tooLong, "1 = 1 -- " })
            {
                Assert.Equal(0, views.GetListCount(where));
                Assert.Empty(views.GetList(where, "", 1, 10));
                Assert.Equal(0, contentVisits.GetListCount(where));
                Assert.Empty(contentVisits.GetList(where, "", 1, 10));
                Assert.Equal(0, admins.GetListCount(where));
                Assert.Empty(admins.GetList(where, "", 1, 10));
                Assert.Empty(views.GetList(where));
                Assert.Empty(views.GetList(1, where, ""));
                Assert.Empty(contentVisits.GetList(where));
                Assert.Empty(contentVisits.GetList(1, where, ""));
                Assert.Empty(admins.GetList(where));
                Assert.Empty(admins.GetList(1, where, ""));
            }
            // Thirty 9-character column names joined by 2-character separators make 328
            // characters.
            string longOrder = string.Join(", ", Enumerable.Repeat("ContentID", 30));
            Assert.Empty(views.GetList("", longOrder, 1, 10));
            Assert.Empty(contentVisits.GetList("", longOrder, 1, 10));
            Assert.Empty(admins.GetList("", longOrder, 1, 10));
            Assert.Empty(views.GetList(1, "", longOrder));
            Assert.Empty(contentVisits.GetList(1, "", longOrder));
            Assert.Empty(admins.GetList(1, "", longOrder));

            // Surrounding spaces and a two-column order are still accepted, so plain whitespace
            // and commas are not refused.
            Assert.Equal(1, views.GetListCount("  ContentID = 5  "));
            Assert.Single(views.GetList("", "ContentID, View", 1, 10));
        }
    }
}
