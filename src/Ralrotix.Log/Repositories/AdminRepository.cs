/*
 * Reads and writes log_admins rows through the MySQLPlus helper, mapping each row to and from
 * AdminEntity. Each method builds its SQL in a StringBuilder and binds values as named
 * ?-parameters where it has any. It then makes one MySQLPlus call: ExecuteScalar for counts and
 * new IDs, ExecuteNonQuery for deletes and updates, ExecuteReader for reads. Insert first calls
 * the parameter-array Exists to skip duplicate operation text, so those two methods must agree on
 * parameter naming. The list methods take caller-written WHERE and ORDER BY fragments as raw SQL
 * and copy every reader column into a fresh entity, substituting defaults for NULLs.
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
    internal sealed partial class AdminRepository
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="AdminID"></param>
        /// <returns></returns>
        internal bool Exists(int AdminID)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts rows with the given AdminID; the ?Id placeholder is bound by name to the
            // single parameter below, and any count above zero means the row exists.
            strSql.Append("SELECT COUNT(1) FROM log_admins where AdminID=?Id ;");
            MySqlParameter[] parameters ={
					new MySqlParameter("?Id", MySqlDbType.Int32,11),			};
            parameters[0].Value = AdminID;
            // The scalar comes back as an object, so it is turned into a string and parsed; a
            // count of 0 yields false.
            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString()) > 0;
        }

        /// <summary>
        /// 是否存在各列都等于同名参数的记录
        /// </summary>
        /// <param name="parameters">以列名命名的参数，如 ?OperationContent</param>
        /// <returns></returns>
        internal bool Exists(MySqlParameter[] parameters)
        {
            StringBuilder strSql = new StringBuilder();
            // The always-true 1 = 1 lets every following condition start with AND without tracking
            // which one is first; with an empty array no condition is added and the whole table is
            // counted.
            strSql.Append("SELECT COUNT(1) FROM log_admins WHERE 1 = 1");
            foreach (MySqlParameter parameter in parameters)
            {
                // Each parameter's name without its leading '?' becomes the column name, so
                // ?OperationContent yields " AND OperationContent = ?OperationContent"; callers
                // must therefore name parameters after real log_admins columns.
                strSql.AppendFormat(" AND {0} = {1}", parameter.ParameterName.TrimStart('?'), parameter.ParameterName);
            }
            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString()) > 0;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        internal int Insert(AdminEntity entity)
        {
            // The duplicate check looks at operation text alone: a row with the same
            // OperationContent blocks the insert whatever its UserID, AdminType or CreatedTime.
            MySqlParameter[] parameters ={
					new MySqlParameter("?OperationContent", MySqlDbType.VarChar),			
            };
            parameters[0].Value = entity.OperationContent;
            if (Exists(parameters))
            {
                // 0 signals that nothing was inserted; real AdminID values come from
                // LAST_INSERT_ID below.
                return 0;
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO log_admins(");
            strSql.Append("UserID,AdminType,OperationContent,CreatedTime");
            strSql.Append(") VALUES(");
            strSql.Append("?UserID,?AdminType,?OperationContent,?CreatedTime");
            strSql.Append(") ;");
            // LAST_INSERT_ID is per connection, so running it in the same batch as the INSERT
            // makes the scalar result the AdminID just generated for this row.
            strSql.Append("SELECT LAST_INSERT_ID();");
            // The array is rebuilt for the insert; AdminID is not among the columns, so the
            // database assigns it.
            parameters = new MySqlParameter[] {
					new MySqlParameter("?UserID", MySqlDbType.Int32,11),
					new MySqlParameter("?AdminType", MySqlDbType.Int32,11),
					new MySqlParameter("?OperationContent", MySqlDbType.VarChar),
					new MySqlParameter("?CreatedTime", MySqlDbType.DateTime)};

            parameters[0].Value = entity.UserID;
            // The enum is stored as its underlying int and cast back when rows are read.
            parameters[1].Value = (int)entity.AdminType;
            parameters[2].Value = entity.OperationContent;
            parameters[3].Value = entity.CreatedTime;

            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString());
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        internal bool Delete(params int[] AdminID)
        {
            // An empty argument list returns false before any SQL is built, which also keeps the
            // IN list from becoming ().
            if (AdminID.Length == 0)
            {
                return false;
            }
            // Builds the IN list by hand: for ids 3 and 7 the builder holds "(3,7," after the
            // loop, shortening Length by one cuts the trailing comma, and the closing bracket
            // gives "(3,7)".
            StringBuilder IDs = new StringBuilder("(");
            foreach (int id in AdminID)
            {
                IDs.AppendFormat("{0},", id.ToString());
            }
            if (IDs.Length >1)
            {
                IDs.Length = IDs.Length - 1;
            }
            IDs.Append(")");
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from log_admins ");
            // The ids are ints formatted as text, so the list holds only numbers and commas and is
            // inlined without parameters.
            strSql.AppendFormat(" where AdminID in {0}",IDs.ToString());
            // True when at least one listed row was removed; ids with no matching row are simply
            // not matched by IN.
            return MySQLPlus.ExecuteNonQuery(strSql) > 0;
        }


        /// <summary>
        /// 更新一条数据
        /// </summary>
        internal bool Update(AdminEntity entity)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE log_admins SET ");
            // AdminID is set to itself through the same ?AdminID used in the WHERE clause, so the
            // key does not change.
            strSql.Append("AdminID = ?AdminID,");
            strSql.Append("UserID = ?UserID,");
            strSql.Append("AdminType = ?AdminType,");
            strSql.Append("OperationContent = ?OperationContent,");
            strSql.Append("CreatedTime = ?CreatedTime ");
            strSql.Append(" WHERE AdminID = ?AdminID ");
            MySqlParameter[] parameters = {
					new MySqlParameter("?AdminID", MySqlDbType.Int32,11),
					new MySqlParameter("?UserID", MySqlDbType.Int32,11),
					new MySqlParameter("?AdminType", MySqlDbType.Int32,11),
					new MySqlParameter("?OperationContent", MySqlDbType.VarChar,65535),
					new MySqlParameter("?CreatedTime", MySqlDbType.DateTime)};
            parameters[0].Value = entity.AdminID;
            parameters[1].Value = entity.UserID;
            parameters[2].Value = (int)entity.AdminType;
            parameters[3].Value = entity.OperationContent;
            parameters[4].Value = entity.CreatedTime;

            // Returns whether the server reported any affected row for that AdminID.
            return MySQLPlus.ExecuteNonQuery(strSql, parameters) > 0;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        internal AdminEntity GetEntity(int AdminID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT AdminID,UserID,AdminType,OperationContent,CreatedTime  ");
            strSql.Append(" FROM log_admins ");
            strSql.Append(" WHERE AdminID = ?AdminID ");
            MySqlParameter[] parameters = {
					new MySqlParameter("?AdminID", MySqlDbType.Int32,11)			};
            parameters[0].Value = AdminID;

            // Stays null when no row has this AdminID, so callers must check for null.
            AdminEntity entity = null;
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql, parameters))
            {
                if (dr.Read())
                {

                    entity = new AdminEntity();
                    // NULL columns become defaults: 0 for numbers (for AdminType that is the
                    // enum's value 0 after the cast) and an empty string for text.
                    entity.AdminID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.AdminType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(2) ? 0 : dr.GetInt32(2));
                    entity.OperationContent = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    // A NULL CreatedTime is replaced by the local time at the moment of reading,
                    // so such a row shows a different time on each read.
                    entity.CreatedTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);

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
            strSql.Append("SELECT Count(*) FROM log_admins ");
            // Both null and empty count every row.
            if (!string.IsNullOrEmpty(strWhere))
            {
                // strWhere is appended verbatim as SQL, so it must be a complete condition without
                // the WHERE keyword, such as "UserID = 5".
                strSql.Append(" WHERE " + strWhere);
            }

            return int.Parse(MySQLPlus.ExecuteScalar(strSql).ToString());

        }


        /// <summary>
        /// 获得数据列表
        /// </summary>
        internal IList<AdminEntity> GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT AdminID,UserID,AdminType,OperationContent,CreatedTime  ");
            strSql.Append(" FROM log_admins ");
            // Unlike GetListCount, strWhere.Trim() needs a non-null string; whitespace-only input
            // is treated as no condition.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            // Newest entries come first; this overload takes no caller-chosen order.
            strSql.Append(" ORDER BY CreatedTime DESC");
            List<AdminEntity> list = new List<AdminEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {
                while (dr.Read())
                {
                    AdminEntity entity = new AdminEntity();
                    entity.AdminID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.AdminType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(2) ? 0 : dr.GetInt32(2));
                    entity.OperationContent = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    entity.CreatedTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);

                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        internal IList<AdminEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT ");
            strSql.Append(" AdminID,UserID,AdminType,OperationContent,CreatedTime  ");
            strSql.Append(" FROM log_admins ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            if (!string.IsNullOrEmpty(filedOrder))
            {
                // filedOrder is raw SQL such as "AdminID ASC"; when it is null or empty, rows fall
                // back to newest CreatedTime first.
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY CreatedTime DESC");
            }
            if (Top > 0)
            {
                // A Top of 10 yields LIMIT 0,10, the first ten rows after sorting; zero or a
                // negative Top adds no LIMIT and returns all matches.
                strSql.AppendFormat(" LIMIT 0,{0} ", Top);
            }

            List<AdminEntity> list = new List<AdminEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {
                while (dr.Read())
                {
                    AdminEntity entity = new AdminEntity();
                    entity.AdminID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.AdminType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(2) ? 0 : dr.GetInt32(2));
                    entity.OperationContent = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    entity.CreatedTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);

                    list.Add(entity);
                }
            }
            return list;
        }
        internal IList<AdminEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT AdminID,UserID,AdminType,OperationContent,CreatedTime  ");
            strSql.Append(" FROM log_admins ");
            // This overload checks with IsNullOrEmpty, so a null strWhere is accepted here.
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
                strSql.Append(" ORDER BY CreatedTime DESC");
            }
            // Paging is skipped unless both values are non-zero, in which case every match is
            // returned.
            if (PageIndex != 0 && PageSize != 0)
            {
                // PageIndex is 1-based: page 3 with PageSize 20 gives LIMIT 40,20, rows 41 to 60
                // in sort order.
                strSql.AppendFormat("   LIMIT {0},{1}", (PageIndex - 1) * PageSize, PageSize);
            }
            List<AdminEntity> list = new List<AdminEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {

                while (dr.Read())
                {
                    AdminEntity entity = new AdminEntity();
                    entity.AdminID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.AdminType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(2) ? 0 : dr.GetInt32(2));
                    entity.OperationContent = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    entity.CreatedTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);

                    list.Add(entity);
                }
            }
            return list;

        }
    }
}
