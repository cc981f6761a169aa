/*
 * Stands in for a device on the network: listens on this machine (127.0.0.1) only, takes one
 * connection at a time, and hands what arrives to the device class below, which answers.
 * Port 0 takes a free port (Port tells which); a device whose reader has a fixed protocol port
 * passes that number, so no address the code names is ever called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace IXNODEX.StandIns
{
    public abstract class LoopbackDeviceStandIn : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Thread _thread;
        private volatile bool _stopped;
        private TcpClient _client;

        public IPAddress Address => IPAddress.Loopback;
        public int Port { get; }

        protected LoopbackDeviceStandIn(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _thread = new Thread(Serve) { IsBackground = true, Name = GetType().Name };
            _thread.Start();
        }

        /// <summary>
        /// Gets all bytes not yet taken; removes what it has handled and returns the answer (or null).
        /// </summary>
        protected abstract byte[] OnReceived(List<byte> pending);

        private void Serve()
        {
            while (!_stopped)
            {
                try
                {
                    _client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    var stream = _client.GetStream();
                    var buffer = new byte[4096];
                    var pending = new List<byte>();
                    int n;
                    while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        pending.AddRange(buffer.Take(n));
                        byte[] answer;
                        lock (this)
                            answer = OnReceived(pending);
                        if (answer != null && answer.Length > 0)
                            stream.Write(answer, 0, answer.Length);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    _client.Close();
                }
            }
        }

        public void Dispose()
        {
            _stopped = true;
            _listener.Stop();
            _client?.Close();
        }
    }

    /// <summary>
    /// A device that answers text lines ending in CR LF: each line goes to Answer, and what it
    /// returns (if not null) is sent back. Requests lists the lines received.
    /// </summary>
    public class LineDeviceStandIn : LoopbackDeviceStandIn
    {
        public List<string> Requests { get; } = new List<string>();
        public Func<string, string> Answer { get; set; }

        public LineDeviceStandIn(Func<string, string> answer, int port = 0) : base(port)
        {
            Answer = answer;
        }

        protected override byte[] OnReceived(List<byte> pending)
        {
            var answers = new System.Text.StringBuilder();
            int end;
            while ((end = IndexOfLineEnd(pending)) >= 0)
            {
                var line = System.Text.Encoding.ASCII.GetString(pending.Take(end).ToArray());
                pending.RemoveRange(0, end + 2);
                Requests.Add(line);
                answers.Append(Answer(line));
            }
            return System.Text.Encoding.ASCII.GetBytes(answers.ToString());
        }

        private static int IndexOfLineEnd(List<byte> bytes)
        {
            for (int i = 0; i + 1 < bytes.Count; i++)
                if (bytes[i] == 13 && bytes[i + 1] == 10)
                    return i;
            return -1;
        }
    }
}
