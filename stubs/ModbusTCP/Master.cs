// Stand-in for the outside ModbusTCP library, which cannot be had here. It is a small Modbus TCP
// master on a real socket with only the members that cTCPModbus calls: the caller builds the whole
// frame (MBAP header included), this class sends it and hands back the reply after its 6-byte MBAP
// prefix. Nothing is answered from here; every reply comes from the peer on the socket.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ModbusTCP
{
    /// <summary>
    /// Modbus TCP master on one TcpClient. One exchange runs at a time (a lock).
    /// </summary>
    public class Master
    {
        /// <summary>
        /// Called for an exception reply (function code with bit 0x80 set).
        /// </summary>
        public delegate void ExceptionHandler(ushort id, byte unit, byte function, byte exception);
        public event ExceptionHandler OnException;

        // Wait for a connection and for a reply, in milliseconds.
        private const int ConnectTimeout = 2000;
        private const int ReplyTimeout = 1000;
        // Transaction ID of the heartbeat request.
        private const ushort HeartbeatID = 1;

        private readonly object sync = new object();
        private TcpClient client;
        private volatile Socket socket;

        /// <summary>
        /// Connects to ip:port; throws when no connection is made within ConnectTimeout.
        /// </summary>
        public Master(string ip, ushort port)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                IAsyncResult ar = tcp.BeginConnect(ip, port, null, null);
                if (!ar.AsyncWaitHandle.WaitOne(ConnectTimeout))
                    throw new TimeoutException("No connection to " + ip + ":" + port);
                tcp.EndConnect(ar);
            }
            catch
            {
                tcp.Close();
                throw;
            }
            tcp.NoDelay = true;
            client = tcp;
            socket = tcp.Client;
        }

        /// <summary>
        /// Sends frame (MBAP header and PDU) and returns the reply with transaction ID id, without its
        /// 6-byte MBAP prefix: [0] unit, [1] function, [2] byte count or exception code, data from [3].
        /// Replies with another transaction ID are skipped. Returns null when not connected or when
        /// the connection is lost; throws TimeoutException when no reply comes within
        /// ReplyTimeout + extraMs.
        /// </summary>
        public byte[] ReadRegister(byte[] frame, ushort id, int extraMs)
        {
            lock (sync)
            {
                Socket s = socket;
                if (s == null)
                    return null;

                DateTime deadline = DateTime.UtcNow.AddMilliseconds(ReplyTimeout + extraMs);
                try
                {
                    // Bytes still waiting belong to an earlier request that timed out.
                    while (s.Available > 0)
                    {
                        byte[] alt = new byte[s.Available];
                        s.Receive(alt);
                    }

                    s.Send(frame);

                    byte[] header = new byte[6];
                    while (true)
                    {
                        ReadExact(s, header, 6, deadline);
                        int length = (header[4] << 8) | header[5];
                        byte[] reply = new byte[length];
                        ReadExact(s, reply, length, deadline);

                        ushort replyID = (ushort)((header[0] << 8) | header[1]);
                        if (replyID != id)
                            continue;

                        if (length >= 3 && (reply[1] & 0x80) != 0)
                        {
                            ExceptionHandler handler = OnException;
                            if (handler != null)
                                handler(id, reply[0], reply[1], reply[2]);
                        }
                        return reply;
                    }
                }
                catch (IOException)
                {
                    Disconnect();
                    return null;
                }
                catch (SocketException)
                {
                    Disconnect();
                    return null;
                }
                catch (ObjectDisposedException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Reads count registers from register with the given function and puts the reply's data
        /// bytes (byte count long, from [3] of the reply) into data. data becomes null when not
        /// connected and stays as it is after an exception reply.
        /// </summary>
        public void ReadHeartbeatRegister(ushort function, byte unit, ushort register, ushort count, ref byte[] data)
        {
            byte[] frame = new byte[12];
            frame[0] = (byte)(HeartbeatID >> 8);
            frame[1] = (byte)HeartbeatID;
            frame[2] = 0;
            frame[3] = 0;
            frame[4] = 0;
            frame[5] = 6;
            frame[6] = unit;
            frame[7] = (byte)function;
            frame[8] = (byte)(register >> 8);
            frame[9] = (byte)register;
            frame[10] = (byte)(count >> 8);
            frame[11] = (byte)count;

            byte[] reply = ReadRegister(frame, HeartbeatID, 0);
            if (reply == null)
            {
                data = null;
                return;
            }
            if ((reply[1] & 0x80) != 0)
                return;

            byte[] daten = new byte[reply[2]];
            Array.Copy(reply, 3, daten, 0, daten.Length);
            data = daten;
        }

        /// <summary>
        /// True while the socket is open and the peer has not closed it.
        /// </summary>
        public bool Is_TCP_Connected()
        {
            Socket s = socket;
            if (s == null)
                return false;

            // While an exchange runs, its outcome decides; the socket is not polled beside it.
            if (!Monitor.TryEnter(sync))
                return s.Connected;
            try
            {
                if (!s.Connected)
                    return false;
                // A peer that has closed shows as readable with nothing to read.
                if (s.Poll(0, SelectMode.SelectRead) && s.Available == 0)
                {
                    Disconnect();
                    return false;
                }
                return true;
            }
            catch (SocketException)
            {
                Disconnect();
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            finally
            {
                Monitor.Exit(sync);
            }
        }

        /// <summary>
        /// Closes the connection; later requests return null.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
        }

        private void Disconnect()
        {
            socket = null;
            TcpClient tcp = client;
            client = null;
            if (tcp != null)
                tcp.Close();
        }

        // Reads exactly count bytes, or throws TimeoutException at the deadline and IOException when
        // the peer closes the connection.
        private static void ReadExact(Socket s, byte[] buffer, int count, DateTime deadline)
        {
            int offset = 0;
            while (offset < count)
            {
                int rest = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                if (rest <= 0 || !s.Poll(rest * 1000, SelectMode.SelectRead))
                    throw new TimeoutException("Modbus TCP: no reply");
                int n = s.Receive(buffer, offset, count - offset, SocketFlags.None);
                if (n == 0)
                    throw new IOException("Modbus TCP: connection is lost");
                offset += n;
            }
        }
    }
}
