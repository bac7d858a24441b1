// Stand-in for SQL Server's network side (not Microsoft's code): the TDS 7.4 messages a SqlClient
// sends (pre-login without encryption, login with a SQL login, SQL batches and sp_executesql
// calls with text parameters), answered with result sets, counts and errors of the instance.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        private readonly Instance instance;
        private readonly TcpListener listener;

        public TdsServer(Instance instance, int port)
        {
            this.instance = instance;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    bool loggedIn = false;
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        TokenWriter reply = new TokenWriter();
                        if (type == 0x12)
                            reply.PreLogin();
                        else if (type == 0x10)
                            loggedIn = Login(message, reply);
                        else if (!loggedIn)
                            return;
                        else if (type == 0x01)
                            Run(Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), new Dictionary<string, string>(), reply, false);
                        else if (type == 0x03)
                            Rpc(message, reply);
                        else if (type == 0x06)
                            reply.Done(0x0020, 0, 0);
                        else
                            continue;
                        reply.Send(stream);
                    }
                }
                catch (IOException) { }
                catch (SocketException) { }
            }
        }

        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(stream, header, 8))
                    return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] part = new byte[length - 8];
                if (!ReadFully(stream, part, part.Length))
                    return null;
                body.Write(part, 0, part.Length);
                if ((header[1] & 0x01) != 0)
                    return body.ToArray();
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        private static int HeadersLength(byte[] message)
        {
            return message.Length >= 4 ? BitConverter.ToInt32(message, 0) : 0;
        }

        private bool Login(byte[] login, TokenWriter reply)
        {
            string user = LoginText(login, 40);
            byte[] password = new byte[BitConverter.ToUInt16(login, 46) * 2];
            Array.Copy(login, BitConverter.ToUInt16(login, 44), password, 0, password.Length);
            for (int i = 0; i < password.Length; i++)
            {
                byte b = (byte)(password[i] ^ 0xA5);
                password[i] = (byte)((b << 4) | (b >> 4));
            }
            if (!instance.CheckLogin(user, Encoding.Unicode.GetString(password)))
            {
                reply.Error(18456, 14, "Login failed for user '" + user + "'.");
                reply.Done(0x0002, 0, 0);
                return false;
            }
            reply.EnvChange(1, "master", "master");
            reply.Collation();
            reply.LoginAck();
            reply.Done(0, 0, 0);
            return true;
        }

        private static string LoginText(byte[] login, int field)
        {
            return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, field), BitConverter.ToUInt16(login, field + 2) * 2);
        }

        /// <summary>sp_executesql (the procedure a SqlClient calls for a command with parameters).</summary>
        private void Rpc(byte[] message, TokenWriter reply)
        {
            int at = HeadersLength(message);
            ushort nameLength = BitConverter.ToUInt16(message, at);
            at += 2;
            if (nameLength == 0xFFFF)
                at += 2;
            else
                at += nameLength * 2;
            at += 2;
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            while (at < message.Length && message[at] != 0x80 && message[at] != 0xFF && message[at] != 0xFE)
            {
                string name = Encoding.Unicode.GetString(message, at + 1, message[at] * 2);
                at += 1 + message[at] * 2 + 1;
                values.Add(new KeyValuePair<string, string>(name, ReadValue(message, ref at)));
            }
            Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 2; i < values.Count; i++)
                parameters[values[i].Key] = values[i].Value;
            Run(values.Count > 0 ? values[0].Value : string.Empty, parameters, reply, true);
        }

        private static string ReadValue(byte[] m, ref int at)
        {
            byte type = m[at++];
            switch (type)
            {
                case 0xE7: // NVARCHAR
                case 0xA7: // VARCHAR
                case 0xEF: // NCHAR
                case 0xAF: // CHAR
                    {
                        ushort max = BitConverter.ToUInt16(m, at);
                        at += 2 + 5;
                        Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.UTF8;
                        if (max == 0xFFFF)
                        {
                            ulong total = BitConverter.ToUInt64(m, at);
                            at += 8;
                            if (total == ulong.MaxValue)
                                return null;
                            MemoryStream text = new MemoryStream();
                            for (int chunk; (chunk = BitConverter.ToInt32(m, at)) != 0; at += chunk)
                            {
                                at += 4;
                                text.Write(m, at, chunk);
                            }
                            at += 4;
                            return encoding.GetString(text.ToArray());
                        }
                        ushort length = BitConverter.ToUInt16(m, at);
                        at += 2;
                        if (length == 0xFFFF)
                            return null;
                        string value = encoding.GetString(m, at, length);
                        at += length;
                        return value;
                    }
                case 0x26: // INTN
                    {
                        at++;
                        int length = m[at++];
                        long value = length == 1 ? m[at] : length == 2 ? BitConverter.ToInt16(m, at) : length == 4 ? BitConverter.ToInt32(m, at) : length == 8 ? BitConverter.ToInt64(m, at) : 0;
                        at += length;
                        return length == 0 ? null : value.ToString();
                    }
                case 0x68: // BITN
                    {
                        at++;
                        int length = m[at++];
                        string value = length == 0 ? null : m[at] != 0 ? "1" : "0";
                        at += length;
                        return value;
                    }
                default:
                    throw new SqlServerError(8016, 16, "The stand-in takes text and integer parameters only (type 0x" + type.ToString("X2") + ").");
            }
        }

        private void Run(string sql, Dictionary<string, string> parameters, TokenWriter reply, bool rpc)
        {
            try
            {
                Result result = instance.Execute(sql, parameters);
                if (result.Columns.Count > 0)
                {
                    reply.Rows(result);
                    reply.Done(rpc ? (byte)0xFF : (byte)0xFD, (ushort)(rpc ? 0x0011 : 0x0010), 0xC1, result.Rows.Count);
                }
                else
                    reply.Done(rpc ? (byte)0xFF : (byte)0xFD, (ushort)(rpc ? 0x0011 : 0x0010), 0, result.RowsAffected);
            }
            catch (SqlServerError error)
            {
                reply.Error(error.Number, error.Class, error.Message);
                reply.Done(rpc ? (byte)0xFF : (byte)0xFD, (ushort)(rpc ? 0x0003 : 0x0002), 0, 0);
            }
            catch (Exception ex)
            {
                reply.Error(50000, 16, ex.Message);
                reply.Done(rpc ? (byte)0xFF : (byte)0xFD, (ushort)(rpc ? 0x0003 : 0x0002), 0, 0);
            }
            if (rpc)
            {
                reply.ReturnStatus(0);
                reply.Done(0xFE, 0, 0, 0);
            }
        }
    }

    /// <summary>A reply's tokens, sent as tabular-result packets.</summary>
    internal class TokenWriter
    {
        private readonly MemoryStream buffer = new MemoryStream();
        private readonly BinaryWriter writer;

        public TokenWriter()
        {
            writer = new BinaryWriter(buffer);
        }

        public void PreLogin()
        {
            // VERSION (6 bytes), ENCRYPTION (not supported), INSTOPT, terminator.
            byte[] options = { 0x00, 0, 16, 0, 6, 0x01, 0, 22, 0, 1, 0x02, 0, 23, 0, 1, 0xFF };
            writer.Write(options);
            writer.Write(new byte[] { 15, 0, 0x07, 0xD0, 0, 0 });
            writer.Write((byte)0x02);
            writer.Write((byte)0x00);
        }

        public void LoginAck()
        {
            byte[] program = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + program.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)(program.Length / 2));
            writer.Write(program);
            writer.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            byte[] n = Encoding.Unicode.GetBytes(newValue), o = Encoding.Unicode.GetBytes(oldValue);
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + 1 + n.Length + 1 + o.Length));
            writer.Write(type);
            writer.Write((byte)(n.Length / 2));
            writer.Write(n);
            writer.Write((byte)(o.Length / 2));
            writer.Write(o);
        }

        /// <summary>The default collation (Latin1_General_CI_AS), which a client needs to send text.</summary>
        public void Collation()
        {
            writer.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
        }

        public void Error(int number, byte errorClass, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message), server = Encoding.Unicode.GetBytes("SQLSTANDIN");
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write(errorClass);
            writer.Write((ushort)(text.Length / 2));
            writer.Write(text);
            writer.Write((byte)(server.Length / 2));
            writer.Write(server);
            writer.Write((byte)0);
            writer.Write(1);
        }

        public void Rows(Result result)
        {
            writer.Write((byte)0x81);
            writer.Write((ushort)result.Columns.Count);
            foreach (var column in result.Columns)
            {
                writer.Write(0);
                writer.Write((ushort)0x0001);
                if (column.Value == 'S')
                {
                    writer.Write((byte)0xE7);
                    writer.Write((ushort)8000);
                    writer.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                }
                else
                {
                    writer.Write(column.Value == 'I' ? (byte)0x26 : (byte)0x6F);
                    writer.Write((byte)8);
                }
                byte[] name = Encoding.Unicode.GetBytes(column.Key);
                writer.Write((byte)(name.Length / 2));
                writer.Write(name);
            }
            foreach (object[] row in result.Rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    char type = result.Columns[i].Value;
                    if (type == 'S')
                    {
                        if (row[i] == null)
                            writer.Write((ushort)0xFFFF);
                        else
                        {
                            byte[] text = Encoding.Unicode.GetBytes((string)row[i]);
                            writer.Write((ushort)text.Length);
                            writer.Write(text);
                        }
                    }
                    else if (row[i] == null)
                        writer.Write((byte)0);
                    else if (type == 'I')
                    {
                        writer.Write((byte)8);
                        writer.Write(Convert.ToInt64(row[i]));
                    }
                    else
                    {
                        DateTime time = (DateTime)row[i];
                        writer.Write((byte)8);
                        writer.Write((time.Date - new DateTime(1900, 1, 1)).Days);
                        writer.Write((int)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3));
                    }
                }
            }
        }

        public void ReturnStatus(int status)
        {
            writer.Write((byte)0x79);
            writer.Write(status);
        }

        public void Done(ushort status, ushort command, long count)
        {
            Done(0xFD, status, command, count);
        }

        public void Done(byte token, ushort status, ushort command, long count)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write(count);
        }

        public void Send(Stream stream)
        {
            byte[] data = buffer.ToArray();
            byte packet = 1;
            for (int at = 0; at < data.Length || at == 0; at += 4088)
            {
                int length = Math.Min(4088, data.Length - at);
                bool last = at + length >= data.Length;
                byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)((length + 8) & 0xFF), 0, 0, packet++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(data, at, length);
                if (last)
                    break;
            }
            stream.Flush();
        }
    }
}
