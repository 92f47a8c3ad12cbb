/*
 * An MVC result filter that, after an action's result has run, reads the route's id value and
 * records a view of that content. A numeric id is the content ID; any other non-empty id is
 * resolved as an article custom URL to its ArticleID. Each recorded view bumps the total, day,
 * week, month and year counters in the ViewEntity row for this ContentType and ID, creating the
 * row on first view, then inserts one ContentVisitEntity row with the visitor's IP, time and, when
 * logged in, user details. The services sit in static fields, so all filter instances and requests
 * share them.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Ralrotix.Log.Services;
using Ralrotix.Log.Entities;
using Discuz;
using Ralrotix.Article.Services;
using Ralrotix.Utility.Net;
using Ralrotix.Utility;
using Ralrotix.User.Utility;
using Discuz.Entity;

namespace Ralrotix.Log.Utility
{
    /// <summary>
    /// ViewFitler是用来自动统计内容被浏览的次数
    /// </summary>
    public class ViewFilter : FilterAttribute, IResultFilter
    {
        /// <summary>
        /// viewService负责插入内容信息到内容访问Entity
        /// </summary>
        private static ViewService viewService = new ViewService();

        /// <summary>
        /// Writes one per-visit row for each counted view, after the counters are saved.
        /// </summary>
        private static ContentVisitService contentVisitService = new ContentVisitService();

        /// <summary>
        /// Used only by ViewContent(string) to turn a custom URL into an article ID.
        /// </summary>
        private static Article.Services.ArticleService articleService = new Article.Services.ArticleService();

        /// <summary>
        /// 内容类型
        /// </summary>
        public Ralrotix.Utility.ContentEnum.ContentTypeEnum ContentType { get; set; }

        /// <summary>
        /// The content type passed here is stamped on both the counter row and every visit row this
        /// filter records.
        /// </summary>
        public ViewFilter(Ralrotix.Utility.ContentEnum.ContentTypeEnum contentType)
        {
            ContentType = contentType;
        }

        /// <summary>
        /// A ContentID of 0 records nothing; any other value is counted with no lookup of whether
        /// such content exists.
        /// </summary>
        public void ViewContent(int ContentID)
        {
            if (ContentID != 0)
            {
                #region 内容浏览次数

                //结合Entity和Repository层查看访问表
                //如果存在查找访问记录则更新一下访问次数+1
                if (viewService.Exists(ContentType, ContentID))
                {
                    ViewEntity viewEntity = viewService.GetEntity(ContentType, ContentID);
                    // The all-time total is never reset; each period counter below is reset on its
                    // own by comparing its stored time with now.
                    viewEntity.View += 1;

                    //查看今天的访问数
                    if (viewEntity.DayViewTime.Date == DateTime.Now.Date)
                    {
                        viewEntity.DayView = viewEntity.DayView + 1;
                    }
                    else
                    {
                        // A stored day other than today, earlier or later, restarts the day count
                        // at 1 and moves the stored date to today with its time cut off. Example:
                        // DayView 7 saved two days ago becomes DayView 1.
                        viewEntity.DayView = 1;
                        viewEntity.DayViewTime = DateTime.Now.Date;
                    }
                    //周访问次数
                    if (DateTimeManage.getWeekOfYear(viewEntity.WeekViewTime) == DateTimeManage.getWeekOfYear(DateTime.Now.Date)
                        && viewEntity.WeekViewTime.Year == DateTime.Now.Year)
                    {
                        // Both week number and year must match; a WeekViewTime in the same week
                        // number of last year fails the year test and restarts the count.
                        viewEntity.WeekView = viewEntity.WeekView + 1;
                    }
                    else
                    {
                        viewEntity.WeekView = 1;
                        viewEntity.WeekViewTime = DateTime.Now.Date;
                    }
                    //月访问次数
                    if (viewEntity.MouthViewTime.Month == DateTime.Now.Month
                        && viewEntity.MouthViewTime.Year == DateTime.Now.Year)
                    {
                        // Month and year must both match, so the same month of an earlier year
                        // resets to 1.
                        viewEntity.MouthView = viewEntity.MouthView + 1;
                    }
                    else
                    {
                        viewEntity.MouthView = 1;
                        viewEntity.MouthViewTime = DateTime.Now.Date;
                    }
                    //年访问次数
                    if (viewEntity.YearViewTime.Year == DateTime.Now.Year)
                    {
                        // Only the year is compared; any earlier or later year restarts YearView
                        // at 1.
                        viewEntity.YearView = viewEntity.YearView + 1;
                    }
                    else
                    {
                        viewEntity.YearView = 1;
                        viewEntity.YearViewTime = DateTime.Now.Date;
                    }
                    // Writes all counters and any reset times back through a single Update call.
                    viewService.Update(viewEntity);
                }
                //不存在查看记录 插入一条记录
                else
                {
                    // First view of this content: every counter starts at 1 and each period time
                    // takes the full current time; the day, month and year tests above use only
                    // Date, Month and Year, so the time of day does not affect those later checks.
                    viewService.Insert(new ViewEntity()
                    {
                        ContentType = ContentType,
                        ContentID = ContentID,
                        View = 1,
                        DayView = 1,
                        DayViewTime = DateTime.Now,
                        WeekView = 1,
                        WeekViewTime = DateTime.Now,
                        MouthView = 1,
                        MouthViewTime = DateTime.Now,
                        YearView = 1,
                        YearViewTime = DateTime.Now
                    });
                }
                #endregion

                #region 进入网站内容访问统计表
                //插入记录
                ContentVisitEntity contentVisitEntity = new ContentVisitEntity()
                {
                    ContentType = ContentType,
                    ContentID = ContentID,
                    VisitIP = IP.getUserIP(),
                    VisitTime = System.DateTime.Now
                };
                //如果用户登陆
                if (UserHelper.isLogin)
                {
                    // Anonymous visits leave the user ID, email and name at their defaults.
                    contentVisitEntity.VisitUserID = UserHelper.user.Uid;
                    contentVisitEntity.VisitUserEmail = UserHelper.user.Email;
                    contentVisitEntity.VisitUserName = UserHelper.user.Username;
                }
                // A visit row is inserted on every counted view, whether the counter row was
                // updated or created.
                contentVisitService.Insert(contentVisitEntity);
                #endregion
            }
        }

        /// <summary>
        /// 适用于文章的浏览数目统计
        /// </summary>
        /// <param name="CustomUrl"></param>
        public void ViewContent(string CustomUrl)
        {
            // The content ID comes from the article found by custom URL, while ContentType still
            // comes from the attribute; after this lookup the method repeats the steps of
            // ViewContent(int).
            int ContentID = articleService.GetEntity(CustomUrl).ArticleID;
            // An ArticleID of 0 from the lookup skips all recording.
            if (ContentID != 0)
            {
                #region 内容浏览次数

                //结合Entity和Repository层查看访问表
                //如果存在查找访问记录则更新一下访问次数+1
                if (viewService.Exists(ContentType, ContentID))
                {
                    ViewEntity viewEntity = viewService.GetEntity(ContentType, ContentID);
                    viewEntity.View += 1;

                    //查看今天的访问数
                    if (viewEntity.DayViewTime.Date == DateTime.Now.Date)
                    {
                        viewEntity.DayView = viewEntity.DayView + 1;
                    }
                    else
                    {
                        viewEntity.DayView = 1;
                        viewEntity.DayViewTime = DateTime.Now.Date;
                    }
                    //周访问次数
                    if (DateTimeManage.getWeekOfYear(viewEntity.WeekViewTime) == DateTimeManage.getWeekOfYear(DateTime.Now.Date)
                        && viewEntity.WeekViewTime.Year == DateTime.Now.Year)
                    {
                        viewEntity.WeekView = viewEntity.WeekView + 1;
                    }
                    else
                    {
                        viewEntity.WeekView = 1;
                        viewEntity.WeekViewTime = DateTime.Now.Date;
                    }
                    //月访问次数
                    if (viewEntity.MouthViewTime.Month == DateTime.Now.Month
                        && viewEntity.MouthViewTime.Year == DateTime.Now.Year)
                    {
                        viewEntity.MouthView = viewEntity.MouthView + 1;
                    }
                    else
                    {
                        viewEntity.MouthView = 1;
                        viewEntity.MouthViewTime = DateTime.Now.Date;
                    }
                    //年访问次数
                    if (viewEntity.YearViewTime.Year == DateTime.Now.Year)
                    {
                        viewEntity.YearView = viewEntity.YearView + 1;
                    }
                    else
                    {
                        viewEntity.YearView = 1;
                        viewEntity.YearViewTime = DateTime.Now.Date;
                    }
                    viewService.Update(viewEntity);
                }
                //不存在查看记录 插入一条记录
                else
                {
                    viewService.Insert(new ViewEntity()
                    {
                        ContentType = ContentType,
                        ContentID = ContentID,
                        View = 1,
                        DayView = 1,
                        DayViewTime = DateTime.Now,
                        WeekView = 1,
                        WeekViewTime = DateTime.Now,
                        MouthView = 1,
                        MouthViewTime = DateTime.Now,
                        YearView = 1,
                        YearViewTime = DateTime.Now
                    });
                }
                #endregion

                #region 进入网站内容访问统计表
                //插入记录
                ContentVisitEntity contentVisitEntity = new ContentVisitEntity()
                {
                    ContentType = ContentType,
                    ContentID = ContentID,
                    VisitIP = IP.getUserIP(),
                    VisitTime = System.DateTime.Now
                };
                //如果用户登陆
                if (UserHelper.isLogin)
                {
                    contentVisitEntity.VisitUserID = UserHelper.user.Uid;
                    contentVisitEntity.VisitUserEmail = UserHelper.user.Email;
                    contentVisitEntity.VisitUserName = UserHelper.user.Username;
                }
                contentVisitService.Insert(contentVisitEntity);
                #endregion
            }
        }

        /// <summary>
        /// 浏览内容的时候自动记数，在访问菜单的时候不记数
        /// </summary>
        /// <param name="filterContext"></param>
        public void OnResultExecuted(ResultExecutedContext filterContext)
        {
            // Runs after the action result executes, so counting happens only once the result has
            // run.
            if (filterContext == null)
            {
                throw new ArgumentNullException("filterContext");
            }
            // The route's id must be present and non-empty or nothing is counted; the route data
            // is rebuilt from the current HttpContext on each access.
            if (filterContext.RouteData.Route.GetRouteData(filterContext.HttpContext).Values["id"] != null
                && !string.IsNullOrEmpty(filterContext.RouteData.Route.GetRouteData(filterContext.HttpContext).Values["id"].ToString()))
            {
                int ContentID = 0;
                // A whole number such as "42" is taken as the content ID; any text that fails
                // TryParse is passed to the custom URL overload instead.
                if (int.TryParse(filterContext.RouteData.Route.GetRouteData(filterContext.HttpContext).Values["id"].ToString(), out ContentID))
                {
                    this.ViewContent(ContentID);
                }
                else
                {
                    this.ViewContent(filterContext.RouteData.Route.GetRouteData(filterContext.HttpContext).Values["id"].ToString());
                }
            }

        }

        /// <summary>
        /// Left empty because IResultFilter requires it; nothing is recorded before the result
        /// runs.
        /// </summary>
        public void OnResultExecuting(ResultExecutingContext filterContext)
        {
        }
    }
}
