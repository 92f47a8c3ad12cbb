/*
 * Drives the article view filter through MvcHost and checks what it records: a per-content view
 * counter with total, day, week, month and year tallies, and one content-visit row per view. The
 * tests cover an anonymous visitor and a signed-in visitor, an address reached through a proxy,
 * counters whose periods have lapsed, and article pages addressed by a custom URL instead of a
 * numeric id.
 */
using System;
using System.Linq;
using Discuz.Entity;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Services;
using Ralrotix.Log.Utility;
using Ralrotix.Utility;
using Xunit;

namespace Ralrotix.Log.Tests
{
    public class ViewFilterTests
    {
        private const ContentEnum.ContentTypeEnum Article = ContentEnum.ContentTypeEnum.Article;

        /// <summary>
        /// The filter is bound to the article content type, so counters and visits are stored under
        /// that type.
        /// </summary>
        private readonly ViewFilter filter = new ViewFilter(Article);
        private readonly ViewService views = new ViewService();
        private readonly ContentVisitService contentVisits = new ContentVisitService();

        public ViewFilterTests()
        {
            Db.Reset();
        }

        [Fact]
        public void CountsContentViewsAndLogsVisitors()
        {
            MvcHost.View(filter, "Article/Show/5", "192.0.2.10");
            ViewEntity counter = views.GetEntity(Article, 5);
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { counter.View, counter.DayView, counter.WeekView, counter.MouthView, counter.YearView });

            MvcHost.View(filter, "Article/Show/5", "198.51.100.4", new UserInfo { Uid = 7, Username = "alice", Email = "alice@example.com" });
            counter = views.GetEntity(Article, 5);
            Assert.Equal(new[] { 2, 2, 2, 2, 2 }, new[] { counter.View, counter.DayView, counter.WeekView, counter.MouthView, counter.YearView });
            // Both views hit content 5, so one counter row exists rather than two.
            Assert.Equal(1, views.GetListCount());

            // Ordered by id, the anonymous view has user id 0 with a blank name and email, and its
            // in-range address yields the city; the signed-in view records the user's id, name and
            // email, and its out-of-range address leaves the city blank.
            Assert.Equal(new[] { "5 192.0.2.10 Springfield 0  ", "5 198.51.100.4  7 alice alice@example.com" },
                contentVisits.GetList("ContentVisitID", 1, 10).Select(v =>
                    string.Join(" ", v.ContentID, v.VisitIP, v.Address, v.VisitUserID, v.VisitUserName, v.VisitUserEmail)));
        }

        [Fact]
        public void ProxiedViewLogsTheForwardedAddress()
        {
            // The direct remote address is the loopback proxy; the visit is expected to log the
            // first entry of X-Forwarded-For instead.
            MvcHost.View(filter, "Article/Show/5", "127.0.0.1", forwardedFor: "192.0.2.10, 127.0.0.1");
            Assert.Equal("192.0.2.10", contentVisits.GetList().Single().VisitIP);
        }

        [Fact]
        public void CountersOfAPastPeriodRestartAtOne()
        {
            DateTime lastYear = DateTime.Today.AddYears(-1);
            // Seeds a counter whose period dates are a year old, so every period tally is stale.
            views.Insert(new ViewEntity
            {
                ContentType = Article, ContentID = 5, View = 9, DayView = 9, DayViewTime = lastYear, WeekView = 9, WeekViewTime = lastYear,
                MouthView = 9, MouthViewTime = lastYear, YearView = 9, YearViewTime = lastYear
            });
            MvcHost.View(filter, "Article/Show/5", "192.0.2.10");
            ViewEntity counter = views.GetEntity(Article, 5);
            // The total keeps counting from 9 to 10, while each period tally restarts at 1.
            Assert.Equal(new[] { 10, 1, 1, 1, 1 }, new[] { counter.View, counter.DayView, counter.WeekView, counter.MouthView, counter.YearView });
            Assert.Equal(new[] { DateTime.Today, DateTime.Today, DateTime.Today, DateTime.Today },
                new[] { counter.DayViewTime, counter.WeekViewTime, counter.MouthViewTime, counter.YearViewTime });
        }

        [Fact]
        public void CountsArticleViewsByCustomUrl()
        {
            // Maps a custom URL slug to article 42.
            Db.Run("INSERT INTO article_articles (ArticleID, CustomUrl) VALUES (42, 'hello-world');");
            MvcHost.View(filter, "Article/Show/hello-world", "192.0.2.10");
            MvcHost.View(filter, "Article/Show/hello-world", "192.0.2.10");
            Assert.Equal(2, views.GetEntity(Article, 42).View);
            // Both views are logged under the resolved article id rather than the slug.
            Assert.Equal(new[] { 42, 42 }, contentVisits.GetList().Select(v => v.ContentID));

            // An unknown slug and a page without an id are expected to record nothing, which
            // leaves one counter and the two earlier visits.
            MvcHost.View(filter, "Article/Show/no-such-article", "192.0.2.10");
            MvcHost.View(filter, "Article/Index", "192.0.2.10");
            Assert.Equal(1, views.GetListCount());
            Assert.Equal(2, contentVisits.GetListCount());
        }
    }
}
