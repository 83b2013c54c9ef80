/*
 * Runs SQL text against SQL Server over one connection per thread, built from the
 * OfficeConnectionString setting on first use. Every helper builds a SqlCommand on the Connection
 * property, which opens or reopens that connection as needed. The helpers return an affected-row
 * count, a first-column value converted to int or string, a live reader, or the first table of a
 * filled DataSet. Readers are opened with CloseConnection, so closing one closes the thread's
 * connection, and the next Connection access reopens it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace Office.DAL
{
    /// <summary>
    /// Each thread has its own connection, shared by every call on that thread and never disposed here.
    /// </summary>
    public static class DBHelper 
    {


        /// <summary>
        /// ThreadStatic gives each thread its own copy of this field, starting as null. The getter
        /// therefore creates the connection lazily on each thread's first access instead of relying
        /// on an initializer.
        /// </summary>
        [ThreadStatic]
        private static SqlConnection connection;
        /// <summary>
        /// Êý¾Ý¿âÁ¬½Ó
        /// </summary>
        public static SqlConnection Connection
        {
            // The connection string is looked up on every access but used only when this thread
            // has no connection yet. A missing OfficeConnectionString entry makes the indexer
            // return null, so reading .ConnectionString throws.
            get
            {
              
                //·µ»ØÊý¾Ý¿âÁ¬½Ó
                string connectionString = ConfigurationManager.ConnectionStrings["OfficeConnectionString"].ConnectionString;
                if (connection == null)
                {
                    connection = new SqlConnection(connectionString);
                    connection.Open();
                }
                else
                {
                    // Closed is the usual state after a reader from GetReader was closed, because
                    // CloseConnection closes this same connection object; it is reopened rather
                    // than replaced.
                    if (connection.State == ConnectionState.Closed)
                    {
                        connection.Open();
                    }
                    else if (connection.State == ConnectionState.Broken)
                    {
                        // A Broken connection is closed first because Open is only allowed from
                        // the Closed state.
                        connection.Close();
                        connection.Open();
                    }
                }
                // Any other state, including Open, returns the connection as it is.
                return connection;
            }
        }

        //---------------------------------------------------------------------------------------Execute
        /// <summary>
        /// ÏòÊý¾Ý¿âÖÐÌí¼Ó¡¢É¾³ý¡¢ÐÞ¸Ä¼Ç¼
        /// </summary>
        /// <param name="safeSql">SQLÓï¾äÖ¸Áî</param>
        public static int ExecuteCommand(string safeSql)
        {
            SqlCommand cmd = new SqlCommand(safeSql, Connection);
            // Returns the number of rows affected; when the batch reports no counts, as under SET
            // NOCOUNT ON, ExecuteNonQuery gives -1.
            int result = cmd.ExecuteNonQuery();
            return result;
        }

        /// <summary>
        /// Ê¹ÓÃ²ÎÊýÏòÊý¾Ý¿âÖÐÌí¼Ó¡¢É¾³ý¡¢ÐÞ¸Ä¼Ç¼
        /// </summary>
        /// <param name="sql">SQLÓï¾äÖ¸Áî</param>
        /// <param name="values">´æ´¢¹ý³Ì²ÎÊýÁÐ±í</param>
        public static int ExecuteCommand(string sql, params SqlParameter[] values)
        {
            SqlCommand cmd = new SqlCommand(sql, Connection);
            // AddRange attaches the caller's parameter objects to this command. A SqlParameter
            // already held by another command's collection is rejected, so callers build new
            // parameters for each call.
            cmd.Parameters.AddRange(values);
            return cmd.ExecuteNonQuery();
        }
        //-----------------------------------------------------------------------------------------Scalar
        /// <summary>
        /// »ñÈ¡µ¥Ò»Âä(Ä¿Ç°µÄ»ñÈ¡IDµÈ²Ù×÷)µÄÁ¬½Ó
        /// </summary>
        /// <param name="safeSql">SQLÓï¾äÖ¸Áî</param>
        /// <returns>·µ»Ø²éÑ¯½á¹ûµÄµÚÒ»ÐÐµÚÒ»ÁÐ</returns>
        public static int GetScalar(string safeSql)
        {
            SqlCommand cmd = new SqlCommand(safeSql, Connection);
            // ExecuteScalar yields the first column of the first row, or null when there are no
            // rows. Convert.ToInt32 turns null into 0, throws on DBNull, and accepts the decimal
            // that SELECT @@IDENTITY produces.
            int result = Convert.ToInt32(cmd.ExecuteScalar());
            return result;
        }

        /// <summary>
        /// Ê¹ÓÃ²ÎÊý»ñÈ¡µ¥Ò»Âä(Ä¿Ç°µÄ»ñÈ¡IDµÈ²Ù×÷)µÄÁ¬½Ó
        /// </summary>
        /// <param name="sql">SQLÓï¾äÖ¸Áî</param>
        /// <param name="values">´æ´¢¹ý³Ì²ÎÊýÁÐ±í</param>
        /// <returns>·µ»Ø²éÑ¯½á¹ûµÄµÚÒ»ÐÐµÚÒ»ÁÐ</returns>
        public static int GetScalar(string sql, params SqlParameter[] values)
        {
            SqlCommand cmd = new SqlCommand(sql, Connection);
            cmd.Parameters.AddRange(values);
            int result = Convert.ToInt32(cmd.ExecuteScalar());
            return result;
        }

        /// <summary>
        /// Ê¹ÓÃ²ÎÊý»ñÈ¡µ¥Ò»Âä(ÐÞ¸ÄÓÃ»§¿¨µÄŞó×´ÌåµÈ²Ù×÷)µÄÁ¬½Ó
        /// </summary>
        /// <param name="sql">SQLÓï¾äÖ¸Áî</param>
        /// <param name="values">´æ´¢¹ý³Ì²ÎÊýÁÐ±í</param>
        /// <returns>·µ»Ø²éÑ¯½á¹ûµÄµÚÒ»ÐÐµÚÒ»ÁÐ</returns>
        public static string GetScalarString(string sql, params SqlParameter[] values)
        {
            SqlCommand cmd = new SqlCommand(sql, Connection);
            cmd.Parameters.AddRange(values);
            // Convert.ToString maps both a null scalar (no rows) and a database NULL to an empty
            // string.
            string result = Convert.ToString(cmd.ExecuteScalar());
            return result;
        }
        //---------------------------------------------------------------------------------------GetReader
        /// <summary>
        /// »ñÈ¡ÊéÖ¸ÕëµÄÁ¬½Ó
        /// </summary>
        /// <param name="safeSql">SQLÓï¾äÖ¸Áî</param>
        /// <returns>·µ»Ø²éÑ¯½á¹ûµÄµÚÒ»ÐÐµÚÒ»ÁÐ</returns>
        public static SqlDataReader GetReader(string safeSql)
        {
            SqlCommand cmd = new SqlCommand(safeSql, Connection);
            // The caller owns the returned reader and must close it, which also closes the
            // thread's connection. While the reader is open, another command on the same
            // connection fails unless multiple active result sets are enabled.
            SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return reader;
        }

        /// <summary>
        /// Ê¹ÓÃ²ÎÊý»ñÈ¡ÊéÖ¸ÕëµÄÁ¬½Ó
        /// </summary>
        /// <param name="sql">SQLÓï¾äÖ¸Áî</param>
        /// <param name="values">´æ´¢¹ý³Ì²ÎÊýÁÐ±í</param>
        /// <returns>·µ»Ø²éÑ¯½á¹ûµÄµÚÒ»ÐÐµÚÒ»ÁÐ</returns>
        public static SqlDataReader GetReader(string sql, params SqlParameter[] values)
        {
            SqlCommand cmd = new SqlCommand(sql, Connection);
            cmd.Parameters.AddRange(values);
            // Same as the overload above, with the caller's parameters attached before the reader
            // is opened.
            SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            return reader;
        }

        //--------------------------------------------------------------------------------SqlDataSet
        /// <summary>
        /// »ñÈ¡Êý¾Ý¼¯µÄÁ¬½Ó
        /// </summary>
        /// <param name="safeSql">SQLÓï¾äÖ¸Áî</param>
        /// <returns>·µ»Ø²éÑ¯½á¹ûµÄµÚÒ»ÐÐµÚÒ»ÁÐ</returns>
        public static System.Data.DataTable GetDataSet(string safeSql)
        {
            DataSet ds = new DataSet();
            SqlCommand cmd = new SqlCommand(safeSql, Connection);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            // Fill reads the whole result before returning, so no reader stays open on the
            // connection afterwards.
            da.Fill(ds);
            // Tables[0] is the first result set; any later result sets from a multi-statement
            // batch are filled into the DataSet but not returned.
            return ds.Tables[0];
        }

        /// <summary>
        /// Ê¹ÓÃ²ÎÊý»ñÈ¡Êý¾Ý¼¯µÄÁ¬½Ó
        /// </summary>
        /// <param name="sql">SQLÓï¾äÖ¸Áî</param>
        /// <param name="values">´æ´¢¹ý³Ì²ÎÊýÁÐ±í</param>
        /// <returns>·µ»Ø²éÑ¯½á¹ûµÄµÚÒ»ÐÐµÚÒ»ÁÐ</returns>
        public static System.Data.DataTable GetDataSet(string sql, params SqlParameter[] values)
        {
            DataSet ds = new DataSet();
            SqlCommand cmd = new SqlCommand(sql, Connection);
            cmd.Parameters.AddRange(values);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(ds);
            return ds.Tables[0];
        }
    }
}
