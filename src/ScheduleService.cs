/*
 * Stores and loads Schedule rows through parameterized SQL run by DBHelper, and turns the
 * CreateUser and MeetingId columns into full objects with UserInfoService and MeetingInfoService.
 * Saving writes only the ids of those linked objects, while reading rebuilds them with two extra
 * lookups for each schedule. AddSchedule returns the row read back through the identity value its
 * insert batch yields, so the caller sees the stored state. Every method that catches an exception
 * prints it to the console and throws it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Office.Model;

namespace Office.DAL
{
	public static class ScheduleService
	{

		#region AddSchedule 添加
		/// <summary>
		/// 添加
		/// </summary>
		public static Office.Model.Schedule AddSchedule(Office.Model.Schedule schedule)
		{
			// ScheduleId is left out of the insert; the number the batch returns is used as the
			// ScheduleId to read the new row back.
			string sql = "INSERT Schedule (Title, Address, MeetingId, BeginTime, EndTime, SchContent, CreateUser, CreateTime, IfPrivate)" +
							"VALUES (@Title, @Address, @MeetingId, @BeginTime, @EndTime, @SchContent, @CreateUser, @CreateTime, @IfPrivate)";
			sql += " ; SELECT @@IDENTITY"; //回去自增列的当前值
			try
			{
				// Both CreateUser and Meeting must be set on the schedule, because only their ids
				// are stored; if either is missing the call fails here, before the command is
				// sent.
				SqlParameter[] values = {new SqlParameter("@CreateUser",schedule.CreateUser.UserId),
										new SqlParameter("@MeetingId",schedule.Meeting.MeetingId),
										new SqlParameter("@Title",schedule.Title),
										new SqlParameter("@Address",schedule.Address),
										new SqlParameter("@BeginTime",schedule.BeginTime),
										new SqlParameter("@EndTime",schedule.EndTime),
										new SqlParameter("@SchContent",schedule.SchContent),
										new SqlParameter("@CreateTime",schedule.CreateTime),
										new SqlParameter("@IfPrivate",schedule.IfPrivate)};

				int key = DBHelper.GetScalar(sql, values);
				// Reloading through GetScheduleByScheduleId gives the caller the new id along with
				// a freshly loaded user and meeting.
				return GetScheduleByScheduleId(key);
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
				throw exp;
			}
		}
		#endregion

		#region DeleteSchedule 删除
		/// <summary>
		/// 删除
		/// </summary>
		public static void DeleteSchedule(Office.Model.Schedule schedule)
		{
			// Only ScheduleId decides which row goes; the other fields of the object are ignored.
			DeleteScheduleByScheduleId(schedule.ScheduleId);
		}

		public static void DeleteScheduleByScheduleId(int scheduleId)
		{
			string sql = "DELETE Schedule WHERE ScheduleId = @ScheduleId";
			try
			{
				SqlParameter[] values = {new SqlParameter("@ScheduleId",scheduleId)};

				DBHelper.ExecuteCommand(sql, values);
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
				throw exp;
			}
		}
		#endregion

		#region ModifySchedule 修改
		/// <summary>
		/// 修改
		/// </summary>
		public static void ModifySchedule(Office.Model.Schedule schedule)
		{
			// All nine data columns are rewritten from the object and the row is chosen by
			// ScheduleId alone, so any field left unchanged on the object is written back as it
			// stands.
			string sql = "UPDATE Schedule SET CreateUser = @CreateUser, MeetingId = @MeetingId, Title = @Title, Address = @Address, BeginTime = @BeginTime, EndTime = @EndTime, SchContent = @SchContent, CreateTime = @CreateTime, IfPrivate = @IfPrivate WHERE ScheduleId = @ScheduleId";
			try
			{
				// The same rule as AddSchedule applies here: CreateUser and Meeting must not be
				// null, since their ids are read directly.
				SqlParameter[] values = {new SqlParameter("@ScheduleId",schedule.ScheduleId),
											new SqlParameter("@CreateUser",schedule.CreateUser.UserId),
											new SqlParameter("@MeetingId",schedule.Meeting.MeetingId),
											new SqlParameter("@Title",schedule.Title),
											new SqlParameter("@Address",schedule.Address),
											new SqlParameter("@BeginTime",schedule.BeginTime),
											new SqlParameter("@EndTime",schedule.EndTime),
											new SqlParameter("@SchContent",schedule.SchContent),
											new SqlParameter("@CreateTime",schedule.CreateTime),
											new SqlParameter("@IfPrivate",schedule.IfPrivate)};

				DBHelper.ExecuteCommand(sql, values);
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
				throw exp;
			}
		}
		#endregion

		#region GetAllSchedules 全部
		/// <summary>
		/// 全部
		/// </summary>
		public static IList<Office.Model.Schedule> GetAllSchedules()
		{
			// No filter or ordering is applied; each schedule costs one user query and one meeting
			// query on top of this one.
			string sql = "SELECT * FROM Schedule";
			return GetSchedulesBySql(sql);
		}
		#endregion

		#region GetScheduleByScheduleId 按主键查询
		/// <summary>
		/// 按主键查询
		/// </summary>
		public static Office.Model.Schedule GetScheduleByScheduleId(int scheduleId)
		{
			string safeSql = "SELECT * FROM Schedule WHERE ScheduleId = @ScheduleId";
			SqlDataReader reader = null;
			try
			{
				// The two foreign keys are kept in locals so the reader can be closed before the
				// user and meeting queries run.
				string createUser;
				int meetingId;

				reader = DBHelper.GetReader(safeSql, new SqlParameter("@ScheduleId", scheduleId));
				if (reader.Read())
				{
					Office.Model.Schedule schedule = new Office.Model.Schedule();
					schedule.ScheduleId = (int)reader["ScheduleId"];
					schedule.Title = (string)reader["Title"];
					schedule.Address = (string)reader["Address"];
					schedule.BeginTime = (DateTime)reader["BeginTime"];
					schedule.EndTime = (DateTime)reader["EndTime"];
					schedule.SchContent = (string)reader["SchContent"];
					schedule.CreateTime = (DateTime)reader["CreateTime"];
					// IfPrivate is read as an int flag, so the column must hold an integer type
					// for this cast to succeed.
					schedule.IfPrivate = (int)reader["IfPrivate"];
					createUser = (string)reader["CreateUser"];
					meetingId = (int)reader["MeetingId"];
					reader.Close();


					schedule.CreateUser = UserInfoService.GetUserInfoByUserId(createUser);
					schedule.Meeting = MeetingInfoService.GetMeetingInfoByMeetingId(meetingId);

					return schedule;
				}
				reader.Close();
				// A null result means no schedule has this id.
				return null;
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
				throw exp;
			}
			finally { if (reader != null) reader.Close(); }
		}
		#endregion
		/// <summary>
		/// 重载
		/// </summary>
		public static Office.Model.Schedule GetScheduleByScheduleId(string createtime)
		{
			// This overload selects by CreateTime rather than by ScheduleId; the string goes to
			// the server as a parameter, and only the first row the reader returns is mapped, so
			// schedules that share a creation time give back just one of them.
			string safeSql = "SELECT * FROM Schedule WHERE CreateTime = @createtime";
			SqlDataReader reader = null;
			try
			{
			    string createUser;
				int meetingId;

				// An int argument resolves to the lookup by ScheduleId above and a string argument
				// to this one, so the argument's type decides which column is searched.
				reader = DBHelper.GetReader(safeSql, new SqlParameter("@createtime", createtime));
				if (reader.Read())
				{
					Office.Model.Schedule schedule = new Office.Model.Schedule();
					schedule.ScheduleId = (int)reader["ScheduleId"];
					schedule.Title = (string)reader["Title"];
					schedule.Address = (string)reader["Address"];
					schedule.BeginTime = (DateTime)reader["BeginTime"];
					schedule.EndTime = (DateTime)reader["EndTime"];
					schedule.SchContent = (string)reader["SchContent"];
					schedule.CreateTime = (DateTime)reader["CreateTime"];
					schedule.IfPrivate = (int)reader["IfPrivate"];
					createUser = (string)reader["CreateUser"];
					meetingId = (int)reader["MeetingId"];
					reader.Close();


					schedule.CreateUser = UserInfoService.GetUserInfoByUserId(createUser);
					schedule.Meeting = MeetingInfoService.GetMeetingInfoByMeetingId(meetingId);

					return schedule;
				}
				reader.Close();
				// Null means no schedule was created at that exact time.
				return null;
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
				throw exp;
			}
			finally { if (reader != null) reader.Close(); }
		}
		#region Office.Model.Schedule – SchedulesBySql

		/// <summary>
		/// 按SQL查询，返回List<Office.Model.Schedule>对象集合
		/// </summary>
		/// <param name="safeSql">SQL语句</param>
		/// <returns>Office.Model.Schedule对象集合</returns>
		private static IList<Office.Model.Schedule> GetSchedulesBySql(string safeSql)
		{
			// Used by GetAllSchedules; the whole result is loaded into a DataTable first, and any
			// NULL in a cast column fails the entire call.
			List<Office.Model.Schedule> list = new List<Office.Model.Schedule>();
			try
			{
				DataTable table = DBHelper.GetDataSet(safeSql);
				foreach (DataRow row in table.Rows)
				{
					Office.Model.Schedule schedule = new Office.Model.Schedule();
					schedule.ScheduleId = (int)row["ScheduleId"];
					schedule.Title = (string)row["Title"];
					schedule.Address = (string)row["Address"];
					schedule.BeginTime = (DateTime)row["BeginTime"];
					schedule.EndTime = (DateTime)row["EndTime"];
					schedule.SchContent = (string)row["SchContent"];
					schedule.CreateTime = (DateTime)row["CreateTime"];
					schedule.IfPrivate = (int)row["IfPrivate"];
					schedule.CreateUser = UserInfoService.GetUserInfoByUserId((string)row["CreateUser"]);
					// The meeting is looked up by its id for each row, just like the single-row
					// reader, so lists and single lookups return objects of the same shape.
					schedule.Meeting = MeetingInfoService.GetMeetingInfoByMeetingId((int)row["MeetingId"]);

					list.Add(schedule);
				}

				return list;
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
				throw exp;
			}
		}

		/// <summary>
		/// 按SQL查询，返回List<Office.Model.Schedule>对象集合
		/// </summary>
		/// <param name="sql">SQL语句</param>
		/// <param name="values">参数数组</param>
		/// <returns>Office.Model.Schedule对象集合</returns>
		private static IList<Office.Model.Schedule> GetSchedulesBySql(string sql, params SqlParameter[] values)
		{
			// Maps rows exactly as the overload above does, with the given values bound to the
			// parameters named in the SQL text.
			List<Office.Model.Schedule> list = new List<Office.Model.Schedule>();
			try
			{
				DataTable table = DBHelper.GetDataSet(sql, values);
				foreach (DataRow row in table.Rows)
				{
					Office.Model.Schedule schedule = new Office.Model.Schedule();
					schedule.ScheduleId = (int)row["ScheduleId"];
					schedule.Title = (string)row["Title"];
					schedule.Address = (string)row["Address"];
					schedule.BeginTime = (DateTime)row["BeginTime"];
					schedule.EndTime = (DateTime)row["EndTime"];
					schedule.SchContent = (string)row["SchContent"];
					schedule.CreateTime = (DateTime)row["CreateTime"];
					schedule.IfPrivate = (int)row["IfPrivate"];
					schedule.CreateUser = UserInfoService.GetUserInfoByUserId((string)row["CreateUser"]);
					schedule.Meeting = MeetingInfoService.GetMeetingInfoByMeetingId((int)row["MeetingId"]);

					list.Add(schedule);
				}

				return list;
			}
			catch (Exception exp)
			{
				Console.WriteLine(exp.Message);
				throw exp;
			}
		}
		#endregion
	}
}
