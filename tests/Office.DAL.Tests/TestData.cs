using System;
using Office.Model;

namespace Office.DAL.Tests
{
    /// <summary>
    /// Rows that several tests point at, made through the services.
    /// </summary>
    static class TestData
    {
        public static string Unique(string prefix)
        {
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// An active user (UserStateId 1) of a new role, as it was handed to AddUserInfo.
        /// </summary>
        public static UserInfo AddUser(int departId = 0)
        {
            RoleInfo role = RoleInfoService.AddRoleInfo(new RoleInfo { RoleName = "Clerk", RoleDesc = "Files and letters" });
            var user = new UserInfo { UserId = Unique("user"), UserName = "Ann", Password = "secret", DepartId = departId, Gender = 1, UserState = new UserState { UserStateId = 1 }, Role = role };
            UserInfoService.AddUserInfo(user);
            return user;
        }

        /// <summary>
        /// A user state other than 1, the state of active users.
        /// </summary>
        public static UserState InactiveState()
        {
            UserState state = UserStateService.AddUserState(new UserState { UserStateName = "On leave" });
            return state.UserStateId != 1 ? state : UserStateService.AddUserState(new UserState { UserStateName = "On leave" });
        }

        public static int NewDepartId()
        {
            return DepartInfoService.AddDepartInfo(new DepartInfo { DepartName = Unique("depart"), Branch = new BranchInfo(), PrincipalUser = new UserInfo { UserId = "" } }).DepartId;
        }

        public static SysFun AddNode(string name, int parentNodeId)
        {
            return SysFunService.AddSysFun(new SysFun { DisplayName = name, NodeURL = "/" + name + ".aspx", DisplayOrder = 1, ParentNodeId = parentNodeId });
        }

        public static Message NewMessage(string fromUserId, DateTime begin, DateTime end, string content = "Short")
        {
            return new Message { Title = "Notice", Content = content, TypeId = 1, BeginTime = begin, EndTime = end, FromUserId = fromUserId, IfPublish = 1, RecordTime = begin };
        }
    }
}
