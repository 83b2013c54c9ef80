/*
 * Keeps the DepartInfo table in step with DepartInfo models through DBHelper. Each loaded
 * department gets its Branch from BranchInfoService using the BranchId column, and its
 * PrincipalUser from UserInfoService using the string user id held in the PrincipalUser column. An
 * insert re-reads the new row through GetDepartInfoByDepartId using the identity value from the
 * same batch. Lists for all departments or for one branch go through private GetDepartInfosBySql
 * overloads that repeat the same mapping. Each method that calls DBHelper directly prints the
 * exception message and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Office.Model;

namespace Office.DAL
{
    /// <summary>
    /// DepartInfo service
    /// </summary>
    public static class DepartInfoService
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="departInfo"></param>
        /// <returns>DepartInfo</returns>
        public static DepartInfo AddDepartInfo(DepartInfo departInfo)
        {
            // The parameter array below lists its entries in a different order from these columns,
            // which works because SqlParameters are matched by name and not by position.
            string sql = @"INSERT DepartInfo (DepartName, PrincipalUser, ConnectTelNo, ConnectMobileTelNo, Faxes, BranchId)VALUES (@DepartName, @PrincipalUser, @ConnectTelNo, @ConnectMobileTelNo, @Faxes, @BranchId)";
            sql+=" ; SELECT @@IDENTITY";
            
            try
            {
                // Branch and PrincipalUser must both be set, since only BranchId and UserId are
                // stored; either being null throws before the insert runs.
                SqlParameter[] values = { 
                                     new SqlParameter("@BranchId", departInfo.Branch.BranchId),
                                     new SqlParameter("@PrincipalUser", departInfo.PrincipalUser.UserId),
                                     new SqlParameter("@DepartName", departInfo.DepartName),
                                     new SqlParameter("@ConnectTelNo", departInfo.ConnectTelNo),
                                     new SqlParameter("@ConnectMobileTelNo", departInfo.ConnectMobileTelNo),
                                     new SqlParameter("@Faxes", departInfo.Faxes), };
                // The identity value returned by the appended SELECT @@IDENTITY is taken as the
                // new DepartId.
                int departId = DBHelper.GetScalar(sql, values);
                // Re-reading the row returns the stored values together with freshly loaded Branch
                // and PrincipalUser objects.
                return DepartInfoService.GetDepartInfoByDepartId(departId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 删除单位信息
        /// </summary>
        /// <param name="departInfo"></param>
        public static void DeleteDepartInfo(DepartInfo departInfo)
        {
            // Only DepartId is taken from the argument.
            DepartInfoService.DeleteDepartInfoByDepartId(departInfo.DepartId);
        }
        /// <summary>
        /// 根据单位ID删除单位信息
        /// </summary>
        /// <param name="departId"></param>
        public static void DeleteDepartInfoByDepartId(int departId)
        {
            string sql = @"DELETE DepartInfo WHERE DepartId = @DepartId";
            try
            {
                SqlParameter[] values = { new SqlParameter("@DepartId", departId) };
                DBHelper.ExecuteCommand(sql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 修改单位信息
        /// </summary>
        /// <param name="departInfo"></param>
        public static void ModifyDepartInfo(DepartInfo departInfo)
        {
            // All non-key columns are overwritten from the object, so partial updates need a fully
            // loaded DepartInfo; DepartId selects the row.
            string sql = @"UPDATE DepartInfo SET BranchId = @BranchId, PrincipalUser = @PrincipalUser, DepartName = @DepartName, ConnectTelNo = @ConnectTelNo, ConnectMobileTelNo = @ConnectMobileTelNo, Faxes = @Faxes WHERE DepartId = @DepartId";
            try
            {
                SqlParameter[] values = { new SqlParameter("@DepartId", departInfo.DepartId),
                                     new SqlParameter("@BranchId", departInfo.Branch.BranchId),
                                     new SqlParameter("@PrincipalUser", departInfo.PrincipalUser.UserId),
                                     new SqlParameter("@DepartName", departInfo.DepartName),
                                     new SqlParameter("@ConnectTelNo", departInfo.ConnectTelNo),
                                     new SqlParameter("@ConnectMobileTelNo", departInfo.ConnectMobileTelNo),
                                     new SqlParameter("@Faxes", departInfo.Faxes),
                                        };
                DBHelper.ExecuteCommand(sql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 获得所有单位
        /// </summary>
        /// <returns></returns>
        public static IList<DepartInfo> GetAllDepartInfos()
        {
            string sql = "SELECT * FROM DepartInfo";
            return GetDepartInfosBySql(sql);
        }
        /// <summary>
        /// 根据分公司ID获得单位
        /// </summary>
        /// <param name="BranchId"></param>
        /// <returns></returns>
        public static IList<DepartInfo> GetDepartInfosByBranchId(int BranchId)
        {
            // BranchId is an int, so only its digits enter the statement; a branch with no
            // departments gives an empty list.
            string sql = "SELECT * FROM DepartInfo WHERE BranchId="+ BranchId ;
            return GetDepartInfosBySql(sql);
        }
        /// <summary>
        /// 根据单位ID，读取单位信息
        /// </summary>
        /// <param name="departId"></param>
        /// <returns></returns>
        public static DepartInfo GetDepartInfoByDepartId(int departId)
        {
            string sql = "SELECT * FROM DepartInfo WHERE DepartId = @DepartId";
            SqlDataReader reader = null;
            try
            {
                reader = DBHelper.GetReader(sql, new SqlParameter("@DepartId", departId));
                if (reader.Read())
                {
                    DepartInfo departInfo = new DepartInfo();
                    departInfo.DepartId = (int)reader["DepartId"];
                    departInfo.DepartName = (string)reader["DepartName"];
                    // The phone and fax columns are cast to long, so they must hold non-null
                    // bigint values, or InvalidCastException is printed and rethrown.
                    departInfo.ConnectTelNo = (long)reader["ConnectTelNo"];
                    departInfo.ConnectMobileTelNo = (long)reader["ConnectMobileTelNo"];
                    departInfo.Faxes = (long)reader["Faxes"];
                    int BranchId = (int)reader["BranchId"];
                    // BranchId and the PrincipalUser id are copied into locals so the reader can
                    // be closed before the two nested service lookups run.
                    string PrincipalUser = (string)reader["PrincipalUser"];
                    reader.Close();

                    departInfo.Branch = BranchInfoService.GetBranchInfoByBranchId(BranchId);
                    departInfo.PrincipalUser = UserInfoService.GetUserInfoByUserId(PrincipalUser);

                    return departInfo;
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
        /// Used by GetAllDepartInfos and GetDepartInfosByBranchId. Each row is mapped after the
        /// whole table is loaded and costs two extra lookups, one for Branch and one for
        /// PrincipalUser.
        /// </summary>
        private static IList<DepartInfo> GetDepartInfosBySql(string safeSql)
        {
            List<DepartInfo> departInfoList = new List<DepartInfo>();
            try
            {
                System.Data.DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    DepartInfo departInfo = new DepartInfo();
                    departInfo.DepartId = (int)dr["DepartId"];
                    departInfo.DepartName = (string)dr["DepartName"];
                    departInfo.ConnectTelNo = (long)dr["ConnectTelNo"];
                    departInfo.ConnectMobileTelNo = (long)dr["ConnectMobileTelNo"];
                    departInfo.Faxes = (long)dr["Faxes"];
                    departInfo.Branch = BranchInfoService.GetBranchInfoByBranchId((int)dr["BranchId"]);
                    departInfo.PrincipalUser = UserInfoService.GetUserInfoByUserId((string)dr["PrincipalUser"]);
                    departInfoList.Add(departInfo);
                }
                return departInfoList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// This overload has the same mapping but forwards SqlParameters to DBHelper.GetDataSet for
        /// statements that use placeholders.
        /// </summary>
        private static IList<DepartInfo> GetDepartInfosBySql(string sql,params SqlParameter[] values)
        {
            List<DepartInfo> departInfoList = new List<DepartInfo>();
            try
            {
                System.Data.DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    DepartInfo departInfo = new DepartInfo();
                    departInfo.DepartId = (int)dr["DepartId"];
                    departInfo.DepartName = (string)dr["DepartName"];
                    departInfo.ConnectTelNo = (long)dr["ConnectTelNo"];
                    departInfo.ConnectMobileTelNo = (long)dr["ConnectMobileTelNo"];
                    departInfo.Faxes = (long)dr["Faxes"];
                    departInfo.Branch = BranchInfoService.GetBranchInfoByBranchId((int)dr["BranchId"]);
                    departInfo.PrincipalUser = UserInfoService.GetUserInfoByUserId((string)dr["PrincipalUser"]);
                    departInfoList.Add(departInfo);
                }
                return departInfoList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
    }
}
