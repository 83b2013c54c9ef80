/*
 * Reads and writes rows of the FileTypeInfo table through DBHelper, mapping each row to a
 * FileTypeInfo object with an id, name, image and suffix. Writes send their values as named
 * SqlParameters. Single reads pull one row through a SqlDataReader, while list reads load a whole
 * DataTable and copy it row by row. Adding a record runs the insert and then reads the row back by
 * its new identity, so callers get the stored values rather than their own object. Every method
 * writes a failure's message to the console and then throws the exception on, so callers still see
 * it.
 */
using System;
using System.Collections.Generic;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class FileTypeInfoService
    {

        ///<summary>
        ///Create a new record
        ///</summary>
        public static FileTypeInfo AddFileTypeInfo(FileTypeInfo fileTypeInfo)
        {
            // The insert leaves out FileTypeId, so the database assigns it. The appended SELECT
            // @@IDENTITY makes the same batch return that new value as its scalar result.
            string safeSql = @"INSERT FileTypeInfo (FileTypeName, FileTypeImage, FileTypeSuffix)
                     VALUES (@FileTypeName, @FileTypeImage, @FileTypeSuffix)";
            safeSql += " ; SELECT @@IDENTITY";
            try
            {
                // Parameters are matched by name, so their order here need not follow the column
                // list. A property left null gives a parameter with no value, which SqlClient does
                // not send, and the insert then fails.
                SqlParameter[] parms = {
	                                      new SqlParameter("@FileTypeName", fileTypeInfo.FileTypeName),
	                                      new SqlParameter("@FileTypeImage", fileTypeInfo.FileTypeImage),
	                                      new SqlParameter("@FileTypeSuffix", fileTypeInfo.FileTypeSuffix)
                
                                  };

                // The scalar is the new identity and becomes the key for the re-read. For example,
                // if the database assigns 8, row 8 is loaded and returned.
                int id = DBHelper.GetScalar(safeSql, parms);
                return GetFileTypeInfoByFileTypeId(id);
            }
            catch (Exception ex)
            {
                // The message is written to the console before the exception is thrown again, so a
                // failure is logged here and still reaches the caller.
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }
        }

        ///<summary>
        ///delete a record
        ///@FileTypeId
        ///</summary>
        public static void DeleteFileTypeInfo(FileTypeInfo fileTypeInfo)
        {

            // Only FileTypeId is read from the passed object; its other fields play no part in the
            // delete.
            DeleteFileTypeInfoByFileTypeId(fileTypeInfo.FileTypeId);
        }

        ///<summary>
        ///delete a record
        ///</summary>
        public static void DeleteFileTypeInfoByFileTypeId(int fileTypeId)
        {
            string safeSql = @"DELETE FileTypeInfo WHERE FileTypeId = @FileTypeId";
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@FileTypeId", fileTypeId)
	                                  };
                // If no row has this id, nothing changes, and the method still returns normally
                // because no row count is checked.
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
        ///@FileTypeId
        ///</summary>
        public static void ModifyFileTypeInfo(FileTypeInfo fileTypeInfo)
        {
            // All three data columns are overwritten from the object and the row is chosen by
            // FileTypeId alone, so the caller must fill every field, not just the ones that
            // changed.
            string safeSql = @"UPDATE FileTypeInfo SET FileTypeName = @FileTypeName, FileTypeImage = @FileTypeImage, FileTypeSuffix = @FileTypeSuffix WHERE FileTypeId = @FileTypeId";
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@FileTypeId", fileTypeInfo.FileTypeId),
	                                      new SqlParameter("@FileTypeName", fileTypeInfo.FileTypeName),
	                                      new SqlParameter("@FileTypeImage", fileTypeInfo.FileTypeImage),
	                                      new SqlParameter("@FileTypeSuffix", fileTypeInfo.FileTypeSuffix)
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
        public static IList<FileTypeInfo> GetAllFileTypeInfos()
        {
            // SELECT * brings every column, and the mapper reads the four it needs by name.
            string safeSql = @"SELECT * FROM FileTypeInfo";
            return GetFileTypeInfosBySql(safeSql);
        }

        ///<summary>
        ///Get a single record
        ///@FileTypeId
        ///</summary>
        public static FileTypeInfo GetFileTypeInfoByFileTypeId(int fileTypeId)
        {
            string safeSql = @"SELECT * FROM FileTypeInfo WHERE FileTypeId = @FileTypeId";
            // Declared outside the try so that the finally block can reach the reader and close it
            // on every exit.
            SqlDataReader SDR = null;
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@FileTypeId", fileTypeId)
	                                  };

                SDR = DBHelper.GetReader(safeSql, parms);
                // Only the first row is read, since FileTypeId is expected to match at most one
                // row.
                if (SDR.Read())
                {
                    FileTypeInfo item = new FileTypeInfo();
                    // Each cast expects a non-null value of that type. A NULL column comes back as
                    // DBNull, and the cast then throws.
                    item.FileTypeId = (int)SDR["FileTypeId"];
                    item.FileTypeName = (string)SDR["FileTypeName"];
                    item.FileTypeImage = (string)SDR["FileTypeImage"];
                    item.FileTypeSuffix = (string)SDR["FileTypeSuffix"];
                    // The reader is closed before returning. The finally block also closes it,
                    // which covers the exception path.
                    SDR.Close();
                    return item;
                }

                else
                {
                    SDR.Close();
                    // A missing id gives null rather than an exception, so AddFileTypeInfo can
                    // also return null.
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
        private static IList<FileTypeInfo> GetFileTypeInfosBySql(string safeSql)
        {
            // The list is filled from a fully loaded DataTable, so no reader stays open while rows
            // are mapped. An empty table yields an empty list, never null.
            List<FileTypeInfo> list = new List<FileTypeInfo>();
            try
            {
                FileTypeInfo item;
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new FileTypeInfo();
                    item.FileTypeId = (int)dr["FileTypeId"];
                    item.FileTypeName = (string)dr["FileTypeName"];
                    item.FileTypeImage = (string)dr["FileTypeImage"];
                    item.FileTypeSuffix = (string)dr["FileTypeSuffix"];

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
        /// Maps rows exactly as the overload above, but passes SQL parameters through to DBHelper
        /// for filtered queries.
        /// </summary>
        private static IList<FileTypeInfo> GetFileTypeInfosBySql(string sql, params SqlParameter[] values)
        {
            List<FileTypeInfo> list = new List<FileTypeInfo>();
            try
            {
                FileTypeInfo item;
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new FileTypeInfo();
                    item.FileTypeId = (int)dr["FileTypeId"];
                    item.FileTypeName = (string)dr["FileTypeName"];
                    item.FileTypeImage = (string)dr["FileTypeImage"];
                    item.FileTypeSuffix = (string)dr["FileTypeSuffix"];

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
