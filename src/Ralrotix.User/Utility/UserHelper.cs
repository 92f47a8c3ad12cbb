using Discuz;
using Discuz.Entity;

namespace Ralrotix.User.Utility
{
    /// <summary>
    /// 当前访客的登录状态，取自论坛（Discuz!NT）的登录
    /// </summary>
    public static class UserHelper
    {
        /// <summary>
        /// 是否已登录
        /// </summary>
        public static bool isLogin
        {
            get { return user != null; }
        }

        /// <summary>
        /// 登录用户，未登录时为 null
        /// </summary>
        public static UserInfo user
        {
            get { return Passport.GetUser(); }
        }
    }
}
