/*
 * Reads and writes rows of the MySQL table log_visit, one row per front-end page visit, and turns
 * them into VisitEntity objects or into counts for statistics. Every method builds its SQL in a
 * StringBuilder and runs it through MySQLPlus. Single-record methods pass values as MySqlParameter
 * objects. The list and statistics methods instead append the caller's strWhere text after " WHERE
 * " and, where accepted, the caller's filedOrder text after " ORDER BY ". The class holds no
 * state, so its methods can be called in any order.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using Ralrotix.Utility;
using Ralrotix.Log.Entities;
using static Ralrotix.Utility.ContentEnum;

namespace Ralrotix.Log.Repositories
{
    /// <summary>
    /// 前台访问日志
    /// </summary>
    internal sealed class VisitRepository
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        internal bool Exists(int VisitID)
        {
            // Counts rows with the given id. A null scalar is read as 0, so the result is true
            // only when at least one matching row exists.
            StringBuilder sqlStr = new StringBuilder();
            sqlStr.Append(" SELECT");
            sqlStr.Append("     COUNT(1)");
            sqlStr.Append(" FROM");
            sqlStr.Append("     log_visit");
            sqlStr.Append(" WHERE");
            sqlStr.Append("     VisitID = ?VisitID");

            MySqlParameter[] parameters = {
					new MySqlParameter("?VisitID", MySqlDbType.Int32){Value = VisitID}};
            object obj = MySQLPlus.ExecuteScalar(sqlStr, parameters);
            return ((obj == null) ? 0 : int.Parse(obj.ToString())) > 0;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        internal int Insert(VisitEntity entity)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO log_visit(");
            strSql.Append("VisitTime,LeaveTime,FromIP,Address,Address2,FromPage,VisitPage,UserID,VisitUserName,VisitUserEmail,ContentType");
            strSql.Append(") VALUES (");
            strSql.Append("?VisitTime,?LeaveTime,?FromIP,(SELECT Address FROM log_ipaddress WHERE INET_ATON(?FromIP) BETWEEN INET_ATON(StartIP) AND INET_ATON(EndIP)),(SELECT Address2 FROM log_ipaddress WHERE INET_ATON(?FromIP) BETWEEN INET_ATON(StartIP) AND INET_ATON(EndIP)),?FromPage,?VisitPage,?UserID,?VisitUserName,?VisitUserEmail,?ContentType");
            strSql.Append(");");
            strSql.Append(" SELECT LAST_INSERT_ID();");

            MySqlParameter[] parameters = {
					new MySqlParameter("?VisitTime", MySqlDbType.DateTime){ Value =entity.VisitTime},
					new MySqlParameter("?LeaveTime", MySqlDbType.DateTime){ Value =entity.LeaveTime},
					new MySqlParameter("?FromIP", MySqlDbType.VarChar,15){ Value =entity.FromIP},
					new MySqlParameter("?FromPage", MySqlDbType.VarChar,255){ Value =entity.FromPage},
					new MySqlParameter("?VisitPage", MySqlDbType.VarChar,255){ Value =entity.VisitPage},
					new MySqlParameter("?UserID", MySqlDbType.Int32){ Value =entity.UserID},
                    new MySqlParameter("?VisitUserName", MySqlDbType.VarChar,255){ Value =entity.VisitUserName},
                    new MySqlParameter("?VisitUserEmail", MySqlDbType.VarChar,255){ Value =entity.VisitUserEmail},
                    new MySqlParameter("?ContentType", MySqlDbType.Int32){ Value =(int)entity.ContentType}};

            return Int32.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString());
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        internal bool Delete(params int[] VisitID)
        {
            // With no ids there is nothing to delete, so the method returns false without touching
            // the database.
            if (VisitID.Length == 0)
            {
                return false;
            }
            // Builds the text of an IN list from the int ids. For ids 3 and 7 the loop gives
            // "(3,7,", the trailing comma is cut, and the closing bracket makes "(3,7)".
            StringBuilder Ids = new StringBuilder("(");
            foreach (int id in VisitID)
            {
                Ids.AppendFormat("{0},", id.ToString());
            }
            if (Ids.Length > 1)
            {
                Ids.Length = Ids.Length - 1;
            }
            Ids.Append(")");
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" DELETE FROM log_visit");
            strSql.AppendFormat(" WHERE VisitID IN {0}", Ids.ToString());

            // The result is true when at least one row was removed, so ids that do not exist make
            // no difference as long as one of them matched.
            return MySQLPlus.ExecuteNonQuery(strSql) > 0;
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        internal bool Update(VisitEntity entity)
        {
            // Only these seven columns are written. Address, Address2, VisitUserName and
            // VisitUserEmail keep their stored values whatever the entity holds.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" UPDATE log_visit SET ");
            strSql.Append(" VisitTime = ?VisitTime,");
            strSql.Append(" LeaveTime = ?LeaveTime,");
            strSql.Append(" FromIP = ?FromIP,");
            strSql.Append(" FromPage = ?FromPage,");
            strSql.Append(" VisitPage = ?VisitPage,");
            strSql.Append(" UserID = ?UserID,");
            strSql.Append(" ContentType = ?ContentType");
            strSql.Append(" WHERE VisitID = ?VisitID ");

            MySqlParameter[] parameters = {
					new MySqlParameter("?VisitID", MySqlDbType.Int32){ Value =entity.VisitID},
					new MySqlParameter("?VisitTime", MySqlDbType.DateTime){ Value =entity.VisitTime},
					new MySqlParameter("?LeaveTime", MySqlDbType.DateTime){ Value =entity.LeaveTime},
					new MySqlParameter("?FromIP", MySqlDbType.VarChar,15){ Value =entity.FromIP},
					new MySqlParameter("?FromPage", MySqlDbType.VarChar,255){ Value =entity.FromPage},
					new MySqlParameter("?VisitPage", MySqlDbType.VarChar,255){ Value =entity.VisitPage},
					new MySqlParameter("?UserID", MySqlDbType.Int32){ Value =entity.UserID},
                    new MySqlParameter("?ContentType", MySqlDbType.Int32){ Value =(int)entity.ContentType}};

            return MySQLPlus.ExecuteNonQuery(strSql, parameters) > 0;
        }
        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        internal VisitEntity GetEntity(int VisitID)
        {
            // Reads a subset of the columns. Address, Address2, VisitUserName and VisitUserEmail
            // are not read, so they are not set on the returned entity.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     VisitID, VisitTime, LeaveTime, FromIP, FromPage, VisitPage, UserID, ContentType");
            strSql.Append(" FROM log_visit ");
            strSql.Append(" WHERE VisitID = ?VisitID");

            MySqlParameter[] parameters = {
					new MySqlParameter("?VisitID", MySqlDbType.Int32){ Value =VisitID}};

            // Stays null when no row has this id, and callers receive null in that case.
            VisitEntity entity = null;
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql, parameters))
            {
                if (dataReader.Read())
                {
                    // NULL columns become 0, an empty string, or DateTime.Now. A missing time
                    // therefore comes back as the moment of reading, not as a sentinel value.
                    entity = new VisitEntity()
                    {
                        VisitID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        VisitTime = dataReader.IsDBNull(1) ? DateTime.Now : dataReader.GetDateTime(1),
                        LeaveTime = dataReader.IsDBNull(2) ? DateTime.Now : dataReader.GetDateTime(2),
                        FromIP = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        FromPage = dataReader.IsDBNull(4) ? string.Empty : dataReader.GetString(4),
                        VisitPage = dataReader.IsDBNull(5) ? string.Empty : dataReader.GetString(5),
                        UserID = dataReader.IsDBNull(6) ? 0 : dataReader.GetInt32(6),
                        ContentType = (ContentTypeEnum)(dataReader.IsDBNull(7) ? 0 : dataReader.GetInt32(7))
                    };
                }
            }
            return entity;
        }

        /// <summary>
        /// 获得数据库记录总数
        /// </summary>
        internal int GetListCount(string strWhere)
        {
            // strWhere must be a bare MySQL condition without the WHERE keyword. A null or empty
            // value counts every row.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     Count(*)");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            object obj = MySQLPlus.ExecuteScalar(strSql);
            if (obj != null)
                return int.Parse(obj.ToString());
            return 0;
        }

        /// <summary>
        /// IP访问总数
        /// </summary>
        internal int GetIPListCount(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            // Counts distinct visitor IPs instead of rows. Many visits from one address count
            // once.
            strSql.Append("     Count(DISTINCT FromIP)");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            object obj = MySQLPlus.ExecuteScalar(strSql);
            if (obj != null)
                return int.Parse(obj.ToString());
            return 0;
        }

        /// <summary>
        /// 有访问记录的天数
        /// </summary>
        internal int GetDayListCount(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            // The format uses year, month number and day of month. Grouping or counting on it
            // counts distinct calendar days, however many visits each day has.
            strSql.Append("     Count(DISTINCT DATE_FORMAT(VisitTime,'%Y-%c-%e'))");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            object obj = MySQLPlus.ExecuteScalar(strSql);
            if (obj != null)
                return int.Parse(obj.ToString());
            return 0;
        }

        /// <summary>
        /// Finds the single day with the most visits within the filter. It returns the formatted
        /// day text and that day's visit count. With no matching rows the loop never runs, and the
        /// default pair is returned with a null key and 0. When days tie, the LIMIT keeps whichever
        /// row MySQL sorts first.
        /// </summary>
        internal KeyValuePair<string, int> GetDayHigh(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%Y-%c-%e') as D, Count(VisitID) AS PVC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c-%e')");
            strSql.Append(" ORDER BY PVC DESC");
            strSql.Append(" LIMIT 0,1");
            KeyValuePair<string, int> kvp = new KeyValuePair<string, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {

                    kvp = new KeyValuePair<string, int>(dataReader.IsDBNull(0) ? string.Empty : dataReader.GetString(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return kvp;
        }

        /// <summary>
        /// Same as the busiest-day lookup, but ranks days by the number of distinct visitor IPs
        /// instead of by visits.
        /// </summary>
        internal KeyValuePair<string, int> GetDayIPHigh(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%Y-%c-%e') as D, Count(DISTINCT FromIP) AS IPC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c-%e')");
            strSql.Append(" ORDER BY IPC DESC");
            strSql.Append(" LIMIT 0,1");
            KeyValuePair<string, int> kvp = new KeyValuePair<string, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    kvp = new KeyValuePair<string, int>(dataReader.IsDBNull(0) ? string.Empty : dataReader.GetString(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return kvp;
        }


        /// <summary>
        /// Visit counts per hour of day, keyed by the hour from the '%H' format. Groups are by date
        /// plus hour while the key is the hour alone. The keys are therefore unique only when
        /// strWhere limits rows to a single day; a repeated hour makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        internal Dictionary<int, int> GetDay(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%H') as D, Count(VisitID) AS PVC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c-%e %H')");
            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }

        /// <summary>
        /// Distinct visitor IPs per hour of day. It has the same single-day requirement on strWhere
        /// as the per-hour visit counts, since the key is only the hour.
        /// </summary>
        internal Dictionary<int, int> GetDayIP(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%H') as D, Count(DISTINCT FromIP) AS IPC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c-%e %H')");
            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }

        /// <summary>
        /// Visit counts per day of month, keyed 1 to 31 from '%e'. Grouping is by full date, so
        /// strWhere must keep rows within one month, or Add meets the same day number twice and
        /// throws.
        /// </summary>
        internal Dictionary<int, int> GetMonth(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%e') as D, Count(VisitID) AS PVC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c-%e')");
            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }

        /// <summary>
        /// Distinct visitor IPs per day of month. It needs a one-month filter for the same reason
        /// as the per-day visit counts.
        /// </summary>
        internal Dictionary<int, int> GetMonthIP(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%e') as D, Count(DISTINCT FromIP) AS IPC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c-%e')");
            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }
        /// <summary>
        /// Visit counts per month, keyed 1 to 12 from '%c'. Grouping is by year and month, so the
        /// filter must stay within one year for the keys to be unique.
        /// </summary>
        internal Dictionary<int, int> GetYear(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%c') as D, Count(VisitID) AS PVC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c')");
            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }

        /// <summary>
        /// Distinct visitor IPs per month. It has the same one-year requirement on strWhere.
        /// </summary>
        internal Dictionary<int, int> GetYearIP(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     DATE_FORMAT(VisitTime,'%c') as D, Count(DISTINCT FromIP) AS IPC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY DATE_FORMAT(VisitTime,'%Y-%c')");
            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }

        /// <summary>
        /// Visit counts per stored ContentType value, cast to ContentTypeEnum.
        /// </summary>
        internal Dictionary<ContentTypeEnum, int> GetContentType(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     ContentType, Count(VisitID) AS PVC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY ContentType");

            Dictionary<ContentTypeEnum, int> dic = new Dictionary<ContentTypeEnum, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    // A NULL ContentType is mapped to 0. If rows with NULL and rows with 0 both
                    // exist, the two groups share key 0, and the second Add throws.
                    dic.Add((ContentTypeEnum)(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0)), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }
        /// <summary>
        /// Distinct visitor IPs per ContentType. NULL and 0 collide on key 0 here as well.
        /// </summary>
        internal Dictionary<ContentTypeEnum, int> GetContentTypeIP(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     ContentType, Count(DISTINCT FromIP) AS IPC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY ContentType");
            Dictionary<ContentTypeEnum, int> dic = new Dictionary<ContentTypeEnum, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add((ContentTypeEnum)(dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0)), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }

        /// <summary>
        /// Visit counts per stored Address, which Insert copied from log_ipaddress. Visits whose IP
        /// matched no range have a NULL Address and are keyed by the empty string. A stored empty
        /// Address would collide with that key.
        /// </summary>
        internal Dictionary<string, int> GetCity(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     Address, Count(VisitID) AS PVC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY Address");
            Dictionary<string, int> dic = new Dictionary<string, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? string.Empty : dataReader.GetString(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }
        /// <summary>
        /// Distinct visitor IPs per stored Address, with NULL mapped to the empty-string key in the
        /// same way.
        /// </summary>
        internal Dictionary<string, int> GetCityIP(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     Address, Count(DISTINCT FromIP) AS IPC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY Address");
            Dictionary<string, int> dic = new Dictionary<string, int>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    dic.Add(dataReader.IsDBNull(0) ? string.Empty : dataReader.GetString(0), dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1));
                }
            }
            return dic;
        }


        /// <summary>
        /// 获得数据列表，按访问时间倒序排列
        /// </summary>
        internal IList<VisitEntity> GetList(string strWhere)
        {
            // Returns every matching row, newest visit first. Address, user name, email and
            // ContentType are not read.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     VisitID, VisitTime, LeaveTime, FromIP, FromPage, VisitPage, UserID");
            strSql.Append(" FROM log_visit ");
            // Unlike the counting methods, this calls Trim on strWhere directly. A null filter is
            // therefore not accepted, and an empty or all-blank one selects all rows.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" ORDER BY VisitTime DESC");

            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    VisitEntity entity = new VisitEntity()
                    {
                        VisitID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        VisitTime = dataReader.IsDBNull(1) ? DateTime.Now : dataReader.GetDateTime(1),
                        LeaveTime = dataReader.IsDBNull(2) ? DateTime.Now : dataReader.GetDateTime(2),
                        FromIP = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        FromPage = dataReader.IsDBNull(4) ? string.Empty : dataReader.GetString(4),
                        VisitPage = dataReader.IsDBNull(5) ? string.Empty : dataReader.GetString(5),
                        UserID = dataReader.IsDBNull(6) ? 0 : dataReader.GetInt32(6)
                    };
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得前几行数据，按访问时间倒序排列
        /// </summary>
        internal IList<VisitEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            // Like the unbounded list, but the ordering can be replaced by the caller's filedOrder
            // text. The default is newest visit first.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            strSql.Append("     VisitID, VisitTime, LeaveTime, FromIP, FromPage, VisitPage, UserID");
            strSql.Append(" FROM log_visit ");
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
            }
            // Only a positive Top adds a LIMIT. Zero or a negative value returns every matching
            // row.
            if (Top > 0)
            {
                strSql.AppendFormat("   LIMIT 0,{0}", Top);
            }
            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    VisitEntity entity = new VisitEntity()
                    {
                        VisitID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        VisitTime = dataReader.IsDBNull(1) ? DateTime.Now : dataReader.GetDateTime(1),
                        LeaveTime = dataReader.IsDBNull(2) ? DateTime.Now : dataReader.GetDateTime(2),
                        FromIP = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        FromPage = dataReader.IsDBNull(4) ? string.Empty : dataReader.GetString(4),
                        VisitPage = dataReader.IsDBNull(5) ? string.Empty : dataReader.GetString(5),
                        UserID = dataReader.IsDBNull(6) ? 0 : dataReader.GetInt32(6)
                    };
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// Ranks referring pages by the number of visits that came from them. The default ordering
        /// can use the alias VC, giving the most frequent referrer first.
        /// </summary>
        internal IList<VisitEntity> GetFromList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     FromPage, COUNT(VisitID) AS VC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY FromPage");
            if (!string.IsNullOrEmpty(filedOrder))
            {
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY VC DESC");
            }
            // Any non-zero Top is written into LIMIT as given. Zero returns all groups.
            if (Top != 0)
            {
                strSql.AppendFormat("   LIMIT 0,{0}", Top);
            }

            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    // These entities carry only FromPage and the group's visit count in ViewCount.
                    // Other properties are not set.
                    VisitEntity entity = new VisitEntity()
                    {
                        FromPage = dataReader.IsDBNull(0) ? string.Empty : dataReader.GetString(0),
                        ViewCount = dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1)
                    };
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// Ranks visited pages by the number of visits each received. It mirrors the referrer
        /// ranking, grouped on VisitPage instead of FromPage.
        /// </summary>
        internal IList<VisitEntity> GetVisitList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     VisitPage, COUNT(VisitID) AS VC");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE " + strWhere);
            }
            strSql.Append(" GROUP BY VisitPage");
            if (!string.IsNullOrEmpty(filedOrder))
            {
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY VC DESC");
            }
            if (Top != 0)
            {
                strSql.AppendFormat("   LIMIT 0,{0}", Top);
            }

            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    // Only VisitPage and ViewCount are set on each result entity.
                    VisitEntity entity = new VisitEntity()
                    {
                        VisitPage = dataReader.IsDBNull(0) ? string.Empty : dataReader.GetString(0),
                        ViewCount = dataReader.IsDBNull(1) ? 0 : dataReader.GetInt32(1)
                    };
                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        internal IList<VisitEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            // This is the only reader that loads all twelve columns, including the looked-up
            // addresses, visitor name, email and ContentType.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT");
            strSql.Append("     VisitID, VisitTime, LeaveTime, FromIP, Address, Address2, FromPage, VisitPage, UserID, VisitUserName, VisitUserEmail, ContentType");
            strSql.Append(" FROM");
            strSql.Append("     log_visit");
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
            // PageIndex counts from 1. For PageIndex 3 and PageSize 20 the offset is (3 - 1) * 20
            // = 40, giving LIMIT 40,20, which is rows 41 to 60. If either value is 0, no LIMIT is
            // added and every matching row is returned.
            if (PageIndex != 0 && PageSize != 0)
            {
                strSql.AppendFormat("   LIMIT {0},{1}", (PageIndex - 1) * PageSize, PageSize);
            }

            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dataReader = MySQLPlus.ExecuteReader(strSql))
            {
                while (dataReader.Read())
                {
                    // Column positions here follow the longer SELECT list above. Indexes 4 and 5
                    // are the addresses, and the user and content columns come after UserID.
                    VisitEntity entity = new VisitEntity()
                    {
                        VisitID = dataReader.IsDBNull(0) ? 0 : dataReader.GetInt32(0),
                        VisitTime = dataReader.IsDBNull(1) ? DateTime.Now : dataReader.GetDateTime(1),
                        LeaveTime = dataReader.IsDBNull(2) ? DateTime.Now : dataReader.GetDateTime(2),
                        FromIP = dataReader.IsDBNull(3) ? string.Empty : dataReader.GetString(3),
                        Address = dataReader.IsDBNull(4) ? string.Empty : dataReader.GetString(4),
                        Address2 = dataReader.IsDBNull(5) ? string.Empty : dataReader.GetString(5),
                        FromPage = dataReader.IsDBNull(6) ? string.Empty : dataReader.GetString(6),
                        VisitPage = dataReader.IsDBNull(7) ? string.Empty : dataReader.GetString(7),
                        UserID = dataReader.IsDBNull(8) ? 0 : dataReader.GetInt32(8),
                        VisitUserName = dataReader.IsDBNull(9) ? string.Empty : dataReader.GetString(9),
                        VisitUserEmail = dataReader.IsDBNull(10) ? string.Empty : dataReader.GetString(10),
                        ContentType = (ContentTypeEnum)(dataReader.IsDBNull(11) ? 0 : dataReader.GetInt32(11))
                    };
                    list.Add(entity);
                }
            }
            return list;
        }
    }
}
