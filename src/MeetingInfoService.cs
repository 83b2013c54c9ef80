/*
 * Maps the MeetingInfo table, with its columns MeetingId and MeetingName, to MeetingInfo objects
 * through DBHelper. Writes send parameterized statements. AddMeetingInfo inserts a row and then
 * re-reads it by its new identity, so the caller receives the stored values. Reads either fetch
 * one row through a data reader or fill a list from a DataTable, and failures inside the try
 * blocks are printed to the console and rethrown.
 */
using System;
using System.Collections.Generic;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class MeetingInfoService
    {
        #region 写操作

        public static MeetingInfo AddMeetingInfo(MeetingInfo meetingInfo)
        {
            string Strsql = "INSERT MeetingInfo (MeetingName)VALUES (@MeetingName)";
            Strsql += " ; SELECT @@IDENTITY";
            try
            {
                SqlParameter[] values = { 
                                            new SqlParameter("@MeetingName",meetingInfo.MeetingName)
                                        };
                int meetingId = DBHelper.GetScalar(Strsql, values);
                return GetMeetingInfoByMeetingId(meetingId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Only MeetingId of the argument is used.
        /// </summary>
        public static void DeleteMeetingInfo(MeetingInfo meetingInfo)
        {
            DeleteMeetingInfoByMeetingId(meetingInfo.MeetingId);
        }

        public static void DeleteMeetingInfoByMeetingId(int meetingId)
        {
            string Strsql = "DELETE MeetingInfo WHERE MeetingId = @MeetingId";
            try
            {
                SqlParameter[] values ={
                                          new SqlParameter("@MeetingId",meetingId)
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
        /// Renames the meeting with the given MeetingId. The affected-row count is not checked, so
        /// an unknown id leaves the table unchanged without notice.
        /// </summary>
        public static void ModifyMeetingInfo(MeetingInfo meetingInfo)
        {
            string Strsql = "UPDATE MeetingInfo SET MeetingName = @MeetingName WHERE MeetingId = @MeetingId";
            try
            {
                SqlParameter[] values = { 
                                            new SqlParameter("@MeetingId",meetingInfo.MeetingId),
                                            new SqlParameter("@MeetingName",meetingInfo.MeetingName),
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

        public static IList<MeetingInfo> GetAllMeetingInfos()
        {
            string Strsql = "SELECT * FROM MeetingInfo";
            return GetMeetingInfosBySql(Strsql);
        }
        /// <summary>
        /// Returns the meeting, or null when no row matches. The reader is closed on the found,
        /// not-found and exception paths.
        /// </summary>
        public static MeetingInfo GetMeetingInfoByMeetingId(int meetingId)
        {
            string Strsql = "SELECT * FROM MeetingInfo WHERE MeetingId = @MeetingId";
            SqlDataReader dr = null;
            try
            {
                SqlParameter[] values ={
                                          new SqlParameter("@MeetingId",meetingId)
                                      };
                dr = DBHelper.GetReader(Strsql, values);
                // MeetingName is cast directly to string, so the column must not hold DBNull for
                // this read to succeed.
                if (dr.Read())
                {
                    MeetingInfo meetingInfo = new MeetingInfo();
                    meetingInfo.MeetingId = (int)dr["MeetingId"];
                    meetingInfo.MeetingName = (string)dr["MeetingName"];
                    dr.Close();
                    return meetingInfo;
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
        /// Turns every row into a new MeetingInfo; an empty table yields an empty list.
        /// </summary>
        private static IList<MeetingInfo> GetMeetingInfosBySql(string safeSql)
        {
            List<MeetingInfo> meetingInfos = new List<MeetingInfo>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow dr in dt.Rows)
                {
                    MeetingInfo bean = new MeetingInfo();
                    bean.MeetingId = (int)dr["MeetingId"];
                    bean.MeetingName = (string)dr["MeetingName"];
                    meetingInfos.Add(bean);
                }
                return meetingInfos;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Same row mapping as above, with the parameters passed on to DBHelper.GetDataSet.
        /// </summary>
        private static IList<MeetingInfo> GetMeetingInfosBySql(string sql, params SqlParameter[] values)
        {
            List<MeetingInfo> meetingInfos = new List<MeetingInfo>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow dr in dt.Rows)
                {
                    MeetingInfo bean = new MeetingInfo();
                    bean.MeetingId = (int)dr["MeetingId"];
                    bean.MeetingName = (string)dr["MeetingName"];
                    meetingInfos.Add(bean);
                }
                return meetingInfos;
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
