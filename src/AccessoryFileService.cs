/*
 * Reads and writes rows of the AccessoryFile table through DBHelper. Each row becomes an
 * AccessoryFile model, and its File property is filled by a separate FileInfoService lookup on the
 * row's FileId. An insert sends the identity value from the same batch to
 * GetAccessoryFileByAccessoryId, so the caller gets the row as stored. Deletes work by object, by
 * a single id, or by a comma-separated id list, and list reads go through two private
 * GetAccessoryFilesBySql overloads that share one column-to-property mapping. Each method that
 * calls DBHelper directly writes the exception message to the console and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Office.Model;

namespace Office.DAL
{
    /// <summary>
    /// AccessoryFile service
    /// </summary>
    public static class AccessoryFileService
    {
        /// <summary>
        /// 添加AccessoryFile
        /// </summary>
        /// <param name="accessoryFile"></param>
        /// <returns></returns>
        public static AccessoryFile AddAccessoryFile(AccessoryFile accessoryFile)
        {
            string sql=@"INSERT AccessoryFile (FileId, AccessoryName, AccessorySize, AccessoryType, CreateDate, AccessoryPath)VALUES (@FileId, @AccessoryName, @AccessorySize, @AccessoryType, @CreateDate, @AccessoryPath)";
            // Appending SELECT @@IDENTITY to the same batch lets GetScalar return the identity
            // value created by this insert, which is then used as the new AccessoryId.
            sql+=" ; SELECT @@IDENTITY";
            
            try
            {
                // accessoryFile.File must be set, because only its FileId is stored; a null File
                // throws inside the try and is printed and rethrown before any SQL runs.
                SqlParameter[] values = { 
                                      new SqlParameter("@FileId", accessoryFile.File.FileId),
                                      new SqlParameter("@AccessoryName", accessoryFile.AccessoryName),
                                      new SqlParameter("@AccessorySize", accessoryFile.AccessorySize),
                                      new SqlParameter("@AccessoryType", accessoryFile.AccessoryType),
                                      new SqlParameter("@CreateDate", accessoryFile.CreateDate),
                                      new SqlParameter("@AccessoryPath", accessoryFile.AccessoryPath) };
                int accessoryId = DBHelper.GetScalar(sql, values);
                // Re-reading the row returns what the database actually holds, with a freshly
                // loaded File, instead of the caller's object; the result is null if no row has
                // that id.
                return AccessoryFileService.GetAccessoryFileByAccessoryId(accessoryId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 删除AccessoryFile
        /// </summary>
        /// <param name="accessoryFile"></param>
        public static void DeleteAccessoryFile(AccessoryFile accessoryFile)
        {
            // Only AccessoryId is taken from the argument; its other properties play no part in
            // the delete.
            AccessoryFileService.DeleteAccessoryFileByAccessoryId(accessoryFile.AccessoryId);
        }
        /// <summary>
        /// 根据AccessoryId删除AccessoryFile
        /// </summary>
        /// <param name="AccessoryId"></param>
        public static void DeleteAccessoryFileByAccessoryId(int AccessoryId)
        {
            string sql = @"DELETE AccessoryFile WHERE AccessoryId = @AccessoryId";
            try
            {
                SqlParameter[] values = { new SqlParameter("@AccessoryId", AccessoryId) };
                DBHelper.ExecuteCommand(sql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }


        public static void DeleteAccessoryFileByAccessoryIds(string AccessoryId)
        {
            List<string> names = new List<string>();
            List<SqlParameter> values = new List<SqlParameter>();
            foreach (string id in (AccessoryId ?? string.Empty).Split(','))
            {
                int value;
                if (int.TryParse(id.Trim().Trim('\''), out value))
                {
                    // Naming each parameter by the current values.Count gives consecutive, unique
                    // names, because the count grows by exactly one for each accepted id.
                    string name = "@AccessoryId" + values.Count;
                    names.Add(name);
                    values.Add(new SqlParameter(name, value));
                }
            }
            // Returning here keeps the method from building "IN ()", which SQL Server rejects as a
            // syntax error.
            if (values.Count == 0)
            {
                return;
            }
            // Only the generated parameter names are joined into the statement text, while the ids
            // themselves are passed as parameters. A repeated id simply appears twice in the IN
            // list.
            string sql = @"DELETE AccessoryFile WHERE AccessoryId in (" + string.Join(",", names.ToArray()) + ")";
            try
            {
                DBHelper.ExecuteCommand(sql, values.ToArray());

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 修改AccessoryFile
        /// </summary>
        /// <param name="accessoryFile"></param>
        public static void ModifyAccessoryFile(AccessoryFile accessoryFile)
        {
            // Every column except the key is overwritten, so the caller must pass a fully
            // populated object with a non-null File. AccessoryId only selects the row and is never
            // changed.
            string sql = @"UPDATE AccessoryFile SET FileId = @FileId, AccessoryName = @AccessoryName, AccessorySize = @AccessorySize, AccessoryType = @AccessoryType, CreateDate = @CreateDate, AccessoryPath = @AccessoryPath WHERE AccessoryId = @AccessoryId";
            try
            {
                SqlParameter[] values = { new SqlParameter("@AccessoryId", accessoryFile.AccessoryId),
                                      new SqlParameter("@FileId", accessoryFile.File.FileId),
                                      new SqlParameter("@AccessoryName", accessoryFile.AccessoryName),
                                      new SqlParameter("@AccessorySize", accessoryFile.AccessorySize),
                                      new SqlParameter("@AccessoryType", accessoryFile.AccessoryType),
                                      new SqlParameter("@CreateDate", accessoryFile.CreateDate),
                                      new SqlParameter("@AccessoryPath", accessoryFile.AccessoryPath),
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
        /// 获得所有AccessoryFile
        /// </summary>
        /// <returns></returns>
        public static IList<AccessoryFile> GetAllAccessoryFiles()
        {
            string sql = "SELECT * FROM AccessoryFile";
            return GetAccessoryFilesBySql(sql);
        }
        /// <summary>
        /// 根据FileID获得所有AccessoryFile
        /// </summary>
        /// <returns></returns>
        public static IList<AccessoryFile> GetAllAccessoryFiles(int FileId)
        {
            // FileId is an int, so the concatenated text is only its digits. A FileId with no rows
            // yields an empty list.
            string sql = "SELECT * FROM AccessoryFile where FileId="+FileId;
            return GetAccessoryFilesBySql(sql);
        }
        /// <summary>
        /// 根据条件名获得所有AccessoryFile
        /// </summary>
        /// <returns></returns>
        public static IList<AccessoryFile> GetAllAccessoryFilesByCondition(string condition)
        {
            // The first pattern, '%' + @Condition + '%', already matches anything the other two
            // match, so the result is every row whose AccessoryName contains the condition. A null
            // condition becomes an empty string and matches every non-null name, and % or _ in the
            // condition act as LIKE wildcards.
            string sql = "SELECT * FROM AccessoryFile where AccessoryName like ('%' + @Condition + '%')" +
                         " or AccessoryName like (@Condition + '%')" +
                         " or AccessoryName like ('%' + @Condition)";
            return GetAccessoryFilesBySql(sql, new SqlParameter("@Condition", condition ?? string.Empty));
        }
        /// <summary>
        /// 根据AccessoryId获取AccessoryFile
        /// </summary>
        /// <param name="accessoryId"></param>
        /// <returns></returns>
        public static AccessoryFile GetAccessoryFileByAccessoryId(int accessoryId)
        {
            string sql = "SELECT * FROM AccessoryFile WHERE AccessoryId = @AccessoryId";
            // The reader is declared outside the try so that the finally block can close it on
            // every exit path.
            SqlDataReader reader = null;
            try
            {
                reader = DBHelper.GetReader(sql, new SqlParameter("@AccessoryId", accessoryId));
                // At most the first matching row is read. When no row matches, the reader is
                // closed and null is returned.
                if (reader.Read())
                {
                    AccessoryFile accessoryFile = new AccessoryFile();
                    // These direct casts need non-null columns of exactly these types; a DBNull
                    // value throws InvalidCastException, which is printed and rethrown.
                    accessoryFile.AccessoryId = (int)reader["AccessoryId"];
                    accessoryFile.AccessoryName = (string)reader["AccessoryName"];
                    accessoryFile.AccessorySize = (int)reader["AccessorySize"];
                    accessoryFile.AccessoryType = (int)reader["AccessoryType"];
                    accessoryFile.CreateDate = (DateTime)reader["CreateDate"];
                    accessoryFile.AccessoryPath = (string)reader["AccessoryPath"];
                    int FileId = (int)reader["FileId"];
                    // FileId is copied into a local first so the reader can be closed before
                    // FileInfoService runs its own query.
                    reader.Close();

                    accessoryFile.File = FileInfoService.GetFileInfoByFileId(FileId);

                    return accessoryFile;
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
        /// 根据sql语句获得AccessoryFile
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>
        private static IList<AccessoryFile> GetAccessoryFilesBySql(string safeSql)
        {
            // A call with only a SQL string, such as the GetAllAccessoryFiles overloads, resolves
            // to this overload, because C# prefers the non-params form.
            List<AccessoryFile> accessoryFileList = new List<AccessoryFile>();
            try
            {
                // The whole result is loaded into a DataTable first, so no reader stays open while
                // the per-row File lookups below run.
                System.Data.DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    AccessoryFile file = new AccessoryFile();
                    file.AccessoryId = (int)dr["AccessoryId"];
                    file.AccessoryName = (string)dr["AccessoryName"];
                    file.AccessorySize = (int)dr["AccessorySize"];
                    file.AccessoryType = (int)dr["AccessoryType"];
                    file.CreateDate = (DateTime)dr["CreateDate"];
                    file.AccessoryPath = (string)dr["AccessoryPath"];
                    // Each row triggers its own FileInfoService lookup, so a result of N rows
                    // costs N further queries.
                    file.File = FileInfoService.GetFileInfoByFileId((int)dr["FileId"]);


                    accessoryFileList.Add(file);
                }
                return accessoryFileList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// This overload uses the same mapping as the one above but passes the parameters through
        /// to DBHelper.GetDataSet; GetAllAccessoryFilesByCondition uses it.
        /// </summary>
        private static IList<AccessoryFile> GetAccessoryFilesBySql(string sql, params SqlParameter[] values)
        {
            List<AccessoryFile> accessoryFileList = new List<AccessoryFile>();
            try
            {
                System.Data.DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    AccessoryFile file = new AccessoryFile();
                    file.AccessoryId = (int)dr["AccessoryId"];
                    file.AccessoryName = (string)dr["AccessoryName"];
                    file.AccessorySize = (int)dr["AccessorySize"];
                    file.AccessoryType = (int)dr["AccessoryType"];
                    file.CreateDate = (DateTime)dr["CreateDate"];
                    file.AccessoryPath = (string)dr["AccessoryPath"];
                    file.File = FileInfoService.GetFileInfoByFileId((int)dr["FileId"]);


                    accessoryFileList.Add(file);
                }
                return accessoryFileList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        
    }
}
