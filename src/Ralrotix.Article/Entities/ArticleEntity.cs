using System;

namespace Ralrotix.Article.Entities
{
    /// <summary>
    /// 文章
    /// </summary>
    [Serializable]
    public class ArticleEntity
    {
        /// <summary>
        /// 文章编号
        /// </summary>
        public int ArticleID { get; set; }
    }
}
