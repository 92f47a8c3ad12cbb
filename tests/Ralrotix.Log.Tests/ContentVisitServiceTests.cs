/*
 * Checks the content-visit log service. One test inserts two visits, one carrying a signed-in
 * visitor's id, name and email and one anonymous, then reads, updates, filters, pages and deletes
 * them. It also expects paged listings to carry the city and district looked up from the single IP
 * range that Db.Reset loads.
 */
using System;
using System.Linq;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Services;
using Ralrotix.Utility;
using Xunit;

namespace Ralrotix.Log.Tests
{
    public class ContentVisitServiceTests
    {
        private readonly ContentVisitService contentVisits = new ContentVisitService();

        public ContentVisitServiceTests()
        {
            Db.Reset();
        }

        [Fact]
        public void LogsContentVisits()
        {
            DateTime time = new DateTime(2026, 3, 2, 9, 0, 0);
            int first = contentVisits.Insert(new ContentVisitEntity
            {
                ContentType = ContentEnum.ContentTypeEnum.Article, ContentID = 5, VisitIP = "192.0.2.10", VisitTime = time,
                VisitUserID = 7, VisitUserName = "alice", VisitUserEmail = "alice@example.com"
            });
            // This visit has no user fields, and its address lies outside the loaded range, so its
            // looked-up location is expected to be empty.
            int second = contentVisits.Insert(new ContentVisitEntity
            {
                ContentType = ContentEnum.ContentTypeEnum.Article, ContentID = 6, VisitIP = "198.51.100.4", VisitTime = time.AddMinutes(1)
            });

            Assert.True(contentVisits.Exists(first));
            ContentVisitEntity entity = contentVisits.GetEntity(first);
            Assert.Equal(new object[] { 5, 7, "alice", "alice@example.com", "192.0.2.10", time },
                new object[] { entity.ContentID, entity.VisitUserID, entity.VisitUserName, entity.VisitUserEmail, entity.VisitIP, entity.VisitTime });
            entity.ContentID = 8;
            Assert.True(contentVisits.Update(entity));
            Assert.Equal(8, contentVisits.GetEntity(first).ContentID);

            Assert.Equal(2, contentVisits.GetListCount());
            Assert.Equal(1, contentVisits.GetListCount("ContentID = 8"));
            // The default listing is newest first, and second is one minute later than first.
            Assert.Equal(new[] { second, first }, contentVisits.GetList().Select(v => v.ContentVisitID));
            Assert.Equal(new[] { first }, contentVisits.GetList(1, "", "VisitTime ASC").Select(v => v.ContentVisitID));
            // Page 1 of size 2 by ascending time: the first visit's address falls inside the
            // loaded range and gets both location parts, while the second gets empty parts that
            // join to a single space.
            Assert.Equal(new[] { "Springfield North", " " },
                contentVisits.GetList("VisitTime ASC", 1, 2).Select(v => v.Address + " " + v.Address2));

            // Deleting by id is expected to remove only that row, which leaves the other one
            // counted below.
            Assert.True(contentVisits.Delete(first));
            Assert.False(contentVisits.Exists(first));
            Assert.Equal(1, contentVisits.GetListCount());
        }
    }
}
