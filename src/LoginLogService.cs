/*
 * Reads and writes rows of the LoginLog table as LoginLog objects, building one SQL statement per
 * call and handing it to DBHelper. Writes store only loginLog.User.UserId, while reads take the
 * UserId column and load the full user through UserInfoService.GetUserInfoByUserId, which means
 * one extra lookup per row. AddLoginLog chains its insert to GetLoginLogByLoginId so the caller
 * gets the row as stored. Database calls wrapped in try blocks print the exception message to the
 * console and then rethrow it.
 */
using System;
using System.Collections.Generic;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class LoginLogService
    {
        #region 写操作

        /// <summary>
        /// Inserts one log and returns a new object re-read from the table, not the argument.
        /// loginLog.User must be set because only its UserId is written.
        /// </summary>
        public static LoginLog AddLoginLog(LoginLog loginLog)
        {
            string Strsql = "INSERT LoginLog (UserId, LoginTime, IfSuccess, LoginUserIp, LoginDesc)VALUES (@UserId, @LoginTime, @IfSuccess, @LoginUserIp, @LoginDesc)";
            // Batching SELECT @@IDENTITY after the insert returns the new identity in the same
            // round trip.
            Strsql += " ; SELECT @@IDENTITY";
            try
            {
                SqlParameter[] values = { 
                                            new SqlParameter("@UserId",loginLog.User.UserId),
                                            new SqlParameter("@LoginTime",loginLog.LoginTime),
                                            new SqlParameter("@IfSuccess",loginLog.IfSuccess),
                                            new SqlParameter("@LoginUserIp",loginLog.LoginUserIp),
                                            new SqlParameter("@LoginDesc",loginLog.LoginDesc)
                                        };
                // The scalar is taken as the new LoginId. The re-read also resolves User, so the
                // returned object reflects what the table actually holds.
                int loginId = DBHelper.GetScalar(Strsql, values);
                return GetLoginLogByLoginId(loginId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Only LoginId of the argument is used; its other fields are ignored.
        /// </summary>
        public static void DeleteLoginLog(LoginLog loginLog)
        {
            DeleteLoginLogByLoginId(loginLog.LoginId);
        }

        public static void DeleteLoginLogByLoginId(int loginId)
        {
            string Strsql = "DELETE LoginLog WHERE LoginId = @LoginId";
            try
            {
                SqlParameter[] values ={
                                          new SqlParameter("@LoginId",loginId)
                                      };
                DBHelper.ExecuteCommand(Strsql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites every column of the row matching loginLog.LoginId, including LoginTime. The
        /// affected-row count is not checked, so an unknown id leaves the table unchanged without
        /// notice.
        /// </summary>
        public static void ModifyLoginLog(LoginLog loginLog)
        {
            string Strsql = "UPDATE LoginLog SET UserId = @UserId, LoginTime = @LoginTime, IfSuccess = @IfSuccess, LoginUserIp = @LoginUserIp, LoginDesc = @LoginDesc WHERE LoginId = @LoginId";
            try
            {
                SqlParameter[] values = { 
                                            new SqlParameter("@LoginId",loginLog.LoginId),
                                            new SqlParameter("@UserId",loginLog.User.UserId),
                                            new SqlParameter("@LoginTime",loginLog.LoginTime),
                                            new SqlParameter("@IfSuccess",loginLog.IfSuccess),
                                            new SqlParameter("@LoginUserIp",loginLog.LoginUserIp),
                                            new SqlParameter("@LoginDesc",loginLog.LoginDesc),
                                        };
                DBHelper.ExecuteCommand(Strsql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        #endregion
        #region 读操作

        public static IList<LoginLog> GetAllLoginLogs()
        {
            string Strsql = "SELECT * FROM LoginLog";
            return GetLoginLogsBySql(Strsql);
        }
        /// <summary>
        /// 批量删除登陆日志
        /// </summary>
        /// <param name="loginIds">需要删除的登陆日志编号,目前格式为str='id,id,id'</param>
        /// <returns></returns>
        public static bool DeleteLoginByLoginIds(string loginIds)
        {
            // Each piece is trimmed of spaces and then of single quotes before parsing. For
            // example, "'3', 5,x" yields 3 and 5, and "x" is dropped. A null argument is treated
            // as an empty string.
            List<int> ids = new List<int>();
            foreach (string id in (loginIds ?? "").Split(','))
            {
                int loginId;
                if (int.TryParse(id.Trim().Trim('\''), out loginId))
                    ids.Add(loginId);
            }
            // Only parsed integers are joined into the IN list, so for ids 3 and 5 the statement
            // ends "in (3,5)".
            string Strsql = "DELETE LoginLog WHERE LoginId in (" + string.Join(",", ids) +")";
            try
            {
                DBHelper.ExecuteCommand(Strsql);
                // Returns true whenever the command completes, even if no row matched. A failure
                // rethrows rather than returning false.
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 查询所有登陆日志 (按时间查询,EndTime,StartTime可为空,将不向数据库查询此条语句)
        /// </summary>
        /// <returns></returns>
        public static IList<LoginLog> GetAllLoginLogsByCondition(string StartTime,string EndTime)
        {
            string Strsql = "select * from LoginLog";
            // The time filter applies only when both bounds are non-empty. A null bound counts as
            // empty.
            if (!string.IsNullOrEmpty(StartTime) && !string.IsNullOrEmpty(EndTime))
            {
                Strsql = Strsql + " where LoginTime between @StartTime and @EndTime";
                // The bounds are bound as strings, and the server converts them to compare with
                // the DateTime column LoginTime. They must therefore be in a date format the
                // server accepts. BETWEEN includes both ends.
                SqlParameter[] values = {
                                            new SqlParameter("@StartTime",StartTime ?? ""),
                                            new SqlParameter("@EndTime",EndTime ?? "")
                                        };
                return GetLoginLogsBySql(Strsql, values);
            }
            // With either bound empty or null, every log is returned.
            return GetLoginLogsBySql(Strsql);
        }

        /// <summary>
        /// Returns the log with its user resolved, or null when no row has the id.
        /// </summary>
        public static LoginLog GetLoginLogByLoginId(int loginId)
        {
            string Strsql = "SELECT * FROM LoginLog WHERE LoginId = @LoginId";
            SqlDataReader dr = null;
            try
            {
                SqlParameter[] values ={
                                          new SqlParameter("@LoginId",loginId)
                                      };
                dr = DBHelper.GetReader(Strsql, values);
                // The direct casts expect non-null columns; a DBNull in LoginUserIp or LoginDesc
                // makes the string cast throw.
                if (dr.Read())
                {
                   LoginLog loginLog =new LoginLog();
                    loginLog.LoginId = (int)dr["LoginId"];
                    loginLog.LoginTime = (DateTime)dr["LoginTime"];
                    loginLog.IfSuccess = (int)dr["IfSuccess"];
                    loginLog.LoginUserIp = (string)dr["LoginUserIp"];
                    loginLog.LoginDesc = (string)dr["LoginDesc"];
                    String UserId = (string)dr["UserId"];
                    // The reader is closed before the user lookup, so UserInfoService runs its
                    // query after this reader is finished. The finally block also covers the
                    // exception path.
                    dr.Close();                   
                    loginLog.User = UserInfoService.GetUserInfoByUserId(UserId);
                    return loginLog;
                }
                else
                {
                    dr.Close();
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
            finally { if (dr != null) dr.Close(); }
        }
        /// <summary>
        /// Maps each row of an unparameterized query into a LoginLog, with one user lookup per row.
        /// An empty result gives an empty list, never null.
        /// </summary>
        private static IList<LoginLog> GetLoginLogsBySql(string safeSql)
        {
            List<LoginLog> loginLogs = new List<LoginLog>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow dr in dt.Rows)
                {
                    LoginLog bean = new LoginLog();
                    bean.LoginId = (int)dr["LoginId"];
                    bean.LoginTime = (DateTime)dr["LoginTime"];
                    bean.IfSuccess = (int)dr["IfSuccess"];
                    bean.LoginUserIp = (string)dr["LoginUserIp"];
                    bean.LoginDesc = (string)dr["LoginDesc"];
                    bean.User = UserInfoService.GetUserInfoByUserId((string)dr["UserId"]);
                    loginLogs.Add(bean);
                }
                return loginLogs;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Same row mapping as the overload above, but the parameters are passed on to
        /// DBHelper.GetDataSet. GetAllLoginLogsByCondition uses it for the time range, while calls
        /// with only a string resolve to the one-argument overload.
        /// </summary>
        private static IList<LoginLog> GetLoginLogsBySql(string sql, params SqlParameter[] values)
        {
            List<LoginLog> loginLogs = new List<LoginLog>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow dr in dt.Rows)
                {
                    LoginLog bean = new LoginLog();
                    bean.LoginId = (int)dr["LoginId"];
                    bean.LoginTime = (DateTime)dr["LoginTime"];
                    bean.IfSuccess = (int)dr["IfSuccess"];
                    bean.LoginUserIp = (string)dr["LoginUserIp"];
                    bean.LoginDesc = (string)dr["LoginDesc"];
                    bean.User = UserInfoService.GetUserInfoByUserId((string)dr["UserId"]);
                    loginLogs.Add(bean);
                }
                return loginLogs;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        #endregion
    }
}
