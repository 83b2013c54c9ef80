/*
 * Maps rows of the FileInfo table to FileInfo objects and back through DBHelper, covering insert,
 * update, single and batch delete, and several filtered reads. Writes flatten the nested FileType
 * and FileOwner objects to their ids. Reads take each row's FileType and FileOwner columns and
 * turn them back into objects through FileTypeInfoService and UserInfoService. Most list queries
 * go through one of two GetFileInfosBySql overloads. The by-id read uses a data reader that it
 * closes before those nested lookups run. Every method that catches an exception writes its
 * message to the console and rethrows it.
 */
using System;
using System.Collections.Generic;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class FileInfoService
    {
        #region 增删改查FileInfo
        //添加一条FileInfo记录
        public static FileInfo AddFileInfo(FileInfo fileInfo)
        {
            // Column and parameter names must stay in step: each @name here needs a matching entry
            // in the array below. FileId is left out of the column list because its value comes
            // back from the SELECT appended next.
            string safeSql = "INSERT FileInfo (FileName, FileType, Remark, FileOwner, CreateDate, ParentId, FilePath, IfDelete)"
                           + "VALUES (@FileName, @FileType, @Remark, @FileOwner, @CreateDate, @ParentId, @FilePath, @IfDelete)";
            safeSql += " ; SELECT @@IDENTITY";//获取新插入的自增长主键
            try
            {
                // Parameters bind by name, so their order here may differ from the column list.
                // FileType and FileOwner must be non-null, since only their ids are stored; a null
                // one throws here and goes to the catch below.
                SqlParameter[] values = new SqlParameter[] {
                         new SqlParameter("@FileType", fileInfo.FileType.FileTypeId),
                        new SqlParameter("@FileOwner", fileInfo.FileOwner.UserId),
                        new SqlParameter("@FileName", fileInfo.FileName),
                        new SqlParameter("@Remark",fileInfo.Remark),
                        new SqlParameter("@CreateDate",fileInfo.CreateDate),
                        new SqlParameter("@ParentId", fileInfo.ParentId),
                        new SqlParameter("@FilePath",fileInfo.FilePath),
                        new SqlParameter("@IfDelete", fileInfo.IfDelete)
                        };
                // The returned key is used at once to re-read the row. The caller therefore gets
                // the stored record, with FileType and FileOwner rebuilt as full objects, rather
                // than the object that was passed in.
                int fileInfoId = DBHelper.GetScalar(safeSql, values);
                return GetFileInfoByFileId(fileInfoId);
            }
            catch (Exception ex)
            {
                // The message is logged and the exception rethrown, so callers still see the
                // failure.
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //删除一条FileInfo记录
        public static void DeleteFileInfo(FileInfo fileInfo)
        {
            // Only FileId is read from the object; the other fields play no part in which row is
            // removed.
            DeleteFileInfoByFileId(fileInfo.FileId);
        }

        //根据主键删除一条FileInfo记录
        public static void DeleteFileInfoByFileId(int fileId)
        {
            // Removes the row itself instead of setting IfDelete to 1, which is how
            // GetFileInfoByDelete recognises deleted files.
            string safeSql = "DELETE FileInfo WHERE FileId = @FileId";
            try
            {
               SqlParameter[] values = new SqlParameter[] { new SqlParameter("@FileId", fileId) };
                DBHelper.ExecuteCommand(safeSql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                throw ex;
            }
        }

        //修改一条FileInfo记录
        public static void ModifyFileInfo(FileInfo fileInfo)
        {
            // Every column but FileId is overwritten from the object, so fields not meant to
            // change must carry their current values. IfDelete is written here too, which makes
            // this update the shown way to move a file into or out of the set read by
            // GetFileInfoByDelete.
            string safeSql = "UPDATE FileInfo SET "
                        + "FileType = @FileType, FileOwner = @FileOwner, FileName = @FileName, Remark = @Remark, CreateDate = @CreateDate, ParentId = @ParentId, FilePath = @FilePath, IfDelete = @IfDelete"
                        + " WHERE FileId = @FileId";
            try
            {
                SqlParameter[] values = new SqlParameter[] { 
                new SqlParameter("@FileId", fileInfo.FileId),
                new SqlParameter("@FileType", fileInfo.FileType.FileTypeId),
                new SqlParameter("@FileOwner", fileInfo.FileOwner.UserId),
                new SqlParameter("@FileName", fileInfo.FileName),
                new SqlParameter("@Remark", fileInfo.Remark),
                new SqlParameter("@CreateDate", fileInfo.CreateDate),
                new SqlParameter("@ParentId", fileInfo.ParentId),
                new SqlParameter("@FilePath", fileInfo.FilePath),
                new SqlParameter("@IfDelete", fileInfo.IfDelete) };
                DBHelper.ExecuteCommand(safeSql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //查询所有FileInfo记录
        public static IList<FileInfo> GetAllFileInfos()
        {
            // Returns rows whatever their IfDelete value, unlike the parent and path queries that
            // filter on it.
            string safeSql = "SELECT * FROM FileInfo";
            return GetFileInfosBySql(safeSql);
        }
		/// <summary>
        /// 取得所有文件夹
        /// </summary>
        /// <returns></returns>
        public static IList<FileInfo> GetAllFileInfoFolder()
        {
            // No IfDelete filter is applied, so folders flagged as deleted are returned as well.
            string safeSql = "SELECT * FROM FileInfo where FileType=1";//fileType=1 表示为文件夹
            return GetFileInfosBySql(safeSql);
        }

        /// <summary>
        /// Lists the children of one parent and leaves out rows flagged as deleted. The int is
        /// written straight into the SQL text, so parentId 5 gives "... WHERE ParentId=5 and
        /// ifdelete = 0".
        /// </summary>
        public static IList<FileInfo> GetFileInfoByParentId(int parentId)
        {
            string safeSql = "SELECT * FROM FileInfo WHERE ParentId=" + parentId + " and ifdelete = 0";//是否删除 0=未删除 1删除
            return GetFileInfosBySql(safeSql);  

        }
		
        /// <summary>
        /// 依照父级取子集,为递归所用
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public static IList<FileInfo> GetFileInfosByParentId(int parentId)
        {
            // Runs the same lookup as GetFileInfoByParentId but with no IfDelete filter, so
            // deleted children are returned too.
            string safeSql = "SELECT * FROM FileInfo WHERE ParentId=" + parentId;
            return GetFileInfosBySql(safeSql);
        }
		
       
        /// <summary>
        /// 根据文件完整路径获取文件信息
        /// </summary>
        /// <param name="Path">文件路径</param>
        /// <returns></returns>
        public static IList<FileInfo> GetFileInfoByPath(string Path)
        {
            // A null path is sent as an empty string, so it matches only rows whose FilePath is
            // empty. The result is a list because no shown code keeps FilePath unique.
            string safeSql = "SELECT * FROM FileInfo WHERE FilePath=@FilePath and ifDelete = 0";
            return GetFileInfosBySql(safeSql, new SqlParameter("@FilePath", Path ?? ""));
        }

        public static IList<FileInfo> GetFileInfoByDelete()
        {
            // Lists every row flagged as deleted, the counterpart of the IfDelete = 0 filters in
            // the other queries.
            string safeSql = "SELECT * FROM FileInfo WHERE ifDelete = 1";
            return GetFileInfosBySql(safeSql);
        }

        /// <summary>
        /// Builds the WHERE clause step by step, adding one AND condition for each filter that is
        /// not the empty string. The first fragment ends in a space because the FileName clause is
        /// appended without a leading one.
        /// </summary>
        public static IList<FileInfo> GetFileInfoByCondition(string fileName, string fileOwner, string accessory, string startTime, string endTime)
        {
            //0表示未删除
            string safeSql = "Select * from FileInfo where IfDelete = 0 ";
            List<SqlParameter> parameters = new List<SqlParameter>();

            // A null argument is not equal to "", so it still adds its clause and, through the ??
            // below, filters on an empty string. Pass "" to skip a filter.
            if (fileName != "")
            {
                safeSql = safeSql + "and FileName = @FileName";
                parameters.Add(new SqlParameter("@FileName", fileName ?? ""));
            }

            if (fileOwner != "")
            {
                // FileOwner is compared as text, the same string user id that the row mapping
                // passes to UserInfoService.
                safeSql = safeSql + " and FileOwner = @FileOwner";
                parameters.Add(new SqlParameter("@FileOwner", fileOwner ?? ""));
            }

            // The date range is applied only when both ends are given; one end alone is ignored.
            // BETWEEN includes both ends, and the string values are left to SQL Server to compare
            // against the date column.
            if (startTime != "" && endTime != "")
            {
                safeSql = safeSql + " and CreateDate between @StartTime and @EndTime";
                parameters.Add(new SqlParameter("@StartTime", startTime ?? ""));
                parameters.Add(new SqlParameter("@EndTime", endTime ?? ""));
            }

            // The accessory text is searched through AccessoryFileService, and the file ids of the
            // matching attachments become an IN list.
            if (accessory != "")
            {
                string sqlPart = "";
                IList<AccessoryFile> accessoryFiles = AccessoryFileService.GetAllAccessoryFilesByCondition(accessory);
                if (accessoryFiles.Count > 0)
                {
                    foreach (AccessoryFile accessoryFile in accessoryFiles)
                    {
                        // Ids are ints, so they are concatenated into the SQL text. For
                        // attachments on files 4 and 9, sqlPart becomes "4,9,"; a file with two
                        // matching attachments simply appears twice, which IN tolerates.
                        sqlPart = sqlPart + accessoryFile.File.FileId + ",";
                    }
                    // Substring drops the trailing comma, giving " and FileId in (4,9)".
                    safeSql = safeSql + " and FileId in (" + sqlPart.Substring(0, sqlPart.Length - 1) + ")";
                }
                else
                {
                    // With no matching attachments the filter becomes IN (0) instead of being
                    // dropped. An accessory search that finds nothing therefore never widens to
                    // every file.
                    safeSql = safeSql + " and FileId in (0)";
                }
            }
                
            // The array form binds to the params overload directly, and an empty array is fine
            // when no text filter was added.
            return GetFileInfosBySql(safeSql, parameters.ToArray());
        }

        //批量删除文件信息
        public static void DeleteFileInfoByFileIds(string fileIds)
        {
            try
            {
                // fileIds is a comma-separated list such as "3,7". An empty or non-numeric item
                // makes int.Parse throw, and that is logged and rethrown before any delete runs.
                string[] ids = fileIds.Split(',');
                string[] names = new string[ids.Length];
                SqlParameter[] values = new SqlParameter[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    // Each id gets its own numbered parameter, so "3,7" yields @FileId0 = 3 and
                    // @FileId1 = 7.
                    names[i] = "@FileId" + i;
                    values[i] = new SqlParameter(names[i], int.Parse(ids[i]));
                }
                // For "3,7" the statement reads DELETE FileInfo WHERE FileId
                // in(@FileId0,@FileId1); only parameter names, never the raw text, enter the SQL.
                string safeSql = "DELETE FileInfo WHERE FileId in(" + string.Join(",", names) + ")";
                DBHelper.ExecuteCommand(safeSql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                throw ex;
            }
        }

        //按照主键查询一条FileInfo记录
        public static FileInfo GetFileInfoByFileId(int fileId)
        {
            // Returns null when no row has this FileId; otherwise it returns one FileInfo with its
            // type and owner resolved.
            string safeSql = "SELECT * FROM FileInfo WHERE FileId = @FileId";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] values = new SqlParameter[] {  
                        new SqlParameter("@FileId", fileId)                       
                        };
                // The two foreign keys are kept in locals so they can still be used after the
                // reader is closed below.
                int fileType;//文件类型
                string fileOwner;//文件拥有者Id
                reader = DBHelper.GetReader(safeSql, values);
                if (reader.Read())
                {
                    FileInfo fileInfo = new FileInfo();
                    fileInfo.FileId = (int)reader["FileId"];//ID（主键）
                    fileInfo.FileName = (string)reader["FileName"];//文件名
                    fileInfo.Remark = (string)reader["Remark"];//备注
                    fileInfo.CreateDate = (DateTime)reader["CreateDate"];
                    fileInfo.ParentId = (int)reader["ParentId"];
                    fileInfo.FilePath = (string)reader["FilePath"];//文件路径
                    fileInfo.IfDelete = (int)reader["IfDelete"];//是否删除
                    fileType = (int)reader["FileType"];
                    fileOwner = (string)reader["FileOwner"];
                    // Closing here, before the two nested lookups, keeps this reader from staying
                    // open while those services run their own queries.
                    reader.Close();//使用完毕之后要关闭连接
                    fileInfo.FileType = FileTypeInfoService.GetFileTypeInfoByFileTypeId(fileType);
                    fileInfo.FileOwner = UserInfoService.GetUserInfoByUserId(fileOwner);
                    return fileInfo;
                }
                // The finally block closes the reader again on every path, including exceptions;
                // calling Close on an already closed SqlDataReader is allowed.
                reader.Close();//使用完毕之后要关闭连接
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
            finally { if (reader != null) reader.Close(); }
        }


        //通过传入的SQL语句执行完整的查询操作并返回由FileInfo记录构成的一个列表
        private static IList<FileInfo> GetFileInfosBySql(string safeSql)
        {
            // C# picks this overload for single-string calls in preference to the params form, so
            // the unfiltered queries come here.
            List<FileInfo> fileInfos = new List<FileInfo>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow row in dt.Rows)
                {
                    // Every mapped column must be non-null in the row. A DBNull value, for example
                    // in Remark, fails its cast with InvalidCastException, which is then logged
                    // and rethrown.
                    FileInfo fileInfo = new FileInfo();
                    fileInfo.FileId = (int)row["FileId"];//ID（主键）
                    fileInfo.FileName = (string)row["FileName"];//文件名
                    fileInfo.Remark = (string)row["Remark"];//备注
                    fileInfo.CreateDate = (DateTime)row["CreateDate"];
                    fileInfo.ParentId = (int)row["ParentId"];
                    fileInfo.FilePath = (string)row["FilePath"];//文件路径
                    fileInfo.IfDelete = (int)row["IfDelete"];
                    // Each row costs two more lookups, one for its file type and one for its
                    // owner, so a list of n rows makes 2n further calls.
                    fileInfo.FileType = FileTypeInfoService.GetFileTypeInfoByFileTypeId((int)row["FileType"]);
                    fileInfo.FileOwner = UserInfoService.GetUserInfoByUserId((string)row["FileOwner"]);
                    fileInfos.Add(fileInfo);
                }
                return fileInfos;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //通过SQL语句和参数执行查询操作并返回由实体记录构成的列表
        private static IList<FileInfo> GetFileInfosBySql(string sql, params SqlParameter[] values)
        {
            // Uses the same mapping as the overload above, but runs the query with bound
            // parameters; GetFileInfoByPath and GetFileInfoByCondition come through here.
            List<FileInfo> fileInfos = new List<FileInfo>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow row in dt.Rows)
                {
                    FileInfo fileInfo = new FileInfo();
                    fileInfo.FileId = (int)row["FileId"];//ID（主键）
                    fileInfo.FileName = (string)row["FileName"];//文件名
                    fileInfo.Remark = (string)row["Remark"];//备注
                    fileInfo.CreateDate = (DateTime)row["CreateDate"];
                    fileInfo.ParentId = (int)row["ParentId"];
                    fileInfo.FilePath = (string)row["FilePath"];//文件路径
                    fileInfo.IfDelete = (int)row["IfDelete"];
                    fileInfo.FileType = FileTypeInfoService.GetFileTypeInfoByFileTypeId((int)row["FileType"]);
                    fileInfo.FileOwner = UserInfoService.GetUserInfoByUserId((string)row["FileOwner"]);
                    fileInfos.Add(fileInfo);
                }
                return fileInfos;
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
