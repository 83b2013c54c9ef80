/*
 * Reads and writes WorkTime rows, each holding an on-duty and an off-duty value stored as text,
 * through parameterized SQL run by DBHelper. A row has no linked objects, so it maps straight onto
 * a WorkTime without any further queries. AddWorkTime returns the row read back through the
 * identity value its insert batch yields. Every method that catches an exception prints it to the
 * console and throws it again, so callers still receive the failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Office.Model;

namespace Office.DAL
{
    public static class WorkTimeService
    {
        #region AddWorkTime 添加
        /// <summary>
        /// 添加
        /// </summary>
        public static Office.Model.WorkTime AddWorkTime(Office.Model.WorkTime workTime)
        {
            // WorkTimeId is not inserted; the value the batch returns is used as the WorkTimeId
            // for the read that follows.
            string sql = "INSERT WorkTime (OnDutyTime, OffDutyTime)" +
                         "VALUES (@OnDutyTime, @OffDutyTime)";
            sql += " ; SELECT @@IDENTITY"; //回去自增列的当前值
            try
            {
                // Both times are passed exactly as the strings on the object; no format is checked
                // here, so whatever text the caller supplies is stored.
                SqlParameter[] values = {new SqlParameter("@OnDutyTime",workTime.OnDutyTime),
									 new SqlParameter("@OffDutyTime",workTime.OffDutyTime)};

                int key = DBHelper.GetScalar(sql, values);
                // The caller gets the stored row with its new WorkTimeId rather than the object it
                // passed in.
                return GetWorkTimeByWorkTimeId(key);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        #endregion

        #region DeleteWorkTime 删除
        /// <summary>
        /// 删除
        /// </summary>
        public static void DeleteWorkTime(Office.Model.WorkTime workTime)
        {
            // Only WorkTimeId is used to pick the row to delete.
            DeleteWorkTimeByWorkTimeId(workTime.WorkTimeId);
        }

        public static void DeleteWorkTimeByWorkTimeId(int workTimeId)
        {
            string sql = "DELETE WorkTime WHERE WorkTimeId = @WorkTimeId";
            try
            {
                SqlParameter[] values = {new SqlParameter("@WorkTimeId",workTimeId)};

                DBHelper.ExecuteCommand(sql, values);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        #endregion

        #region ModifyWorkTime 修改
        /// <summary>
        /// 修改
        /// </summary>
        public static void ModifyWorkTime(Office.Model.WorkTime workTime)
        {
            // Both columns are overwritten from the object and the row is chosen by WorkTimeId, so
            // the caller should pass a fully filled record.
            string sql = "UPDATE WorkTime SET OnDutyTime = @OnDutyTime, OffDutyTime = @OffDutyTime WHERE WorkTimeId = @WorkTimeId";
            try
            {
                // Parameters are bound by name, so listing @WorkTimeId first does not have to
                // match its position in the SQL.
                SqlParameter[] values = {new SqlParameter("@WorkTimeId",workTime.WorkTimeId),
									 new SqlParameter("@OnDutyTime",workTime.OnDutyTime),
									 new SqlParameter("@OffDutyTime",workTime.OffDutyTime)};

                DBHelper.ExecuteCommand(sql, values);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                throw exp;
            }
        }
        #endregion

        #region GetAllWorkTimes 全部
        /// <summary>
        /// 全部
        /// </summary>
        public static IList<Office.Model.WorkTime> GetAllWorkTimes()
        {
            // Returns every row with no filter or ordering; an empty table yields an empty list
            // rather than null.
            string sql = "SELECT * FROM WorkTime";
            return GetWorkTimesBySql(sql);
        }
        #endregion

        #region GetWorkTimeByWorkTimeId 按主键查询
        /// <summary>
        /// 按主键查询
        /// </summary>
        public static Office.Model.WorkTime GetWorkTimeByWorkTimeId(int workTimeId)
        {
            string safeSql = "SELECT * FROM WorkTime WHERE WorkTimeId = @WorkTimeId";
            SqlDataReader reader = null;
            try
            {
                // The id is bound as a parameter; when no row matches, Read returns false and the
                // method returns null.
                reader = DBHelper.GetReader(safeSql, new SqlParameter("@WorkTimeId", workTimeId));
                if (reader.Read())
                {
                    Office.Model.WorkTime workTime = new Office.Model.WorkTime();
                    workTime.WorkTimeId = (int)reader["WorkTimeId"];
                    // Both times are cast to string, so the columns must hold text, and a NULL in
                    // either one makes the cast throw.
                    workTime.OnDutyTime = (string)reader["OnDutyTime"];
                    workTime.OffDutyTime = (string)reader["OffDutyTime"];
                    // The reader is closed before returning, and the finally block closes it again
                    // on every path, including failures.
                    reader.Close();
                    return workTime;
                }
                reader.Close();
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

        #region Office.Model.WorkTime – WorkTimesBySql

        /// <summary>
        /// 按SQL查询，返回List<Office.Model.WorkTime>对象集合
        /// </summary>
        /// <param name="safeSql">SQL语句</param>
        /// <returns>Office.Model.WorkTime对象集合</returns>
        private static IList<Office.Model.WorkTime> GetWorkTimesBySql(string safeSql)
        {
            List<Office.Model.WorkTime> list = new List<Office.Model.WorkTime>();
            try
            {
                // The whole result is loaded into a DataTable before mapping, and each row becomes
                // one WorkTime with no extra queries.
                DataTable table = DBHelper.GetDataSet(safeSql);
                foreach (DataRow row in table.Rows)
                {
                    Office.Model.WorkTime workTime = new Office.Model.WorkTime();
                    workTime.WorkTimeId = (int)row["WorkTimeId"];
                    workTime.OnDutyTime = (string)row["OnDutyTime"];
                    workTime.OffDutyTime = (string)row["OffDutyTime"];

                    list.Add(workTime);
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
        /// 按SQL查询，返回List<Office.Model.WorkTime>对象集合
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="values">参数数组</param>
        /// <returns>Office.Model.WorkTime对象集合</returns>
        private static IList<Office.Model.WorkTime> GetWorkTimesBySql(string sql, params SqlParameter[] values)
        {
            List<Office.Model.WorkTime> list = new List<Office.Model.WorkTime>();
            try
            {
                // Same mapping as the overload above, with the given values bound to the SQL's
                // named parameters.
                DataTable table = DBHelper.GetDataSet(sql, values);
                foreach (DataRow row in table.Rows)
                {
                    Office.Model.WorkTime workTime = new Office.Model.WorkTime();
                    workTime.WorkTimeId = (int)row["WorkTimeId"];
                    workTime.OnDutyTime = (string)row["OnDutyTime"];
                    workTime.OffDutyTime = (string)row["OffDutyTime"];

                    list.Add(workTime);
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
