/*
 * Maps rows of the OperateLog table to OperateLog model objects and back, using parameterized SQL
 * run through DBHelper. An insert returns the row read back through GetOperateLogByOperateId,
 * using the identity value the insert batch yields, so the caller gets the stored id and a
 * reloaded User. Every read path builds a log the same way: it copies the plain columns, then
 * turns the UserId column into a full user object with a separate UserInfoService lookup for each
 * log. Every method that catches an exception prints it to the console and throws it again, so
 * callers still see the failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Office.Model;

namespace Office.DAL
{
    public static class OperateLogService
    {
        #region AddOperateLog 添加
        /// <summary>
        /// 添加
        /// </summary>
        public static Office.Model.OperateLog AddOperateLog(Office.Model.OperateLog operateLog)
        {
            // OperateId is not in the column list; the number the batch returns is later used as
            // the OperateId to read the new row back.
            string sql = "INSERT OperateLog (UserId, OperateName, ObjectId, OperateDesc, OperateTime)" +
                         "VALUES (@UserId, @OperateName, @ObjectId, @OperateDesc, @OperateTime)";
            // Appending the SELECT makes the batch produce a single value, which GetScalar hands
            // back as the key used below.
            sql += " ; SELECT @@IDENTITY"; //回去自增列的当前值
            try
            {
                // operateLog.User must be set, because only its UserId is stored; a log without a
                // user fails here before any SQL runs, and that error goes through the catch
                // below.
                SqlParameter[] values = {new SqlParameter("@UserId",operateLog.User.UserId),
									 new SqlParameter("@OperateName",operateLog.OperateName),
									 new SqlParameter("@ObjectId",operateLog.ObjectId),
									 new SqlParameter("@OperateDesc",operateLog.OperateDesc),
									 new SqlParameter("@OperateTime",operateLog.OperateTime)};

                int key = DBHelper.GetScalar(sql, values);
                // Reading the row back instead of returning the argument gives the caller what the
                // database actually holds, including the new id and a User object loaded fresh
                // from the user table.
                return GetOperateLogByOperateId(key);
            }
            catch (Exception exp)
            {
                // Printing and rethrowing keeps a console trace while still letting the caller
                // handle or report the failure.
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        #endregion

        #region DeleteOperateLog 删除
        /// <summary>
        /// 删除
        /// </summary>
        public static void DeleteOperateLog(Office.Model.OperateLog operateLog)
        {
            // Only OperateId is used, so any other fields on the object have no effect on which
            // row is deleted.
            DeleteOperateLogByOperateId(operateLog.OperateId);
        }

        public static void DeleteOperateLogByOperateId(int operateId)
        {
            string sql = "DELETE OperateLog WHERE OperateId = @OperateId";
            try
            {
                SqlParameter[] values = {new SqlParameter("@OperateId",operateId)};

                DBHelper.ExecuteCommand(sql, values);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        /// <summary>
        /// 批量删除。ID列表用逗号分隔
        /// </summary>
        public static bool DeleteOperateLogByOperateIds(string operateIds)
        {
            // A null string is treated as empty, and RemoveEmptyEntries drops the gaps left by
            // doubled or trailing commas, so "3,,5," yields the two ids "3" and "5".
            string[] ids = (operateIds ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> names = new List<string>();
            List<SqlParameter> values = new List<SqlParameter>();
            foreach (string id in ids)
            {
                // Each name is numbered by how many parameters already exist, giving @OperateId0,
                // @OperateId1 and so on, so every id travels as its own parameter and none of the
                // input is pasted into the SQL text.
                string name = "@OperateId" + values.Count;
                names.Add(name);
                // Ids are trimmed but stay strings, so " 5" is sent as "5"; SQL Server converts
                // them when comparing with OperateId, and a non-numeric id makes that conversion
                // fail on the server.
                values.Add(new SqlParameter(name, id.Trim()));
            }
            // For the input "3, 5" the statement becomes DELETE OperateLog WHERE OperateId in
            // (@OperateId0,@OperateId1), with the values "3" and "5" bound by name.
            string sql = "DELETE OperateLog WHERE OperateId in (" + string.Join(",", names) + ")";
            try
            {
                DBHelper.ExecuteCommand(sql, values.ToArray());
                // True comes back whenever the command completes; a failure reaches the caller as
                // an exception, never as false.
                return true;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        #endregion

        #region ModifyOperateLog 修改
        /// <summary>
        /// 修改
        /// </summary>
        public static void ModifyOperateLog(Office.Model.OperateLog operateLog)
        {

            // Every data column is written from the object and the row is picked by OperateId, so
            // the caller should pass a fully filled log, such as one loaded by
            // GetOperateLogByOperateId and then edited.
            string sql = "UPDATE OperateLog SET UserId = @UserId, OperateName = @OperateName, ObjectId = @ObjectId, OperateDesc = @OperateDesc, OperateTime = @OperateTime WHERE OperateId = @OperateId";
            try
            {
                // Parameters are bound by name, so their order here need not follow the order in
                // the SQL text.
                SqlParameter[] values = {new SqlParameter("@OperateId",operateLog.OperateId),
									 new SqlParameter("@UserId",operateLog.User.UserId),
									 new SqlParameter("@OperateName",operateLog.OperateName),
									 new SqlParameter("@ObjectId",operateLog.ObjectId),
									 new SqlParameter("@OperateDesc",operateLog.OperateDesc),
									 new SqlParameter("@OperateTime",operateLog.OperateTime)};

                DBHelper.ExecuteCommand(sql, values);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        #endregion

        #region GetAllOperateLogs 全部
        /// <summary>
        /// 全部
        /// </summary>
        public static IList<Office.Model.OperateLog> GetAllOperateLogs()
        {
            // No filter or ordering is applied, and each returned log triggers its own user
            // lookup, so the number of queries grows with the size of the table.
            string sql = "SELECT * FROM OperateLog";
            return GetOperateLogsBySql(sql);
        }
        /// <summary>
        /// 根据时间输入条件查询多个数据
        /// </summary>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <returns></returns>
        public static IList<OperateLog> GetAllOperateLogByCondition(string StartTime, string EndTime)
        {
            string sql = "select * from OperateLog";
            // Filtering happens only when both bounds are non-empty; an empty StartTime or EndTime
            // on either side returns the whole table, whatever the other bound holds.
            if (StartTime != ""&&EndTime!="")
            {
                // BETWEEN includes both ends, and the bounds are sent as strings for the server to
                // compare against OperateTime; a null bound passes the check above and is sent
                // here as an empty string.
                sql = sql + " where OperateTime between @StartTime and @EndTime";
                return GetOperateLogsBySql(sql, new SqlParameter("@StartTime", StartTime ?? ""), new SqlParameter("@EndTime", EndTime ?? ""));
            }
            return GetOperateLogsBySql(sql);
        }


        #endregion

        #region GetOperateLogByOperateId 按主键查询
        /// <summary>
        /// 按主键查询
        /// </summary>
        public static Office.Model.OperateLog GetOperateLogByOperateId(int operateId)
        {
            string safeSql = "SELECT * FROM OperateLog WHERE OperateId = @OperateId";
            SqlDataReader reader = null;
            try
            {
                string userId;

                // The id is passed as a parameter, so an id with no matching row simply produces
                // no row to read.
                reader = DBHelper.GetReader(safeSql, new SqlParameter("@OperateId", operateId));
                if (reader.Read())
                {
                    Office.Model.OperateLog operateLog = new Office.Model.OperateLog();
                    operateLog.OperateId = (int)reader["OperateId"];
                    operateLog.OperateName = (string)reader["OperateName"];
                    operateLog.ObjectId = (string)reader["ObjectId"];
                    operateLog.OperateDesc = (string)reader["OperateDesc"];
                    operateLog.OperateTime = (DateTime)reader["OperateTime"];

                    // UserId is copied out before the reader is closed, so the nested user query
                    // starts only after this reader is done.
                    userId = (string)reader["UserId"];
                    reader.Close();

                    operateLog.User = UserInfoService.GetUserInfoByUserId(userId);

                    return operateLog;
                }
                reader.Close();
                // A null result means no log has this id.
                return null;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
            finally { if (reader != null) reader.Close(); }
        }
        #endregion

        #region Office.Model.OperateLog – OperateLogsBySql

        /// <summary>
        /// 按SQL查询，返回List<Office.Model.OperateLog>对象集合
        /// </summary>
        /// <param name="safeSql">SQL语句</param>
        /// <returns>Office.Model.OperateLog对象集合</returns>
        private static IList<Office.Model.OperateLog> GetOperateLogsBySql(string safeSql)
        {
            // Called by GetAllOperateLogs and by the unfiltered branch of
            // GetAllOperateLogByCondition; the whole result is loaded into a DataTable before any
            // row is mapped.
            List<Office.Model.OperateLog> list = new List<Office.Model.OperateLog>();
            try
            {
                DataTable table = DBHelper.GetDataSet(safeSql);
                foreach (DataRow row in table.Rows)
                {
                    Office.Model.OperateLog operateLog = new Office.Model.OperateLog();
                    // Columns are cast directly, so a NULL in any of them makes the cast throw and
                    // fails the whole call rather than skipping that row.
                    operateLog.OperateId = (int)row["OperateId"];
                    operateLog.OperateName = (string)row["OperateName"];
                    operateLog.ObjectId = (string)row["ObjectId"];
                    operateLog.OperateDesc = (string)row["OperateDesc"];
                    operateLog.OperateTime = (DateTime)row["OperateTime"];
                    // One user lookup runs for each row, matching the object that
                    // GetOperateLogByOperateId builds.
                    operateLog.User = UserInfoService.GetUserInfoByUserId((string)row["UserId"]);

                    list.Add(operateLog);
                }

                return list;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }

        /// <summary>
        /// 按SQL查询，返回List<Office.Model.OperateLog>对象集合
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="values">参数数组</param>
        /// <returns>Office.Model.OperateLog对象集合</returns>
        private static IList<Office.Model.OperateLog> GetOperateLogsBySql(string sql, params SqlParameter[] values)
        {
            // Maps rows the same way as the overload above, but binds the given values to the
            // SQL's parameters; within this class only the date-filtered branch of
            // GetAllOperateLogByCondition reaches it.
            List<Office.Model.OperateLog> list = new List<Office.Model.OperateLog>();
            try
            {
                DataTable table = DBHelper.GetDataSet(sql, values);
                foreach (DataRow row in table.Rows)
                {
                    Office.Model.OperateLog operateLog = new Office.Model.OperateLog();
                    operateLog.OperateId = (int)row["OperateId"];
                    operateLog.OperateName = (string)row["OperateName"];
                    operateLog.ObjectId = (string)row["ObjectId"];
                    operateLog.OperateDesc = (string)row["OperateDesc"];
                    operateLog.OperateTime = (DateTime)row["OperateTime"];
                    operateLog.User = UserInfoService.GetUserInfoByUserId((string)row["UserId"]);

                    list.Add(operateLog);
                }

                return list;
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        #endregion
    }
}
