/*
 * Reads and writes rows of the Message table through the DBHelper methods, mapping each row column
 * by column onto a Message object. Inserts run the INSERT and a SELECT @@IDENTITY as one batch,
 * then reload the new row by the returned id, so the caller gets back what the database stored.
 * List queries fill a DataTable and shorten Content to seven characters plus "...", while
 * single-row lookups use a data reader and keep Content whole. Each try block writes the exception
 * message to the console and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Office.Model;

namespace Office.DAL
{
    /// <summary> 
    /// Message的数据访问类。 
    /// </summary> 
    public static class MessageService
    {
        #region 基础方法

        /// <summary> 
        /// 向表Message添加数据 
        /// </summary> 
        /// <param name="message">实体对象</param> 
        public static Message AddMessage(Message message)
        {
            string sql = "INSERT Message (Title, Content, Type, BeginTime, EndTime, FromUserId, IfPublish, RecordTime)" +
                          "VALUES (@Title, @Content, @Type, @BeginTime, @EndTime, @FromUserId, @IfPublish, @RecordTime)";
            // Appending SELECT @@IDENTITY makes the same batch return the identity value produced
            // by this insert, which GetScalar hands back and is then used as the new MessageId.
            sql += " ; SELECT @@IDENTITY";
            try
            {
                // The parameters are listed in a different order from the columns; SqlParameter
                // binds by name, so only the names must match the placeholders. The Type column is
                // filled from the model's TypeId.
                SqlParameter[] paras = {
                   new SqlParameter("@FromUserId",message.FromUserId),
                   new SqlParameter("@Type",message.TypeId),
                   new SqlParameter("@Title",message.Title),
                   new SqlParameter("@Content",message.Content),
                   new SqlParameter("@BeginTime",message.BeginTime),
                   new SqlParameter("@EndTime",message.EndTime),
                   new SqlParameter("@IfPublish",message.IfPublish),
                   new SqlParameter("@RecordTime",message.RecordTime),
                };
                int MessageId = DBHelper.GetScalar(sql, paras);
                // Reads the row back instead of returning the argument, so the result carries the
                // database-assigned MessageId; it is null if no row with that id is found.
                return GetMessageByMessageId(MessageId);
            }
            catch (Exception ex)
            {
                // Only the message text is logged; the exception then propagates to the caller.
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary> 
        /// 从Message删除记录 
        /// </summary> 
        /// <param name="message">实体对象</param> 
        public static void DeleteMessage(Message message)
        {
            // Only MessageId is taken from the object and its other fields are ignored; a null
            // message throws NullReferenceException before any SQL runs.
            DeleteMessageByMessageId(message.MessageId);
        }

        /// <summary> 
        /// 从Message按MessageId 删除记录
        /// </summary> 
        /// <param name="messageId">索引</param> 
        public static void DeleteMessageByMessageId(int messageId)
        {
            // The id is bound as a parameter, not concatenated into the command text.
            string sql = "DELETE Message WHERE MessageId = @MessageId";
            try
            {
                SqlParameter[] paras = 
               {
                    new SqlParameter("@MessageId",messageId)
               };
                DBHelper.ExecuteCommand(sql, paras);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary> 
        /// 更新表Message数据 
        /// </summary> 
        /// <param name="message">实体对象</param> 
        public static void ModifyMessage(Message message)
        {
            // Overwrites every column except MessageId with the object's current values, so any
            // field left unset on the object replaces what the row held.
            string sql = "UPDATE Message SET " +
                         "FromUserId = @FromUserId, " +
                         "Type = @Type, " +
                         "Title = @Title, " +
                         "Content = @Content, " +
                         "BeginTime = @BeginTime, " +
                         "EndTime = @EndTime, " +
                         "IfPublish = @IfPublish, " +
                         "RecordTime = @RecordTime " +
                         "WHERE MessageId = @MessageId";
            try
            {
                // @MessageId picks the row to change; the remaining parameters supply the new
                // values.
                SqlParameter[] paras = {
                    new SqlParameter("@MessageId",message.MessageId),
                    new SqlParameter("@FromUserId",message.FromUserId),
                    new SqlParameter("@Type",message.TypeId),
                    new SqlParameter("@Title",message.Title),
                    new SqlParameter("@Content",message.Content),
                    new SqlParameter("@BeginTime",message.BeginTime),
                    new SqlParameter("@EndTime",message.EndTime),
                    new SqlParameter("@IfPublish",message.IfPublish),
                    new SqlParameter("@RecordTime",message.RecordTime),
                };
                DBHelper.ExecuteCommand(sql, paras);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary> 
        /// 得到表Message中所有记录 
        /// </summary> 
        public static IList<Message> GetAllMessages()
        {
            string sql = "SELECT * FROM Message";
            // Goes through the list mapper, so Content in the returned messages is shortened like
            // in any other list query.
            return GetMessagesBySql(sql);
        }
        /// <summary> 
        /// 按数据规则从Message中取数据 
        /// </summary> 
        /// <param name="messageId">索引</param> 
        public static Message GetMessageByMessageId(int messageId)
        {
            string sql = "SELECT * FROM Message WHERE MessageId = @MessageId";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] paras = 
                {
                     new SqlParameter("@MessageId",messageId)
                };
                reader = DBHelper.GetReader(sql, paras);
                // Only the first row is mapped; when the query returns nothing the method returns
                // null rather than throwing.
                if (reader.Read())
                {
                    Message message = new Message();
                    // Direct casts need non-null values of exactly these types; a DBNull column
                    // throws InvalidCastException, which the catch logs and rethrows.
                    message.MessageId = (Int32)reader["MessageId"];
                    message.Title = (String)reader["Title"];
                    message.Content = (String)reader["Content"];
                    message.TypeId = (Int32)reader["Type"];
                    message.BeginTime = (DateTime)reader["BeginTime"];
                    message.EndTime = (DateTime)reader["EndTime"];
                    message.FromUserId = (String)reader["FromUserId"];
                    message.IfPublish = (Int32)reader["IfPublish"];
                    message.RecordTime = (DateTime)reader["RecordTime"];
                    // The reader is closed before returning, and the finally block closes it again
                    // on every path, including after an exception.
                    reader.Close();
                    return message;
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
        /// 按安全格式的sql语句从Message中取数据 
        /// </summary> 
        /// <param name="safeSql">sql语句</param>
        public static IList<Message> GetMessagesBySql(string safeSql)
        {
            List<Message> list = new List<Message>();
            try
            {
                // The SQL text runs exactly as given, with no parameters, so the caller supplies
                // the whole statement including any filter values.
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow row in dt.Rows)
                {
                    Message message = new Message();
                    message.MessageId = (Int32)row["MessageId"];
                    message.Title = (String)row["Title"];
                    message.Content = (String)row["Content"];
                    // Content longer than seven characters keeps its first seven plus "...": a
                    // 20-character text becomes 10 characters, while text of seven or fewer is
                    // kept as is. Content is never null here because the cast above would already
                    // have thrown on DBNull.
                    if (message.Content.Length>7)
                    {
                        message.Content = message.Content.Substring(0,7)+"...";
                    }
                    message.TypeId = (Int32)row["Type"];
                    message.BeginTime = (DateTime)row["BeginTime"];
                    message.EndTime = (DateTime)row["EndTime"];
                    message.FromUserId = (String)row["FromUserId"];
                    message.IfPublish = (Int32)row["IfPublish"];
                    message.RecordTime = (DateTime)row["RecordTime"];
                    list.Add(message);
                }
                return list;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                throw ex;
            }
        }

        /// <summary> 
        /// 按安全格式的sql语句从Message中取数据 
        /// </summary> 
        /// <param name="sql">sql语句</param>
        /// <param name="values">SqlParameter数组</param>
        public static IList<Message> GetMessagesBySql(string sql, params SqlParameter[] values)
        {
            List<Message> list = new List<Message>();
            try
            {
                // Same mapping as the single-argument overload, but the values are bound as
                // parameters; with no values given, params passes an empty array.
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow row in dt.Rows)
                {
                    Message message = new Message();
                    message.MessageId = (Int32)row["MessageId"];
                    message.Title = (String)row["Title"];
                    message.Content = (String)row["Content"];
                    if (message.Content.Length > 7)
                    {
                        message.Content = message.Content.Substring(0, 7) + "...";
                    }
                    message.TypeId = (Int32)row["Type"];
                    message.BeginTime = (DateTime)row["BeginTime"];
                    message.EndTime = (DateTime)row["EndTime"];
                    message.FromUserId = (String)row["FromUserId"];
                    message.IfPublish = (Int32)row["IfPublish"];
                    message.RecordTime = (DateTime)row["RecordTime"];
                    list.Add(message);
                }
                return list;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// 查询发布时间段完全落在两个时间之内的消息
        /// </summary>
        public static IList<Message> GetMessagesByTime(DateTime begintime, DateTime endtime)
        {
            List<Message> list = new List<Message>();

            try
            {
               
                // Both bounds are inclusive and both must hold: a message running 1 March to 5
                // March matches a range of 1 March to 5 March but not 1 March to 4 March, and
                // messages that only overlap the range are left out.
                string sql = "select *from Message where BeginTime>=@beginTime and EndTime<=@endTime";
                SqlParameter[] paras = {
                    new SqlParameter("@beginTime",begintime),
                    new SqlParameter("@endTime",endtime),
                };
                DataTable dt = DBHelper.GetDataSet(sql, paras);
                // Repeats the list mapping of GetMessagesBySql, including the seven-character cut
                // of Content.
                foreach (DataRow row in dt.Rows)
                {
                    Message message = new Message();
                    message.MessageId = (Int32)row["MessageId"];
                    message.Title = (String)row["Title"];
                    message.Content = (String)row["Content"];
                    if (message.Content.Length > 7)
                    {
                        message.Content = message.Content.Substring(0, 7) + "...";
                    }
                    message.TypeId = (Int32)row["Type"];
                    message.BeginTime = (DateTime)row["BeginTime"];
                    message.EndTime = (DateTime)row["EndTime"];
                    message.FromUserId = (String)row["FromUserId"];
                    message.IfPublish = (Int32)row["IfPublish"];
                    message.RecordTime = (DateTime)row["RecordTime"];
                    list.Add(message);
                }
                return list;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                throw ex;
            }
        }


        public static IList<Message> GetMessages(string FromUserId)
        {
            string sql = "SELECT * FROM Message WHERE FromUserId = @FromUserId";
            // A null FromUserId is replaced by an empty string, so the parameter always carries a
            // string value and matches rows whose FromUserId is empty.
            return GetMessagesBySql(sql, new SqlParameter("@FromUserId", FromUserId ?? string.Empty));
        }

        public static Message GetMessageToUser(string userId)
        {
            // Filters on FromUserId with the given userId and maps only the first row the reader
            // returns; with no ORDER BY, which matching row comes first is left to the database.
            string sql = "SELECT * FROM Message WHERE  FromUserId= @FromUserId";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] paras = 
                {
                     new SqlParameter("@FromUserId",userId)
                };
                reader = DBHelper.GetReader(sql, paras);
                // Same full mapping as GetMessageByMessageId, with Content kept whole; null when
                // no row matches.
                if (reader.Read())
                {
                    Message message = new Message();
                    message.MessageId = (int)reader["MessageId"];
                    message.Title = (string)reader["Title"];
                    message.Content = (string)reader["Content"];
                    message.BeginTime = (DateTime)reader["BeginTime"];
                    message.EndTime = (DateTime)reader["EndTime"];
                    message.IfPublish = (int)reader["IfPublish"];
                    message.RecordTime = (DateTime)reader["RecordTime"];
                    message.FromUserId = (string)reader["FromUserId"];
                    message.TypeId = (int)reader["Type"];
                    reader.Close();
                    return message;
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
        /// 按id批量删除消息
        /// </summary>
        public static bool DeleteMessageMessageIds(string messageIds)
        {
            // Each comma-separated piece is trimmed and parsed with int.Parse, so "3, 7 ,12"
            // yields "DELETE Message WHERE MessageId in (3,7,12)". Any piece that is not an
            // integer, including the empty piece in "3,,7" or an empty string, throws
            // FormatException here, before the try block, so nothing is deleted or logged; a null
            // messageIds throws NullReferenceException.
            string sql = "DELETE Message WHERE MessageId in (" + string.Join(",", messageIds.Split(',').Select(id => int.Parse(id.Trim()))) + ")";
            try
            {
                DBHelper.ExecuteCommand(sql);
                // Returns true whenever the command completes; failures surface as exceptions, so
                // false is never returned.
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
    }
}
