/*
 * Records which user has read which common message, storing MessageId and UserId pairs keyed by
 * ReadId in the ReadCommonMessage table. Loaded records get full Message and User objects through
 * MessageService and UserInfoService lookups on the stored ids. An add returns the re-read record,
 * while modify and delete report whether at least one row was affected. Reads work by ReadId, by
 * UserId (first row only) or for all rows, and each method that calls DBHelper directly prints and
 * rethrows exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using Office.Model;

namespace Office.DAL
{
    public static class ReadCommonMessageService
    {
        /// <summary>
        /// 添加ReadCommonMessage
        /// </summary>
        /// <param name="readCommonMessage"></param>
        /// <returns></returns>
        public static ReadCommonMessage AddReadCommonMessage(ReadCommonMessage readCommonMessage)
        {
            string sql = "insert into ReadCommonMessage (MessageId,UserId) values(@MessageId,@UserId)";
            try
            {
                // Appending the identity query makes GetScalar return the ReadId generated by this
                // insert.
                sql += " ; select @@identity";
                // readCommonMessage.Message and readCommonMessage.User must both be set, because only
                // their ids are stored.
                SqlParameter[] values = { new SqlParameter("@MessageId", readCommonMessage.Message.MessageId),
                        new SqlParameter("@UserId",readCommonMessage.User.UserId)
                                        };
                //返回插入新记录的ID
                int id = DBHelper.GetScalar(sql, values);
                // The new record is re-read by its generated ReadId, so Message and User come back
                // freshly loaded.
                return GetReadCommonMessageByID(id);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// 删除指定ID的ReadCommonMessage
        /// </summary>
        /// <param name="readCommonMessage"></param>
        public static bool DeleteReadCommonMessage(ReadCommonMessage readCommonMessage)
        {
            // Only ReadId is used, and the result is false when no row had that id.
            return ReadCommonMessageService.DeleteReadCommonMessageByID(readCommonMessage.ReadId);
        }
        /// <summary>
        /// 修改ReadCommonMessage
        /// </summary>
        /// <param name="readCommonMessage"></param>
        public static bool ModifyReadCommonMessage(ReadCommonMessage readCommonMessage)
        {
            string sql = "update ReadCommonMessage set MessageId=@MessageId,UserId=@UserId where ReadId=@ReadId";
            try
            {
                SqlParameter[] values = { new SqlParameter("@MessageId", readCommonMessage.Message.MessageId),
                                            new SqlParameter("@UserId", readCommonMessage.User.UserId),
                                            new SqlParameter("@ReadId", readCommonMessage.ReadId)
                                        };
                int i = DBHelper.ExecuteCommand(sql, values);
                // True when at least one row was updated, and false when ReadId matches no row.
                return i > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 获得ReadCommonMessage列表
        /// </summary>
        /// <returns></returns>
        public static IList<ReadCommonMessage> GetAllReadCommonMessage()
        {
            return ReadCommonMessageService.GetReadCommonMessageBySql("select * from ReadCommonMessage");
        }
        /// <summary>
        /// 删除指定ID的ReadCommonMessage
        /// </summary>
        /// <param name="ReadCommonMessageId"></param>
        /// <returns></returns>
        public static bool DeleteReadCommonMessageByID(int ReadCommonMessageId)
        {
            // ReadCommonMessageId is an int, so only its digits enter the statement text, which is
            // sent without parameters.
            string sql = "delete ReadCommonMessage where ReadId=" + ReadCommonMessageId;
            try
            {
                int i = DBHelper.ExecuteCommand(sql);
                // True if at least one row was deleted.
                return i > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 根据ReadCommonMessageID，读取ReadCommonMessage信息
        /// </summary>
        /// <param name="ReadCommonMessageID"></param>
        /// <returns></returns>
        public static ReadCommonMessage GetReadCommonMessageByID(int ReadCommonMessageID)
        {
            string sql = "select * from ReadCommonMessage where ReadId =" + ReadCommonMessageID;
            SqlDataReader reader = null;
            try
            {
                reader = DBHelper.GetReader(sql);
                if (reader.Read())
                {
                    ReadCommonMessage readCommonMessage = new ReadCommonMessage();
                    // These reads go by column position and assume SELECT * yields ReadId,
                    // MessageId, UserId in that order; TouserID reads the same values by column
                    // name instead.
                    readCommonMessage.ReadId = reader.GetInt32(0);
                    int messageId = reader.GetInt32(1);
                    string userId = reader.GetString(2);
                    // The ids are held in locals so the reader is closed before MessageService and
                    // UserInfoService run their own queries.
                    reader.Close();
                    readCommonMessage.Message = MessageService.GetMessageByMessageId(messageId);
                    readCommonMessage.User = UserInfoService.GetUserInfoByUserId(userId);
                    return readCommonMessage;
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
        /// 根据userID，读取ReadCommonMessage信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static ReadCommonMessage TouserID(string userID)
        {
            // Only the first row the reader yields for this user is returned, and without ORDER BY
            // SQL Server fixes no order, so a user with several read records gets any one of them;
            // null means the user has none.
            string sql = "select * from ReadCommonMessage where UserId = @userID";
            SqlDataReader reader = null;
            try
            {
                reader = DBHelper.GetReader(sql, new SqlParameter("@userID",userID));
                if (reader.Read())
                {
                    ReadCommonMessage readCommonMessage = new ReadCommonMessage();
                    readCommonMessage.ReadId = (int)reader["ReadId"];
                    int messageId = (int)reader["MessageId"];
                    // The user id is read back from the row rather than reused from the argument,
                    // so User reflects the stored value.
                    string storedUserId = (string)reader["UserId"];
                    reader.Close();
                    readCommonMessage.Message = MessageService.GetMessageByMessageId(messageId);
                    readCommonMessage.User = UserInfoService.GetUserInfoByUserId(storedUserId);
                    return readCommonMessage;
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
        /// 根据sql语句返回ReadCommonMessage列表
        /// </summary>
        /// <param name="safeSql"></param>
        /// <returns></returns>
        private static IList<ReadCommonMessage> GetReadCommonMessageBySql(string safeSql)
        {
            List<ReadCommonMessage> ReadCommonMessageList = new List<ReadCommonMessage>();
            try
            {
                // All rows are loaded into a DataTable first, then each row costs two more
                // lookups, one for Message and one for User.
                System.Data.DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    ReadCommonMessage readCommonMessage = new ReadCommonMessage();
                    readCommonMessage.ReadId = (int)dr["ReadId"];
                    readCommonMessage.Message = MessageService.GetMessageByMessageId((int)dr["MessageId"]);
                    readCommonMessage.User = UserInfoService.GetUserInfoByUserId((string)dr["UserId"]);
                    ReadCommonMessageList.Add(readCommonMessage);
                }
                return ReadCommonMessageList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
        private static IList<ReadCommonMessage> GetReadCommonMessageBySql(string safeSql, params SqlParameter[] values)
        {
            List<ReadCommonMessage> ReadCommonMessageList = new List<ReadCommonMessage>();
            try
            {
                // This overload has the same mapping as the one above but forwards the given
                // parameters to DBHelper.GetDataSet.
                System.Data.DataTable dt = DBHelper.GetDataSet(safeSql, values);
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    ReadCommonMessage readCommonMessage = new ReadCommonMessage();
                    readCommonMessage.ReadId = (int)dr["ReadId"];
                    readCommonMessage.Message = MessageService.GetMessageByMessageId((int)dr["MessageId"]);
                    readCommonMessage.User = UserInfoService.GetUserInfoByUserId((string)dr["UserId"]);
                    ReadCommonMessageList.Add(readCommonMessage);
                }
                return ReadCommonMessageList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw ex;
            }
        }
    }
}
