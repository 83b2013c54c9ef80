/*
 * Manages RoleInfo rows (id, name, description) with the same insert, delete, update and read
 * pattern used for the other tables. UserInfoService calls GetRoleInfoByRoleId for every user it
 * loads, so each user's Role object comes from here and is null when that RoleId has no row.
 * Single reads go through a SqlDataReader and list reads through a DataTable, while writes use
 * named parameters. Exceptions are logged to the console and rethrown.
 */
using System;
using System.Collections.Generic;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class RoleInfoService
    {

        ///<summary>
        ///Create a new record
        ///</summary>
        public static RoleInfo AddRoleInfo(RoleInfo roleInfo)
        {
            // RoleId is left out of the insert, so the database assigns it and SELECT @@IDENTITY
            // returns it.
            string safeSql = @"INSERT RoleInfo (RoleName, RoleDesc)
                     VALUES (@RoleName, @RoleDesc)";
            safeSql += " ; SELECT @@IDENTITY";
            try
            {
                SqlParameter[] parms = {
	                                      new SqlParameter("@RoleName", roleInfo.RoleName),
	                                      new SqlParameter("@RoleDesc", roleInfo.RoleDesc)
                
                                  };

                int id = DBHelper.GetScalar(safeSql, parms);
                // Reading the role back by the new id gives the caller the RoleId that was
                // actually assigned.
                return GetRoleInfoByRoleId(id);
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
        ///@RoleId
        ///</summary>
        public static void DeleteRoleInfo(RoleInfo roleInfo)
        {

            // Only RoleId is read from the object.
            DeleteRoleInfoByRoleId(roleInfo.RoleId);
        }

        ///<summary>
        ///delete a record
        ///</summary>
        public static void DeleteRoleInfoByRoleId(int roleId)
        {
            // Users also hold a RoleId. After a delete succeeds, loading such a user gives a null
            // Role, because GetRoleInfoByRoleId then finds no row.
            string safeSql = @"DELETE RoleInfo WHERE RoleId = @RoleId";
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@RoleId", roleId)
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
        ///update a record
        ///@RoleId
        ///</summary>
        public static void ModifyRoleInfo(RoleInfo roleInfo)
        {
            // Both text columns are replaced together. A role whose id matches no row leaves the
            // table unchanged.
            string safeSql = @"UPDATE RoleInfo SET RoleName = @RoleName, RoleDesc = @RoleDesc WHERE RoleId = @RoleId";
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@RoleId", roleInfo.RoleId),
	                                      new SqlParameter("@RoleName", roleInfo.RoleName),
	                                      new SqlParameter("@RoleDesc", roleInfo.RoleDesc)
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
        public static IList<RoleInfo> GetAllRoleInfos()
        {
            // Returns every role, unfiltered, through the DataTable mapper.
            string safeSql = @"SELECT * FROM RoleInfo";
            return GetRoleInfosBySql(safeSql);
        }

        ///<summary>
        ///Get a single record
        ///@RoleId
        ///</summary>
        public static RoleInfo GetRoleInfoByRoleId(int roleId)
        {
            string safeSql = @"SELECT * FROM RoleInfo WHERE RoleId = @RoleId";
            SqlDataReader SDR = null;
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@RoleId", roleId)
	                                  };

                // The reader comes from DBHelper and is owned here, which is why it is closed on
                // every path.
                SDR = DBHelper.GetReader(safeSql, parms);
                if (SDR.Read())
                {
                    RoleInfo item = new RoleInfo();
                    // Values are copied into the object before the reader is closed, since a
                    // closed reader can no longer be read.
                    item.RoleId = (int)SDR["RoleId"];
                    item.RoleName = (string)SDR["RoleName"];
                    item.RoleDesc = (string)SDR["RoleDesc"];
                    SDR.Close();
                    return item;
                }

                else
                {
                    SDR.Close();
                    // UserInfoService stores this null as the user's Role, so callers of the user
                    // lookups can see a null Role.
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
        private static IList<RoleInfo> GetRoleInfosBySql(string safeSql)
        {
            List<RoleInfo> list = new List<RoleInfo>();
            try
            {
                RoleInfo item;
                // The whole result is loaded before mapping starts. A NULL RoleName or RoleDesc
                // makes its string cast throw.
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new RoleInfo();
                    item.RoleId = (int)dr["RoleId"];
                    item.RoleName = (string)dr["RoleName"];
                    item.RoleDesc = (string)dr["RoleDesc"];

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
        /// This variant takes parameters for filtered SQL, and it maps rows in the same way.
        /// </summary>
        private static IList<RoleInfo> GetRoleInfosBySql(string sql, params SqlParameter[] values)
        {
            List<RoleInfo> list = new List<RoleInfo>();
            try
            {
                RoleInfo item;
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new RoleInfo();
                    item.RoleId = (int)dr["RoleId"];
                    item.RoleName = (string)dr["RoleName"];
                    item.RoleDesc = (string)dr["RoleDesc"];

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
