/*
 * Simulates one MVC request so that a result filter can run without a web server. View installs a
 * new HttpContext over a worker request that reports the given remote address and an optional
 * X-Forwarded-For header, then signs the given user in on it. It wraps that context so routing
 * sees the page as an app-relative path, matches it against the controller/action/id route and
 * calls the filter's OnResultExecuted directly. Each call replaces HttpContext.Current, so
 * per-request items such as the signed-in user do not carry over to the next view.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using Discuz;
using Discuz.Entity;

namespace Ralrotix.Log.Tests
{
    /// <summary>
    /// The host's part, for the tests and the example: one request for a page from a visitor's address,
    /// routed by "{controller}/{action}/{id}" and run through a result filter as MVC runs it.
    /// </summary>
    internal static class MvcHost
    {
        internal static void View(IResultFilter filter, string page, string address, UserInfo user = null, string forwardedFor = null)
        {
            // This must come before SignIn, which stores the user in this context's Items.
            HttpContext.Current = new HttpContext(new Request(page, address, forwardedFor));
            if (user != null)
            {
                Passport.SignIn(user);
            }
            // Routing reads the path from the wrapper, so for example the page Article/Show/5
            // becomes ~/Article/Show/5 and matches controller Article, action Show and id 5.
            HttpContextBase httpContext = new Context(HttpContext.Current, "~/" + page);
            // Because id is optional, a path such as Article/Index still matches, with no id
            // value.
            Route route = new Route("{controller}/{action}/{id}", new RouteValueDictionary { { "id", UrlParameter.Optional } }, new MvcRouteHandler());
            ControllerContext controllerContext = new ControllerContext(httpContext, route.GetRouteData(httpContext), new PageController());
            // Only the after-result step runs, with an empty result, no cancellation and no
            // exception.
            filter.OnResultExecuted(new ResultExecutedContext(controllerContext, new EmptyResult(), false, null));
        }

        private sealed class PageController : Controller
        {
        }

        /// <summary>
        /// The worker request serves the virtual root "/" from the test's base directory and writes
        /// its output to a StringWriter that nothing reads.
        /// </summary>
        private sealed class Request : SimpleWorkerRequest
        {
            private readonly string address;
            private readonly string forwardedFor;

            public Request(string page, string address, string forwardedFor)
                : base("/", AppDomain.CurrentDomain.BaseDirectory, page, "", new StringWriter())
            {
                this.address = address;
                this.forwardedFor = forwardedFor;
            }

            public override string GetRemoteAddress()
            {
                return address;
            }

            public override string[][] GetUnknownRequestHeaders()
            {
                // The header is supplied only when a forwarded value was given; null means the
                // request has no extra headers.
                return forwardedFor == null ? null : new[] { new[] { "X-Forwarded-For", forwardedFor } };
            }
        }

        private sealed class Context : HttpContextWrapper
        {
            private readonly HttpRequestBase request;

            public Context(HttpContext context, string path) : base(context)
            {
                request = new PathRequest(context.Request, path);
            }

            public override HttpRequestBase Request
            {
                get { return request; }
            }
        }

        private sealed class PathRequest : HttpRequestWrapper
        {
            private readonly string path;

            public PathRequest(HttpRequest request, string path) : base(request)
            {
                this.path = path;
            }

            public override string AppRelativeCurrentExecutionFilePath
            {
                get { return path; }
            }

            /// <summary>
            /// PathInfo is forced to be empty, so the whole path goes to route matching.
            /// </summary>
            public override string PathInfo
            {
                get { return ""; }
            }
        }
    }
}
