/*
 * Work time record holding the on-duty and off-duty times as strings.
 */
namespace Office.Model
{
    public class WorkTime
    {
        public int WorkTimeId { get; set; }
        public string OnDutyTime { get; set; }
        public string OffDutyTime { get; set; }
    }
}
