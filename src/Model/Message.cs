/*
 * Message record: title, content, numeric type id, begin and end times, the sender as a user id
 * string, IfPublish and record time.
 */
using System;

namespace Office.Model
{
    public class Message
    {
        public int MessageId { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public int TypeId { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public string FromUserId { get; set; }
        public int IfPublish { get; set; }
        public DateTime RecordTime { get; set; }
    }
}
