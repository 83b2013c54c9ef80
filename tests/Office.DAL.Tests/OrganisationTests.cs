/*
 * Tests the organisation services for branches, departments, users, user states, roles and work
 * times. Each goes through the same add, modify, read by id, list and delete cycle against the
 * shared database. Departments reference a branch and a principal user, and users reference a
 * department, a state and a role, so those rows are created first. Beyond the cycle, the tests
 * check three more things. Reads by id can run from two threads at once. Users in an inactive
 * state are hidden from lists while CheckUser still finds them. A null property value makes an
 * update fail rather than store NULL.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Office.Model;
using Xunit;

namespace Office.DAL.Tests
{
    [Collection("database")]
    public class OrganisationTests
    {
        [Fact]
        public void BranchesAreAddedModifiedListedAndDeleted()
        {
            BranchInfo north = BranchInfoService.AddBranchInfo(new BranchInfo { BranchName = "North office", BranchShortName = "NO" });
            BranchInfo south = BranchInfoService.AddBranchInfo(new BranchInfo { BranchName = "South office", BranchShortName = "SO" });

            north.BranchName = "North office 2";
            BranchInfoService.ModifyBranchInfo(north);
            Assert.Equal("North office 2", BranchInfoService.GetBranchInfoByBranchId(north.BranchId).BranchName);
            Assert.Equal(2, BranchInfoService.GetAllBranchInfos().Count(b => b.BranchId == north.BranchId || b.BranchId == south.BranchId));
            // Two tasks each read the same branch fifty times at once, and every read must return
            // the right short name.
            Action readSouth = () => { for (int i = 0; i < 50; i++) Assert.Equal("SO", BranchInfoService.GetBranchInfoByBranchId(south.BranchId).BranchShortName); };
            // Task.WaitAll rethrows a failed assertion from either task inside an
            // AggregateException, which fails the test.
            Task.WaitAll(Task.Run(readSouth), Task.Run(readSouth));

            BranchInfoService.DeleteBranchInfo(north);
            Assert.Null(BranchInfoService.GetBranchInfoByBranchId(north.BranchId));
            // Both the id lookup and the full list must drop the deleted branch.
            Assert.DoesNotContain(BranchInfoService.GetAllBranchInfos(), b => b.BranchId == north.BranchId);
        }

        [Fact]
        public void DepartmentsAreAddedWithBranchAndPrincipalModifiedListedAndDeleted()
        {
            BranchInfo branch = BranchInfoService.AddBranchInfo(new BranchInfo { BranchName = "East office", BranchShortName = "EO" });
            UserInfo principal = TestData.AddUser();
            // The mobile number exceeds Int32.MaxValue, 2147483647, so ConnectMobileTelNo needs a
            // 64-bit type, and the check after the add confirms the value survives the round trip.
            DepartInfo sales = DepartInfoService.AddDepartInfo(new DepartInfo { DepartName = "Sales", Branch = branch, PrincipalUser = principal, ConnectTelNo = 5550100, ConnectMobileTelNo = 13800000001, Faxes = 5550101 });
            DepartInfo accounts = DepartInfoService.AddDepartInfo(new DepartInfo { DepartName = "Accounts", Branch = branch, PrincipalUser = principal, ConnectTelNo = 5550200, ConnectMobileTelNo = 13800000002, Faxes = 5550201 });
            // AddDepartInfo returns the department with its branch and principal filled in.
            Assert.Equal("EO", sales.Branch.BranchShortName);
            Assert.Equal(principal.UserName, sales.PrincipalUser.UserName);
            Assert.Equal(13800000001, sales.ConnectMobileTelNo);

            sales.DepartName = "Sales and marketing";
            sales.Faxes = 5550109;
            DepartInfoService.ModifyDepartInfo(sales);
            DepartInfo read = DepartInfoService.GetDepartInfoByDepartId(sales.DepartId);
            Assert.Equal("Sales and marketing", read.DepartName);
            Assert.Equal(5550109, read.Faxes);
            // A branch's departments come back in insertion order, so the renamed one is listed
            // first.
            Assert.Equal(new[] { "Sales and marketing", "Accounts" }, DepartInfoService.GetDepartInfosByBranchId(branch.BranchId).Select(d => d.DepartName));
            Assert.Contains(DepartInfoService.GetAllDepartInfos(), d => d.DepartId == accounts.DepartId && d.Branch.BranchName == "East office");

            DepartInfoService.DeleteDepartInfo(sales);
            Assert.Null(DepartInfoService.GetDepartInfoByDepartId(sales.DepartId));
            Assert.Single(DepartInfoService.GetDepartInfosByBranchId(branch.BranchId));
        }

        [Fact]
        public void UsersAreAddedModifiedListedWhenActiveCheckedAndDeleted()
        {
            // Users in the state from TestData.InactiveState are expected to be hidden from the
            // list queries below.
            UserState inactive = TestData.InactiveState();
            RoleInfo role = RoleInfoService.AddRoleInfo(new RoleInfo { RoleName = "Manager", RoleDesc = "Leads a department" });
            int departId = TestData.NewDepartId();
            string userId = TestData.Unique("ann");

            UserInfo added = UserInfoService.AddUserInfo(new UserInfo { UserId = userId, UserName = "Ann", Password = "secret", DepartId = departId, Gender = 0, UserState = inactive, Role = role });
            Assert.Equal(userId, added.UserId);
            Assert.Equal("On leave", added.UserState.UserStateName);
            Assert.Equal("Manager", added.Role.RoleName);
            // CheckUser finds the user by id whatever the state, while the department list and the
            // full list both leave it out.
            Assert.True(UserInfoService.CheckUser(userId));
            Assert.Empty(UserInfoService.GetUserInfosByDepartId(departId));
            Assert.DoesNotContain(UserInfoService.GetAllUserInfos(), u => u.UserId == userId);

            added.UserName = "Ann Lee";
            // After switching to state id 1 and updating, the user appears in both lists.
            added.UserState = new UserState { UserStateId = 1 };
            UserInfoService.ModifyUserInfo(added);
            UserInfo colleague = TestData.AddUser(departId);
            // The department list is in insertion order, so the modified user comes before the
            // colleague added later.
            Assert.Equal(new[] { userId, colleague.UserId }, UserInfoService.GetUserInfosByDepartId(departId).Select(u => u.UserId));
            Assert.Contains(UserInfoService.GetAllUserInfos(), u => u.UserId == userId && u.UserName == "Ann Lee");

            UserInfoService.DeleteUserInfo(added);
            Assert.Null(UserInfoService.GetUserInfoByUserId(userId));
            // After deletion, the lookup answers null and CheckUser answers false.
            Assert.False(UserInfoService.CheckUser(userId));
        }

        [Fact]
        public void UserStatesAreAddedModifiedListedAndDeleted()
        {
            UserState away = UserStateService.AddUserState(new UserState { UserStateName = "Away" });
            UserState gone = UserStateService.AddUserState(new UserState { UserStateName = "Gone" });
            away.UserStateName = "Travelling";
            UserStateService.ModifyUserState(away);
            Assert.Equal("Travelling", UserStateService.GetUserStateByUserStateId(away.UserStateId).UserStateName);
            Assert.Equal(2, UserStateService.GetAllUserStates().Count(s => s.UserStateId == away.UserStateId || s.UserStateId == gone.UserStateId));
            UserStateService.DeleteUserState(away);
            Assert.Null(UserStateService.GetUserStateByUserStateId(away.UserStateId));
        }

        [Fact]
        public void RolesAreAddedModifiedListedAndDeleted()
        {
            RoleInfo clerk = RoleInfoService.AddRoleInfo(new RoleInfo { RoleName = "Clerk", RoleDesc = "Files" });
            RoleInfo guard = RoleInfoService.AddRoleInfo(new RoleInfo { RoleName = "Guard", RoleDesc = "Doors" });
            clerk.RoleDesc = "Files and letters";
            RoleInfoService.ModifyRoleInfo(clerk);
            Assert.Equal("Files and letters", RoleInfoService.GetRoleInfoByRoleId(clerk.RoleId).RoleDesc);
            Assert.Equal(2, RoleInfoService.GetAllRoleInfos().Count(r => r.RoleId == clerk.RoleId || r.RoleId == guard.RoleId));
            RoleInfoService.DeleteRoleInfo(clerk);
            Assert.Null(RoleInfoService.GetRoleInfoByRoleId(clerk.RoleId));
        }

        [Fact]
        public void WorkTimesAreAddedModifiedListedAndDeleted()
        {
            // Duty times are stored and returned as text, so the modified off-duty time is
            // compared as a string.
            WorkTime day = WorkTimeService.AddWorkTime(new WorkTime { OnDutyTime = "09:00", OffDutyTime = "17:00" });
            WorkTime late = WorkTimeService.AddWorkTime(new WorkTime { OnDutyTime = "13:00", OffDutyTime = "21:00" });
            day.OffDutyTime = "17:30";
            WorkTimeService.ModifyWorkTime(day);
            Assert.Equal("17:30", WorkTimeService.GetWorkTimeByWorkTimeId(day.WorkTimeId).OffDutyTime);
            Assert.Equal(2, WorkTimeService.GetAllWorkTimes().Count(w => w.WorkTimeId == day.WorkTimeId || w.WorkTimeId == late.WorkTimeId));
            WorkTimeService.DeleteWorkTime(day);
            Assert.Null(WorkTimeService.GetWorkTimeByWorkTimeId(day.WorkTimeId));
        }

        [Fact]
        public void NullValueFailsAsNotSuppliedInsteadOfWritingNull()
        {
            BranchInfo branch = BranchInfoService.AddBranchInfo(new BranchInfo { BranchName = "West office", BranchShortName = "WO" });
            // A null C# value, unlike DBNull.Value, leaves the SqlParameter counted by SqlClient
            // as not supplied.
            branch.BranchShortName = null;

            // The update therefore fails with a SqlException naming the parameter, and the stored
            // short name stays unchanged.
            SqlException error = Assert.Throws<SqlException>(() => BranchInfoService.ModifyBranchInfo(branch));
            Assert.Contains("expects the parameter '@BranchShortName', which was not supplied", error.Message);
            Assert.Equal("WO", BranchInfoService.GetBranchInfoByBranchId(branch.BranchId).BranchShortName);
        }
    }
}
