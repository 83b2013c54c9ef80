/*
 * Keeps the MessageType table in step with MessageType objects, each holding an id, a type name
 * and a description. Writes go through DBHelper with named SqlParameters. Single reads use a
 * SqlDataReader, and list reads map a DataTable row by row into a new list. AddMessageType
 * inserts, takes the new identity from the same batch and loads that row back, so its result shows
 * what the database stored. Errors are written to the console and thrown again.
 */
using System;
using System.Collections.Generic;
using Office.Model;
using System.Data.SqlClient;
using System.Data;

namespace Office.DAL
{
    public static class MessageTypeService
    {

        ///<summary>
        ///Create a new record
        ///</summary>
        public static MessageType AddMessageType(MessageType messageType)
        {
            string safeSql = @"INSERT MessageType (MessageTypeName, MessageDesc)
                     VALUES (@MessageTypeName, @MessageDesc)";
            // Appending @@IDENTITY sends the insert and the id query as one command, so GetScalar
            // returns the id generated by this insert.
            safeSql += " ; SELECT @@IDENTITY";
            try
            {
                SqlParameter[] parms = {
	                                      new SqlParameter("@MessageTypeName", messageType.MessageTypeName),
	                                      new SqlParameter("@MessageDesc", messageType.MessageDesc)
                
                                  };

                // The re-read by the new id returns the stored row, including the MessageTypeId
                // the database assigned.
                int id = DBHelper.GetScalar(safeSql, parms);
                return GetMessageTypeByMessageTypeId(id);
            }
            catch (Exception ex)
            {
                // The failure is logged to the console, then rethrown so the caller still has to
                // handle it.
                System.Console.WriteLine(ex.Message);
                //Exception handeling
                throw ex;
            }
        }

        ///<summary>
        ///delete a record
        ///@MessageTypeId
        ///</summary>
        public static void DeleteMessageType(MessageType messageType)
        {

            // Delegates to the id-based delete, so the object needs nothing but a valid
            // MessageTypeId.
            DeleteMessageTypeByMessageTypeId(messageType.MessageTypeId);
        }

        ///<summary>
        ///delete a record
        ///</summary>
        public static void DeleteMessageTypeByMessageTypeId(int messageTypeId)
        {
            string safeSql = @"DELETE MessageType WHERE MessageTypeId = @MessageTypeId";
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@MessageTypeId", messageTypeId)
	                                  };
                // The result of ExecuteCommand is discarded, so deleting an id that has no row
                // ends without any signal.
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
        ///@MessageTypeId
        ///</summary>
        public static void ModifyMessageType(MessageType messageType)
        {
            // Name and description are both written every time. The WHERE clause on MessageTypeId
            // limits the change to at most one row.
            string safeSql = @"UPDATE MessageType SET MessageTypeName = @MessageTypeName, MessageDesc = @MessageDesc WHERE MessageTypeId = @MessageTypeId";
            try
            {
                // Names, not positions, tie these values to the SQL, so putting @MessageTypeId
                // first does not matter.
                SqlParameter[] parms ={
	                                      new SqlParameter("@MessageTypeId", messageType.MessageTypeId),
	                                      new SqlParameter("@MessageTypeName", messageType.MessageTypeName),
	                                      new SqlParameter("@MessageDesc", messageType.MessageDesc)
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
        public static IList<MessageType> GetAllMessageTypes()
        {
            // There is no filter and no ORDER BY, so rows come back in whatever order the database
            // returns them.
            string safeSql = @"SELECT * FROM MessageType";
            return GetMessageTypesBySql(safeSql);
        }

        ///<summary>
        ///Get a single record
        ///@MessageTypeId
        ///</summary>
        public static MessageType GetMessageTypeByMessageTypeId(int messageTypeId)
        {
            string safeSql = @"SELECT * FROM MessageType WHERE MessageTypeId = @MessageTypeId";
            // Kept outside the try so that the finally block can close the reader after an
            // exception as well.
            SqlDataReader SDR = null;
            try
            {
                SqlParameter[] parms ={
	                                      new SqlParameter("@MessageTypeId", messageTypeId)
	                                  };

                SDR = DBHelper.GetReader(safeSql, parms);
                // Read returns false when no row has the id, which leads to the null return below.
                if (SDR.Read())
                {
                    MessageType item = new MessageType();
                    item.MessageTypeId = (int)SDR["MessageTypeId"];
                    item.MessageTypeName = (string)SDR["MessageTypeName"];
                    // MessageDesc must not be NULL in the row, because the string cast throws on
                    // DBNull.
                    item.MessageDesc = (string)SDR["MessageDesc"];
                    SDR.Close();
                    return item;
                }

                else
                {
                    SDR.Close();
                    // Null tells callers, including AddMessageType, that no row has this id.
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
        private static IList<MessageType> GetMessageTypesBySql(string safeSql)
        {
            List<MessageType> list = new List<MessageType>();
            try
            {
                MessageType item;
                // The SQL is run exactly as given, with no parameters.
                DataTable dt = DBHelper.GetDataSet(safeSql);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new MessageType();
                    item.MessageTypeId = (int)dr["MessageTypeId"];
                    item.MessageTypeName = (string)dr["MessageTypeName"];
                    item.MessageDesc = (string)dr["MessageDesc"];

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
        /// This overload takes SQL that carries parameters, and it maps each row just as the
        /// overload above does.
        /// </summary>
        private static IList<MessageType> GetMessageTypesBySql(string sql, params SqlParameter[] values)
        {
            List<MessageType> list = new List<MessageType>();
            try
            {
                MessageType item;
                DataTable dt = DBHelper.GetDataSet(sql, values);
                foreach (DataRow dr in dt.Rows)
                {
                    item = new MessageType();
                    item.MessageTypeId = (int)dr["MessageTypeId"];
                    item.MessageTypeName = (string)dr["MessageTypeName"];
                    item.MessageDesc = (string)dr["MessageDesc"];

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
