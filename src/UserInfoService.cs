/*
 * Stores and loads UserInfo rows, which, unlike the other tables here, are keyed by a string
 * UserId that the caller supplies. Each loaded user is completed with two further lookups,
 * UserStateService for its state and RoleInfoService for its role. So one user costs three
 * queries, and a list of n users costs 1 + 2n. Writes take the state and role ids from the nested
 * UserState and Role objects, so both must be set before AddUserInfo or ModifyUserInfo. The list
 * queries return only users whose UserStateId is 1, while the single lookup and CheckUser see
 * every user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class UserInfoService
    {

        ///<summary>
        ///Create a new record
        ///</summary>
        public static UserInfo AddUserInfo(UserInfo userInfo)
        {
            // UserId is inserted explicitly instead of being generated, so the caller must choose
            // an id that is not yet in the table. CheckUser reports whether an id is already
            // taken.
            string safeSql = @"INSERT UserInfo (UserId,UserName, Password, DepartId, Gender, RoleId, UserStateId)
            VALUES (@UserId,@UserName, @Password, @DepartId, @Gender, @RoleId, @UserStateId)";
            safeSql += " ; SELECT @@IDENTITY";
            try
            {
                // UserState and Role are dereferenced for their ids, so a user with either one
                // left null throws before any SQL runs.
                SqlParameter[] parms = {
	                                      new SqlParameter("@UserId", userInfo.UserId),
	                                      new SqlParameter("@UserStateId", userInfo.UserState.UserStateId),
	                                      new SqlParameter("@RoleId", userInfo.Role.RoleId),
	                                      new SqlParameter("@UserName", userInfo.UserName),
	                                      new SqlParameter("@Password", userInfo.Password),
	                                      new SqlParameter("@DepartId", userInfo.DepartId),
	                                      new SqlParameter("@Gender",userInfo.Gender)
                
                                  };

                // The scalar result of the batch is not used. The row is looked up again by the
                // caller's own UserId instead.
                DBHelper.GetScalarString(safeSql, parms);
                // The returned object is rebuilt from the database, with UserState and Role loaded
                // fresh rather than taken from the argument.
                return GetUserInfoByUserId(userInfo.UserId);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }
        }

        ///<summary>
        ///delete a record
        ///@UserId
        ///</summary>
        public static void DeleteUserInfo(UserInfo userInfo)
        {

            // Only UserId is used, so any object carrying that id deletes the row.
            DeleteUserInfoByUserId(userInfo.UserId);
        }

        ///<summary>
        ///delete a record
        ///</summary>
        public static void DeleteUserInfoByUserId(string userId)
        {
            string safeSql = @"DELETE UserInfo WHERE UserId = @UserId";
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@UserId", userId)
	                                  };
                // The user's row is removed whatever its UserStateId is.
                DBHelper.ExecuteCommand(safeSql, parms);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }
        }

        ///<summary>
        ///update a record
        ///@UserId
        ///</summary>
        public static void ModifyUserInfo(UserInfo userInfo)
        {
            // Every column except UserId is overwritten, including Password, so the object must
            // carry the current password even when only other fields change.
            string safeSql = @"UPDATE UserInfo SET UserStateId = @UserStateId, RoleId = @RoleId, UserName = @UserName, Password = @Password, DepartId = @DepartId, Gender = @Gender WHERE UserId = @UserId";
            try
            {
                // As in AddUserInfo, a null UserState or Role throws here, before the update is
                // sent.
                SqlParameter[] parms ={
	                                      new SqlParameter("@UserId", userInfo.UserId),
	                                      new SqlParameter("@UserStateId", userInfo.UserState.UserStateId),
	                                      new SqlParameter("@RoleId", userInfo.Role.RoleId),
	                                      new SqlParameter("@UserName", userInfo.UserName),
	                                      new SqlParameter("@Password", userInfo.Password),
	                                      new SqlParameter("@DepartId", userInfo.DepartId),
	                                      new SqlParameter("@Gender",userInfo.Gender)
	                                  };
                DBHelper.ExecuteCommand(safeSql, parms);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }

        }

        ///<summary>
        ///list all records
        ///</summary> 
        public static IList<UserInfo> GetAllUserInfos()
        {
            string safeSql = @"SELECT * FROM UserInfo where UserStateId=1";//可用的用户状态为1
            return GetUserInfosBySql(safeSql);
        }

        ///<summary>
        ///根据部门查询
        ///</summary> 
        public static IList<UserInfo> GetUserInfosByDepartId(int departId)
        {
            // For example, GetUserInfosByDepartId(3) returns users with DepartId 3 and UserStateId
            // 1. A user of that department in any other state is left out.
            string safeSql = @"SELECT * FROM UserInfo WHERE UserStateId = 1 and DepartId=@DepartId";//可用的用户状态为1
            return GetUserInfosBySql(safeSql, new SqlParameter("@DepartId", departId));
        }

        //检验用户是否已经存在
        public static bool CheckUser(string userId)
        {
            // Any row with this UserId counts, whatever its state, so an id held by a user in
            // another state is still reported as existing.
            string safeSql = @"select * from UserInfo where UserId = @UserId";

            DataTable dt;

            SqlParameter[] parms ={
	                                      new SqlParameter("@UserId", userId)
	                                  };

            // A DataTable is loaded only to count its rows; zero rows means the id is free.
            dt = DBHelper.GetDataSet(safeSql, parms);
            
            if (dt.Rows.Count > 0)
                return true;
            else
                return false;
        }

        ///<summary>
        ///Get a single record
        ///@UserId
        ///</summary>
        public static UserInfo GetUserInfoByUserId(string userId)
        {
            string safeSql = @"SELECT * FROM UserInfo WHERE UserId = @UserId";
            SqlDataReader SDR = null;
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@UserId", userId)
	                                  };

                SDR = DBHelper.GetReader(safeSql, parms);
                // No state filter applies here, so this returns a user in any state, unlike the
                // list methods.
                if (SDR.Read())
                {
                    UserInfo item = new UserInfo();
                    item.UserId = (string)SDR["UserId"];
                    item.UserName = (string)SDR["UserName"];
                    item.Password = (string)SDR["Password"];
                    item.DepartId = (int)SDR["DepartId"];
                    item.Gender = (int)SDR["Gender"];
                    // The two ids are kept in locals so that the reader can be closed before the
                    // nested lookups send their own queries.
                    int UserStateId = (int)SDR["UserStateId"];
                    int RoleId = (int)SDR["RoleId"];
                    SDR.Close();
                    item.UserState = UserStateService.GetUserStateByUserStateId(UserStateId);
                    // GetRoleInfoByRoleId returns null when RoleId has no row, and the user then
                    // holds a null Role, which ModifyUserInfo would later dereference.
                    item.Role = RoleInfoService.GetRoleInfoByRoleId(RoleId);
                    return item;
                }

                else
                {
                    SDR.Close();
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }
            finally { if (SDR != null) SDR.Close(); }
        }



        ///<summary>
        ///Get records with a select statement
        ///</summary>
        private static IList<UserInfo> GetUserInfosBySql(string safeSql)
        {
            List<UserInfo> list = new List<UserInfo>();
            try
            {
                UserInfo item;
                // The filter comes from the SQL passed in; GetAllUserInfos passes one that keeps
                // only state 1.
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new UserInfo();
                    item.UserId = (string)dr["UserId"];
                    item.UserName = (string)dr["UserName"];
                    item.Password = (string)dr["Password"];
                    item.DepartId = (int)dr["DepartId"];
                    item.Gender = (int)dr["Gender"];
                    // Each row triggers two more queries here, so a list of 50 users adds 100
                    // lookups after the list query.
                    item.UserState = UserStateService.GetUserStateByUserStateId((int)dr["UserStateId"]);
                    item.Role = RoleInfoService.GetRoleInfoByRoleId((int)dr["RoleId"]);

                    list.Add(item);
                }
                return list;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }
        }

        /// <summary>
        /// This overload is used by GetUserInfosByDepartId, and it passes its parameters through to
        /// DBHelper.
        /// </summary>
        private static IList<UserInfo> GetUserInfosBySql(string sql, params SqlParameter[] values)
        {
            List<UserInfo> list = new List<UserInfo>();
            try
            {
                UserInfo item;
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new UserInfo();
                    item.UserId = (string)dr["UserId"];
                    item.UserName = (string)dr["UserName"];
                    item.Password = (string)dr["Password"];
                    item.DepartId = (int)dr["DepartId"];
                    item.Gender = (int)dr["Gender"];
                    // The nested lookups run once per row, so the cost grows with the size of the
                    // department.
                    item.UserState = UserStateService.GetUserStateByUserStateId((int)dr["UserStateId"]);
                    item.Role = RoleInfoService.GetRoleInfoByRoleId((int)dr["RoleId"]);
                    list.Add(item);
                }
                return list;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }
        }
         

    }
}
