/*
 * Keeps one log_views row of view counters per content item, identified by the pair ContentType
 * and ContentID, and moves those rows to and from ViewEntity through MySQLPlus. Exists and
 * GetEntity look a row up by that pair, while Update and Delete address rows by the ViewID key the
 * database generates. Insert adds a row only when none exists for the pair, and its return value
 * shows whether it did, so callers can tell a fresh row from an existing one. Each counter has a
 * companion timestamp column; all of them are written exactly as the entity carries them, and no
 * counting happens here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralrotix.Utility;
using MySql.Data.MySqlClient;
using Ralrotix.Log.Entities;

namespace Ralrotix.Log.Repositories
{
    /// <summary>
    /// Holds no fields; each method builds and runs its own statements, so an instance carries
    /// nothing between calls.
    /// </summary>
    internal sealed class ViewRepository
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="ContentID"></param>
        /// <returns></returns>
        internal bool Exists(Ralrotix.Utility.ContentEnum.ContentTypeEnum ContentType, int ContentID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     COUNT(1)");
            strSql.Append(" FROM");
            strSql.Append("     log_views");
            strSql.Append(" WHERE");
            // Matches on both ContentType and ContentID; the same ContentID under another
            // ContentType counts as a different item.
            strSql.Append("     ContentType = ?ContentType");
            strSql.Append("     AND ContentID = ?ContentID");
            MySqlParameter[] parameters = {
                    new MySqlParameter("?ContentType", MySqlDbType.Int32),	
                    new MySqlParameter("?ContentID", MySqlDbType.Int32)
                                          };
            // The enum is bound as its int value, matching how Insert stores it.
            parameters[0].Value = (int)ContentType;
            parameters[1].Value = ContentID;
            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString()) > 0;

        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        internal int Insert(ViewEntity entity)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" INSERT INTO log_views(");
            strSql.Append(" ContentType, ContentID, View, DayView, DayViewTime, WeekView, WeekViewTime, MouthView, MouthViewTime, YearView, YearViewTime");
            // INSERT ... SELECT from DUAL with a NOT EXISTS guard puts the duplicate check and the
            // insert in one statement, instead of a separate Exists call followed by an INSERT.
            strSql.Append(" ) SELECT");
            strSql.Append(" ?ContentType, ?ContentID, ?View, ?DayView, ?DayViewTime, ?WeekView, ?WeekViewTime, ?MouthView, ?MouthViewTime, ?YearView, ?YearViewTime");
            strSql.Append(" FROM DUAL");
            strSql.Append(" WHERE NOT EXISTS (");
            strSql.Append(" SELECT *");
            strSql.Append(" FROM log_views");
            // ?ContentType and ?ContentID appear twice, once as values and once in the guard; a
            // named parameter can be referenced more than once and binds the same value each time.
            strSql.Append(" WHERE ContentType = ?ContentType AND ContentID = ?ContentID");
            strSql.Append(" );");
            // ROW_COUNT() is 0 when the guard suppressed the insert, and then 0 is returned
            // instead of LAST_INSERT_ID, which would still hold the ID of an earlier insert on
            // this connection; otherwise the new ViewID comes back.
            strSql.Append(" SELECT IF(ROW_COUNT() > 0, LAST_INSERT_ID(), 0);");
            // ViewID has no parameter because the database assigns it.
            MySqlParameter[] parameters ={
                    new MySqlParameter("?ContentType", MySqlDbType.Int32),	
                    new MySqlParameter("?ContentID", MySqlDbType.Int32),
                    new MySqlParameter("?View",MySqlDbType.Int32),
                    new MySqlParameter("?DayView",MySqlDbType.Int32),
                    new MySqlParameter("?DayViewTime",MySqlDbType.DateTime),
                    new MySqlParameter("?WeekView",MySqlDbType.Int32),
                    new MySqlParameter("?WeekViewTime",MySqlDbType.DateTime),
                    new MySqlParameter("?MouthView",MySqlDbType.Int32),
                    new MySqlParameter("?MouthViewTime",MySqlDbType.DateTime),
                    new MySqlParameter("?YearView",MySqlDbType.Int32),
                    new MySqlParameter("?YearViewTime",MySqlDbType.DateTime),
                    
                                         };
            parameters[0].Value = (int)entity.ContentType;
            parameters[1].Value = entity.ContentID;
            parameters[2].Value = entity.View;
            parameters[3].Value = entity.DayView;
            // Each counter and its timestamp are written as supplied by the entity; nothing here
            // derives or resets them.
            parameters[4].Value = entity.DayViewTime;
            parameters[5].Value = entity.WeekView;
            parameters[6].Value = entity.WeekViewTime;
            parameters[7].Value = entity.MouthView;
            parameters[8].Value = entity.MouthViewTime;
            parameters[9].Value = entity.YearView;
            parameters[10].Value = entity.YearViewTime;
            // Example: inserting a row for ContentID 15 returns the new ViewID, say 41; a second
            // insert with the same ContentType and ContentID returns 0 and leaves the first row
            // untouched.
            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString());

        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        internal bool Delete(params int[] ViewID)
        {
            // No ids means false and no query.
            if (ViewID.Length == 0)
            {
                return false;
            }
            // Builds "(id,id,...)": the loop leaves a trailing comma, for example "(4,9,", which
            // shortening Length by one removes before the closing bracket gives "(4,9)".
            StringBuilder IDs = new StringBuilder("(");
            foreach (int id in ViewID)
            {
                IDs.AppendFormat("{0},", id.ToString());
            }
            if (IDs.Length > 1)
            {
                IDs.Length = IDs.Length - 1;
            }
            IDs.Append(")");
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" DELETE FROM log_views");
            // Deletes by ViewID, not by the content pair used in Exists and GetEntity; callers
            // holding only the pair must first read the entity to learn its ViewID.
            strSql.AppendFormat(" WHERE ViewID IN {0}", IDs.ToString());
            // True when any listed row was deleted.
            return MySQLPlus.ExecuteNonQuery(strSql) > 0;
        }


        /// <summary>
        /// 更新一条数据 
        /// </summary>
        internal bool Update(ViewEntity entity)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" UPDATE log_views SET ");
            // ContentType and ContentID are overwritten too, so an entity whose pair was changed
            // moves the row to another content item; Insert's NOT EXISTS guard plays no part here.
            strSql.Append(" ContentType = ?ContentType,");
            strSql.Append(" ContentID = ?ContentID,");
            strSql.Append(" View = ?View,");
            strSql.Append(" DayView = ?DayView,");
            strSql.Append(" DayViewTime = ?DayViewTime,");
            strSql.Append(" WeekView = ?WeekView,");
            strSql.Append(" WeekViewTime = ?WeekViewTime,");
            strSql.Append(" MouthView = ?MouthView,");
            strSql.Append(" MouthViewTime = ?MouthViewTime,");
            strSql.Append(" YearView = ?YearView,");
            strSql.Append(" YearViewTime = ?YearViewTime");
            // The row is found by ViewID alone, so entity.ViewID must hold a key read back from
            // the database, for example through GetEntity.
            strSql.Append(" WHERE ViewID = ?ViewID ");
            // Parameters are matched to placeholders by name, so their order in this array need
            // not follow the SET list; only the Value indexes below must line up with this array.
            MySqlParameter[] parameters ={
                    new MySqlParameter("?ViewID", MySqlDbType.Int32),	
                    new MySqlParameter("?ContentType", MySqlDbType.Int32),	
                    new MySqlParameter("?ContentID", MySqlDbType.Int32),
                    new MySqlParameter("?View",MySqlDbType.Int32),
                    new MySqlParameter("?DayView",MySqlDbType.Int32),
                    new MySqlParameter("?DayViewTime",MySqlDbType.DateTime),
                    new MySqlParameter("?WeekView",MySqlDbType.Int32),
                    new MySqlParameter("?WeekViewTime",MySqlDbType.DateTime),
                    new MySqlParameter("?MouthView",MySqlDbType.Int32),
                    new MySqlParameter("?MouthViewTime",MySqlDbType.DateTime),
                    new MySqlParameter("?YearView",MySqlDbType.Int32),
                    new MySqlParameter("?YearViewTime",MySqlDbType.DateTime)
                         };
            parameters[0].Value = entity.ViewID;
            parameters[1].Value = (int)entity.ContentType;
            parameters[2].Value = entity.ContentID;
            parameters[3].Value = entity.View;
            parameters[4].Value = entity.DayView;
            parameters[5].Value = entity.DayViewTime;
            parameters[6].Value = entity.WeekView;
            parameters[7].Value = entity.WeekViewTime;
            parameters[8].Value = entity.MouthView;
            parameters[9].Value = entity.MouthViewTime;
            parameters[10].Value = entity.YearView;
            parameters[11].Value = entity.YearViewTime;
            // Returns whether the server reported any affected row.
            return MySQLPlus.ExecuteNonQuery(strSql, parameters) > 0;
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        internal ViewEntity GetEntity(Ralrotix.Utility.ContentEnum.ContentTypeEnum ContentType, int ContentID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     ViewID, ContentType, ContentID, View, DayView, DayViewTime, WeekView, WeekViewTime, MouthView, MouthViewTime, YearView, YearViewTime");
            strSql.Append(" FROM log_views ");
            strSql.Append(" WHERE ContentType = ?ContentType");
            strSql.Append("     AND ContentID = ?ContentID");
            MySqlParameter[] parameters = {
                    new MySqlParameter("?ContentType", MySqlDbType.Int32),	
                    new MySqlParameter("?ContentID", MySqlDbType.Int32)
                                          };
            parameters[0].Value = (int)ContentType;
            parameters[1].Value = ContentID;

            // Remains null when the pair has no row.
            ViewEntity entity = null;
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql, parameters))
            {
                // Only the first row is read; Insert's guard keeps one row per pair, so at most
                // one is expected.
                if (dr.Read())
                {
                    entity = new ViewEntity();
                    // Columns are read by position, so these indexes follow the SELECT list above;
                    // reordering it means renumbering every getter.
                    entity.ViewID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    // A NULL ContentType becomes enum value 0 through the cast.
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(1) ? 0 : dr.GetInt32(1));
                    entity.ContentID = dr.IsDBNull(2) ? 0 : dr.GetInt32(2);
                    entity.View = dr.IsDBNull(3) ? 0 : dr.GetInt32(3);
                    entity.DayView = dr.IsDBNull(4) ? 0 : dr.GetInt32(4);
                    // NULL timestamps are replaced by the local time at the moment of reading, so
                    // they are not stable across reads.
                    entity.DayViewTime = dr.IsDBNull(5) ? DateTime.Now : dr.GetDateTime(5);
                    entity.WeekView = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    entity.WeekViewTime = dr.IsDBNull(7) ? DateTime.Now : dr.GetDateTime(7);
                    entity.MouthView = dr.IsDBNull(8) ? 0 : dr.GetInt32(8);
                    entity.MouthViewTime = dr.IsDBNull(9) ? DateTime.Now : dr.GetDateTime(9);
                    entity.YearView = dr.IsDBNull(10) ? 0 : dr.GetInt32(10);
                    entity.YearViewTime = dr.IsDBNull(11) ? DateTime.Now : dr.GetDateTime(11);
                }
            }
            return entity;
        }


        /// <summary>
        /// 获得数据列表
        /// </summary>
        internal int GetListCount(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     Count(*)");
            strSql.Append(" FROM");
            strSql.Append("     log_views");
            // A null or empty strWhere counts every row.
            if (!string.IsNullOrEmpty(strWhere))
            {
                // strWhere is raw SQL appended after WHERE, for example "ContentType = 1".
                strSql.Append(" WHERE " + strWhere);
            }
            return int.Parse(MySQLPlus.ExecuteScalar(strSql).ToString());
        }


        /// <summary>
        /// 获得数据列表
        /// </summary>
        internal IList<ViewEntity> GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     ViewID, ContentType, ContentID, View, DayView, DayViewTime, WeekView, WeekViewTime, MouthView, MouthViewTime, YearView, YearViewTime");
            strSql.Append(" FROM log_views ");
            // strWhere must not be null here, since Trim is called on it; blank text is treated as
            // no filter.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            // Highest ViewID first.
            strSql.Append(" ORDER BY ViewID DESC");
            List<ViewEntity> list = new List<ViewEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {
                while (dr.Read())
                {
                    ViewEntity entity = new ViewEntity();
                    // Same positional mapping as GetEntity; keep it in step with the SELECT list.
                    entity.ViewID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(1) ? 0 : dr.GetInt32(1));
                    entity.ContentID = dr.IsDBNull(2) ? 0 : dr.GetInt32(2);
                    entity.View = dr.IsDBNull(3) ? 0 : dr.GetInt32(3);
                    entity.DayView = dr.IsDBNull(4) ? 0 : dr.GetInt32(4);
                    entity.DayViewTime = dr.IsDBNull(5) ? DateTime.Now : dr.GetDateTime(5);
                    entity.WeekView = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    entity.WeekViewTime = dr.IsDBNull(7) ? DateTime.Now : dr.GetDateTime(7);
                    entity.MouthView = dr.IsDBNull(8) ? 0 : dr.GetInt32(8);
                    entity.MouthViewTime = dr.IsDBNull(9) ? DateTime.Now : dr.GetDateTime(9);
                    entity.YearView = dr.IsDBNull(10) ? 0 : dr.GetInt32(10);
                    entity.YearViewTime = dr.IsDBNull(11) ? DateTime.Now : dr.GetDateTime(11);

                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        internal IList<ViewEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            strSql.Append("     ViewID, ContentType, ContentID, View, DayView, DayViewTime, WeekView, WeekViewTime, MouthView, MouthViewTime, YearView, YearViewTime");
            strSql.Append(" FROM log_views ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            if (!string.IsNullOrEmpty(filedOrder))
            {
                // filedOrder is raw SQL such as "View DESC"; null or empty falls back to ViewID
                // DESC.
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY ViewID DESC");
            }
            if (Top > 0)
            {
                // Top 5 gives LIMIT 0,5; a Top of zero or below adds no limit.
                strSql.AppendFormat(" LIMIT 0,{0} ", Top);
            }

            List<ViewEntity> list = new List<ViewEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {
                while (dr.Read())
                {
                    ViewEntity entity = new ViewEntity();
                    entity.ViewID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(1) ? 0 : dr.GetInt32(1));
                    entity.ContentID = dr.IsDBNull(2) ? 0 : dr.GetInt32(2);
                    entity.View = dr.IsDBNull(3) ? 0 : dr.GetInt32(3);
                    entity.DayView = dr.IsDBNull(4) ? 0 : dr.GetInt32(4);
                    entity.DayViewTime = dr.IsDBNull(5) ? DateTime.Now : dr.GetDateTime(5);
                    entity.WeekView = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    entity.WeekViewTime = dr.IsDBNull(7) ? DateTime.Now : dr.GetDateTime(7);
                    entity.MouthView = dr.IsDBNull(8) ? 0 : dr.GetInt32(8);
                    entity.MouthViewTime = dr.IsDBNull(9) ? DateTime.Now : dr.GetDateTime(9);
                    entity.YearView = dr.IsDBNull(10) ? 0 : dr.GetInt32(10);
                    entity.YearViewTime = dr.IsDBNull(11) ? DateTime.Now : dr.GetDateTime(11);

                    list.Add(entity);
                }
            }
            return list;
        }
        internal IList<ViewEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            strSql.Append("     ViewID, ContentType, ContentID, View, DayView, DayViewTime, WeekView, WeekViewTime, MouthView, MouthViewTime, YearView, YearViewTime");
            strSql.Append(" FROM log_views ");
            // IsNullOrEmpty here accepts a null strWhere, unlike the Trim-based overloads.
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
                strSql.Append(" ORDER BY ViewID DESC");
            }
            // PageIndex and PageSize must both be non-zero for paging; otherwise every matching
            // row is returned.
            if (PageIndex != 0 && PageSize != 0)
            {
                // PageIndex counts from 1: page 2 of size 10 yields LIMIT 10,10, rows 11 to 20.
                strSql.AppendFormat("   LIMIT {0},{1}", (PageIndex - 1) * PageSize, PageSize);
            }
            List<ViewEntity> list = new List<ViewEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {
                while (dr.Read())
                {
                    ViewEntity entity = new ViewEntity();
                    // Same column-by-position mapping as GetEntity; the SELECT list order and
                    // these indexes must change together.
                    entity.ViewID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(1) ? 0 : dr.GetInt32(1));
                    entity.ContentID = dr.IsDBNull(2) ? 0 : dr.GetInt32(2);
                    entity.View = dr.IsDBNull(3) ? 0 : dr.GetInt32(3);
                    entity.DayView = dr.IsDBNull(4) ? 0 : dr.GetInt32(4);
                    entity.DayViewTime = dr.IsDBNull(5) ? DateTime.Now : dr.GetDateTime(5);
                    entity.WeekView = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    entity.WeekViewTime = dr.IsDBNull(7) ? DateTime.Now : dr.GetDateTime(7);
                    entity.MouthView = dr.IsDBNull(8) ? 0 : dr.GetInt32(8);
                    entity.MouthViewTime = dr.IsDBNull(9) ? DateTime.Now : dr.GetDateTime(9);
                    entity.YearView = dr.IsDBNull(10) ? 0 : dr.GetInt32(10);
                    entity.YearViewTime = dr.IsDBNull(11) ? DateTime.Now : dr.GetDateTime(11);

                    list.Add(entity);
                }
            }
            return list;

        }
    }
}
