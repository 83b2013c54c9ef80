/*
 * Reads and writes the SysFun table through DBHelper: nodes that point at a parent through
 * ParentNodeId and carry a DisplayOrder value. A SysFun row maps to flat fields and needs no
 * further service lookups. Writes are parameterized. Reads come in two styles: DataTable-based
 * list helpers serve the all, ParentNodeId 0 and by-parent queries, and reader-based methods fetch
 * a single node or one parent's children. AddSysFun inserts a node, takes the identity value and
 * re-reads the node through GetSysFunByNodeId. Errors are logged to the console and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class SysFunService
    {
        #region 增删改查系统功能信息（SysFun）

        /*
         * 以下代码为基本的增删改查系统功能信息（SysFun）的方法
         */

        //添加一条系统功能信息（SysFun）记录
        public static SysFun AddSysFun(SysFun sysFun)
        {
            // NodeId is absent from the column list; the appended SELECT below returns the value
            // the table assigns.
            string safeSql = "INSERT SysFun (DisplayName, NodeURL, DisplayOrder, ParentNodeId)"
                           + "VALUES (@DisplayName, @NodeURL, @DisplayOrder, @ParentNodeId)";
            safeSql += " ; SELECT @@IDENTITY"; //获取新插入的自增长主键
            try
            {
                // Parameters are bound by name, so DisplayOrder and ParentNodeId are sent as ints
                // rather than being formatted into the SQL text.
                SqlParameter[] values = new SqlParameter[] { 
                        new SqlParameter("@DisplayName", sysFun.DisplayName),
                        new SqlParameter("@NodeURL", sysFun.NodeURL),
                        new SqlParameter("@DisplayOrder", sysFun.DisplayOrder),
                        new SqlParameter("@ParentNodeId", sysFun.ParentNodeId)
                        };
                // The new key is used to re-read the node, so the caller receives the row as
                // stored rather than the object it passed in.
                int sysFunId = DBHelper.GetScalar(safeSql, values);
                return GetSysFunByNodeId(sysFunId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //删除一条系统功能信息（SysFun）记录
        public static void DeleteSysFun(SysFun sysFun)
        {
            // Only the NodeId of the object is used.
            DeleteSysFunByNodeId(sysFun.NodeId);
        }

        //根据主键删除一条系统功能信息（SysFun）记录
        public static void DeleteSysFunByNodeId(int nodeId)
        {
            // Removes only this node; rows that name it as their ParentNodeId are left untouched
            // by this statement.
            string safeSql = "DELETE SysFun WHERE NodeId = @NodeId";
            try
            {
                SqlParameter[] values = new SqlParameter[] { new SqlParameter("@NodeId", nodeId) };
                DBHelper.ExecuteCommand(safeSql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //修改一条系统功能信息（SysFun）记录
        public static void ModifySysFun(SysFun sysFun)
        {
            // All four data columns are overwritten from the object, so changing ParentNodeId here
            // moves the node under another parent.
            string safeSql = "UPDATE SysFun SET "
                        + "DisplayName = @DisplayName, NodeURL = @NodeURL, DisplayOrder = @DisplayOrder, ParentNodeId = @ParentNodeId"
                        + " WHERE NodeId = @NodeId";
            try
            {
                SqlParameter[] values = new SqlParameter[] { 
                new SqlParameter("@NodeId", sysFun.NodeId),
                new SqlParameter("@DisplayName", sysFun.DisplayName),
                new SqlParameter("@NodeURL", sysFun.NodeURL),
                new SqlParameter("@DisplayOrder", sysFun.DisplayOrder),
                new SqlParameter("@ParentNodeId", sysFun.ParentNodeId) };
                DBHelper.ExecuteCommand(safeSql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //查询所有系统功能信息（SysFun）记录
        public static IList<SysFun> GetAllSysFuns()
        {
            // No ORDER BY is applied, so rows come back in whatever order the database returns
            // them, not sorted by DisplayOrder.
            string safeSql = "SELECT * FROM SysFun";
            return GetSysFunsBySql(safeSql);
        }
		
	 public static IList<SysFun> GetAllParentNodInfo()
        {
            // Gives the same result as GetSysFunByParentNodeId(0): only the nodes whose
            // ParentNodeId is 0.
            string safeSql = "SELECT * FROM SysFun WHERE ParentNodeId = 0";
            return GetSysFunsBySql(safeSql);
        }

        //根据父级获取系统功能信息（SysFun）记录
        public static IList<SysFun> GetSysFunByParentNodeId(int ParentNodeId)
        {
            // The int is formatted into the SQL text, so 5 gives "... WHERE ParentNodeId = 5".
            // GetSysFunsByParentId runs the same query with a bound parameter and returns a
            // List<SysFun>.
            string safeSql = "SELECT * FROM SysFun WHERE ParentNodeId = " + ParentNodeId;
            return GetSysFunsBySql(safeSql);
        }

        //根据父级获取其个子级SysFun
        public static List<SysFun> GetSysFunsByParentId(int pId)
        {
            // Reads all children with a data reader instead of a DataTable. An unknown parent
            // yields an empty list, never null.
            string safeSql = "SELECT * FROM SysFun WHERE ParentNodeId = @ParentNodeId";
            List<SysFun> sysFunList=new List<SysFun>();
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] values = new SqlParameter[] {  
                        new SqlParameter("@ParentNodeId", pId)
                       
                        };
                reader = DBHelper.GetReader(safeSql, values);
                while (reader.Read())
                {
                    SysFun sysFun = new SysFun();
                    sysFun.NodeId = (int)reader["NodeId"];//ID（主键）
                    sysFun.DisplayName = (string)reader["DisplayName"];//显示名称
                    sysFun.NodeURL = (string)reader["NodeURL"];//链接地址
                    sysFun.DisplayOrder = (int)reader["DisplayOrder"];//显示顺序
                    sysFun.ParentNodeId = (int)reader["ParentNodeId"];//父级ID
                    sysFunList.Add(sysFun);
                }
                // The reader is closed before returning, and the finally closes it again on every
                // path, including a failed cast; a second Close on a SqlDataReader is allowed.
                reader.Close();
                return sysFunList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
            finally { if (reader != null) reader.Close(); }
        }

        //按照主键查询一条系统功能信息（SysFun）记录
        public static SysFun GetSysFunByNodeId(int nodeId)
        {
            // Returns null when no node has this NodeId.
            string safeSql = "SELECT * FROM SysFun WHERE NodeId = @NodeId";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] values = new SqlParameter[] {  
                        new SqlParameter("@NodeId", nodeId)
                       
                        };
                reader = DBHelper.GetReader(safeSql, values);
                if (reader.Read())
                {
                    SysFun sysFun = new SysFun();
                    sysFun.NodeId = (int)reader["NodeId"];//ID（主键）
                    sysFun.DisplayName = (string)reader["DisplayName"];//显示名称
                    sysFun.NodeURL = (string)reader["NodeURL"];//链接地址
                    sysFun.DisplayOrder = (int)reader["DisplayOrder"];//显示顺序
                    sysFun.ParentNodeId = (int)reader["ParentNodeId"];//父级ID
                    reader.Close();//使用完毕之后要关闭连接
                    return sysFun;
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


        //通过传入的SQL语句执行完整的查询操作并返回由系统功能信息（SysFun）记录构成的一个列表

        private static IList<SysFun> GetSysFunsBySql(string safeSql)
        {
            // C# picks this overload for the single-string calls in this class, preferring it to
            // the params form.
            List<SysFun> sysFuns = new List<SysFun>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow row in dt.Rows)
                {
                    SysFun sysFun = new SysFun();
                    // Every mapped column must be non-null. A DBNull fails its cast with
                    // InvalidCastException, which the catch logs and rethrows.
                    sysFun.NodeId = (int)row["NodeId"];//ID（主键）
                    sysFun.DisplayName = (string)row["DisplayName"];//显示名称
                    sysFun.NodeURL = (string)row["NodeURL"];//链接地址
                    sysFun.DisplayOrder = (int)row["DisplayOrder"];//显示顺序
                    sysFun.ParentNodeId = (int)row["ParentNodeId"];//父级ID
                    sysFuns.Add(sysFun);
                }
                return sysFuns;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //通过SQL语句和参数执行查询操作并返回由实体记录构成的列表
        private static IList<SysFun> GetSysFunsBySql(string sql, params SqlParameter[] values)
        {
            // Uses the same mapping as the overload above, for queries that need bound parameters.
            List<SysFun> sysFuns = new List<SysFun>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow row in dt.Rows)
                {
                    SysFun sysFun = new SysFun();
                    sysFun.NodeId = (int)row["NodeId"];//ID（主键）
                    sysFun.DisplayName = (string)row["DisplayName"];//显示名称
                    sysFun.NodeURL = (string)row["NodeURL"];//链接地址
                    sysFun.DisplayOrder = (int)row["DisplayOrder"];//显示顺序
                    sysFun.ParentNodeId = (int)row["ParentNodeId"];//父级ID
                    sysFuns.Add(sysFun);
                }
                return sysFuns;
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
