/*
 * Checks the site-visit log service. One test covers storing, reading, updating, listing with
 * location and deleting visits; the other checks the statistics queries over five fixed visits.
 * Each visit comes from the Visit helper with a five-minute stay and the same user, so only the
 * time, address, pages and content type vary. The statistics methods take a where fragment, where
 * an empty string selects all rows. They return counts grouped by hour, day of month, month,
 * content type, city, referring page or visited page, either of visits or, in the IP forms, of
 * distinct addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Services;
using Ralrotix.Utility;
using Xunit;

namespace Ralrotix.Log.Tests
{
    public class VisitServiceTests
    {
        private const ContentEnum.ContentTypeEnum Article = ContentEnum.ContentTypeEnum.Article;

        private readonly VisitService visits = new VisitService();

        public VisitServiceTests()
        {
            Db.Reset();
        }

        private int Visit(string time, string ip, string fromPage, string visitPage, ContentEnum.ContentTypeEnum contentType)
        {
            DateTime visitTime = DateTime.Parse(time);
            // LeaveTime is set five minutes after VisitTime, which is what the read-back check
            // expects.
            return visits.Insert(new VisitEntity
            {
                VisitTime = visitTime, LeaveTime = visitTime.AddMinutes(5), FromIP = ip, FromPage = fromPage,
                VisitPage = visitPage, UserID = 3, VisitUserName = "bob", VisitUserEmail = "bob@example.com", ContentType = contentType
            });
        }

        [Fact]
        public void LogsSiteVisitsWithTheirAddress()
        {
            int first = Visit("2026-03-02 09:10", "192.0.2.10", "https://search.example/", "/Article/Show/5", Article);
            // Content type 0 is not a named member of ContentTypeEnum; the value is stored as is
            // and filtered on below with ContentType = 0.
            int second = Visit("2026-03-02 09:40", "198.51.100.4", "", "/", 0);

            Assert.True(visits.Exists(first));
            VisitEntity entity = visits.GetEntity(first);
            Assert.Equal(new object[] { DateTime.Parse("2026-03-02 09:10"), DateTime.Parse("2026-03-02 09:15"), "192.0.2.10", "https://search.example/", "/Article/Show/5", 3 },
                new object[] { entity.VisitTime, entity.LeaveTime, entity.FromIP, entity.FromPage, entity.VisitPage, entity.UserID });
            entity.VisitPage = "/Home";
            Assert.True(visits.Update(entity));
            entity = visits.GetEntity(first);
            // Update changed only VisitPage, and the content type is expected to survive the round
            // trip.
            Assert.Equal(new object[] { "/Home", Article }, new object[] { entity.VisitPage, entity.ContentType });

            Assert.Equal(2, visits.GetListCount());
            Assert.Equal(new[] { second, first }, visits.GetList().Select(v => v.VisitID));
            Assert.Equal(new[] { first }, visits.GetList(1, "", "VisitTime ASC").Select(v => v.VisitID));
            // A where fragment containing a quoted string literal is accepted.
            Assert.Equal(new[] { first }, visits.GetList(1, "FromIP = '192.0.2.10'", "").Select(v => v.VisitID));
            IList<VisitEntity> page = visits.GetList("VisitTime ASC", 1, 2);
            // In ascending time order, the first visit's address lies inside the loaded range and
            // gets both location parts; the second has none, so its line starts with two spaces,
            // and type 0 prints as 0 because it has no enum name.
            Assert.Equal(new[] { "Springfield North bob bob@example.com Article", "  bob bob@example.com 0" },
                page.Select(v => string.Join(" ", v.Address, v.Address2, v.VisitUserName, v.VisitUserEmail, v.ContentType)));
            Assert.Equal(new[] { second }, visits.GetList("ContentType = 0", "", 1, 10).Select(v => v.VisitID));

            Assert.True(visits.Delete(first));
            Assert.False(visits.Exists(first));
        }

        [Fact]
        public void ComputesVisitStatistics()
        {
            // The five visits: three on the first day (two in hour 9 from one address, one in hour
            // 14 from another), one later that month and one two months on, from two distinct
            // addresses in all.
            Visit("2026-03-02 09:10", "192.0.2.10", "https://search.example/", "/Article/Show/5", Article);
            Visit("2026-03-02 09:40", "192.0.2.10", "https://search.example/", "/Article/Show/5", Article);
            Visit("2026-03-02 14:05", "198.51.100.4", "https://news.example/", "/", 0);
            Visit("2026-03-15 10:00", "198.51.100.4", "https://search.example/", "/Article/Show/6", Article);
            Visit("2026-05-01 08:00", "192.0.2.10", "https://news.example/", "/", 0);
            const string day = "DATE(VisitTime) = '2026-03-02'";
            const string march = "VisitTime >= '2026-03-01' AND VisitTime < '2026-04-01'";
            const string year = "YEAR(VisitTime) = 2026";

            Assert.Equal(5, visits.GetListCount());
            Assert.Equal(2, visits.GetIPListCount());
            Assert.Equal(4, visits.GetListCount(march));
            // Both hour-9 visits share one address, so the distinct count is 1.
            Assert.Equal(1, visits.GetIPListCount(day + " AND HOUR(VisitTime) = 9"));
            // The four visits matching march fall on two distinct days.
            Assert.Equal(2, visits.GetDayListCount(march));
            // The busiest day has 3 visits and is keyed by a date string without zero padding;
            // GetDayIPHigh counts its 2 distinct addresses.
            Assert.Equal(new KeyValuePair<string, int>("2026-3-2", 3), visits.GetDayHigh(""));
            Assert.Equal(new KeyValuePair<string, int>("2026-3-2", 2), visits.GetDayIPHigh(""));
            // Keyed by hour: two visits at 9 and one at 14; the IP form below counts one address
            // in each hour.
            Assert.Equal(new Dictionary<int, int> { { 9, 2 }, { 14, 1 } }, visits.GetDay(day));
            Assert.Equal(new Dictionary<int, int> { { 9, 1 }, { 14, 1 } }, visits.GetDayIP(day));
            // Keyed by day of month: 3 visits on day 2 from 2 addresses, and 1 on day 15.
            Assert.Equal(new Dictionary<int, int> { { 2, 3 }, { 15, 1 } }, visits.GetMonth(march));
            Assert.Equal(new Dictionary<int, int> { { 2, 2 }, { 15, 1 } }, visits.GetMonthIP(march));
            // Keyed by month number: 4 visits in month 3 from 2 addresses, and 1 in month 5.
            Assert.Equal(new Dictionary<int, int> { { 3, 4 }, { 5, 1 } }, visits.GetYear(year));
            Assert.Equal(new Dictionary<int, int> { { 3, 2 }, { 5, 1 } }, visits.GetYearIP(year));
            // Three article visits come from two addresses, and two type-0 visits come from two
            // addresses.
            Assert.Equal(new Dictionary<ContentEnum.ContentTypeEnum, int> { { Article, 3 }, { 0, 2 } }, visits.GetContentType(""));
            Assert.Equal(new Dictionary<ContentEnum.ContentTypeEnum, int> { { Article, 2 }, { 0, 2 } }, visits.GetContentTypeIP(""));
            // Three visits from the in-range address map to the loaded city and two from the other
            // address to an empty city; each city has one distinct address.
            Assert.Equal(new Dictionary<string, int> { { "Springfield", 3 }, { "", 2 } }, visits.GetCity(""));
            Assert.Equal(new Dictionary<string, int> { { "Springfield", 1 }, { "", 1 } }, visits.GetCityIP(""));
            // The top referring page is the search referrer, with 3 visits.
            Assert.Equal(new[] { "https://search.example/ 3" }, visits.GetFromList(1, "", "").Select(v => v.FromPage + " " + v.ViewCount));
            // The top two visited pages are ordered by the VC count alias and then by page: the
            // root and the article-5 page, with 2 visits each.
            Assert.Equal(new[] { "/ 2", "/Article/Show/5 2" }, visits.GetVisitList(2, "", "VC DESC, VisitPage").Select(v => v.VisitPage + " " + v.ViewCount));
        }
    }
}
