// Part of the SQL Server stand-in for the tests and the example (see StandInServer.cs), not of the library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Writes the TDS tokens of a reply: login, result sets, row counts and errors.
    /// </summary>
    sealed class TokenWriter
    {
        public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        public const ushort More = 0x01, ErrorStatus = 0x02, Count = 0x10, SelectCommand = 0xC1;
        public static readonly DateTime SqlBaseDate = new DateTime(1900, 1, 1);

        // Latin1_General, case-insensitive: SqlClient needs a collation before it sends parameters.
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        const int MaxNVarCharLength = 4000;

        readonly MemoryStream buffer = new MemoryStream();
        readonly BinaryWriter writer;

        enum Kind { Int, BigInt, DateTime, NVarChar, NVarCharMax }

        public TokenWriter()
        {
            writer = new BinaryWriter(buffer);
        }

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }

        public void CollationChange()
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(3 + Collation.Length));
            writer.Write((byte)7);
            writer.Write((byte)Collation.Length);
            writer.Write(Collation);
            writer.Write((byte)0);
        }

        public void LoginAck(string serverName)
        {
            byte[] name = Encoding.Unicode.GetBytes(serverName);
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + name.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)serverName.Length);
            writer.Write(name);
            writer.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        }

        public void Done(byte token, ushort status, ushort command, long rowCount)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rowCount);
        }

        public void ReturnStatus(int value)
        {
            writer.Write((byte)0x79);
            writer.Write(value);
        }

        public void Error(int number, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)message.Length);
            writer.Write(text);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write(1);
        }

        /// <summary>
        /// Writes the reader's rows as COLMETADATA and ROW tokens, with column types taken from the
        /// declared types, and returns the row count.
        /// </summary>
        public int ResultSet(SqliteDataReader reader)
        {
            int columns = reader.FieldCount;
            var kinds = new Kind[columns];
            for (int i = 0; i < columns; i++)
            {
                kinds[i] = KindOf(reader.GetDataTypeName(i));
            }
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[columns];
                reader.GetValues(row);
                for (int i = 0; i < columns; i++)
                {
                    if (kinds[i] == Kind.NVarChar && row[i] is string text && text.Length > MaxNVarCharLength)
                    {
                        kinds[i] = Kind.NVarCharMax;
                    }
                }
                rows.Add(row);
            }

            writer.Write((byte)0x81);
            writer.Write((ushort)columns);
            for (int i = 0; i < columns; i++)
            {
                writer.Write(0u);
                // Every column is flagged nullable with user type 0, whereas SQL Server reports
                // each column's own nullability.
                writer.Write((ushort)0x0001);
                switch (kinds[i])
                {
                    case Kind.Int: writer.Write(new byte[] { 0x26, 4 }); break;
                    case Kind.BigInt: writer.Write(new byte[] { 0x26, 8 }); break;
                    case Kind.DateTime: writer.Write(new byte[] { 0x6F, 8 }); break;
                    default:
                        writer.Write((byte)0xE7);
                        // A column becomes NVARCHAR(MAX) only when a value over 4000 characters
                        // turns up in this result, whereas SQL Server takes the type from the
                        // column's definition.
                        writer.Write((ushort)(kinds[i] == Kind.NVarCharMax ? 0xFFFF : MaxNVarCharLength * 2));
                        writer.Write(Collation);
                        break;
                }
                string name = reader.GetName(i);
                writer.Write((byte)name.Length);
                writer.Write(Encoding.Unicode.GetBytes(name));
            }
            foreach (object[] row in rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < columns; i++)
                {
                    WriteValue(kinds[i], row[i] is DBNull ? null : row[i]);
                }
            }
            return rows.Count;
        }

        static Kind KindOf(string declaredType)
        {
            switch (declaredType.ToUpperInvariant())
            {
                case "INT":
                case "INTEGER": return Kind.Int;
                case "BIGINT": return Kind.BigInt;
                case "DATETIME": return Kind.DateTime;
                // Declared types other than these, such as REAL or BIT, go out as NVARCHAR text
                // here, whereas SQL Server sends each column in its own type.
                default: return Kind.NVarChar;
            }
        }

        void WriteValue(Kind kind, object value)
        {
            switch (kind)
            {
                case Kind.Int:
                    writer.Write((byte)(value == null ? 0 : 4));
                    if (value != null)
                    {
                        writer.Write(Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    }
                    break;
                case Kind.BigInt:
                    writer.Write((byte)(value == null ? 0 : 8));
                    if (value != null)
                    {
                        writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    }
                    break;
                case Kind.DateTime:
                    writer.Write((byte)(value == null ? 0 : 8));
                    if (value != null)
                    {
                        DateTime time = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        // Days since 1900-01-01, then the time of day in 1/300 seconds.
                        int days = (time.Date - SqlBaseDate).Days;
                        long ticks = (long)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3, MidpointRounding.AwayFromZero);
                        if (ticks == 300L * 60 * 60 * 24)
                        {
                            days++;
                            ticks = 0;
                        }
                        writer.Write(days);
                        writer.Write((uint)ticks);
                    }
                    break;
                case Kind.NVarChar:
                    if (value == null)
                    {
                        writer.Write((ushort)0xFFFF);
                        break;
                    }
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    writer.Write((ushort)text.Length);
                    writer.Write(text);
                    break;
                default:
                    // NVARCHAR(MAX) goes as PLP: the total length, one chunk, then a closing empty chunk.
                    if (value == null)
                    {
                        writer.Write(ulong.MaxValue);
                        break;
                    }
                    byte[] longText = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    writer.Write((ulong)longText.Length);
                    writer.Write(longText.Length);
                    writer.Write(longText);
                    writer.Write(0);
                    break;
            }
        }

        /// <summary>
        /// The text that a DateTime is stored as in SQLite, which sorts as the time does.
        /// </summary>
        public static string DateTimeText(DateTime time)
        {
            return time.ToString(time.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }
    }
}
