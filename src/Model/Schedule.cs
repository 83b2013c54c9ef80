/*
 * Schedule entry: title, address, a MeetingInfo, begin and end times, content, the creating user
 * and creation time, and IfPrivate as an int.
 */
using System;

namespace Office.Model
{
    public class Schedule
    {
        public int ScheduleId { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public MeetingInfo Meeting { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public string SchContent { get; set; }
        public UserInfo CreateUser { get; set; }
        public DateTime CreateTime { get; set; }
        public int IfPrivate { get; set; }
    }
}
