/*
 * Maps the UserState table, which holds a generated id and a name, to UserState objects through
 * the DBHelper methods. Adding a row runs the insert and SELECT @@IDENTITY as one batch, then
 * reloads the row by the returned id so the caller gets the stored values. Single lookups read
 * through a data reader, while the two private list mappers fill a list from a DataTable. Each try
 * block logs the exception message to the console and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Office.Model;

namespace Office.DAL
{
    /// <summary>
    /// Has no fields and keeps no state between calls, so its methods can be called in any order.
    /// </summary>
    public static class UserStateService
    {
        /// <summary> 
        /// 向表UserState添加数据 
        /// </summary> 
        /// <param name="userState">实体对象</param> 
        public static UserState AddUserState(UserState userState)
        {
            string sql = "INSERT UserState (UserStateName)" +
                          "VALUES (@UserStateName)";
            // The extra SELECT @@IDENTITY in the same batch returns the id generated by this
            // insert.
            sql += " ; SELECT @@IDENTITY";
            try
            {
                SqlParameter[] paras = {
                   new SqlParameter("@UserStateName",userState.UserStateName),
                };
                int userStateId = DBHelper.GetScalar(sql, paras);
                // Returns the reloaded row rather than the argument, so the result carries the
                // database-assigned UserStateId; null if the lookup finds no row.
                return GetUserStateByUserStateId(userStateId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary> 
        /// 从UserState删除记录 
        /// </summary> 
        /// <param name="userState">实体对象</param> 
        public static void DeleteUserState(UserState userState)
        {
            // Only UserStateId is read from the object; a null userState throws
            // NullReferenceException before any SQL runs.
            DeleteUserStateByUserStateId(userState.UserStateId);
        }

        /// <summary> 
        /// 从UserState按UserStateId 删除记录
        /// </summary> 
        /// <param name="userStateId">索引</param> 
        public static void DeleteUserStateByUserStateId(int userStateId)
        {
            string sql = "DELETE UserState WHERE UserStateId = @UserStateId";
            try
            {
                SqlParameter[] paras = 
               {
                    new SqlParameter("@UserStateId",userStateId)
               };
                DBHelper.ExecuteCommand(sql, paras);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary> 
        /// 更新表UserState数据 
        /// </summary> 
        /// <param name="userState">实体对象</param> 
        public static void ModifyUserState(UserState userState)
        {
            // Only the name can change; UserStateId picks the row and is never rewritten.
            string sql = "UPDATE UserState SET " +
                         "UserStateName = @UserStateName " +
                         "WHERE UserStateId = @UserStateId";
            try
            {
                SqlParameter[] paras = {
                    new SqlParameter("@UserStateId",userState.UserStateId),
                    new SqlParameter("@UserStateName",userState.UserStateName),
                };
                DBHelper.ExecuteCommand(sql, paras);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary> 
        /// 得到表UserState中所有记录 
        /// </summary> 
        public static IList<UserState> GetAllUserStates()
        {
            string sql = "SELECT * FROM UserState";
            return GetUserStatesBySql(sql);
        }
        /// <summary> 
        /// 按数据规则从UserState中取数据 
        /// </summary> 
        /// <param name="userStateId">索引</param> 
        public static UserState GetUserStateByUserStateId(int userStateId)
        {
            string sql = "SELECT * FROM UserState WHERE UserStateId = @UserStateId";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] paras = 
                {
                     new SqlParameter("@UserStateId",userStateId)
                };
                reader = DBHelper.GetReader(sql, paras);
                // Only the first row is mapped, and no row gives null rather than an exception.
                if (reader.Read())
                {
                    UserState userState = new UserState();
                    // A DBNull value in either column fails the cast with InvalidCastException,
                    // which the catch logs and rethrows.
                    userState.UserStateId = (Int32)reader["UserStateId"];
                    userState.UserStateName = (String)reader["UserStateName"];
                    reader.Close();
                    return userState;
                }
                reader.Close();
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
            finally { if (reader != null) reader.Close(); }
        }

        /// <summary> 
        /// 按安全格式的sql语句从UserState中取数据 
        /// </summary> 
        /// <param name="safeSql">sql语句</param>
        private static IList<UserState> GetUserStatesBySql(string safeSql)
        {
            List<UserState> list = new List<UserState>();
            try
            {
                // The statement runs exactly as given, with no parameters bound.
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow row in dt.Rows)
                {
                    UserState userState = new UserState();
                    userState.UserStateId = (Int32)row["UserStateId"];
                    userState.UserStateName = (String)row["UserStateName"];
                    list.Add(userState);
                }
                return list;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                throw ex;
            }
        }

        /// <summary> 
        /// 按安全格式的sql语句从UserState中取数据 
        /// </summary> 
        /// <param name="sql">sql语句</param>
        /// <param name="values">SqlParameter数组</param>
        private static IList<UserState> GetUserStatesBySql(string sql, params SqlParameter[] values)
        {
            List<UserState> list = new List<UserState>();
            try
            {
                // Same mapping as the overload above, with the values bound as parameters; an
                // empty params array means no parameters.
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow row in dt.Rows)
                {
                    UserState userState = new UserState();
                    userState.UserStateId = (Int32)row["UserStateId"];
                    userState.UserStateName = (String)row["UserStateName"];
                    list.Add(userState);
                }
                return list;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                throw ex;
            }
        }
    }
}
