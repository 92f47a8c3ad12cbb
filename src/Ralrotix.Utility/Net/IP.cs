/*
 * Returns the visitor's IP for the current ASP.NET request, preferring the first X-Forwarded-For
 * entry over the remote address.
 */
using System.Web;

namespace Ralrotix.Utility.Net
{
    /// <summary>
    /// IP地址
    /// </summary>
    public static class IP
    {
        /// <summary>
        /// 当前请求的访客IP：经代理时取 X-Forwarded-For 中的第一个地址，否则取远端地址
        /// </summary>
        public static string getUserIP()
        {
            HttpRequest request = HttpContext.Current.Request;
            string forwardedFor = request.Headers["X-Forwarded-For"];
            if (!string.IsNullOrEmpty(forwardedFor))
            {
                // A header of "client, proxy1" yields "client". The header value is returned as
                // sent, without checking that it is an address.
                return forwardedFor.Split(',')[0].Trim();
            }
            // Reached when the header is absent or empty.
            return request.UserHostAddress;
        }
    }
}
