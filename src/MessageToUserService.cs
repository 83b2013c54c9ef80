/*
 * Reads and writes rows of the MessageToUser table, each linking a message id to a recipient user
 * id with an IfRead value, and maps them onto MessageToUser model objects. Writes go through
 * DBHelper.ExecuteCommand or GetScalar with named parameters. Single-row reads and the two
 * GetMessageToUser overloads use a reader, while the other list reads go through a DataTable.
 * Single-row reads and the reader-based lists return null when nothing matches, whereas the
 * DataTable-based lists return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Office.Model;

namespace Office.DAL
{
    /// <summary>
    /// Data access for MessageToUser rows. Every call runs on DBHelper's connection for the calling thread,
    /// and any failure is written to the console and then rethrown to the caller.
    /// </summary>
    public static class MessageToUserService
    {
        /// <summary>
        /// Ìí¼ÓÓÃ»§Ïûµ
        /// </summary>
        public static MessageToUser AddMessageToUser(Office.Model.MessageToUser messageToUser)
        {
            string safeSql = "INSERT MessageToUser (MessageId, ToUserId, IfRead)" +
                            "VALUES (@MessageId, @ToUserId, @IfRead)";
            // Appending SELECT @@IDENTITY to the same batch makes the scalar the last identity
            // value generated in this connection's session, which GetScalar converts to int.
            safeSql+=" ; SELECT @@IDENTITY";
            try
            {
                SqlParameter[] values = { new SqlParameter("@MessageId", messageToUser.MessageId), 
                                          new SqlParameter("@ToUserId", messageToUser.ToUserId), 
                                          new SqlParameter("@IfRead", messageToUser.IfRead)};
                int MessageToUserId = DBHelper.GetScalar(safeSql, values);
                // The row is read back by that id, so the returned object holds what the database
                // stored rather than the argument; it is null if no row has that id.
                return GetMessageToUserById(MessageToUserId);
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); };
        }
        /// <summary>
        /// É¾³ýÓÃ»§Ïûµ
        /// </summary>
        public static void DeleteMessageToUser(Office.Model.MessageToUser messageToUser)
        {
            // Only the Id of the argument is used; its other fields are ignored.
            DeleteMessageToUserById(messageToUser.Id);
        }
        /// <summary>
        /// ¸ù¾ÝÓÃ»§ÏûµÄÎ¨Ò»±êÊ¶Éº¾
        /// </summary>
        public static void DeleteMessageToUserById(int id)
        {
            string safeSql = "DELETE MessageToUser WHERE Id = @Id";
            try
            {
                SqlParameter[] values = { new SqlParameter("@Id", id) };
                DBHelper.ExecuteCommand(safeSql, values);
                return;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); };
        }
        /// <summary>
        /// ¸ù¾ÝÏûÏ¢IDÉ¾³ýÏûÏ¢
        /// </summary>
        public static void DeleteMessageToUserByMessageId(int id)
        {
            // Removes every recipient row for the given message, however many there are; zero
            // matches is not an error.
            string safeSql = "DELETE MessageToUser WHERE MessageId = @Id";
            try
            {
                SqlParameter[] values = { new SqlParameter("@Id", id) };
                DBHelper.ExecuteCommand(safeSql, values);
                
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); };
        }
        /// <summary>
        /// É¾³ýÓÃ»§MessageToUser
        /// </summary>
        public static bool DeleteMessageToUserMessageIds(string messageIds)
        {
            List<string> names = new List<string>();
            List<SqlParameter> values = new List<SqlParameter>();
            // A null list is treated as empty. Each part is trimmed of spaces and single quotes
            // and kept only if it parses as an int, so "3, '7', x" keeps 3 and 7 and drops x.
            foreach (string part in (messageIds ?? "").Split(','))
            {
                int messageId;
                if (int.TryParse(part.Trim().Trim('\''), out messageId))
                {
                    // Names are numbered by how many values were kept so far: the example above
                    // yields @MessageId0 = 3 and @MessageId1 = 7, and dropped parts leave no gaps.
                    string name = "@MessageId" + values.Count;
                    names.Add(name);
                    values.Add(new SqlParameter(name, messageId));
                }
            }
            // With no usable id the clause would be "in ()", which SQL Server rejects, so the
            // method returns true without touching the database.
            if (values.Count == 0)
            {
                return true;
            }
            // Only the generated parameter names enter the SQL text, giving for example "... in
            // (@MessageId0, @MessageId1)"; the numbers themselves travel as parameter values.
            string safeSql = "DELETE MessageToUser WHERE MessageId in (" + string.Join(", ", names) + ")";
            try
            {
                DBHelper.ExecuteCommand(safeSql, values.ToArray());
                // The result is true both on success and on empty input; a database failure throws
                // rather than returning false.
                return true;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); };
        }

        /// <summary>
        /// ÐÞ¸ÄÓÃ»§Ïûµ
        /// </summary>
        public static void ModifyMessageToUser(Office.Model.MessageToUser messageToUser)
        {
            // Every column is overwritten from the model, keyed by Id; if no row has that Id,
            // nothing changes and no error is raised.
            string safeSql = "UPDATE MessageToUser SET MessageId = @MessageId, ToUserId = @ToUserId, IfRead = @IfRead WHERE Id = @Id";
            try
            {
                SqlParameter[] values = { new SqlParameter("@Id", messageToUser.Id), 
                                          new SqlParameter("@MessageId", messageToUser.MessageId), 
                                          new SqlParameter("@ToUserId", messageToUser.ToUserId), 
                                          new SqlParameter("@IfRead", messageToUser.IfRead)};
                       
                       DBHelper.ExecuteCommand(safeSql, values);
                return;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); };
        }
        /// <summary>
        /// »ñµÃËùÓÐÓÃ»§Byid
        /// </summary>
        public static IList<MessageToUser> GetAllMessage()
        {
            string safeSql = "SELECT * FROM MessageToUser";
            // Uses the parameterless mapping overload because this query has no parameters.
            return GetMessageToUsersBySql(safeSql);
        }
        /// <summary>
        /// »ñµÃËùÓÐÓÃ»§Byid
        /// </summary>
        public static IList<MessageToUser> GetAllMessageToUsers(string UserId)
        {
            string safeSql = "SELECT * FROM MessageToUser where ToUserId=@ToUserId";
            // A null UserId is sent as an empty string, which matches only rows whose ToUserId is
            // empty.
            return GetMessageToUsersBySql(safeSql, new SqlParameter("@ToUserId", UserId ?? ""));
        }
        /// <summary>
        /// ¸ù¾ÝÓÃ»§ÏûµÄÎ¨Ò»±êÊ¶Éº·µ»ØÓÃ»§Ïûµ
        /// </summary>
        public static MessageToUser GetMessageToUserById(int id)
        {
            string safeSql = "SELECT * FROM MessageToUser WHERE Id = @Id";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] values = {new SqlParameter("@Id", id) };
                reader = DBHelper.GetReader(safeSql, values);
                // Only the first returned row is read.
                if (reader.Read())
                {
                    MessageToUser messageToUser = new MessageToUser();
                    // Columns are read by name, so table column order does not matter, but a NULL
                    // in any of them makes its cast throw InvalidCastException.
                    messageToUser.Id = (int)reader["Id"];
                    messageToUser.ToUserId = (string)reader["ToUserId"];
                    messageToUser.IfRead = (int)reader["IfRead"];
                    messageToUser.MessageId = (int)reader["MessageId"];
                    // Closing the reader also closes the thread's connection, since GetReader used
                    // CloseConnection; the second Close in the finally block does nothing on a
                    // closed reader.
                    reader.Close();
                    return messageToUser;
                }           
                reader.Close();
                return null;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); }
            finally { if (reader != null) reader.Close(); }
        }
        /// <summary>
        /// ¸ù¾ÝMessageIdÏûÏ¢ÏûµÄÎ¨Ò»±êÊ¶Éº·µ»Ø
        /// </summary>
        public static MessageToUser GetMessageToUserByMessageId(int MessageId)
        {
            // A message may have many recipient rows; this returns only the first one the query
            // yields, and the query fixes no order.
            string safeSql = "SELECT * FROM MessageToUser WHERE MessageId = @MessageId";
            SqlDataReader reader = null;
            try
            {
                SqlParameter[] values = { new SqlParameter("@MessageId", MessageId) };
                reader = DBHelper.GetReader(safeSql, values);
                if (reader.Read())
                {
                    MessageToUser messageToUser = new MessageToUser();
                    // Columns are read by position, assuming the table order Id, MessageId,
                    // ToUserId, IfRead; reordering the table would break this mapping while the
                    // by-name readers keep working.
                    messageToUser.Id = reader.GetInt32(0);
                    messageToUser.MessageId = reader.GetInt32(1);
                    messageToUser.ToUserId = reader.GetString(2);
                    messageToUser.IfRead = reader.GetInt32(3);
                    reader.Close();
                    return messageToUser;
                }
                reader.Close();
                return null;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); }
            finally { if (reader != null) reader.Close(); }
        }

        /// <summary>
        /// ½«²éÑ¯µÄÓÃ»§ÏûÏ¢·Å½ILISt
        /// </summary>
        private static IList<MessageToUser> GetMessageToUsersBySql(string safeSql)
        {
            List<MessageToUser> messageToUsers = new List<MessageToUser>();
            try
            {
                // The DataTable is filled completely before mapping, so no reader holds the
                // connection during the loop; no rows gives an empty list.
                DataTable result = DBHelper.GetDataSet(safeSql);
                foreach (DataRow rs in result.Rows)
                {
                    MessageToUser messageToUser = new MessageToUser();
                    messageToUser.Id = (int)rs["Id"];
                    messageToUser.ToUserId = (string)rs["ToUserId"];
                    messageToUser.IfRead = (int)rs["IfRead"];
                    messageToUser.MessageId =(int)rs["MessageId"];
                    messageToUsers.Add(messageToUser);
                }
                return messageToUsers;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); }
        }
        /// <summary>
        /// ½«²éÑ¯µÄÓÃ»§ÏûÏ¢·Å½ILISt
        /// </summary>
        private static IList<MessageToUser> GetMessageToUsersBySql(string sql, params SqlParameter[] values)
        {
            List<MessageToUser> messageToUsers = new List<MessageToUser>();
            try
            {
                // Same mapping as the overload above, with the caller's parameters attached to the
                // query.
                DataTable result = DBHelper.GetDataSet(sql, values);
                foreach (DataRow rs in result.Rows)
                {
                    MessageToUser messageToUser = new MessageToUser();
                    messageToUser.Id = (int)rs["Id"];
                    messageToUser.MessageId = (int)rs["MessageId"];
                    messageToUser.ToUserId = (string)rs["ToUserId"];
                    messageToUser.IfRead = (int)rs["IfRead"];
                    messageToUsers.Add(messageToUser);
                }
                return messageToUsers;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); }
        }
        /// <summary>
        /// »ñÈ¡Ïûµ
        /// </summary>
        /// <param name="MessageId">ÏûµÎ¨Ò»±êÊ¶ID</param>
        /// <returns>ÓÃ»§Ïûµ</returns>
        public static List<MessageToUser> GetMessageToUser(int MessageId)
        {
            string safeSql = "SELECT * FROM MessageToUser WHERE MessageId = @MessageId";
            //ÈôÏûÏ¢MessageId¶ÔÓ¦µÄ¼Ç¼²»Îª¿Õ
            SqlDataReader reader = null;
            try
            {
                List<MessageToUser> messageToUsers = new List<MessageToUser>();
                SqlParameter[] values = { new SqlParameter("@MessageId", MessageId) };
                reader = DBHelper.GetReader(safeSql, values);
                // When no row matches, this returns null rather than an empty list, so callers
                // must check for null before iterating.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MessageToUser messageToUser = new MessageToUser();
                        // Uses the same positional column order as GetMessageToUserByMessageId.
                        messageToUser.Id = reader.GetInt32(0);
                        messageToUser.MessageId = reader.GetInt32(1);
                        messageToUser.ToUserId = reader.GetString(2);
                        messageToUser.IfRead = reader.GetInt32(3);
                        messageToUsers.Add(messageToUser);
                    }
                    reader.Close();
                    return messageToUsers;
                }
                reader.Close();
                return null;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); }
            finally { if (reader != null) reader.Close(); }
            
        }
        /// <summary>
        /// ¸ù¾ÝÎ¨Ò»±êÊ¶ÅÐ¶ÏÏûÏ¢ÏûÏ¢
        /// </summary>
        public static List<MessageToUser> GetMessageToUser(string touserid)
        {
            // Same as the int overload but filtered by recipient: it returns all rows for one
            // user, or null when that user has none.
            string safeSql = "SELECT * FROM MessageToUser WHERE ToUserId = @Id";

            SqlDataReader reader = null;
            try
            {
                List<MessageToUser> messageToUsers = new List<MessageToUser>();
                SqlParameter[] values = { new SqlParameter("@Id", touserid) };
                reader = DBHelper.GetReader(safeSql, values);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MessageToUser messageToUser = new MessageToUser();
                        messageToUser.Id = reader.GetInt32(0);
                        messageToUser.MessageId = reader.GetInt32(1);
                        messageToUser.ToUserId = reader.GetString(2);
                        messageToUser.IfRead = reader.GetInt32(3);
                        messageToUsers.Add(messageToUser);
                    }
                    reader.Close();
                    return messageToUsers;
                }
                reader.Close();
                return null;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); }
            finally { if (reader != null) reader.Close(); }

        }

    }
}
