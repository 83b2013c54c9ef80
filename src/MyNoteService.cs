/*
 * Stores and reads rows of the MyNote table through DBHelper, converting between the table's
 * CreateUser id column and the MyNote object's CreateUser user object. AddMyNote inserts a note
 * and then re-reads it by its identity value through GetMyNoteByNoteId, which is also the
 * single-row read. GetAllMyNotes goes through a list-mapping helper that resolves each row's user
 * through UserInfoService. Failures are logged to the console and rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class MyNoteService
    {
        #region 增删改查我的便签（MyNote）信息

        /*
         * 以下代码为基本的增删改查我的便签（MyNote）信息的方法
         */

        //添加一条我的便签（MyNote）记录
        public static MyNote AddMyNote(MyNote myNote)
        {
            // NoteId is left out of the column list; its value comes back from the statement
            // appended below.
            string safeSql = "INSERT MyNote (NoteTitle, NoteContent, CreateTime, CreateUser)"
                           + "VALUES (@NoteTitle, @NoteContent, @CreateTime, @CreateUser)";
            safeSql += " ; SELECT @@IDENTITY"; //获取新插入的自增长主键
            try
            {
                // CreateUser must be set, since only its UserId is stored; a null user throws
                // before the query runs. Parameters bind by name, so their order need not match
                // the columns.
                SqlParameter[] values = new SqlParameter[] { 
                new SqlParameter("@CreateUser", myNote.CreateUser.UserId),
                new SqlParameter("@NoteTitle", myNote.NoteTitle),
                new SqlParameter("@NoteContent", myNote.NoteContent),
                new SqlParameter("@CreateTime", myNote.CreateTime)
                        };
                // The returned key is read back at once, so the caller gets the stored note with
                // CreateUser rebuilt from UserInfoService, or null if that read finds no row.
                int myNoteId = DBHelper.GetScalar(safeSql, values);
                return GetMyNoteByNoteId(myNoteId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //删除一条我的便签（MyNote）记录
        public static void DeleteMyNote(MyNote myNote)
        {
            // Only NoteId from the object decides which row is removed.
            DeleteMyNoteByNoteId(myNote.NoteId);
        }

        //根据主键删除一条我的便签（MyNote）记录
        public static void DeleteMyNoteByNoteId(int noteId)
        {
            // Deletes the row outright, since none of the MyNote columns this class reads serves
            // as a deleted flag.
            string safeSql = "DELETE MyNote WHERE NoteId = @NoteId";
            try
            {
                SqlParameter[] values = new SqlParameter[] { new SqlParameter("@NoteId", noteId) };
                DBHelper.ExecuteCommand(safeSql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //修改一条我的便签（MyNote）记录
        public static void ModifyMyNote(MyNote myNote)
        {
            // Every column but NoteId is overwritten from the object, including CreateUser and
            // CreateTime, so fields not meant to change must carry their current values.
            string safeSql = "UPDATE MyNote SET "
                        + "CreateUser = @CreateUser, NoteTitle = @NoteTitle, NoteContent = @NoteContent, CreateTime = @CreateTime"
                        + " WHERE NoteId = @NoteId";
            try
            {
                SqlParameter[] values = new SqlParameter[] { 
                new SqlParameter("@NoteId", myNote.NoteId),
                new SqlParameter("@CreateUser", myNote.CreateUser.UserId),
                new SqlParameter("@NoteTitle", myNote.NoteTitle),
                new SqlParameter("@NoteContent", myNote.NoteContent),
                new SqlParameter("@CreateTime", myNote.CreateTime) };

                DBHelper.ExecuteCommand(safeSql, values);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //查询所有我的便签（MyNote）记录
        public static IList<MyNote> GetAllMyNotes()
        {
            // Returns the notes of every user, because no CreateUser filter is applied.
            string safeSql = "SELECT * FROM MyNote";
            return GetMyNotesBySql(safeSql);
        }



        //按照主键查询一条我的便签（MyNote）记录
        public static MyNote GetMyNoteByNoteId(int noteId)
        {
            // Returns one note for a matching NoteId, or null when none exists.
            string safeSql = "SELECT * FROM MyNote WHERE NoteId = @NoteId";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] values = new SqlParameter[] {  
                        new SqlParameter("@NoteId", noteId)
                       
                        };
                // The user id is copied out before the reader closes, because the UserInfoService
                // lookup runs afterwards.
                string userId;
                reader = DBHelper.GetReader(safeSql, values);
                if (reader.Read())
                {
                    MyNote myNote = new MyNote();
                    myNote.NoteId = (int)reader["NoteId"];//主键
                    myNote.NoteTitle = (string)reader["NoteTitle"];//标题
                    myNote.NoteContent = (string)reader["NoteContent"];//笔记内容
                    myNote.CreateTime = (DateTime)reader["CreateTime"];
                    userId = (string)reader["CreateUser"];
                    // Closing before the user lookup keeps this reader from staying open during
                    // that second query. The finally block closes it again on every path, which
                    // SqlDataReader allows.
                    reader.Close();//使用完毕之后要关闭连接
                    myNote.CreateUser = UserInfoService.GetUserInfoByUserId(userId);
                    return myNote;
                }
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


        //通过传入的SQL语句执行完整的查询操作并返回由我的便签（MyNote）记录构成的一个列表
        private static IList<MyNote> GetMyNotesBySql(string safeSql)
        {
            // C# prefers this overload to the params form for single-string calls such as the one
            // in GetAllMyNotes.
            List<MyNote> myNotes = new List<MyNote>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow row in dt.Rows)
                {
                    MyNote myNote = new MyNote();
                    myNote.NoteId = (int)row["NoteId"];//主键
                    myNote.NoteTitle = (string)row["NoteTitle"];//标题
                    myNote.NoteContent = (string)row["NoteContent"];//笔记内容
                    myNote.CreateTime = (DateTime)row["CreateTime"];
                    // One user lookup runs per row, so n notes cost n extra calls. A DBNull in any
                    // mapped column fails its cast, and the error is logged and rethrown.
                    myNote.CreateUser = UserInfoService.GetUserInfoByUserId((string)row["CreateUser"]);
                    myNotes.Add(myNote);
                }
                return myNotes;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        //通过SQL语句和参数执行查询操作并返回由实体记录构成的列表
        private static IList<MyNote> GetMyNotesBySql(string sql, params SqlParameter[] values)
        {
            // Uses the same row mapping as the overload above, for queries that carry bound
            // parameters.
            List<MyNote> myNotes = new List<MyNote>();
            try
            {
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow row in dt.Rows)
                {
                    MyNote myNote = new MyNote();
                    myNote.NoteId = (int)row["NoteId"];//主键
                    myNote.NoteTitle = (string)row["NoteTitle"];//标题
                    myNote.NoteContent = (string)row["NoteContent"];//笔记内容
                    myNote.CreateTime = (DateTime)row["CreateTime"];
                    myNote.CreateUser = UserInfoService.GetUserInfoByUserId((string)row["CreateUser"]);
                    myNotes.Add(myNote);
                }
                return myNotes;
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
