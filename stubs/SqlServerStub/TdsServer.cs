// Stand-in for SQL Server (see README): a small TDS 7.4 server on 127.0.0.1 for Mono's SqlClient.
// It takes a SQL login, the begin, commit and rollback of a transaction, and RPC calls of stored
// procedures with int, nvarchar, datetime and ntext parameters. Each call is kept as a row once
// its transaction commits (at once outside a transaction); a rollback drops it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    public class TdsServer : IDisposable
    {
        private readonly TcpListener m_Listener;
        private readonly List<TcpClient> m_Clients = new List<TcpClient>();
        private readonly List<ProcedureCall> m_Rows = new List<ProcedureCall>();
        private long m_LastTransaction;

        /// <summary>
        /// Raised for each row once it is kept.
        /// </summary>
        public event Action<ProcedureCall> RowCommitted;

        /// <summary>
        /// Listens on 127.0.0.1 at the given port; 0 takes a free one.
        /// </summary>
        public TdsServer(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; }
        }

        public ProcedureCall[] Rows
        {
            get { lock (m_Rows) return m_Rows.ToArray(); }
        }

        public void Dispose()
        {
            m_Listener.Stop();
            lock (m_Clients)
            {
                foreach (TcpClient client in m_Clients)
                    client.Close();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = m_Listener.AcceptTcpClient();
                    lock (m_Clients)
                        m_Clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            List<ProcedureCall> transaction = null;
            byte[] descriptor = new byte[8];
            try
            {
                NetworkStream stream = client.GetStream();
                byte type;
                byte[] request;
                while ((request = ReadMessage(stream, out type)) != null)
                {
                    MemoryStream answer = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(answer);
                    try
                    {
                        switch (type)
                        {
                            case 0x12: // PRELOGIN: VERSION and ENCRYPTION = not supported
                                writer.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 14, 0, 0x03, 0xE8, 0, 0, 0x02 });
                                break;
                            // Any login is accepted without checking user or password, whereas SQL
                            // Server rejects a wrong login with an error.
                            case 0x10: // LOGIN7
                                WriteLoginAck(writer);
                                break;
                            case 0x0E: // transaction manager request
                                transaction = RunTransactionRequest(request, writer, transaction, ref descriptor);
                                break;
                            case 0x03: // RPC
                                ProcedureCall call = ReadCall(request);
                                if (transaction != null)
                                    transaction.Add(call);
                                else
                                    Keep(new[] { call });
                                // Every call gets return status 0 and a row count of 1 whatever
                                // its parameters, unlike a real procedure, whose status and counts
                                // depend on what it runs.
                                writer.Write((byte)0x79); // RETURNSTATUS 0
                                writer.Write(0);
                                WriteDone(writer, 0xFE, 0x0010, 1);
                                break;
                            default:
                                // Other requests, such as a plain SQL batch, get error 50000 here
                                // instead of being run as SQL Server would.
                                throw new NotSupportedException("The SQL Server stand-in runs no request of type " + type + ".");
                        }
                    }
                    catch (NotSupportedException ex)
                    {
                        answer.SetLength(0);
                        WriteError(writer, ex.Message);
                    }
                    Send(stream, answer.ToArray());
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                client.Close();
            }
        }

        private List<ProcedureCall> RunTransactionRequest(byte[] request, BinaryWriter writer, List<ProcedureCall> transaction, ref byte[] descriptor)
        {
            int requestType = BitConverter.ToUInt16(request, BitConverter.ToInt32(request, 0));
            writer.Write(new byte[] { 0xE3, 0x0B, 0x00 }); // ENVCHANGE, 11 bytes
            switch (requestType)
            {
                case 5: // begin
                    descriptor = BitConverter.GetBytes(Interlocked.Increment(ref m_LastTransaction));
                    writer.Write(new byte[] { 8, 8 });
                    writer.Write(descriptor);
                    writer.Write((byte)0);
                    transaction = new List<ProcedureCall>();
                    break;
                case 7: // commit
                case 8: // rollback
                    writer.Write(new byte[] { (byte)(requestType == 7 ? 9 : 10), 0, 8 });
                    writer.Write(descriptor);
                    if (requestType == 7 && transaction != null)
                        Keep(transaction);
                    transaction = null;
                    break;
                default:
                    throw new NotSupportedException("The SQL Server stand-in runs no transaction request of type " + requestType + ".");
            }
            WriteDone(writer, 0xFD, 0, 0);
            return transaction;
        }

        private void Keep(IEnumerable<ProcedureCall> calls)
        {
            foreach (ProcedureCall call in calls)
            {
                lock (m_Rows)
                    m_Rows.Add(call);
                if (RowCommitted != null)
                    RowCommitted(call);
            }
        }

        #region Reading

        /// <summary>
        /// Reads the packets of one message; null when the client has gone.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header))
                    return null;
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(stream, data))
                    return null;
                message.Write(data, 0, data.Length);
                type = header[0];
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
            {
                if ((count = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            }
            return true;
        }

        private static ProcedureCall ReadCall(byte[] request)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(request), Encoding.Unicode);
            reader.BaseStream.Position = reader.ReadInt32(); // past ALL_HEADERS
            int nameLength = reader.ReadUInt16();
            if (nameLength == 0xFFFF)
                throw new NotSupportedException("The SQL Server stand-in runs only stored procedures called by name.");

            ProcedureCall call = new ProcedureCall(new string(reader.ReadChars(nameLength)));
            reader.ReadUInt16(); // option flags
            while (reader.BaseStream.Position < request.Length)
            {
                string name = new string(reader.ReadChars(reader.ReadByte()));
                reader.ReadByte(); // status
                call.Parameters.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
            }
            return call;
        }

        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            // Only INTN, DATETIMN, NVARCHAR and NTEXT are read. Any other type, or an INTN that is
            // not 4 bytes long, ends the call with error 50000, though SQL Server accepts them.
            switch (type)
            {
                case 0x26: // INTN
                    reader.ReadByte();
                    int length = reader.ReadByte();
                    if (length == 0)
                        return DBNull.Value;
                    if (length != 4)
                        break;
                    return reader.ReadInt32();
                case 0x6F: // DATETIMN: days since 1900-01-01, then 1/300 s since midnight
                    reader.ReadByte();
                    if (reader.ReadByte() == 0)
                        return DBNull.Value;
                    DateTime day = new DateTime(1900, 1, 1).AddDays(reader.ReadInt32());
                    return day.AddTicks(reader.ReadUInt32() * TimeSpan.TicksPerSecond / 300);
                case 0xE7: // NVARCHAR
                    bool isMax = reader.ReadUInt16() == 0xFFFF;
                    reader.ReadBytes(5); // collation
                    if (isMax)
                        return ReadChunks(reader);
                    int byteCount = reader.ReadUInt16();
                    return byteCount == 0xFFFF ? DBNull.Value : (object)Encoding.Unicode.GetString(reader.ReadBytes(byteCount));
                case 0x63: // NTEXT
                    reader.ReadUInt32();
                    reader.ReadBytes(5); // collation
                    uint textLength = reader.ReadUInt32();
                    return textLength == UInt32.MaxValue ? DBNull.Value : (object)Encoding.Unicode.GetString(reader.ReadBytes((int)textLength));
            }
            throw new NotSupportedException("The SQL Server stand-in takes no parameter of type " + type + ".");
        }

        private static object ReadChunks(BinaryReader reader)
        {
            if (reader.ReadUInt64() == UInt64.MaxValue)
                return DBNull.Value;
            MemoryStream text = new MemoryStream();
            for (int chunk = reader.ReadInt32(); chunk > 0; chunk = reader.ReadInt32())
                text.Write(reader.ReadBytes(chunk), 0, chunk);
            return Encoding.Unicode.GetString(text.ToArray());
        }

        #endregion

        #region Writing

        private static void WriteLoginAck(BinaryWriter writer)
        {
            // ENVCHANGE: SQL collation, which the client copies into every string parameter
            writer.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
            byte[] program = Encoding.Unicode.GetBytes("SqlServerStub");
            writer.Write((byte)0xAD); // LOGINACK
            writer.Write((ushort)(10 + program.Length));
            writer.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04, (byte)(program.Length / 2) });
            writer.Write(program);
            writer.Write(new byte[] { 14, 0, 0x03, 0xE8 });
            WriteDone(writer, 0xFD, 0, 0);
        }

        private static void WriteError(BinaryWriter writer, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            writer.Write((byte)0xAA); // ERROR
            writer.Write((ushort)(14 + text.Length));
            // Every error carries number 50000 and class 16 whatever failed, whereas SQL Server
            // gives each error its own number.
            writer.Write(50000); // number
            writer.Write(new byte[] { 1, 16 }); // state, class
            writer.Write((ushort)message.Length);
            writer.Write(text);
            writer.Write(new byte[] { 0, 0 }); // server and procedure names
            writer.Write(0); // line
            WriteDone(writer, 0xFD, 0x0002, 0);
        }

        private static void WriteDone(BinaryWriter writer, byte token, ushort status, long rowCount)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write((ushort)0);
            writer.Write(rowCount);
        }

        private static void Send(Stream stream, byte[] tokens)
        {
            int length = tokens.Length + 8;
            byte[] header = { 0x04, 0x01, (byte)(length >> 8), (byte)length, 0, 0, 1, 0 };
            stream.Write(header, 0, header.Length);
            stream.Write(tokens, 0, tokens.Length);
        }

        #endregion
    }
}
