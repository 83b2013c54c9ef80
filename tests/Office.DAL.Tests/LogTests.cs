/*
 * Exercises the login-log, operation-log and sign-in query services against a live database. Each
 * test creates its own user or organisation rows and then checks what the services return. The log
 * tests run through add, modify, read by id, filter by date range, list all, and delete both
 * singly and by a comma-separated id string, so each step depends on rows left by the ones before
 * it. Sign-ins are written with raw SQL through DBHelper and read back through ViewService. Its
 * condition search combines time, branch, department, user id and user name filters.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Office.Model;
using Xunit;

namespace Office.DAL.Tests
{
    /// <summary>
    /// Joining the xUnit collection named database stops these tests from running in parallel with
    /// the other classes in that collection, all of which share one database.
    /// </summary>
    [Collection("database")]
    public class LogTests
    {
        static LoginLog AddLogin(UserInfo user, DateTime time)
        {
            // Every login row is recorded as successful from the loopback address, so rows from
            // one test differ only in user and time.
            return LoginLogService.AddLoginLog(new LoginLog { User = user, LoginTime = time, IfSuccess = 1, LoginUserIp = "127.0.0.1", LoginDesc = "Signed in" });
        }

        static OperateLog AddOperation(UserInfo user, DateTime time)
        {
            return OperateLogService.AddOperateLog(new OperateLog { User = user, OperateName = "Edit", ObjectId = "file-7", OperateDesc = "Renamed", OperateTime = time });
        }

        [Fact]
        public void LoginLogsAreAddedModifiedListedByTimeAndDeleted()
        {
            UserInfo user = TestData.AddUser();
            LoginLog march = AddLogin(user, new DateTime(2027, 3, 10, 8, 0, 0));
            LoginLog april = AddLogin(user, new DateTime(2027, 4, 10, 8, 0, 0));
            Assert.Equal(user.UserName, march.User.UserName);

            march.LoginDesc = "Signed in late";
            LoginLogService.ModifyLoginLog(march);
            Assert.Equal("Signed in late", LoginLogService.GetLoginLogByLoginId(march.LoginId).LoginDesc);
            // Only the earlier entry lies inside the queried month, so the result must be exactly
            // its id; leaving out the later entry shows that the upper bound is applied.
            Assert.Equal(new[] { march.LoginId }, LoginLogService.GetAllLoginLogsByCondition("2027-03-01", "2027-03-31").Select(l => l.LoginId));
            // The count is narrowed to this user's id because other tests leave their own logs in
            // the same table.
            Assert.Equal(2, LoginLogService.GetAllLoginLogs().Count(l => l.User.UserId == user.UserId));

            LoginLogService.DeleteLoginLog(march);
            // Looking up a deleted id answers null rather than throwing.
            Assert.Null(LoginLogService.GetLoginLogByLoginId(march.LoginId));
            LoginLog may = AddLogin(user, new DateTime(2027, 5, 10, 8, 0, 0));
            // The id string mixes a quoted id, a non-numeric piece and a plain id. The call must
            // still return true and remove both remaining logs, so quotes are tolerated and the
            // unusable piece does not stop the delete.
            Assert.True(LoginLogService.DeleteLoginByLoginIds("'" + april.LoginId + "', x," + may.LoginId));
            Assert.DoesNotContain(LoginLogService.GetAllLoginLogs(), l => l.User.UserId == user.UserId);
        }

        [Fact]
        public void OperationLogsAreAddedModifiedListedByTimeAndDeleted()
        {
            UserInfo user = TestData.AddUser();
            OperateLog march = AddOperation(user, new DateTime(2027, 3, 10, 8, 0, 0));
            OperateLog april = AddOperation(user, new DateTime(2027, 4, 10, 8, 0, 0));
            Assert.Equal(user.UserName, march.User.UserName);

            march.OperateDesc = "Moved";
            OperateLogService.ModifyOperateLog(march);
            Assert.Equal("Moved", OperateLogService.GetOperateLogByOperateId(march.OperateId).OperateDesc);
            Assert.Equal(new[] { march.OperateId }, OperateLogService.GetAllOperateLogByCondition("2027-03-01", "2027-03-31").Select(l => l.OperateId));
            Assert.Equal(2, OperateLogService.GetAllOperateLogs().Count(l => l.User.UserId == user.UserId));

            OperateLogService.DeleteOperateLog(march);
            Assert.Null(OperateLogService.GetOperateLogByOperateId(march.OperateId));
            OperateLog may = AddOperation(user, new DateTime(2027, 5, 10, 8, 0, 0));
            // This string has an empty piece and a trailing comma, and both must be passed over
            // while the two ids are still deleted.
            Assert.True(OperateLogService.DeleteOperateLogByOperateIds(april.OperateId + ",," + may.OperateId + ","));
            Assert.DoesNotContain(OperateLogService.GetAllOperateLogs(), l => l.User.UserId == user.UserId);
        }

        [Fact]
        public void LogTimeRangeWithOneBoundLeftEmptyIsIgnored()
        {
            UserInfo user = TestData.AddUser();
            LoginLog login = AddLogin(user, new DateTime(2027, 1, 5));
            OperateLog operation = AddOperation(user, new DateTime(2027, 1, 5));

            // The login lies before the lower bound yet is found. When either bound is empty, the
            // time filter is dropped entirely rather than applied to one side.
            Assert.Contains(LoginLogService.GetAllLoginLogsByCondition("2027-02-01", ""), l => l.LoginId == login.LoginId);
            Assert.Contains(OperateLogService.GetAllOperateLogByCondition("", "2026-12-31"), l => l.OperateId == operation.OperateId);
        }

        /// <summary>
        /// Writes straight into SignInfo because these tests only read sign-ins back through
        /// ViewService; SignTag is always 1 here.
        /// </summary>
        static void AddSignIn(string userId, DateTime time, string desc)
        {
            DBHelper.ExecuteCommand("INSERT INTO SignInfo (UserId, SignTime, SignDesc, SignTag) VALUES (@UserId, @SignTime, @SignDesc, @SignTag)",
                new SqlParameter("@UserId", userId), new SqlParameter("@SignTime", time), new SqlParameter("@SignDesc", desc), new SqlParameter("@SignTag", 1));
        }

        [Fact]
        public void SignInsAreSearchedByTimeBranchDepartmentAndUser()
        {
            string branchName = TestData.Unique("branch");
            BranchInfo branch = BranchInfoService.AddBranchInfo(new BranchInfo { BranchName = branchName, BranchShortName = "B" });
            // An empty principal user id lets a department be added without a principal.
            DepartInfo sales = DepartInfoService.AddDepartInfo(new DepartInfo { DepartName = "Sales", Branch = branch, PrincipalUser = new UserInfo { UserId = "" } });
            DepartInfo stores = DepartInfoService.AddDepartInfo(new DepartInfo { DepartName = "Stores", Branch = branch, PrincipalUser = new UserInfo { UserId = "" } });
            UserInfo ann = TestData.AddUser(sales.DepartId);
            UserInfo bob = TestData.AddUser(stores.DepartId);
            // Renaming the second user gives the user-name filter below a value to match on.
            bob.UserName = "Bob";
            UserInfoService.ModifyUserInfo(bob);
            DateTime morning = new DateTime(2027, 6, 10, 8, 55, 0);
            AddSignIn(ann.UserId, morning, "On time");
            AddSignIn(bob.UserId, new DateTime(2027, 7, 1, 9, 20, 0), "Late");

            ViewInfo first = ViewService.GetAllViewInfo().Single(v => v.UserId == ann.UserId);
            // SignTime comes back as text and is compared with DateTime.ToString(), so the check
            // follows the current culture's format; SignTag likewise arrives as the string "1".
            Assert.Equal(morning.ToString(), first.SignTime);
            Assert.Equal(new[] { "On time", "1", "Ann", branchName, "Sales" }, new[] { first.SignDesc, first.SignTag, first.UserName, first.BranchName, first.DepartName });
            // Empty strings mean no filter, so only the branch restricts this search and both
            // sign-ins match.
            Assert.Equal(2, ViewService.GetViewInfoByCondition("", "", branchName, "", "", "").Count);
            // Null and empty strings both act as absent filters; the date range keeps only the
            // earlier sign-in.
            Assert.Equal(new[] { ann.UserId }, ViewService.GetViewInfoByCondition("2027-06-01", "2027-06-30", branchName, "", null, null).Select(v => v.UserId));
            Assert.Equal(new[] { bob.UserId }, ViewService.GetViewInfoByCondition("", "", branchName, "Stores", "", "").Select(v => v.UserId));
            Assert.Equal(new[] { bob.UserId }, ViewService.GetViewInfoByCondition(null, null, "", "", bob.UserId, "").Select(v => v.UserId));
            // With only an upper bound, the time filter is ignored, so the later sign-in still
            // matches and the name filter alone picks the second user.
            Assert.Equal(new[] { bob.UserId }, ViewService.GetViewInfoByCondition("", "2027-06-30", branchName, "", "", "Bob").Select(v => v.UserId));
            // The four-argument overload leaves out the user id and name filters and applies only
            // range, branch and department.
            Assert.Equal(new[] { ann.UserId }, ViewService.GetViewInfoByCondition("2027-06-01", "2027-06-30", branchName, "Sales").Select(v => v.UserId));
        }
    }
}
