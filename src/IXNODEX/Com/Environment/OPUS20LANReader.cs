/*
 * Carries the OPUS 20 protocol over TCP to the given address on TCPPort. Request bytes are written
 * to the network stream, and each ReadInternal call copies whatever is already available into the
 * shared receive buffer. ConnectInternal closes any earlier client before opening a new one, while
 * Close(true) keeps the connection open.
 */
using log4net;
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace IXNODEX.Com.Environment
{
	public class OPUS20LANReader : OPUS20Reader
	{
		const int _receiveBufferSize = 65535;

		public const int TCPPort = 52015;

		public IPAddress IPAddress { get; private set; }

		TcpClient _tcpClient = null;
		NetworkStream _networkStream = null;

		byte[] _receiveBuffer = new byte[_receiveBufferSize];

		public OPUS20LANReader(IPAddress ipAddress)
		{
			IPAddress = ipAddress;
		}

		protected override void SendInternal(byte[] bytes)
		{
			_networkStream.Write(bytes, 0, bytes.Length);
		}

		protected override void ReadInternal()
		{
			// Returns at once when no data is waiting, so the polling loop in WaitForAnswer keeps
			// control of the timeout.
			if (!_networkStream.CanRead || !_networkStream.DataAvailable)
				return;

			int recCount;
			// Reads at most one buffer's worth (65535 bytes); only recCount bytes are passed on.
			recCount = _networkStream.Read(_receiveBuffer, 0, _receiveBufferSize);

			AddToBuffer(_receiveBuffer, recCount);
		}

		public override bool Connected
		{
			get
			{
				// Counts as connected only if the client, its socket and a readable stream all
				// exist.
				return _tcpClient != null && _tcpClient.Client != null && _tcpClient.Connected && _networkStream != null && _networkStream.CanRead;
			}
		}

		public override void Close(bool holdPhyiscallyOpen)
		{
			if (!holdPhyiscallyOpen)
				TryClose();
		}

		protected override void ConnectInternal()
		{
			var endPoint = new IPEndPoint(IPAddress, TCPPort);

			TryClose();
			_tcpClient = new TcpClient();
			_tcpClient.ReceiveTimeout = 500;
			_tcpClient.Connect(endPoint);
			_networkStream = _tcpClient.GetStream();
		}

		private void TryClose()
		{
			if (_tcpClient == null)
				return;
			_tcpClient.Close();
		}
	}
}
