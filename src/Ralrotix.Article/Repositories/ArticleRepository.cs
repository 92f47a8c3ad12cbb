/*
 * Finds an article's ID by its custom URL with one parameterized scalar query. When no row
 * matches, it returns an entity whose ArticleID is 0.
 */
using System.Text;
using MySql.Data.MySqlClient;
using Ralrotix.Utility;
using Ralrotix.Article.Entities;

namespace Ralrotix.Article.Repositories
{
    /// <summary>
    /// 文章
    /// </summary>
    internal sealed class ArticleRepository
    {
        /// <summary>
        /// 按自定义网址得到文章实体，没有该文章时 ArticleID 为 0
        /// </summary>
        internal ArticleEntity GetEntity(string CustomUrl)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     ArticleID");
            strSql.Append(" FROM article_articles");
            strSql.Append(" WHERE CustomUrl = ?CustomUrl");
            // The custom URL is bound as a VarChar parameter of size 255 rather than concatenated
            // into the SQL text.
            MySqlParameter[] parameters = {
                    new MySqlParameter("?CustomUrl", MySqlDbType.VarChar, 255)
                                          };
            parameters[0].Value = CustomUrl;
            object obj = MySQLPlus.ExecuteScalar(strSql, parameters);
            // ExecuteScalar yields null when no row matches, which maps to 0. Otherwise the value
            // goes through its string form, so a stored 42 becomes "42" and then 42.
            return new ArticleEntity() { ArticleID = obj == null ? 0 : int.Parse(obj.ToString()) };
        }
    }
}
