/*
 * Holds one content-visit log row as a serializable data object: which content was viewed (ID and
 * type), by which user (ID, name, email), from which IP, the two address strings and the visit
 * time. Every member is a plain get/set property with no validation, so unset values keep their
 * CLR defaults. ContentVisitRepository fills it from log_contentvisit rows and reads it when
 * inserting or updating. Insert and Update never write Address or Address2, and only the paged
 * repository query reads them back.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using Discuz.Entity;

namespace Ralrotix.Log.Entities
{
    /// <summary>
    /// 内容访问
    /// </summary>
    [Serializable]
    public class ContentVisitEntity
    {
        #region Model
        /// <summary>
        /// Row key: Insert ignores it and returns the generated key instead, while Update and
        /// Delete match rows by it.
        /// </summary>
        private Int32 _ContentVisitID;

        /// <summary>
        /// 访问编号
        /// </summary>
        [Display(Name = "访问编号")]
        public Int32 ContentVisitID
        {
            get { return _ContentVisitID; }
            set { _ContentVisitID = value; }
        }
        /// <summary>
        /// 内容编号
        /// </summary>
        public Int32 ContentID { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public Ralrotix.Utility.ContentEnum.ContentTypeEnum ContentType { get; set; }

        private Int32 _VisitUserID;
        /// <summary>
        /// 访问用户编号
        /// </summary>
        public Int32 VisitUserID
        {
            get { return _VisitUserID; }
            set { _VisitUserID = value; }
        }
        private String _VisitUserName;
        /// <summary>
        /// 访问用户名
        /// </summary>
        [Display(Name = "访问用户名")]
        public String VisitUserName
        {
            get { return _VisitUserName; }
            set { _VisitUserName = value; }
        }
        private String _VisitUserEmail;
        /// <summary>
        /// 访问用户邮件
        /// </summary>
        [Display(Name = "访问用户邮件")]
        public String VisitUserEmail
        {
            get { return _VisitUserEmail; }
            set { _VisitUserEmail = value; }
        }
        /// <summary>
        /// Insert passes this text to MySQL INET_ATON to look up the address columns, so a value
        /// INET_ATON cannot parse leaves Address and Address2 NULL in the stored row.
        /// </summary>
        private String _VisitIP;
        /// <summary>
        /// 来访IP
        /// </summary>
        [Display(Name = "来访IP")]
        public String VisitIP
        {
            get { return _VisitIP; }
            set { _VisitIP = value; }
        }

        /// <summary>
        /// 来访地址
        /// </summary>
        [Display(Name = "来访地址")]
        public String Address { get; set; }

        /// <summary>
        /// 来访地址2
        /// </summary>
        [Display(Name = "来访地址2")]
        public String Address2 { get; set; }


        /// <summary>
        /// Repository reads put DateTime.Now here when the column is NULL, so a loaded value does
        /// not prove the row held a time.
        /// </summary>
        private DateTime _VisitTime;
        /// <summary>
        /// 来访时间
        /// </summary>
        [Display(Name = "来访时间")]
        public DateTime VisitTime
        {
            get { return _VisitTime; }
            set { _VisitTime = value; }
        }
        #endregion Model
    }
}
