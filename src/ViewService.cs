/*
 * Queries the View_Sign_Search view and returns its rows as ViewInfo objects, with the sign time
 * and tag converted to strings. The search methods build a WHERE clause from whichever filters are
 * non-empty and send each value as a parameter. The SQL text and its parameters then go to one
 * reader-based mapper, which returns an empty list when nothing matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Office.Model;

namespace Office.DAL
{
    public static class ViewService
    {
        /// <summary>
        /// »ñÈ¡ËùÓĞĞÅÏ¢£¬²¢·µ»ØÒ»¸öList
        /// </summary>
        public static IList<ViewInfo> GetAllViewInfo()
        {
            string safeSql = "select * from View_Sign_Search";
            return GetAllViewInfoBySql(safeSql);
        }
        /// <summary>
        /// °´¸÷ÖÖĞÅÏ¢²éÑ¯²¢·µ»ØÒ»¸öList
        /// </summary>
        public static IList<ViewInfo> GetViewInfoByCondition(string StartTime,string EndTime,string BranchName,string DepartName,string UserId,string UserName)
        {
            // Starting with "where 1=1" lets every filter append " and ..." without tracking which
            // one comes first. With only BranchName = "A" and UserId = "u1" given, the text
            // becomes "... where 1=1 and BranchName=@BranchName and UserId=@UserId" with two
            // parameters.
            string safeSql = "select * from View_Sign_Search where 1=1";
            List<SqlParameter> values = new List<SqlParameter>();
            // The time range is applied only when both ends are non-null and non-empty; a single
            // bound adds no time filter. BETWEEN includes both ends, and the bounds are sent as
            // strings, not dates.
            if (StartTime != "" && EndTime != "" &&StartTime!=null&&EndTime!=null)
            {
                safeSql = safeSql + " and SignTime between @StartTime and @EndTime";
                values.Add(new SqlParameter("@StartTime", StartTime));
                values.Add(new SqlParameter("@EndTime", EndTime));
            }
            if (BranchName  != "" && BranchName != null)
            {
                safeSql = safeSql + " and BranchName=@BranchName"; 
                values.Add(new SqlParameter("@BranchName", BranchName));
            }
            if (DepartName != "" && DepartName != null)
            {
                safeSql = safeSql + " and DepartName=@DepartName"; 
                values.Add(new SqlParameter("@DepartName", DepartName));
            }
            if (UserId  != "" && UserId != null)
            {
                safeSql = safeSql + " and UserId=@UserId"; 
                values.Add(new SqlParameter("@UserId", UserId));
            }
            if (UserName != "" && UserName != null)
            {
                safeSql = safeSql + " and UserName=@UserName"; 
                values.Add(new SqlParameter("@UserName", UserName));
            }
            return GetAllViewInfoBySql(safeSql, values.ToArray());
        }
        /// <summary>
        /// Same as the six-argument search, without the UserId and UserName filters.
        /// </summary>
        public static IList<ViewInfo> GetViewInfoByCondition(string StartTime, string EndTime, string BranchName, string DepartName)
        {
            string safeSql = "select * from View_Sign_Search where 1=1";
            List<SqlParameter> values = new List<SqlParameter>();
            if (StartTime != "" && EndTime != "" && StartTime != null && EndTime != null)
            {
                safeSql = safeSql + " and SignTime between @StartTime and @EndTime";
                values.Add(new SqlParameter("@StartTime", StartTime));
                values.Add(new SqlParameter("@EndTime", EndTime));
            }
            if (BranchName != "" && BranchName != null)
            {
                safeSql = safeSql + " and BranchName=@BranchName";
                values.Add(new SqlParameter("@BranchName", BranchName));
            }
            if (DepartName != "" && DepartName != null)
            {
                safeSql = safeSql + " and DepartName=@DepartName";
                values.Add(new SqlParameter("@DepartName", DepartName));
            }
            return GetAllViewInfoBySql(safeSql, values.ToArray());
        }

        /// <summary>
        /// ½«²éÑ¯µÄĞÅÏ¢·Å½ILISt
        /// </summary>
        private static IList<ViewInfo> GetAllViewInfoBySql(string safeSQL, params SqlParameter[] values)
        {
            List<ViewInfo> viewinfos = new List<ViewInfo>();
            SqlDataReader reader = null;
            try
            {
                reader = DBHelper.GetReader(safeSQL, values);
                // With no rows the list stays empty, so unlike the reader-based MessageToUser
                // lists this never returns null.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ViewInfo viewinfo = new ViewInfo();
                        // Columns are read by position in the view's order UserId, SignTime,
                        // SignDesc, SignTag, UserName, BranchName, DepartName; a NULL in any of
                        // them makes the typed getter throw.
                        viewinfo.UserId = reader.GetString(0);
                        // SignTime is turned into text in the current culture's date format, and
                        // SignTag goes from int to its decimal digits.
                        viewinfo.SignTime = reader.GetDateTime(1).ToString();
                        viewinfo.SignDesc = reader.GetString(2);
                        viewinfo.SignTag = reader.GetInt32(3).ToString();
                        viewinfo.UserName = reader.GetString(4); 
                        viewinfo.BranchName = reader.GetString(5);
                        viewinfo.DepartName = reader.GetString(6);
                        viewinfos.Add(viewinfo);
                    }
                }
                // Closing the reader also closes the thread's connection, since GetReader opened
                // it with CloseConnection.
                reader.Close();
                return viewinfos;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); }
            finally { if (reader != null) reader.Close(); }
        }
    }
}
