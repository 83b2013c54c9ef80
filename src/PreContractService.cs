/*
 * Stores and loads PreContract rows, each linking a user id to a schedule id, and rebuilds the
 * model with its Schedule object fetched through ScheduleService. Inserts and updates take the
 * schedule id from preContract.Schedule, so that property must be set. Reads first collect the
 * row's own columns and close the reader, or use a fully filled DataTable, before calling
 * ScheduleService once for each result. Failures are written to the console and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Office.Model;

namespace Office.DAL
{
    public static class PreContractService
    {
        /// <summary>
        /// Ìí¼ÓÉù¶¨Ç°
        /// </summary>
        public static PreContract AddPreContract(Office.Model.PreContract preContract)
        {
            string safeSql = "INSERT PreContract (ScheduleId, UserId)" +
                            "VALUES (@ScheduleId, @UserId)";
            // SELECT @@IDENTITY in the same batch returns the new PreContractId, which is then
            // read back with its Schedule loaded.
            safeSql += " ; SELECT @@IDENTITY";
            try
            {
                // preContract.Schedule is dereferenced here, so a PreContract without a Schedule
                // throws NullReferenceException, which the catch prints and rethrows.
                SqlParameter[] values = { new SqlParameter("@ScheduleId", preContract.Schedule.ScheduleId),
                                          new SqlParameter("@UserId", preContract.UserId)
                                      };
                int PreContractId = DBHelper.GetScalar(safeSql, values);
                return GetPreContractByPreContractId(PreContractId);
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw(ex); }
        }
        /// <summary>
        /// É¾³ýÉù¶¨Ç°
        /// </summary>
        public static void DeletePreContract(Office.Model.PreContract preContract)
        {
            // Only PreContractId is taken from the argument.
            DeletePreContractByPreContractId(preContract.PreContractId);
        }
        /// <summary>
        /// ¸ù¾ÝÉù¶¨Ç°IDÉ¾³ýÉù¶¨Ç°
        /// </summary>
        /// <param name="preContractId">Éù¶¨Ç°ID</param>
        public static void DeletePreContractByPreContractId(int preContractId)
        {
            string safeSql = "DELETE PreContract WHERE PreContractId = @PreContractId";
            try
            {
                SqlParameter[] values = { new SqlParameter("@PreContractId", preContractId) };
                DBHelper.ExecuteCommand(safeSql, values);
                return;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); };
        }
        /// <summary>
        /// ÐÞ¸ÄÉù¶¨Ç°
        /// </summary>
        public static void ModifyPreContract(Office.Model.PreContract preContract)
        {
            // Overwrites both columns keyed by PreContractId; an id with no row updates nothing
            // and raises no error.
            string safeSql = "UPDATE PreContract SET ScheduleId = @ScheduleId, UserId = @UserId WHERE PreContractId = @PreContractId";
            try
            {
                // The parameters are listed in a different order from the SQL text, which works
                // because SqlClient binds them by name.
                SqlParameter[] values = { new SqlParameter("@PreContractId", preContract.PreContractId),
                                          new SqlParameter("@ScheduleId", preContract.Schedule.ScheduleId),
                                          new SqlParameter("@UserId", preContract.UserId)
                                      };
                DBHelper.ExecuteCommand(safeSql, values);
                return;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); };
        }
        /// <summary>
        /// »ñµÃËùÓÐÉù¶¨Ç°
        /// </summary>
        public static IList<PreContract> GetAllPreContracts()
        {
            string safeSql = "SELECT * FROM PreContract";
            // Each returned row costs one more ScheduleService query, so the cost grows with the
            // number of rows in the table.
            return GetPreContractsBySql(safeSql);
        }
        /// <summary>
        /// ¸ù¾ÝÉù¶¨Ç°IDÈ¡µÃÉù¶¨Ç° 
        /// </summary>
        /// <param name="preContractId">Éù¶¨Ç°ID</param>
        /// <returns>Éù¶¨Ç°</returns>
        public static PreContract GetPreContractByPreContractId(int preContractId)
        {
            string safeSql = "SELECT * FROM PreContract WHERE PreContractId = @PreContractId";
            SqlDataReader reader = null;
            try
            {
                // ScheduleId is copied out of the row before the reader is closed, because the
                // row's values can't be read afterwards.
                int ScheduleId;
                SqlParameter[] values = { new SqlParameter("@PreContractId", preContractId) };
                reader = DBHelper.GetReader(safeSql, values);
                if (reader.Read())
                {
                    PreContract preContract = new PreContract();
                    preContract.PreContractId = (int)reader["PreContractId"];
                    preContract.UserId = (string)reader["UserId"];
                    ScheduleId = (int)reader["ScheduleId"];
                    // The reader is closed before the nested schedule lookup, so the thread's one
                    // connection has no open reader while another command runs on it.
                    reader.Close();
                    preContract.Schedule = ScheduleService.GetScheduleByScheduleId(ScheduleId);
                    return preContract;
                }
                // No matching row returns null; the second Close in the finally block does nothing
                // on an already closed reader.
                reader.Close();
                return null;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); }
            finally { if (reader != null) reader.Close(); }
        }
        /// <summary>
        /// ¸ù¾ÝScheduleIdÈ¡µÃÉù¶¨Ç°ID
        /// </summary>
        /// <param name="ScheduleId">ScheduleId</param>
        /// <returns>preContracts</returns>
        public static List<PreContract> GetPreContractIdByScheduleId(int ScheduleId)
        {
            // Despite the method name, full PreContract objects are returned, not just their ids.
            string safeSql = "SELECT * FROM PreContract WHERE ScheduleId = @ScheduleId";
            SqlDataReader reader = null;
            try
            {
                List<PreContract> preContracts = new List<PreContract>();
                SqlParameter[] values = { new SqlParameter("@ScheduleId", ScheduleId) };
                reader = DBHelper.GetReader(safeSql, values);
                // When nothing matches, the result is an empty list, never null. The Schedule is
                // loaded from the ScheduleId argument, not from the row, once the reader is closed.
                while (reader.Read())
                {
                    PreContract preContract = new PreContract();
                    preContract.PreContractId = (int)reader["PreContractId"];
                    preContract.UserId = (string)reader["UserId"];
                    preContracts.Add(preContract);
                }
                reader.Close();
                // Each element gets its Schedule from its own lookup, so a schedule with n
                // pre-contracts costs n identical queries.
                foreach (PreContract preContract in preContracts)
                    preContract.Schedule = ScheduleService.GetScheduleByScheduleId(ScheduleId);
                return preContracts;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); }
            finally { if (reader != null) reader.Close(); }

        }
        /// <summary>
        /// ½«²éÑ¯µÄÉù¶¨Ç°·Å½ILIST
        /// </summary>
        private static IList<PreContract> GetPreContractsBySql(string safeSql)
        {
            List<PreContract> preContracts = new List<PreContract>();
            try
            {
                // GetDataSet has read every row before the loop starts, so the nested
                // ScheduleService calls can use the thread's connection while this loop runs.
                DataTable result = DBHelper.GetDataSet(safeSql);
                foreach (DataRow rs in result.Rows)
                {
                    PreContract preContract = new PreContract();
                    preContract.PreContractId = (int)rs["PreContractId"];
                    preContract.UserId = (string)rs["UserId"];
                    // A NULL in PreContractId, UserId or ScheduleId makes the casts throw
                    // InvalidCastException.
                    preContract.Schedule = ScheduleService.GetScheduleByScheduleId((int)rs["ScheduleId"]);
                    preContracts.Add(preContract);
                }
                return preContracts;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); }
        }
        /// <summary>
        /// ½«²éÑ¯µÄÉù¶¨Ç°·Å½ILIST
        /// </summary>
        private static IList<PreContract> GetPreContractsBySql(string sql, params SqlParameter[] values)
        {
            List<PreContract> preContracts = new List<PreContract>();
            try
            {
                // Same mapping as the overload above, with the caller's parameters attached to the
                // query.
                DataTable result = DBHelper.GetDataSet(sql, values);
                foreach (DataRow rs in result.Rows)
                {
                    PreContract preContract = new PreContract();
                    preContract.PreContractId = (int)rs["PreContractId"];
                    preContract.UserId = (string)rs["UserId"];
                    preContract.Schedule = ScheduleService.GetScheduleByScheduleId((int)rs["ScheduleId"]);
                    preContracts.Add(preContract);
                }
                return preContracts;
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); throw (ex); }
        }
    }
}
