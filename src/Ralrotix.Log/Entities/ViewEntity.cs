/*
 * Holds one content item's view counters: a running total plus day, week, month and year counts,
 * each paired with a time that ViewFilter compares with now to decide whether to add one or
 * restart.
 */
using System;

namespace Ralrotix.Log.Entities
{
    [Serializable]
    public class ViewEntity
    {
        public int ViewID { get; set; }

        public Ralrotix.Utility.ContentEnum.ContentTypeEnum ContentType { get; set; }

        public int ContentID { get; set; }

        public int View { get; set; }

        public int DayView { get; set; }

        public DateTime DayViewTime { get; set; }

        public int WeekView { get; set; }

        public DateTime WeekViewTime { get; set; }

        public int MouthView { get; set; }

        public DateTime MouthViewTime { get; set; }

        public int YearView { get; set; }

        public DateTime YearViewTime { get; set; }
    }
}
