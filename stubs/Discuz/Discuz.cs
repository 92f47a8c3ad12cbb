// STAND-IN for Discuz!NT, the forum whose accounts the Ralrotix site signs its visitors in with.
// The sign-in service is not rebuilt here: this plain stand-in only answers who is signed in on
// the current request, and that is nobody unless the caller's own SignIn has put a user there.
using System.Web;
using Discuz.Entity;

namespace Discuz.Entity
{
    /// <summary>
    /// 论坛用户
    /// </summary>
    public class UserInfo
    {
        public int Uid { get; set; }

        public string Username { get; set; }

        public string Email { get; set; }
    }
}

namespace Discuz
{
    /// <summary>
    /// 论坛登录
    /// </summary>
    public static class Passport
    {
        private const string UserKey = "Discuz.UserInfo";

        /// <summary>
        /// 当前请求的登录用户，未登录时为 null
        /// </summary>
        public static UserInfo GetUser()
        {
            return HttpContext.Current == null ? null : HttpContext.Current.Items[UserKey] as UserInfo;
        }

        /// <summary>
        /// 在当前请求上登录一个用户
        /// </summary>
        public static void SignIn(UserInfo user)
        {
            HttpContext.Current.Items[UserKey] = user;
        }
    }
}
