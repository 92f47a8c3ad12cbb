namespace Ralrotix.Utility
{
    /// <summary>
    /// 内容枚举
    /// </summary>
    public static class ContentEnum
    {
        /// <summary>
        /// 内容类型，以整数存于 ContentType 与 AdminType 列
        /// </summary>
        public enum ContentTypeEnum
        {
            /// <summary>
            /// 文章
            /// </summary>
            Article = 1
        }
    }
}
