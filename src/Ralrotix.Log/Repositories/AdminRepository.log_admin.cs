/*
 * Reads and writes rows of the log_admin table as AdminEntity objects, building each SQL statement
 * as text and running it through MySQLPlus. Insert, Update and GetEntity pass values as ?-prefixed
 * MySqlParameter objects. Delete writes the ids straight into an IN list, and the count and list
 * queries append caller-supplied WHERE and ORDER BY text as written. GetEntity and the three
 * GetList overloads share one reader mapping by column ordinal that turns NULL columns into 0, an
 * empty string or the value of Utils.GetDateTime(). Two GetList overloads inner-join user_users on
 * UserID, so log rows with no matching user are left out of their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ralrotix.Utility;
using MySql.Data.MySqlClient;
using System.Data;
using Ralrotix.Log.Entities;

namespace Ralrotix.Log.Repositories
{
   /// <summary>
   /// Has no fields, so each call builds and runs its own statement and shares nothing with other
   /// calls.
   /// </summary>
   internal sealed class AdminRepository
    {
        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
       internal int Insert(AdminEntity entity)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" INSERT INTO log_admin(");
            strSql.Append(" UserID,AdminType,OperationContent,CreatedTime");
            // INSERT ... SELECT with bare parameters inserts exactly one row, the same as a VALUES
            // clause.
            strSql.Append(" ) SELECT");
            strSql.Append(" ?UserID,?AdminType,?OperationContent,?CreatedTime;");
            // Both statements go in one batch, so the scalar result comes from this SELECT, and
            // LAST_INSERT_ID() reads the AdminID generated by the insert just before it.
            strSql.Append(" SELECT LAST_INSERT_ID();");
            // The parameter order must match the index assignments below, because values are set
            // by position and not by name.
            MySqlParameter[] parameters = {
				        new MySqlParameter("?UserID",MySqlDbType.Int32),
                        new MySqlParameter("?AdminType",MySqlDbType.Int32),
                        new MySqlParameter("?OperationContent",MySqlDbType.VarChar,255),
                        new MySqlParameter("?CreatedTime",MySqlDbType.DateTime)};
            parameters[0].Value = entity.UserID;
            parameters[1].Value = entity.AdminType;
            parameters[2].Value = entity.OperationContent;
            parameters[3].Value = entity.CreatedTime;
            object obj = MySQLPlus.ExecuteScalar(strSql, parameters);
            // The new id arrives as a boxed object, so it is turned to text and parsed; a result
            // that is not an integer would make Parse throw.
            return Int32.Parse(obj.ToString());
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="AdminID"></param>
        /// <returns></returns>
        internal bool Delete(params int[] AdminID)
        {
            // With no ids the statement would end in an empty IN (), so the method returns false
            // without calling the database.
            if (AdminID.Length == 0)
            {
                return false;
            }
            // Builds the IN list from the ids, for example ids 5 and 7 give "(5,7)"; duplicate ids
            // only repeat inside the list.
            StringBuilder sb = new StringBuilder("(");
            foreach (int v in AdminID)
            {
                sb.AppendFormat("{0},", v.ToString());
            }
            // Drops the trailing comma left by the loop; the array is known to be non-empty here,
            // so the length is always above 1.
            if (sb.Length > 1)
            {
                sb.Length = sb.Length - 1;
            }
            sb.Append(")");
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" DELETE FROM log_admin");
            strSql.AppendFormat(" WHERE AdminID IN {0}", sb.ToString());
            // Returns true when at least one listed id matched a row, even if other ids matched
            // nothing.
            return MySQLPlus.ExecuteNonQuery(strSql) > 0;
        }
        /// <summary>
        /// Overwrites every column of the row whose AdminID equals entity.AdminID and returns false
        /// when no row was reported as affected.
        /// </summary>
        internal bool Update(AdminEntity entity)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" UPDATE log_admin SET ");
            strSql.Append(" UserID = ?UserID,");
            strSql.Append(" AdminType = ?AdminType,");
            strSql.Append(" OperationContent = ?OperationContent,");
            strSql.Append(" CreatedTime = ?CreatedTime");
            strSql.Append(" WHERE AdminID = ?AdminID ");
            // AdminID comes first here, unlike in Insert, so the indexes below are shifted by one
            // against Insert's.
            MySqlParameter[] parameters = { 
				        new MySqlParameter("?AdminID",MySqlDbType.Int32),
				        new MySqlParameter("?UserID",MySqlDbType.Int32),
                        new MySqlParameter("?AdminType",MySqlDbType.Int32),
                        new MySqlParameter("?OperationContent",MySqlDbType.VarChar,255),
                        new MySqlParameter("?CreatedTime",MySqlDbType.DateTime)};
            parameters[0].Value = entity.AdminID;
            parameters[1].Value = entity.UserID;
            parameters[2].Value = entity.AdminType;
            parameters[3].Value = entity.OperationContent;
            parameters[4].Value = entity.CreatedTime;
            return MySQLPlus.ExecuteNonQuery(strSql, parameters) > 0;
        }

        /// <summary>
        /// 根据id得到实体
        /// </summary>
        /// <param name="AdminID"></param>
        /// <returns></returns>
        internal AdminEntity GetEntity(int AdminID)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT AdminID, UserID, AdminType, OperationContent, CreatedTime");
            strSql.Append(" FROM log_admin ");
            strSql.Append(" WHERE AdminID = ?AdminID");
            MySqlParameter[] parameters = { 
				        new MySqlParameter("?AdminID",MySqlDbType.Int32)};
            parameters[0].Value = AdminID;
            // Stays null when no row has the given id, so callers must check the result for null.
            AdminEntity entity = null;
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql, parameters))
            {
                // Only the first row is read; AdminID is matched for equality, so at most one row
                // is expected.
                if (dataReader.Read())
                {
                    // Ordinals 0 to 4 follow the column order of the SELECT above, so reordering
                    // those columns would map values to the wrong properties.
                    entity = new AdminEntity
                    {
                        AdminID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        UserID = dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1),
                        AdminType = (ContentEnum.ContentTypeEnum)(dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2)),
                        OperationContent = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        CreatedTime = dataReader.IsDBNull(4) ? Utils.GetDateTime() : dataReader.GetDateTime(4),
                    };
                }
            }

            return entity;
        }

        /// <summary>
        /// Counts log_admin rows only, with no join to user_users, so its total can differ from the
        /// joined GetList overloads under the same filter.
        /// </summary>
        internal int GetListCount(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     Count(*)");
            strSql.Append(" FROM");
            strSql.Append("     log_admin");
            // A null or empty filter counts every row in the table.
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            // COUNT(*) comes back as a boxed integer and is parsed through its text form.
            return int.Parse(MySQLPlus.ExecuteScalar(strSql).ToString());
        }

        /// <summary>
        /// 根据条件获取列表实体
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        internal IList<AdminEntity> GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT AdminID, UserID, AdminType, OperationContent, CreatedTime");
            strSql.Append(" FROM log_admin ");
            // Calls Trim on strWhere, so it must not be null; pass an empty or blank string to
            // list all rows.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            // The newest entries come first.
            strSql.Append(" ORDER BY CreatedTime DESC");
            List<AdminEntity> objList = new List<AdminEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    AdminEntity entity = new AdminEntity
                    {
                        AdminID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        UserID = dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1),
                        AdminType = (ContentEnum.ContentTypeEnum)(dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2)),
                        OperationContent = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        CreatedTime = dataReader.IsDBNull(4) ? Utils.GetDateTime() : dataReader.GetDateTime(4),
                    };
                    objList.Add(entity);
                }
            }

            return objList;
        }

        /// <summary>
        /// 根据条件获取前几条列表实体
        /// </summary>
        /// <param name="Top"></param>
        /// <param name="strWhere"></param>
        /// <param name="filedOrder"></param>
        /// <returns></returns>
        internal IList<AdminEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            strSql.Append("     l.AdminID, l.UserID, l.AdminType, l.OperationContent, l.CreatedTime, u.RealName");
            strSql.Append(" FROM");
            strSql.Append("     log_admin AS l");
            strSql.Append("     INNER JOIN user_users AS u");
            strSql.Append("     ON l.UserID = u.UserID");
            // As in the single-argument overload, strWhere must not be null; columns should be
            // qualified with l. or u. since both tables are joined.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            // The caller's order text is used as written; without it rows are sorted newest first.
            if (!string.IsNullOrEmpty(filedOrder))
            {
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY l.CreatedTime DESC");
            }
            // Top 10 appends LIMIT 0,10; zero or a negative value applies no limit and returns
            // every matching row.
            if (Top > 0)
            {
                strSql.AppendFormat("   LIMIT 0,{0}", Top);
            }
            List<AdminEntity> objList = new List<AdminEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    // Reads ordinals 0 to 4 only, the same mapping used in GetEntity.
                    AdminEntity entity = new AdminEntity
                    {
                        AdminID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        UserID = dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1),
                        AdminType = (ContentEnum.ContentTypeEnum)(dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2)),
                        OperationContent = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        CreatedTime = dataReader.IsDBNull(4) ? Utils.GetDateTime() : dataReader.GetDateTime(4),
                    };
                    objList.Add(entity);
                }
            }

            return objList;
        }


        /// <summary>
        /// 根据条件获取分页列表实体
        /// </summary>
        /// <param name="strWhere"></param>
        /// <param name="filedOrder"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        internal IList<AdminEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            strSql.Append("     l.AdminID, l.UserID, l.AdminType, l.OperationContent, l.CreatedTime, u.RealName");
            strSql.Append(" FROM");
            strSql.Append("     log_admin AS l");
            strSql.Append("     INNER JOIN user_users AS u");
            strSql.Append("     ON l.UserID = u.UserID");
            // Unlike the Top overload, this one checks with IsNullOrEmpty, so a null filter is
            // allowed here and means no WHERE clause.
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
                strSql.Append(" ORDER BY l.CreatedTime DESC");
            }
            // Pages start at 1, so for example PageIndex 3 and PageSize 20 give LIMIT 40,20,
            // covering rows 41 to 60. If either value is 0 the whole result is returned unpaged.
            if (PageIndex != 0 && PageSize != 0)
            {
                strSql.AppendFormat("   LIMIT {0},{1}", (PageIndex - 1) * PageSize, PageSize);
            }
            List<AdminEntity> objList = new List<AdminEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    // Uses the same ordinal mapping as the other readers; NULL columns become 0,
                    // an empty string or Utils.GetDateTime().
                    AdminEntity entity = new AdminEntity
                    {
                        AdminID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        UserID = dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1),
                        AdminType = (ContentEnum.ContentTypeEnum)(dataReader.IsDBNull(2) ? 0 : dataReader.GetInt32(2)),
                        OperationContent = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        CreatedTime = dataReader.IsDBNull(4) ? Utils.GetDateTime() : dataReader.GetDateTime(4),
                    };
                    objList.Add(entity);
                }
            }

            // An empty list, never null, is returned when no row matches or the page lies past the
            // end.
            return objList;
        }

    }
}
