// Part of the SQL Server stand-in for the tests and the example (see StandInServer.cs), not of the library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// One client connection: reads TDS messages, runs their statements on the connection's own
    /// SQLite connection and answers with TDS token streams.
    /// </summary>
    sealed class ClientSession
    {
        const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04;
        const int PacketSize = 4096;

        readonly TcpClient client;
        readonly string databaseFile;
        NetworkStream stream;
        SqliteConnection db;

        public ClientSession(TcpClient client, string databaseFile)
        {
            this.client = client;
            this.databaseFile = databaseFile;
        }

        public void Run()
        {
            using (client)
            using (db = StandInServer.OpenDatabase(databaseFile))
            {
                stream = client.GetStream();
                try
                {
                    byte type;
                    for (byte[] message = ReadMessage(out type); message != null; message = ReadMessage(out type))
                    {
                        Send(Answer(type, message));
                    }
                }
                catch (IOException)
                {
                    // The client has gone.
                }
            }
        }

        byte[] Answer(byte type, byte[] message)
        {
            try
            {
                switch (type)
                {
                    case PreLogin: return PreLoginReply();
                    // Any Login7 is answered with success, and the credentials in it are never
                    // read. SQL Server, by contrast, rejects a wrong login.
                    case Login7: return LoginReply();
                    case SqlBatch: return Execute(BatchText(message), null, false);
                    case Rpc: return ExecuteRpc(message);
                    // Other message types, such as an attention or a transaction manager request,
                    // only get an error reply here, whereas SQL Server acts on them.
                    default: return Failed("TDS message type 0x" + type.ToString("X2") + " is not supported", false);
                }
            }
            catch (Exception ex) when (!(ex is IOException))
            {
                return Failed(ex.Message, type == Rpc);
            }
        }

        // A message may span several packets; the last one has the end-of-message bit set.
        byte[] ReadMessage(out byte type)
        {
            type = 0;
            var body = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (stream.ReadAtLeast(header, header.Length, false) < header.Length)
                {
                    return null;
                }
                type = header[0];
                var data = new byte[(header[2] << 8 | header[3]) - header.Length];
                stream.ReadExactly(data);
                body.Write(data);
                if ((header[1] & 0x01) != 0)
                {
                    return body.ToArray();
                }
            }
        }

        void Send(byte[] payload)
        {
            int at = 0;
            byte packetId = 1;
            do
            {
                // Packets here are at most 4096 bytes whatever packet size the login asked for;
                // SQL Server sends them at the negotiated size.
                int size = Math.Min(PacketSize - 8, payload.Length - at);
                var packet = new byte[size + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(at + size == payload.Length ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = packetId++;
                Array.Copy(payload, at, packet, 8, size);
                stream.Write(packet);
                at += size;
            } while (at < payload.Length);
        }

        static byte[] PreLoginReply()
        {
            // VERSION, ENCRYPTION 0x02 (not supported: no TLS at all), an empty INSTOPT, THREADID, MARS off.
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var reply = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                reply.Write(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            reply.WriteByte(0xFF);
            foreach (byte[] option in options)
            {
                reply.Write(option);
            }
            return reply.ToArray();
        }

        static byte[] LoginReply()
        {
            var tokens = new TokenWriter();
            tokens.CollationChange();
            tokens.LoginAck("SQL Server stand-in");
            tokens.Done(TokenWriter.DoneToken, 0, 0, 0);
            return tokens.ToArray();
        }

        // An SQL batch: ALL_HEADERS, then the statement text.
        static string BatchText(byte[] message)
        {
            int headers = BitConverter.ToInt32(message, 0);
            return Encoding.Unicode.GetString(message, headers, message.Length - headers);
        }

        // sp_executesql: the statement text, the declarations, then the named parameters.
        byte[] ExecuteRpc(byte[] message)
        {
            var reader = new BinaryReader(new MemoryStream(message));
            reader.BaseStream.Position = reader.ReadInt32();
            ushort nameLength = reader.ReadUInt16();
            // The procedure name or id is skipped unread, so every RPC is run as sp_executesql.
            // SQL Server instead calls the procedure that is named.
            reader.ReadBytes(nameLength == 0xFFFF ? 2 : nameLength * 2);
            reader.ReadUInt16();
            var names = new List<string>();
            var statuses = new List<byte>();
            var values = new List<object>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                names.Add(Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2)));
                statuses.Add(reader.ReadByte());
                values.Add(ReadValue(reader));
            }
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The declarations in values[1] serve only the error text. Values are not converted to
            // their declared types, as SQL Server would convert them.
            for (int i = 2; i < values.Count; i++)
            {
                // A C# null goes out flagged as a default value: SQL Server refuses it.
                if ((statuses[i] & 0x02) != 0)
                {
                    return Failed("The parameterized query '(" + values[1] + ")' expects the parameter '" + names[i] + "', which was not supplied.", true, 8178);
                }
                parameters[names[i]] = values[i];
            }
            return Execute((string)values[0], parameters, true);
        }

        static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                    reader.ReadByte();
                    switch (reader.ReadByte())
                    {
                        case 0: return null;
                        case 1: return (long)reader.ReadByte();
                        case 2: return (long)reader.ReadInt16();
                        case 4: return (long)reader.ReadInt32();
                        default: return reader.ReadInt64();
                    }
                case 0x6F: // DATETIMN
                    reader.ReadByte();
                    if (reader.ReadByte() == 0)
                    {
                        return null;
                    }
                    return TokenWriter.DateTimeText(TokenWriter.SqlBaseDate.AddDays(reader.ReadInt32())
                        .AddMilliseconds(Math.Round(reader.ReadUInt32() * 10 / 3.0, MidpointRounding.AwayFromZero)));
                case 0xE7: // NVARCHAR; its maximum length 0xFFFF means NVARCHAR(MAX), sent in PLP chunks
                    {
                        ushort maxLength = reader.ReadUInt16();
                        reader.ReadBytes(5);
                        if (maxLength == 0xFFFF)
                        {
                            if (reader.ReadUInt64() == ulong.MaxValue)
                            {
                                return null;
                            }
                            var text = new MemoryStream();
                            for (int chunk = reader.ReadInt32(); chunk > 0; chunk = reader.ReadInt32())
                            {
                                text.Write(reader.ReadBytes(chunk));
                            }
                            return Encoding.Unicode.GetString(text.ToArray());
                        }
                        ushort length = reader.ReadUInt16();
                        return length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
                    }
                case 0x63: // NTEXT, for statement text over 4000 characters
                    {
                        reader.ReadInt32();
                        reader.ReadBytes(5);
                        int length = reader.ReadInt32();
                        return length == -1 ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
                    }
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not supported");
            }
        }

        byte[] Execute(string sql, Dictionary<string, object> parameters, bool rpc)
        {
            var tokens = new TokenWriter();
            byte done = rpc ? TokenWriter.DoneInProcToken : TokenWriter.DoneToken;
            List<string> statements = SqlDialect.Statements(sql);
            for (int i = 0; i < statements.Count; i++)
            {
                ushort more = (ushort)(rpc || i < statements.Count - 1 ? TokenWriter.More : 0);
                using (SqliteCommand command = Command(statements[i], parameters))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.FieldCount > 0)
                    {
                        tokens.Done(done, (ushort)(more | TokenWriter.Count), TokenWriter.SelectCommand, tokens.ResultSet(reader));
                    }
                    else if (Regex.IsMatch(statements[i], @"^(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase))
                    {
                        tokens.Done(done, (ushort)(more | TokenWriter.Count), 0, reader.RecordsAffected);
                    }
                    else
                    {
                        tokens.Done(done, more, 0, 0);
                    }
                }
            }
            if (rpc)
            {
                tokens.ReturnStatus(0);
                tokens.Done(TokenWriter.DoneProcToken, 0, 0, 0);
            }
            else if (statements.Count == 0)
            {
                tokens.Done(TokenWriter.DoneToken, 0, 0, 0);
            }
            return tokens.ToArray();
        }

        SqliteCommand Command(string statement, Dictionary<string, object> parameters)
        {
            SqliteCommand command = db.CreateCommand();
            command.CommandText = statement;
            if (parameters != null)
            {
                foreach (Match name in Regex.Matches(statement, @"(?<![@\w])@\w+"))
                {
                    if (!command.Parameters.Contains(name.Value) && parameters.TryGetValue(name.Value, out object value))
                    {
                        command.Parameters.AddWithValue(name.Value, value ?? DBNull.Value);
                    }
                }
            }
            return command;
        }

        /// <summary>
        /// Every failure except the missing parameter carries number 50000 here, whereas SQL Server
        /// gives each error its own number.
        /// </summary>
        static byte[] Failed(string message, bool rpc, int number = 50000)
        {
            var tokens = new TokenWriter();
            tokens.Error(number, message);
            tokens.Done(rpc ? TokenWriter.DoneProcToken : TokenWriter.DoneToken, TokenWriter.ErrorStatus, 0, 0);
            return tokens.ToArray();
        }
    }
}
