/*
 * Stores page-visit records in log_visits and keeps a companion log_ips table listing each
 * distinct visitor IP, all through the MySQLPlus helper. Insert is the only method that touches
 * log_ips. It first adds the visitor's IP with its location fields if that IP has never been
 * stored, then adds the visit row and returns its generated VisitID. The other methods work on
 * log_visits alone, finding single rows by VisitID and lists by caller-written WHERE and ORDER BY
 * text. Each entity read copies eighteen columns by position into a VisitEntity, replacing NULLs
 * with 0, false, empty text or the current time.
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
    internal sealed partial class VisitRepository
    {
        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="VisitID"></param>
        /// <returns></returns>
        internal bool Exists(int VisitID)
        {
            StringBuilder strSql = new StringBuilder();
            // Counts rows with this VisitID; any count above zero means the row exists.
            strSql.Append("SELECT COUNT(1) FROM log_visits where VisitID=?Id ;");
            MySqlParameter[] parameters ={
					new MySqlParameter("?Id", MySqlDbType.Int32,11),			};
            parameters[0].Value = VisitID;
            // The scalar is turned into a string and parsed as an int before the comparison.
            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters).ToString()) > 0;
        }

        /// <summary>
        /// 增加一条数据
        /// </summary>
        internal int Insert(VisitEntity entity)
        {
            #region 添加IP
            // First statement: record the visitor's IP in log_ips, separately from the visit row
            // written afterwards.
            StringBuilder strSql1 = new StringBuilder();
            strSql1.Append("INSERT INTO log_ips(");
            strSql1.Append("IP,VisitTime,IPInt,IPs, Longitude, Latitude, Country, Province, City, District");
            strSql1.Append(") SELECT ");
            strSql1.Append("?IP,?VisitTime,?IPInt,?IPs, ?Longitude, ?Latitude, ?Country, ?Province, ?City, ?District");
            strSql1.Append(" FROM DUAL");
            // The NOT EXISTS guard inserts only an IP not yet in log_ips, so the first visit's
            // time and location stay on record and later visits from the same IP leave that row
            // unchanged.
            strSql1.Append(" WHERE NOT EXISTS (");
            strSql1.Append(" SELECT *");
            strSql1.Append(" FROM log_ips");
            strSql1.Append(" WHERE IP = ?IP ");
            strSql1.Append(" );");
            // Placeholders are bound by name, so the array order (District before City) need not
            // match the column list; only the index assignments below must match this array.
            MySqlParameter[] parameters ={
					new MySqlParameter("?IP", MySqlDbType.VarChar,50),			
					new MySqlParameter("?VisitTime", MySqlDbType.DateTime),			
					new MySqlParameter("?IPInt", MySqlDbType.Int32,10),			
					new MySqlParameter("?IPs", MySqlDbType.UByte),			
					new MySqlParameter("?Longitude", MySqlDbType.Double),	
					new MySqlParameter("?Latitude", MySqlDbType.Double),	
					new MySqlParameter("?Country", MySqlDbType.VarChar),	
					new MySqlParameter("?Province", MySqlDbType.VarChar),	
					new MySqlParameter("?District", MySqlDbType.VarChar),	
					new MySqlParameter("?City", MySqlDbType.VarChar),	
					new MySqlParameter("?Address", MySqlDbType.VarChar)			};
            parameters[0].Value = entity.IP;
            parameters[1].Value = entity.VisitTime;
            parameters[2].Value = entity.IPInt;
            parameters[3].Value = entity.IPs;
            parameters[4].Value = entity.Longitude;
            parameters[5].Value = entity.Latitude;
            parameters[6].Value = entity.Country;
            parameters[7].Value = entity.Province;
            parameters[8].Value = entity.District;
            parameters[9].Value = entity.City;
            parameters[10].Value = entity.Address;

            // The outcome is not checked: whether the IP row was added or skipped, the visit
            // insert below runs.
            MySQLPlus.ExecuteNonQuery(strSql1, parameters);
            #endregion
            
            // Second statement: the visit itself, which also writes the location fields, so each
            // visit row keeps them even though log_ips holds only the first-seen values.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("INSERT INTO log_visits(");
            strSql.Append("UserID,IP,VisitURL,VisitTime,ContentType,ContentID,IsForAll,TimeSpan,Session,Referer,UserAgent,ErrorInfo,Browser, Country, Province, City, District");
            strSql.Append(") VALUES(");
            strSql.Append("?UserID,?IP,?VisitURL,?VisitTime,?ContentType,?ContentID,?IsForAll,?TimeSpan,?Session,?Referer,?UserAgent,?ErrorInfo,?Browser, ?Country, ?Province, ?City, ?District");
            strSql.Append(") ;");
            // Runs in the same batch as the INSERT, and LAST_INSERT_ID is per connection, so the
            // scalar result is the VisitID just generated for this visit.
            strSql.Append("SELECT LAST_INSERT_ID();");
            // A new array for the visit insert; VisitID is absent because the database generates
            // it.
            MySqlParameter[] parameters1 ={
					new MySqlParameter("?UserID", MySqlDbType.Int32,11),
					new MySqlParameter("?IP", MySqlDbType.VarChar,50),
					new MySqlParameter("?VisitURL", MySqlDbType.VarChar),
					new MySqlParameter("?VisitTime", MySqlDbType.DateTime),
					new MySqlParameter("?ContentType", MySqlDbType.Int32,11),
					new MySqlParameter("?ContentID", MySqlDbType.Int32,11),
					new MySqlParameter("?IsForAll", MySqlDbType.Bit),
					new MySqlParameter("?TimeSpan", MySqlDbType.Double),
					new MySqlParameter("?Session", MySqlDbType.VarChar),
					new MySqlParameter("?Referer", MySqlDbType.VarChar),
					new MySqlParameter("?UserAgent", MySqlDbType.VarChar),
					new MySqlParameter("?ErrorInfo", MySqlDbType.VarChar,65535),
                    new MySqlParameter("?Browser", MySqlDbType.VarChar),
                    new MySqlParameter("?Country", MySqlDbType.VarChar),
                    new MySqlParameter("?Province", MySqlDbType.VarChar),
                    new MySqlParameter("?City", MySqlDbType.VarChar),
                    new MySqlParameter("?District", MySqlDbType.VarChar)};

            parameters1[0].Value = entity.UserID;
            parameters1[1].Value = entity.IP;
            parameters1[2].Value = entity.VisitURL;
            parameters1[3].Value = entity.VisitTime;
            // ContentType is stored as its int value and cast back to the enum on read.
            parameters1[4].Value = (int)entity.ContentType;
            parameters1[5].Value = entity.ContentID;
            // IsForAll is bound as a BIT; reads turn a NULL back into false.
            parameters1[6].Value = entity.IsForAll;
            parameters1[7].Value = entity.TimeSpan;
            parameters1[8].Value = entity.Session;
            parameters1[9].Value = entity.Referer;
            parameters1[10].Value = entity.UserAgent;
            parameters1[11].Value = entity.ErrorInfo;
            parameters1[12].Value = entity.Browser;
            parameters1[13].Value = entity.Country;
            parameters1[14].Value = entity.Province;
            parameters1[15].Value = entity.City;
            parameters1[16].Value = entity.District;
            // The returned VisitID comes from log_visits; the log_ips step adds nothing to it.
            return int.Parse(MySQLPlus.ExecuteScalar(strSql, parameters1).ToString());
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        internal bool Delete(params int[] VisitID)
        {
            // An empty id list returns false without querying.
            if (VisitID.Length == 0)
            {
                return false;
            }
            // For ids 12, 15 and 20 the loop builds "(12,15,20,"; cutting Length by one drops the
            // final comma and the closing bracket gives "(12,15,20)".
            StringBuilder IDs = new StringBuilder("(");
            foreach (int id in VisitID)
            {
                IDs.AppendFormat("{0},", id.ToString());
            }
            if (IDs.Length >1)
            {
                IDs.Length = IDs.Length - 1;
            }
            IDs.Append(")");
            StringBuilder strSql = new StringBuilder();
            strSql.Append("delete from log_visits ");
            // Only log_visits rows are removed; entries in log_ips stay as they are.
            strSql.AppendFormat(" where VisitID in {0}",IDs.ToString());
            // True if at least one row was removed.
            return MySQLPlus.ExecuteNonQuery(strSql) > 0;
        }


        /// <summary>
        /// 更新一条数据
        /// </summary>
        internal bool Update(VisitEntity entity)
        {
            // Rewrites every visit column except Browser, Country, Province, City and District,
            // which are not in the SET list and so keep their stored values.
            StringBuilder strSql = new StringBuilder();
            strSql.Append("UPDATE log_visits SET ");
            strSql.Append("UserID = ?UserID,");
            strSql.Append("IP = ?IP,");
            strSql.Append("VisitURL = ?VisitURL,");
            strSql.Append("VisitTime = ?VisitTime,");
            strSql.Append("ContentType = ?ContentType,");
            strSql.Append("ContentID = ?ContentID,");
            strSql.Append("IsForAll = ?IsForAll,");
            strSql.Append("TimeSpan = ?TimeSpan,");
            strSql.Append("Session = ?Session,");
            strSql.Append("Referer = ?Referer,");
            strSql.Append("UserAgent = ?UserAgent,");
            strSql.Append("ErrorInfo = ?ErrorInfo");
            // Matches on VisitID, which the entity must carry from an earlier read.
            strSql.Append(" WHERE VisitID = ?VisitID ");
            MySqlParameter[] parameters = {
					new MySqlParameter("?VisitID", MySqlDbType.Int32,11),
					new MySqlParameter("?UserID", MySqlDbType.Int32,11),
					new MySqlParameter("?IP", MySqlDbType.VarChar,50),
					new MySqlParameter("?VisitURL", MySqlDbType.VarChar),
					new MySqlParameter("?VisitTime", MySqlDbType.DateTime),
					new MySqlParameter("?ContentType", MySqlDbType.Int32,11),
					new MySqlParameter("?ContentID", MySqlDbType.Int32,11),
					new MySqlParameter("?IsForAll", MySqlDbType.Bit),
					new MySqlParameter("?TimeSpan", MySqlDbType.Double,22),
					new MySqlParameter("?Session", MySqlDbType.VarChar,100),
					new MySqlParameter("?Referer", MySqlDbType.VarChar),
					new MySqlParameter("?UserAgent", MySqlDbType.VarChar),
					new MySqlParameter("?ErrorInfo", MySqlDbType.VarChar,65535)};
            // Value indexes follow the parameter array above, where ?VisitID comes first even
            // though it appears last in the SQL.
            parameters[0].Value = entity.VisitID;
            parameters[1].Value = entity.UserID;
            parameters[2].Value = entity.IP;
            parameters[3].Value = entity.VisitURL;
            parameters[4].Value = entity.VisitTime;
            parameters[5].Value = (int)entity.ContentType;
            parameters[6].Value = entity.ContentID;
            parameters[7].Value = entity.IsForAll;
            parameters[8].Value = entity.TimeSpan;
            parameters[9].Value = entity.Session;
            parameters[10].Value = entity.Referer;
            parameters[11].Value = entity.UserAgent;
            parameters[12].Value = entity.ErrorInfo;

            // Returns whether the server reported any affected row.
            return MySQLPlus.ExecuteNonQuery(strSql, parameters) > 0;
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        internal VisitEntity GetEntity(int VisitID)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT VisitID,UserID,IP,VisitURL,VisitTime,ContentType,ContentID,IsForAll,TimeSpan,Session,Referer,UserAgent,ErrorInfo,Browser, Country, Province, City, District  ");
            strSql.Append(" FROM log_visits ");
            strSql.Append(" WHERE VisitID = ?VisitID ");
            MySqlParameter[] parameters = {
					new MySqlParameter("?VisitID", MySqlDbType.Int32,11)			};
            parameters[0].Value = VisitID;
            
            // Null when no visit has this id.
            VisitEntity entity = null;
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql, parameters))
            {
                if (dr.Read())
                {

                    entity = new VisitEntity();
                    // Getters use column positions, so these indexes must follow the SELECT list
                    // above exactly.
                    entity.VisitID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.IP = dr.IsDBNull(2) ? string.Empty : dr.GetString(2);
                    entity.VisitURL = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    // A NULL VisitTime becomes the local time at the moment of reading.
                    entity.VisitTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(5) ? 0 : dr.GetInt32(5));
                    entity.ContentID = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    // The short-circuit keeps GetBoolean from running on a NULL column, which
                    // yields false.
                    entity.IsForAll = !dr.IsDBNull(7) && dr.GetBoolean(7);
                    // A NULL TimeSpan reads as 0.
                    entity.TimeSpan = dr.IsDBNull(8) ? 0 : dr.GetDouble(8);
                    entity.Session = dr.IsDBNull(9) ? string.Empty : dr.GetString(9);
                    entity.Referer = dr.IsDBNull(10) ? string.Empty : dr.GetString(10);
                    entity.UserAgent = dr.IsDBNull(11) ? string.Empty : dr.GetString(11);
                    entity.ErrorInfo = dr.IsDBNull(12) ? string.Empty : dr.GetString(12);
                    entity.Browser = dr.IsDBNull(13) ? string.Empty : dr.GetString(13);
                    entity.Country = dr.IsDBNull(14) ? string.Empty : dr.GetString(14);
                    entity.Province = dr.IsDBNull(15) ? string.Empty : dr.GetString(15);
                    entity.City = dr.IsDBNull(16) ? string.Empty : dr.GetString(16);
                    entity.District = dr.IsDBNull(17) ? string.Empty : dr.GetString(17);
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
            strSql.Append("SELECT Count(*) FROM log_visits ");
            // A null or empty strWhere counts every visit.
            if (!string.IsNullOrEmpty(strWhere))
            {
                // strWhere goes in verbatim after WHERE, for example "UserID = 3".
                strSql.Append(" WHERE " + strWhere);
            }

            return int.Parse(MySQLPlus.ExecuteScalar(strSql).ToString());

        }


        /// <summary>
        /// 获得数据列表
        /// </summary>
        internal IList<VisitEntity> GetList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT VisitID,UserID,IP,VisitURL,VisitTime,ContentType,ContentID,IsForAll,TimeSpan,Session,Referer,UserAgent,ErrorInfo,Browser, Country, Province, City, District  ");
            strSql.Append(" FROM log_visits ");
            // Trim requires a non-null strWhere; whitespace alone means no filter.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            // Most recent visits first.
            strSql.Append(" ORDER BY VisitTime DESC");
            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {
                while (dr.Read())
                {
                    VisitEntity entity = new VisitEntity();
                    // Same positional mapping as GetEntity; keep it in step with the SELECT list.
                    entity.VisitID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.IP = dr.IsDBNull(2) ? string.Empty : dr.GetString(2);
                    entity.VisitURL = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    entity.VisitTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(5) ? 0 : dr.GetInt32(5));
                    entity.ContentID = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    entity.IsForAll = !dr.IsDBNull(7) && dr.GetBoolean(7);
                    entity.TimeSpan = dr.IsDBNull(8) ? 0 : dr.GetDouble(8);
                    entity.Session = dr.IsDBNull(9) ? string.Empty : dr.GetString(9);
                    entity.Referer = dr.IsDBNull(10) ? string.Empty : dr.GetString(10);
                    entity.UserAgent = dr.IsDBNull(11) ? string.Empty : dr.GetString(11);
                    entity.ErrorInfo = dr.IsDBNull(12) ? string.Empty : dr.GetString(12);
                    entity.Browser = dr.IsDBNull(13) ? string.Empty : dr.GetString(13);
                    entity.Country = dr.IsDBNull(14) ? string.Empty : dr.GetString(14);
                    entity.Province = dr.IsDBNull(15) ? string.Empty : dr.GetString(15);
                    entity.City = dr.IsDBNull(16) ? string.Empty : dr.GetString(16);
                    entity.District = dr.IsDBNull(17) ? string.Empty : dr.GetString(17);

                    list.Add(entity);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得前几行数据
        /// </summary>
        internal IList<VisitEntity> GetList(int Top, string strWhere, string filedOrder)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT ");
            strSql.Append(" VisitID,UserID,IP,VisitURL,VisitTime,ContentType,ContentID,IsForAll,TimeSpan,Session,Referer,UserAgent,ErrorInfo,Browser, Country, Province, City, District  ");
            strSql.Append(" FROM log_visits ");
            if (strWhere.Trim() != "")
            {
                strSql.Append(" WHERE " + strWhere);
            }
            // filedOrder is raw SQL; without it, visits sort newest first by VisitTime.
            if (!string.IsNullOrEmpty(filedOrder))
            {
                strSql.Append(" ORDER BY " + filedOrder);
            }
            else
            {
                strSql.Append(" ORDER BY VisitTime DESC");
            }

            if (Top > 0)
            {
                // Top 20 gives LIMIT 0,20; a Top at or below zero returns all rows.
                strSql.AppendFormat(" LIMIT 0,{0} ", Top);
            }
            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {
                while (dr.Read())
                {
                    VisitEntity entity = new VisitEntity();
                    entity.VisitID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.IP = dr.IsDBNull(2) ? string.Empty : dr.GetString(2);
                    entity.VisitURL = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    entity.VisitTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(5) ? 0 : dr.GetInt32(5));
                    entity.ContentID = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    entity.IsForAll = !dr.IsDBNull(7) && dr.GetBoolean(7);
                    entity.TimeSpan = dr.IsDBNull(8) ? 0 : dr.GetDouble(8);
                    entity.Session = dr.IsDBNull(9) ? string.Empty : dr.GetString(9);
                    entity.Referer = dr.IsDBNull(10) ? string.Empty : dr.GetString(10);
                    entity.UserAgent = dr.IsDBNull(11) ? string.Empty : dr.GetString(11);
                    entity.ErrorInfo = dr.IsDBNull(12) ? string.Empty : dr.GetString(12);
                    entity.Browser = dr.IsDBNull(13) ? string.Empty : dr.GetString(13);
                    entity.Country = dr.IsDBNull(14) ? string.Empty : dr.GetString(14);
                    entity.Province = dr.IsDBNull(15) ? string.Empty : dr.GetString(15);
                    entity.City = dr.IsDBNull(16) ? string.Empty : dr.GetString(16);
                    entity.District = dr.IsDBNull(17) ? string.Empty : dr.GetString(17);

                    list.Add(entity);
                }
            }
            return list;
        }
        internal IList<VisitEntity> GetList(string strWhere, string filedOrder, int PageIndex, int PageSize)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT VisitID,UserID,IP,VisitURL,VisitTime,ContentType,ContentID,IsForAll,TimeSpan,Session,Referer,UserAgent,ErrorInfo,Browser, Country, Province, City, District  ");
            strSql.Append(" FROM log_visits ");
            // This overload accepts a null strWhere.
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
            // PageIndex and PageSize must both be non-zero to page; otherwise all matches are
            // returned.
            if (PageIndex != 0 && PageSize != 0)
            {
                // PageIndex starts at 1: page 4 with PageSize 25 gives LIMIT 75,25, rows 76 to
                // 100.
                strSql.AppendFormat("   LIMIT {0},{1}", (PageIndex - 1) * PageSize, PageSize);
            }
            List<VisitEntity> list = new List<VisitEntity>();
            using (MySqlDataReader dr = MySQLPlus.ExecuteReader(strSql))
            {

                while (dr.Read())
                {
                    VisitEntity entity = new VisitEntity();
                    // Same column-by-position mapping as GetEntity; the SELECT list order and
                    // these indexes must change together.
                    entity.VisitID = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                    entity.UserID = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
                    entity.IP = dr.IsDBNull(2) ? string.Empty : dr.GetString(2);
                    entity.VisitURL = dr.IsDBNull(3) ? string.Empty : dr.GetString(3);
                    entity.VisitTime = dr.IsDBNull(4) ? DateTime.Now : dr.GetDateTime(4);
                    entity.ContentType = (ContentEnum.ContentTypeEnum)(dr.IsDBNull(5) ? 0 : dr.GetInt32(5));
                    entity.ContentID = dr.IsDBNull(6) ? 0 : dr.GetInt32(6);
                    entity.IsForAll = !dr.IsDBNull(7) && dr.GetBoolean(7);
                    entity.TimeSpan = dr.IsDBNull(8) ? 0 : dr.GetDouble(8);
                    entity.Session = dr.IsDBNull(9) ? string.Empty : dr.GetString(9);
                    entity.Referer = dr.IsDBNull(10) ? string.Empty : dr.GetString(10);
                    entity.UserAgent = dr.IsDBNull(11) ? string.Empty : dr.GetString(11);
                    entity.ErrorInfo = dr.IsDBNull(12) ? string.Empty : dr.GetString(12);
                    entity.Browser = dr.IsDBNull(13) ? string.Empty : dr.GetString(13);
                    entity.Country = dr.IsDBNull(14) ? string.Empty : dr.GetString(14);
                    entity.Province = dr.IsDBNull(15) ? string.Empty : dr.GetString(15);
                    entity.City = dr.IsDBNull(16) ? string.Empty : dr.GetString(16);
                    entity.District = dr.IsDBNull(17) ? string.Empty : dr.GetString(17);

                    list.Add(entity);
                }
            }
            return list;

        }
    }
}
