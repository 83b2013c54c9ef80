/*
 * Data record for a meeting: just an id and a name.
 */
namespace Office.Model
{
    public class MeetingInfo
    {
        public int MeetingId { get; set; }
        public string MeetingName { get; set; }
    }
}
