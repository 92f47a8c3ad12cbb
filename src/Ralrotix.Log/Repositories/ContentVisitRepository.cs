/*
 * Reads and writes rows of the MySQL table log_contentvisit as ContentVisitEntity objects through
 * the MySQLPlus helpers, building a new statement on every call. Exists, Insert, Update and
 * GetEntity bind values as ?-named MySqlParameter objects. Delete inlines integer IDs. The count
 * and list methods splice caller-supplied WHERE and ORDER BY text into the statement verbatim, so
 * that text must already be valid SQL for this table. Every reader maps columns by position and
 * replaces NULL with 0, an empty string or DateTime.Now. Only the paged GetList selects Address
 * and Address2, so entities from the other reads leave them null.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using Ralrotix.Utility;
using Ralrotix.Log.Entities;
using Discuz.Entity;
using MySql.Data.MySqlClient;

namespace Ralrotix.Log.Repositories
{
    /// <summary>
    /// 内容访问
    /// </summary>
    internal sealed class ContentVisitRepository
    {
        #region 公共方法

        #region 是否已存在数据

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="ContentVisitID"></param>
        /// <returns></returns>
        internal bool Exists(int ContentVisitID)
        {
            // COUNT(1) always yields exactly one row, so the scalar is the number of rows with
            // this key, and any count above zero gives true.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     COUNT(1)");
            strSql.Append(" FROM");
            strSql.Append("     log_contentvisit");
            strSql.Append(" WHERE");
            strSql.Append("     ContentVisitID = ?ContentVisitID");
            MySqlParameter[] parameters ={
                new MySqlParameter("?ContentVisitID",MySqlDbType.Int32),

            };

            parameters[0].Value = ContentVisitID;


            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString()) > 0;
        }
        #endregion

        #region 增删改实体
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        internal int Insert(ContentVisitEntity entity)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" INSERT INTO log_contentvisit(");
            strSql.Append(" ContentID,ContentType,VisitUserID,VisitUserName,VisitUserEmail,VisitIP,Address,Address2,VisitTime");
            strSql.Append(" ) SELECT");
            strSql.Append(" ?ContentID,?ContentType,?VisitUserID,?VisitUserName,?VisitUserEmail,?VisitIP,(SELECT Address FROM log_ipaddress WHERE INET_ATON(?VisitIP) BETWEEN INET_ATON(StartIP) AND INET_ATON(EndIP)),(SELECT Address2 FROM log_ipaddress WHERE INET_ATON(?VisitIP) BETWEEN INET_ATON(StartIP) AND INET_ATON(EndIP)),?VisitTime;");
            // The INSERT returns no result set, so the first value the scalar call reads is this
            // auto-increment ID. It stays in the same command so it runs on the same connection as
            // the insert.
            strSql.Append(" SELECT LAST_INSERT_ID();");

            // Binding is by name, so the single ?VisitIP parameter serves all three of its
            // occurrences in the SQL. The address columns have no parameter because the subqueries
            // compute them.
            MySqlParameter[] parameters = {
				new MySqlParameter("?ContentID",MySqlDbType.Int32),
				new MySqlParameter("?ContentType",MySqlDbType.Int32),
				new MySqlParameter("?VisitUserID",MySqlDbType.Int32),
				new MySqlParameter("?VisitUserName",MySqlDbType.VarChar,255),
				new MySqlParameter("?VisitUserEmail",MySqlDbType.VarChar,255),
				new MySqlParameter("?VisitIP",MySqlDbType.VarChar,255),
				new MySqlParameter("?VisitTime",MySqlDbType.DateTime)};

            parameters[0].Value = entity.ContentID;
            parameters[1].Value = entity.ContentType;
            parameters[2].Value = entity.VisitUserID;
            parameters[3].Value = entity.VisitUserName;
            parameters[4].Value = entity.VisitUserEmail;
            parameters[5].Value = entity.VisitIP;
            parameters[6].Value = entity.VisitTime;
            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString());
        }

        #endregion


        #region 删除内容访问
        /// <summary>
        /// 删除内容访问实体
        /// </summary>
        /// <param name="ContentVisitID">内容访问编号</param>
        internal bool Delete(params int[] ContentVisitID)
        {
            // An empty array returns false without touching the database. Otherwise the IDs are
            // written straight into an IN list; for ids 3 and 7 the loop builds "(3,7,". Because
            // they are ints, the list holds only digits, minus signs and commas.
            if (ContentVisitID.Length == 0)
            {
                return false;
            }
            StringBuilder in_where = new StringBuilder("(");
            foreach (int id in ContentVisitID)
            {
                in_where.AppendFormat("{0},", id.ToString());
            }
            // Removes the trailing comma, turning "(3,7," into "(3,7". The array is non-empty at
            // this point, so the check always passes.
            if (in_where.Length > 1)
            {
                in_where.Length--;
            }
            in_where.Append(")");
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" DELETE FROM log_contentvisit");
            strSql.AppendFormat(" WHERE ContentVisitID IN {0}", in_where.ToString());
            // Returns true when at least one listed row was removed. IDs with no row are ignored,
            // so the result is true even if only some of them existed.
            return MySQLPlus.ExecuteNonQuery(strSql) > 0;
        }

        #endregion

        #region 修改内容访问
        /// <summary>
        /// 修改内容访问实体
        /// </summary>
        /// <param name="entity">内容访问实体</param>
        internal bool Update(ContentVisitEntity entity)
        {
            // Rewrites every column except Address and Address2. Those keep the values computed at
            // insert, even when VisitIP changes. The parameter array below lists ContentVisitID
            // first, unlike the SQL text; binding by name makes that harmless, but the index
            // assignments must follow the array order.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" UPDATE log_contentvisit SET ");
            strSql.Append(" ContentID = ?ContentID,");
            strSql.Append(" ContentType = ?ContentType,");
            strSql.Append(" VisitUserID = ?VisitUserID,");
            strSql.Append(" VisitUserName = ?VisitUserName,");
            strSql.Append(" VisitUserEmail = ?VisitUserEmail,");
            strSql.Append(" VisitIP = ?VisitIP,");
            strSql.Append(" VisitTime = ?VisitTime");
            strSql.Append(" WHERE ContentVisitID = ?ContentVisitID ");
            MySqlParameter[] parameters = {
				new MySqlParameter("?ContentVisitID",MySqlDbType.Int32),
				new MySqlParameter("?ContentID",MySqlDbType.Int32),
				new MySqlParameter("?ContentType",MySqlDbType.Int32),
				new MySqlParameter("?VisitUserID",MySqlDbType.Int32),
				new MySqlParameter("?VisitUserName",MySqlDbType.VarChar,255),
				new MySqlParameter("?VisitUserEmail",MySqlDbType.VarChar,255),
				new MySqlParameter("?VisitIP",MySqlDbType.VarChar,255),
				new MySqlParameter("?VisitTime",MySqlDbType.DateTime)};

            parameters[0].Value = entity.ContentVisitID;
            parameters[1].Value = entity.ContentID;
            parameters[2].Value = entity.ContentType;
            parameters[3].Value = entity.VisitUserID;
            parameters[4].Value = entity.VisitUserName;
            parameters[5].Value = entity.VisitUserEmail;
            parameters[6].Value = entity.VisitIP;
            parameters[7].Value = entity.VisitTime;
            return MySQLPlus.ExecuteNonQuery(strSql, parameters) > 0;
        }

        #endregion
        #endregion

        #region 获取实体
        /// <summary>
        /// Returns null when no row has this key. Address and Address2 are not selected, so they
        /// stay null on the returned entity.
        /// </summary>
        internal ContentVisitEntity GetEntity(int ContentVisitID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ContentVisitID, ContentID, ContentType, VisitUserID, VisitUserName, VisitUserEmail, VisitIP, VisitTime");
            strSql.Append(" FROM log_contentvisit");
            strSql.Append(" WHERE ContentVisitID = ?ContentVisitID");
            MySqlParameter[] parameters = {
                new MySqlParameter("?ContentVisitID",MySqlDbType.Int32)
                                         };
            parameters[0].Value = ContentVisitID;

            ContentVisitEntity entity = null;
            using (MySqlDataReader reader = MySQLPlus.ExecuteReader(strSql, parameters))
            {
                if (reader.Read())
                {
                    entity = new ContentVisitEntity();
                    // NULL columns become 0 or an empty string. A NULL ContentType casts 0 to the
                    // enum.
                    entity.ContentVisitID = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                    entity.ContentID = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(reader.IsDBNull(2) ? 0 : reader.GetInt32(2));
                    entity.VisitUserID = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                    entity.VisitUserName = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
                    entity.VisitUserEmail = reader.IsDBNull(5) ? string.Empty : reader.GetString(5);
                    entity.VisitIP = reader.IsDBNull(6) ? string.Empty : reader.GetString(6);
                    // A NULL VisitTime becomes the time of this read, not a stored value.
                    entity.VisitTime = reader.IsDBNull(7) ? DateTime.Now : reader.GetDateTime(7);
                }
            }
            return entity;
        }
        #endregion

        #region 获取对象列表 分页以后的 以及排好序的个数
        /// <summary>
        /// A null or empty strWhere counts every row. Otherwise the text follows WHERE verbatim:
        /// "ContentID = 5" gives SELECT Count(*) FROM log_contentvisit WHERE ContentID = 5.
        /// </summary>
        internal int GetListCount(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     Count(*)");
            strSql.Append(" FROM");
            strSql.Append("     log_contentvisit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            return int.Parse(MySQLPlus.ExecuteScalar(strSql).ToString());
        }
        #endregion

        #region 获取对象列表 全部的
        /// <summary>
        /// Calls strWhere.Trim(), so a null condition throws NullReferenceException here, while
        /// GetListCount accepts null. Results always come newest first by VisitTime, with no row
        /// limit.
        /// </summary>
        internal IList<ContentVisitEntity> GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ContentVisitID, ContentID, ContentType, VisitUserID, VisitUserName, VisitUserEmail, VisitIP, VisitTime");
            strSql.Append(" FROM log_contentvisit ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ORDER BY VisitTime DESC");
            List<ContentVisitEntity> list = new List<ContentVisitEntity>();
            using (MySqlDataReader reader = MySQLPlus.ExecuteReader(strSql))
            {
                ContentVisitEntity entity;
                while (reader.Read())
                {
                    entity = new ContentVisitEntity();
                    entity.ContentVisitID = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                    entity.ContentID = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(reader.IsDBNull(2) ? 0 : reader.GetInt32(2));
                    entity.VisitUserID = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                    entity.VisitUserName = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
                    entity.VisitUserEmail = reader.IsDBNull(5) ? string.Empty : reader.GetString(5);
                    entity.VisitIP = reader.IsDBNull(6) ? string.Empty : reader.GetString(6);
                    entity.VisitTime = reader.IsDBNull(7) ? DateTime.Now : reader.GetDateTime(7);
                    list.Add(entity);
                }
            }
            return list;
        }
        #endregion

        #region 获取对象列表 只返回Top几个
        /// <summary>
        /// Returns at most Top rows, using the caller's ORDER BY text or VisitTime DESC when
        /// filedOrder is null or empty. Like GetList(strWhere), a null strWhere throws at Trim.
        /// </summary>
        internal IList<ContentVisitEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            strSql.Append("     ContentVisitID, ContentID, ContentType, VisitUserID, VisitUserName, VisitUserEmail, VisitIP, VisitTime");
            strSql.Append(" FROM");
            strSql.Append("     log_contentvisit");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            if (!string.IsNullOrEmpty(filedOrder))
            {
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY VisitTime DESC");
            } if (Top > 0)
            {
                // Top 10 gives LIMIT 0,10. Top of 0 or less adds no LIMIT and returns every match.
                strSql.AppendFormat("   LIMIT 0,{0}", Top);
            }
            List<ContentVisitEntity> list = new List<ContentVisitEntity>();
            using (MySqlDataReader reader = MySQLPlus.ExecuteReader(strSql))
            {
                ContentVisitEntity entity;
                while (reader.Read())
                {
                    entity = new ContentVisitEntity();
                    entity.ContentVisitID = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                    entity.ContentID = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(reader.IsDBNull(2) ? 0 : reader.GetInt32(2));
                    entity.VisitUserID = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                    entity.VisitUserName = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
                    entity.VisitUserEmail = reader.IsDBNull(5) ? string.Empty : reader.GetString(5);
                    entity.VisitIP = reader.IsDBNull(6) ? string.Empty : reader.GetString(6);
                    entity.VisitTime = reader.IsDBNull(7) ? DateTime.Now : reader.GetDateTime(7);
                    list.Add(entity);
                }
            }
            return list;
        }
        #endregion

        #region 获取对象列表 分页的 以及排好序的
        /// <summary>
        /// The only read that selects Address and Address2, so VisitTime moves to index 9 here.
        /// Null or empty strWhere and filedOrder are both accepted and fall back to no filter and
        /// VisitTime DESC.
        /// </summary>
        internal IList<ContentVisitEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     ContentVisitID, ContentID, ContentType, VisitUserID, VisitUserName, VisitUserEmail, VisitIP, Address, Address2, VisitTime");
            strSql.Append(" FROM");
            strSql.Append("     log_contentvisit");

            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            if (!string.IsNullOrEmpty(filedOrder))
            {
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY VisitTime DESC");
            }
            if (PageIndex != 0 && PageSize != 0)
            {
                // PageIndex is 1-based: PageIndex 3 with PageSize 20 gives LIMIT 40,20, which is
                // rows 41 to 60. If either value is 0, no LIMIT is added and every match is
                // returned.
                strSql.AppendFormat("   LIMIT {0},{1}", (PageIndex - 1) * PageSize, PageSize);
            }
            ContentVisitEntity entity;
            List<ContentVisitEntity> list = new List<ContentVisitEntity>();
            using (MySqlDataReader reader = MySQLPlus.ExecuteReader(strSql))
            {
                while (reader.Read())
                {
                    entity = new ContentVisitEntity();
                    entity.ContentVisitID = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                    entity.ContentID = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(reader.IsDBNull(2) ? 0 : reader.GetInt32(2));
                    entity.VisitUserID = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                    entity.VisitUserName = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
                    entity.VisitUserEmail = reader.IsDBNull(5) ? string.Empty : reader.GetString(5);
                    entity.VisitIP = reader.IsDBNull(6) ? string.Empty : reader.GetString(6);
                    // These two columns are read only in this query, at indices 7 and 8.
                    entity.Address = reader.IsDBNull(7) ? string.Empty : reader.GetString(7);
                    entity.Address2 = reader.IsDBNull(8) ? string.Empty : reader.GetString(8);
                    entity.VisitTime = reader.IsDBNull(9) ? DateTime.Now : reader.GetDateTime(9);
                    list.Add(entity);
                }
            }
            return list;
        }
        #endregion
    }
}
