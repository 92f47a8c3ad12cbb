// The README's example: every job of Ralrotix.Log, run against the local MariaDB that start-db.sh starts.
// The host's part (a request, its route and MVC's filter context) and the emptied database are the tests' MvcHost and Db; the rest is the module's own classes.
using System;
using System.Linq;
using Discuz.Entity;
using Ralrotix.Log.Entities;
using Ralrotix.Log.Services;
using Ralrotix.Log.Tests;
using Ralrotix.Log.Utility;
using Ralrotix.Utility;

namespace Ralrotix.Log.Example
{
    internal static class Program
    {
        /// <summary>
        /// Short alias for the article content type, used for the view filter, the article visits
        /// and the admin entry.
        /// </summary>
        private const ContentEnum.ContentTypeEnum Article = ContentEnum.ContentTypeEnum.Article;

        private static void Main()
        {
            // Start from empty tables, with one IP range and one article that has a custom URL.
            Db.Reset();
            // Gives article 42 the custom URL hello-world. ArticleService.GetEntity("hello-world")
            // would return ArticleID 42 from this row, and any other URL returns 0.
            Db.Run("INSERT INTO article_articles (ArticleID, CustomUrl) VALUES (42, 'hello-world');");

            ViewFilter filter = new ViewFilter(Article);
            // The first two views use the same numeric route from different IPs. Only the second
            // carries a logged-in user, and the third addresses content by custom URL.
            MvcHost.View(filter, "Article/Show/5", "192.0.2.10");
            MvcHost.View(filter, "Article/Show/5", "198.51.100.7", new UserInfo { Uid = 7, Username = "alice", Email = "alice@example.com" });
            MvcHost.View(filter, "Article/Show/hello-world", "192.0.2.20");

            VisitService visits = new VisitService();
            Visit(visits, 9, "192.0.2.10", "https://search.example/", "/Article/Show/5", Article);
            Visit(visits, 9, "198.51.100.7", "https://search.example/", "/Article/Show/5", Article);
            // The literal 0 converts implicitly to the content type enum. This visit is on the
            // root page at 14:00, from an IP that also visited at 9:00.
            Visit(visits, 14, "192.0.2.10", "https://news.example/", "/", 0);

            AdminService admins = new AdminService();
            AdminEntity operation = new AdminEntity { UserID = 1, AdminType = Article, OperationContent = "edit article 42", CreatedTime = DateTime.Now };
            // The same entity object is inserted twice, and arguments are evaluated left to right,
            // so the first printed result is from the first insert.
            Console.WriteLine("admin operation logged as {0}, its repeat as {1}", admins.Insert(operation), admins.Insert(operation));

            Console.WriteLine("view counters (type, id: view, day, week, month, year):");
            foreach (ViewEntity v in new ViewService().GetList())
            {
                // MouthView is the entity's own property name for the monthly count.
                Console.WriteLine("  {0}, {1}: {2}, {3}, {4}, {5}, {6}", v.ContentType, v.ContentID, v.View, v.DayView, v.WeekView, v.MouthView, v.YearView);
            }
            Console.WriteLine("content visits (id, IP, address, user):");
            foreach (ContentVisitEntity v in new ContentVisitService().GetList("ContentVisitID", 1, 10))
            {
                Console.WriteLine("  {0}, {1}, {2} {3}, {4} {5}", v.ContentID, v.VisitIP, v.Address, v.Address2, v.VisitUserName, v.VisitUserEmail);
            }
            Console.WriteLine("site visits: {0} page views from {1} IPs", visits.GetListCount(), visits.GetIPListCount());
            Console.WriteLine("  by hour: {0}", Join(visits.GetDay("")));
            Console.WriteLine("  by content type: {0}", Join(visits.GetContentType("")));
            Console.WriteLine("  by address: {0}", Join(visits.GetCity("")));
            // Takes GetVisitList's entries and prints each as "page = count".
            Console.WriteLine("  top pages: {0}", string.Join(", ", visits.GetVisitList(2, "", "").Select(v => v.VisitPage + " = " + v.ViewCount)));
            Console.WriteLine("admin log:");
            foreach (AdminEntity a in admins.GetList())
            {
                Console.WriteLine("  {0} by user {1}: {2}", a.AdminID, a.UserID, a.OperationContent);
            }
        }

        /// <summary>
        /// Formats a dictionary as comma-separated "key = value" pairs in enumeration order. An
        /// empty dictionary gives an empty string.
        /// </summary>
        private static string Join<TKey>(System.Collections.Generic.Dictionary<TKey, int> counts)
        {
            return string.Join(", ", counts.Select(c => c.Key + " = " + c.Value));
        }

        /// <summary>
        /// Records one visit starting at today's midnight plus the given hour with a fixed
        /// five-minute stay; for example, hour 9 gives 09:00 to 09:05.
        /// </summary>
        private static void Visit(VisitService visits, int hour, string ip, string fromPage, string visitPage, ContentEnum.ContentTypeEnum contentType)
        {
            DateTime time = DateTime.Today.AddHours(hour);
            visits.Insert(new VisitEntity { VisitTime = time, LeaveTime = time.AddMinutes(5), FromIP = ip, FromPage = fromPage, VisitPage = visitPage, ContentType = contentType });
        }
    }
}
