/*
 * Carries one visit record: arrival and leave times, source IP and locations, referring and
 * visited pages, the visitor's user ID, name, email and real name, the content type and a visit
 * count; the Display attributes give MVC the labels shown for these fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Ralrotix.Log.Entities
{
    [Serializable]
    public class VisitEntity
    {
        [Display(Name = "访问编号")]
        public int VisitID { get; set; }

        [Display(Name = "访问时间")]
        public DateTime VisitTime { get; set; }

        [Display(Name = "离开时间")]
        public DateTime LeaveTime { get; set; }

        [Display(Name = "来源IP")]
        public string FromIP { get; set; }

        [Display(Name = "来自于")]
        public string Address { get; set; }

        /// <summary>
        /// Having no Display attribute, this field is labelled by its property name wherever MVC
        /// builds labels from metadata.
        /// </summary>
        public string Address2 { get; set; }//粗略位置

        [Display(Name = "来源页面")]
        public string FromPage { get; set; }

        [Display(Name = "访问页面")]
        public string VisitPage { get; set; }

        [Display(Name = "用户编号")]
        public int UserID { get; set; }

        [Display(Name = "用户名")]
        public string VisitUserName { get; set; }

        [Display(Name = "用户邮件")]
        public string VisitUserEmail { get; set; }

        [Display(Name = "内容类型")]
        public Ralrotix.Utility.ContentEnum.ContentTypeEnum ContentType { get; set; }

        [Display(Name = "用户邮件")]
        public string Email { get; set; }

        [Display(Name = "用户姓名")]
        public string RealName { get; set; }

        [Display(Name = "访问次数")]
        public int ViewCount { get; set; }
    }
}
