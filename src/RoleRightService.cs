/*
 * Stores and loads RoleRight rows, each linking a role id to a function node id, through DBHelper.
 * Reads build full RoleRight objects by resolving RoleId through RoleInfoService and NodeId
 * through SysFunService, which costs two extra lookups per row. Writes come in two forms: some
 * take a RoleRight object and others take raw RoleId and NodeId strings.
 * GetRoleRightByRoleIdAndParentNodeId reads the View_Role view instead of the table and fills only
 * Node. Failures in the try blocks are printed to the console and rethrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Office.Model;

namespace Office.DAL
{
    public static class RoleRightService
    {
        #region 写操作
        //添加角色权限
        public static RoleRight AddRoleRight(RoleRight roleRight)
        {
            // Inserts the role and node pair and returns the stored row, loaded by the identity
            // from the batched select. Role and Node must be set on the argument because their ids
            // are read.
            string Strsql = "insert into RoleRight (RoleId,NodeId) values (@RoleId,@NodeId)";
            Strsql += " ; select @@identity";

            try
            {
                SqlParameter[] values =
                {
                    new SqlParameter("@RoleId",roleRight.Role.RoleId),
                    new SqlParameter("@NodeId",roleRight.Node.NodeId),
                };

                int roleRightID = DBHelper.GetScalar(Strsql, values);
                return GetRoleRightByRoleRightID(roleRightID);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Inserts a pair from string ids without reading the new row back. Returns true when
        /// DBHelper reports at least one affected row.
        /// </summary>
        public static bool InsertRoleRight(string RoleId, string NodeId)
        {
            string Strsql = "insert into RoleRight (RoleId,NodeId) values (@RoleId,@NodeId)";
            try
            {
                SqlParameter[] values =
                {
                    new SqlParameter("@RoleId",RoleId),
                    new SqlParameter("@NodeId",NodeId),
                };

                return DBHelper.ExecuteCommand(Strsql, values) > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        //删除角色权限
        public static bool DeleteRoleRight(RoleRight roleRight)
        {
            // Only RoleRightId of the argument is used.
            return DeleteRoleRightByRoleRightID(roleRight.RoleRightId);
        }
        //根据角色权限编号删除角色权限
        public static bool DeleteRoleRightByRoleRightID(int roleRightID)
        {
            // The id is an int, so the concatenated text holds only its digits, for example
            // "delete RoleRight where RoleRightId =7".
            string Strsql = "delete RoleRight where RoleRightId =" + roleRightID;
            // delFlag becomes true once the command runs without throwing, whether or not a row
            // matched. Failures propagate as exceptions, so this method never returns false.
            bool delFlag = false;
            try
            {
                DBHelper.ExecuteCommand(Strsql);
                delFlag = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
            return delFlag;
        }
        /// <summary>
        /// Removes every row with this RoleId and NodeId pair, so duplicate links are deleted
        /// together. Returns true as soon as the command completes.
        /// </summary>
        public static bool DeleteRoleRight(string RoleId, string NodeId)
        {
            string Strsql = "delete RoleRight where RoleId =@RoleId and NodeId = @NodeId";
            bool delFlag = false;
            try
            {
                SqlParameter[] values =
                {
                    new SqlParameter("@RoleId",RoleId),
                    new SqlParameter("@NodeId",NodeId),
                };
                DBHelper.ExecuteCommand(Strsql, values);
                delFlag = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
            return delFlag;
        }
        //修改角色权限
        public static bool ModifyRoleRight(RoleRight roleRight)
        {
            string Strsql = "update RoleRight set RoleId=@RoleId,NodeId=@NodeId where RoleRightId=@RoleRightId";
            try
            {
                SqlParameter[] values =
                {
                        new SqlParameter("@RoleId",roleRight.Role.RoleId),
                        new SqlParameter("@NodeId",roleRight.Node.NodeId),
                        new SqlParameter("@RoleRightId",roleRight.RoleRightId),
                    };
                // Unlike the delete methods, success here depends on the row count: it returns
                // false when no row has the given RoleRightId.
                int row = DBHelper.ExecuteCommand(Strsql, values);
                return row > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        #endregion
        #region 读操作
        //根据角色权限Id得到角色权限实体
        public static RoleRight GetRoleRightByRoleRightID(int roleRightID)
        {
            // Loads one link and resolves its role and node; returns null when the id is absent.
            string Strsql = "select * from RoleRight where RoleRightId=" + roleRightID;

            SqlDataReader mySqlReader = null;
            try
            {
                mySqlReader = DBHelper.GetReader(Strsql);
                if (mySqlReader.Read())
                {
                    RoleRight roleRight = new RoleRight();
                    // Columns are read by position (0 RoleRightId, 1 RoleId, 2 NodeId), so this
                    // read depends on the table's column order under SELECT *.
                    roleRight.RoleRightId = mySqlReader.GetInt32(0);
                    int roleId = mySqlReader.GetInt32(1);
                    int nodeId = mySqlReader.GetInt32(2);
                    // The reader is closed before the two service calls, which run their own
                    // queries.
                    mySqlReader.Close();
                    roleRight.Role = RoleInfoService.GetRoleInfoByRoleId(roleId);
                    roleRight.Node = SysFunService.GetSysFunByNodeId(nodeId);
                    return roleRight;
                }
                else
                {
                    mySqlReader.Close();
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
            finally { if (mySqlReader != null) mySqlReader.Close(); }
        }
        //获取所有角色功能
        //GetAllRoleRight方法
        public static IList<RoleRight> GetAllRoleRight()
        {
            string Strsql = "select * from RoleRight";
            return GetRoleRightBySql(Strsql);
        }
        //根据关联表角色Id得到角色功能关联表
        public static IList<RoleRight> GetRoleRightByRoleId(int roleID)
        {
            // Returns every link for one role, each with Role and Node resolved.
            string Strsql = "select * from RoleRight where RoleId=" + roleID;
            return GetRoleRightBySql(Strsql);
        }
        //加载角色对应的功能节点
        public static IList<RoleRight> GetRoleRightByRoleIdAndParentNodeId(int roleId, int parentNodeId)
        {
            // Reads View_Role for one role and one parent node. Each row produces a RoleRight with
            // only Node set; RoleRightId and Role are left unset.
            string Strsql = "select * from View_Role where RoleId=" + roleId + " and ParentNodeId=" + parentNodeId;
            List<RoleRight> roleRights = new List<RoleRight>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(Strsql);
                foreach (DataRow dr in dt.Rows)
                {
                    RoleRight roleRight = new RoleRight();
                    roleRight.Node = SysFunService.GetSysFunByNodeId((int)dr["NodeId"]);
                    roleRights.Add(roleRight);
                }
                return roleRights;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        //执行查询语句返回查询列表
        private static IList<RoleRight> GetRoleRightBySql(string safeSql)
        {
            // Maps each row by column name into a RoleRight with Role and Node loaded. An empty
            // result gives an empty list.
            List<RoleRight> roleRights = new List<RoleRight>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow dr in dt.Rows)
                {
                    RoleRight roleRight = new RoleRight();
                    roleRight.RoleRightId = (int)dr["RoleRightId"];
                    roleRight.Role = RoleInfoService.GetRoleInfoByRoleId((int)dr["RoleId"]);
                    roleRight.Node = SysFunService.GetSysFunByNodeId((int)dr["NodeId"]);
                    roleRights.Add(roleRight);
                }
                return roleRights;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        //执行带参数的查询语句返回查询列表
        private static IList<RoleRight> GetRoleRightBySql(string safeSql, params SqlParameter[] values)
        {
            // Same mapping as the overload above, with the parameters passed on to
            // DBHelper.GetDataSet.
            List<RoleRight> roleRights = new List<RoleRight>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(safeSql, values);
                foreach (DataRow dr in dt.Rows)
                {
                    RoleRight roleRight = new RoleRight();
                    roleRight.RoleRightId = (int)dr["RoleRightId"];
                    roleRight.Role = RoleInfoService.GetRoleInfoByRoleId((int)dr["RoleId"]);
                    roleRight.Node = SysFunService.GetSysFunByNodeId((int)dr["NodeId"]);
                    roleRights.Add(roleRight);
                }
                return roleRights;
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
