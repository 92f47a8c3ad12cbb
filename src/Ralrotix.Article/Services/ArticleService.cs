/*
 * Exposes the custom-URL article lookup to other modules by passing each call straight to the
 * internal repository.
 */
using Ralrotix.Article.Entities;
using Ralrotix.Article.Repositories;

namespace Ralrotix.Article.Services
{
    /// <summary>
    /// 文章
    /// </summary>
    public class ArticleService
    {
        /// <summary>
        /// Each service instance creates and keeps its own repository.
        /// </summary>
        private readonly ArticleRepository _repository = new ArticleRepository();

        /// <summary>
        /// 按自定义网址得到文章实体，没有该文章时 ArticleID 为 0
        /// </summary>
        /// <param name="CustomUrl">自定义网址</param>
        public ArticleEntity GetEntity(string CustomUrl)
        {
            return _repository.GetEntity(CustomUrl);
        }
    }
}
