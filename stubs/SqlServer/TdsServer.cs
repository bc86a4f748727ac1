// Stand-in for Microsoft SQL Server, which can't be had on these machines: serves the TDS
// protocol on 127.0.0.1 over one in-memory SQLite database. Not a SQL Server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace Fas.Stubs.SqlServer
{
    /// <summary>
    /// Speaks the part of TDS 7.4 that System.Data.SqlClient uses for plain queries: PRELOGIN
    /// (no encryption), LOGIN7 (any login), SQL batches and RPC sp_executesql. Each statement is
    /// handed to SQLite, with TOP n and culture-formatted date literals rewritten first.
    /// </summary>
    public class TdsServer
    {
        /// <summary>
        /// In this stub, answers are split at this fixed size whatever packet size the client asks
        /// for in LOGIN7, while SQL Server uses the size agreed at login.
        /// </summary>
        private const int PacketSize = 4096;
        private static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        /// <summary>
        /// All data lives in one in-memory SQLite database that every connection shares and that is
        /// lost when the process ends. SQL Server keeps its databases on disk.
        /// </summary>
        private SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        private TcpListener listener;

        public int Port;

        /// <summary>
        /// Listens on 127.0.0.1:port (0 takes a free port, then Port tells which).
        /// </summary>
        public TdsServer(int port)
        {
            db.Open();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Accepts connections on a background thread, each served on a thread of its own.
        /// </summary>
        public void Start()
        {
            Thread accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        /// <summary>
        /// Runs a script directly; a failing statement throws.
        /// </summary>
        public void Execute(string sql)
        {
            lock (db)
            {
                using (SqliteCommand cmd = Command(sql, new List<SqliteParameter>()))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        #region Messages

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        switch (type)
                        {
                            case 0x12: Send(stream, PreloginAnswer()); break;
                            case 0x10: Send(stream, LoginAnswer()); break;
                            case 0x01: Send(stream, Answer(Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0)), new List<SqliteParameter>())); break;
                            case 0x03: Send(stream, RpcAnswer(message)); break;
                            // Any other message type, such as an attention or a transaction
                            // manager request, ends the connection here, whereas SQL Server serves
                            // those.
                            default: return;
                        }
                    }
                }
                catch (Exception)
                {
                    // the client went away, or sent what this stand-in does not speak: drop it
                }
            }
        }

        /// <summary>
        /// Reads the packets of one message; null when the client has closed the connection.
        /// </summary>
        private static byte[] ReadMessage(NetworkStream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                    return null;
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        /// <summary>
        /// Sends an answer as tabular-result packets of at most PacketSize bytes.
        /// </summary>
        private static void Send(NetworkStream stream, byte[] answer)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, answer.Length - offset);
                bool last = offset + length == answer.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Array.Copy(answer, offset, packet, 8, length);
                stream.Write(packet);
                offset += length;
            } while (offset < answer.Length);
        }

        /// <summary>
        /// Options VERSION, ENCRYPTION (not supported), INSTOPT and MARS (both off).
        /// </summary>
        private static byte[] PreloginAnswer()
        {
            return new byte[] {
                0x00, 0, 21, 0, 6,
                0x01, 0, 27, 0, 1,
                0x02, 0, 28, 0, 1,
                0x04, 0, 29, 0, 1,
                0xFF,
                16, 0, 0, 0, 0, 0,
                0x02,
                0x00,
                0x00 };
        }

        private static byte[] LoginAnswer()
        {
            BinaryWriter w = new BinaryWriter(new MemoryStream());
            // ENVCHANGE database
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + 2 * 3 + 1 + 2 * 6));
            w.Write((byte)1);
            // The client is always told its database is Fas, whatever database LOGIN7 named; SQL
            // Server switches to the named database or refuses the login.
            WriteBVarChar(w, "Fas");
            WriteBVarChar(w, "master");
            // ENVCHANGE SQL collation
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + 1 + Collation.Length + 1));
            w.Write((byte)7);
            w.Write((byte)Collation.Length);
            w.Write(Collation);
            w.Write((byte)0);
            // LOGINACK: SQL interface, TDS 7.4, program name and version
            string program = "Microsoft SQL Server";
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + 2 * program.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(w, program);
            w.Write(new byte[] { 16, 0, 0, 0 });
            WriteDone(w, 0x0000, 0, 0);
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        /// <summary>
        /// RPC sp_executesql: the statement, its parameter declarations, then the named values.
        /// </summary>
        private byte[] RpcAnswer(byte[] m)
        {
            // ALL_HEADERS, proc id switch and id, option flags
            int pos = BitConverter.ToInt32(m, 0) + 6;
            List<string> names = new List<string>();
            List<object> values = new List<object>();
            while (pos < m.Length)
            {
                int nameLength = m[pos++] * 2;
                names.Add(Encoding.Unicode.GetString(m, pos, nameLength));
                pos += nameLength + 1;
                byte type = m[pos++];
                object value = DBNull.Value;
                if (type == 0x26 || type == 0x6F)
                {
                    // INTN, DATETIMN
                    int length = m[pos + 1];
                    pos += 2;
                    if (length == 4)
                        value = BitConverter.ToInt32(m, pos);
                    else if (length == 8)
                        value = SqlEpoch.AddDays(BitConverter.ToInt32(m, pos))
                            .AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, pos + 4) / 0.3))
                            .ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    pos += length;
                }
                else if (type == 0xA7 || type == 0xE7)
                {
                    // BIGVARCHAR, NVARCHAR: max length, collation, then the value
                    int length = BitConverter.ToUInt16(m, pos + 7);
                    pos += 9;
                    if (length != 0xFFFF)
                    {
                        value = (type == 0xE7 ? Encoding.Unicode : Encoding.Latin1).GetString(m, pos, length);
                        pos += length;
                    }
                }
                else
                {
                    throw new NotSupportedException("RPC parameter type 0x" + type.ToString("X2"));
                }
                values.Add(value);
            }
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            for (int i = 2; i < names.Count; i++)
            {
                parameters.Add(new SqliteParameter(names[i], values[i]));
            }
            return Answer((string)values[0], parameters);
        }

        #endregion

        #region Statements

        /// <summary>
        /// Runs a statement and answers its rows (COLMETADATA, ROW) and DONE with the row count,
        /// or an ERROR token and DONE with the error bit when SQLite refuses it.
        /// </summary>
        private byte[] Answer(string sql, List<SqliteParameter> parameters)
        {
            BinaryWriter w = new BinaryWriter(new MemoryStream());
            // Statements from all connections run one at a time on the single shared SQLite
            // connection, so clients do not get the separate sessions and transactions SQL Server
            // gives them.
            lock (db)
            {
                try
                {
                    using (SqliteCommand cmd = Command(sql, parameters))
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.FieldCount == 0)
                        {
                            WriteDone(w, 0x0010, 0x00C3, Math.Max(reader.RecordsAffected, 0));
                        }
                        else
                        {
                            WriteRows(w, reader);
                        }
                    }
                }
                catch (SqliteException e)
                {
                    w.Write((byte)0xAA);
                    w.Write((ushort)(4 + 1 + 1 + 2 + 2 * e.Message.Length + 1 + 1 + 4));
                    // The error number is 50000 plus SQLite's error code and the severity is fixed
                    // at 16, so neither matches what SQL Server raises for the same failure.
                    w.Write(50000 + e.SqliteErrorCode);
                    w.Write((byte)1);
                    w.Write((byte)16);
                    w.Write((ushort)e.Message.Length);
                    w.Write(Encoding.Unicode.GetBytes(e.Message));
                    w.Write((byte)0);
                    w.Write((byte)0);
                    w.Write(1);
                    WriteDone(w, 0x0002, 0x00C1, 0);
                }
            }
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        /// <summary>
        /// Integer columns go out as INTN(4), DATETIME ones as DATETIMN, the rest as NVARCHAR.
        /// </summary>
        private static void WriteRows(BinaryWriter w, SqliteDataReader reader)
        {
            List<object[]> rows = new List<object[]>();
            char[] kinds = null;
            do
            {
                bool read = reader.Read();
                if (kinds == null)
                {
                    kinds = new char[reader.FieldCount];
                    for (int i = 0; i < kinds.Length; i++)
                    {
                        string type = reader.GetDataTypeName(i).ToUpperInvariant();
                        // Any other column type goes out as NVARCHAR text and every integer as a
                        // 4-byte INT, where SQL Server sends each column's own declared type.
                        kinds[i] = type.Contains("INT") ? 'I' : type.Contains("DATE") ? 'D' : 'S';
                    }
                }
                if (!read)
                    break;
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            } while (true);

            w.Write((byte)0x81);
            w.Write((ushort)kinds.Length);
            for (int i = 0; i < kinds.Length; i++)
            {
                w.Write(0);
                w.Write((ushort)0x0001);
                if (kinds[i] == 'I')
                    w.Write(new byte[] { 0x26, 4 });
                else if (kinds[i] == 'D')
                    w.Write(new byte[] { 0x6F, 8 });
                else
                {
                    w.Write((byte)0xE7);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                }
                WriteBVarChar(w, reader.GetName(i));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < kinds.Length; i++)
                {
                    if (row[i] is DBNull)
                    {
                        if (kinds[i] == 'S')
                            w.Write((ushort)0xFFFF);
                        else
                            w.Write((byte)0);
                    }
                    else if (kinds[i] == 'I')
                    {
                        w.Write((byte)4);
                        w.Write(Convert.ToInt32(row[i]));
                    }
                    else if (kinds[i] == 'D')
                    {
                        DateTime value = DateTime.Parse(row[i].ToString(), CultureInfo.InvariantCulture);
                        w.Write((byte)8);
                        w.Write((value.Date - SqlEpoch).Days);
                        w.Write((uint)Math.Round(value.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                    else
                    {
                        byte[] text = Encoding.Unicode.GetBytes(row[i].ToString());
                        w.Write((ushort)text.Length);
                        w.Write(text);
                    }
                }
            }
            WriteDone(w, 0x0010, 0x00C1, rows.Count);
        }

        private SqliteCommand Command(string sql, List<SqliteParameter> parameters)
        {
            SqliteCommand cmd = db.CreateCommand();
            cmd.CommandText = Translate(sql);
            cmd.Parameters.AddRange(parameters);
            return cmd;
        }

        /// <summary>
        /// The T-SQL that SQLite lacks: a date literal in this machine's culture becomes
        /// 'yyyy-MM-dd HH:mm:ss', and "select top n ..." becomes "select ... limit n" at the end of
        /// that select (inside the parentheses of a derived table).
        /// </summary>
        private static string Translate(string sql)
        {
            // Only these two rewrites are made; any other T-SQL reaches SQLite unchanged and
            // succeeds or fails by SQLite's rules, while SQL Server runs T-SQL itself.
            string[] datePatterns = CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns('G');
            sql = Regex.Replace(sql, "'((?:[^']|'')*)'", m =>
            {
                DateTime date;
                return DateTime.TryParseExact(m.Groups[1].Value, datePatterns, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
                    ? "'" + date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'"
                    : m.Value;
            });
            Regex top = new Regex(@"\bselect\s+top\s+(\d+)\s*", RegexOptions.IgnoreCase);
            Match match;
            while ((match = top.Match(sql)).Success)
            {
                int end = match.Index + match.Length;
                int depth = 0;
                for (bool quoted = false; end < sql.Length; end++)
                {
                    char c = sql[end];
                    if (c == '\'')
                        quoted = !quoted;
                    else if (!quoted && c == '(')
                        depth++;
                    else if (!quoted && c == ')' && depth-- == 0)
                        break;
                }
                sql = sql.Substring(0, match.Index) + "select " + sql.Substring(match.Index + match.Length, end - match.Index - match.Length)
                    + " limit " + match.Groups[1].Value + sql.Substring(end);
            }
            return sql;
        }

        #endregion

        private static void WriteBVarChar(BinaryWriter w, string text)
        {
            w.Write((byte)text.Length);
            w.Write(Encoding.Unicode.GetBytes(text));
        }

        private static void WriteDone(BinaryWriter w, ushort status, ushort command, long rowCount)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write(command);
            w.Write(rowCount);
        }
    }
}
