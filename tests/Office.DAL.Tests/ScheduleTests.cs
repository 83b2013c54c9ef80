/*
 * Round-trip tests of the meeting, schedule and booking services against a shared database: each
 * test adds rows, modifies one, reads it back by key, lists, then deletes it and expects a null
 * lookup. The tests create their own users and meetings and filter listings by the ids they
 * created, so rows left by other tests do not change the counts.
 */
using System;
using System.Linq;
using Office.Model;
using Xunit;

namespace Office.DAL.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, never in parallel, which keeps
    /// them from interleaving writes to the shared database.
    /// </summary>
    [Collection("database")]
    public class ScheduleTests
    {
        /// <summary>
        /// Begins one day after the creation time and lasts two hours, e.g. created 2026-05-01
        /// 10:17:23 gives 2026-05-02 10:17:23 to 12:17:23; the returned schedule carries the id the
        /// tests look up later.
        /// </summary>
        static Schedule AddSchedule(UserInfo creator, MeetingInfo meeting, DateTime created)
        {
            return ScheduleService.AddSchedule(new Schedule { Title = "Board meeting", Address = "Room 1", Meeting = meeting, BeginTime = created.AddDays(1), EndTime = created.AddDays(1).AddHours(2), SchContent = "Budget", CreateUser = creator, CreateTime = created, IfPrivate = 0 });
        }

        [Fact]
        public void MeetingsAreAddedModifiedListedAndDeleted()
        {
            MeetingInfo board = MeetingInfoService.AddMeetingInfo(new MeetingInfo { MeetingName = "Board" });
            MeetingInfo staff = MeetingInfoService.AddMeetingInfo(new MeetingInfo { MeetingName = "Staff" });
            board.MeetingName = "Board of directors";
            MeetingInfoService.ModifyMeetingInfo(board);
            Assert.Equal("Board of directors", MeetingInfoService.GetMeetingInfoByMeetingId(board.MeetingId).MeetingName);
            // Counting only the two new ids keeps the expected value at 2 whatever meetings
            // already exist.
            Assert.Equal(2, MeetingInfoService.GetAllMeetingInfos().Count(m => m.MeetingId == board.MeetingId || m.MeetingId == staff.MeetingId));
            MeetingInfoService.DeleteMeetingInfo(board);
            Assert.Null(MeetingInfoService.GetMeetingInfoByMeetingId(board.MeetingId));
        }

        [Fact]
        public void SchedulesAreAddedWithCreatorAndMeetingModifiedListedFoundByCreationTimeAndDeleted()
        {
            UserInfo creator = TestData.AddUser();
            MeetingInfo meeting = MeetingInfoService.AddMeetingInfo(new MeetingInfo { MeetingName = "Board" });
            DateTime created = new DateTime(2026, 5, 1, 10, 17, 23);
            Schedule board = AddSchedule(creator, meeting, created);
            Schedule other = AddSchedule(creator, meeting, created.AddSeconds(1));
            Assert.Equal("Board", board.Meeting.MeetingName);
            Assert.Equal(creator.UserName, board.CreateUser.UserName);

            board.Address = "Room 2";
            ScheduleService.ModifySchedule(board);
            Assert.Equal("Room 2", ScheduleService.GetScheduleByScheduleId(board.ScheduleId).Address);
            // The string overload finds a schedule by its creation time formatted to whole
            // seconds, here "2026-05-01 10:17:23", which matches board but not other.
            Assert.Equal(board.ScheduleId, ScheduleService.GetScheduleByScheduleId(created.ToString("yyyy-MM-dd HH:mm:ss")).ScheduleId);
            // Sequence equality checks order too, so the listing must yield board before other for
            // this creator.
            Assert.Equal(new[] { board.ScheduleId, other.ScheduleId }, ScheduleService.GetAllSchedules().Where(s => s.CreateUser.UserId == creator.UserId).Select(s => s.ScheduleId));

            ScheduleService.DeleteSchedule(board);
            Assert.Null(ScheduleService.GetScheduleByScheduleId(board.ScheduleId));
        }

        [Fact]
        public void BookingsAreAddedWithScheduleModifiedListedFoundByScheduleAndDeleted()
        {
            MeetingInfo meeting = MeetingInfoService.AddMeetingInfo(new MeetingInfo { MeetingName = "Staff" });
            Schedule first = AddSchedule(TestData.AddUser(), meeting, new DateTime(2026, 6, 1, 9, 0, 0));
            Schedule second = AddSchedule(TestData.AddUser(), meeting, new DateTime(2026, 6, 2, 9, 0, 0));
            PreContract booking = PreContractService.AddPreContract(new PreContract { Schedule = first, UserId = "ann" });
            PreContract other = PreContractService.AddPreContract(new PreContract { Schedule = second, UserId = "bob" });
            // The title comes from the helper, not from the meeting name.
            Assert.Equal("Board meeting", booking.Schedule.Title);

            booking.UserId = "carl";
            PreContractService.ModifyPreContract(booking);
            Assert.Equal("carl", PreContractService.GetPreContractByPreContractId(booking.PreContractId).UserId);
            // Assert.Single fails unless exactly one booking belongs to the second schedule, and
            // returns it for the checks below.
            PreContract found = Assert.Single(PreContractService.GetPreContractIdByScheduleId(second.ScheduleId));
            Assert.Equal(other.PreContractId, found.PreContractId);
            Assert.Equal(second.ScheduleId, found.Schedule.ScheduleId);
            PreContract another = PreContractService.AddPreContract(new PreContract { Schedule = second, UserId = "dora" });
            // Expects both bookings of the second schedule in insertion order.
            Assert.Equal(new[] { other.PreContractId, another.PreContractId }, PreContractService.GetPreContractIdByScheduleId(second.ScheduleId).Select(p => p.PreContractId));
            Assert.Equal(2, PreContractService.GetAllPreContracts().Count(p => p.PreContractId == booking.PreContractId || p.PreContractId == other.PreContractId));

            PreContractService.DeletePreContract(booking);
            Assert.Null(PreContractService.GetPreContractByPreContractId(booking.PreContractId));
            // With its only booking deleted, the first schedule's lookup returns an empty sequence
            // rather than null.
            Assert.Empty(PreContractService.GetPreContractIdByScheduleId(first.ScheduleId));
        }
    }
}
