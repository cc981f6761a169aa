/*
 * Drives a network link to a balance in one of four modes chosen by the configuration: a listening
 * TCP server, a TCP client, or a UDP socket that waits or connects. Each new or changed
 * configuration closes every socket and builds only the one the mode needs, on the calling thread and
 * under the shared general lock. Open, Check and Send then work on that socket, and the TCP client
 * reconnects whenever one of them finds it down. The periodic tick accepts server clients and
 * pulls any waiting bytes, passing each chunk to OnDataReceived. Socket replacement and the tick's
 * reads run inside the general lock, so a rebuild and a read never overlap.
 */
using IXNODEX.Com;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.Com.Properties;

// ReSharper disable SpecifyACultureInStringConversionExplicitly

namespace IXNODEX.BalanceConnection.Com
{
	/// <summary>
	/// At most one of the three socket properties is in use at a time, depending on
	/// Configuration.PortType; the None type uses none of them.
	/// </summary>
	public class IPPort : ComPort, IIPPort
	{
		#region Configuration

		public IPPortConfiguration Configuration
		{
			get => _configuration;
			// Moving the SettingsChanged subscription from the old object to the new one means
			// only the current configuration can trigger a rebuild; assigning null leaves the port
			// unsubscribed and triggers no rebuild.
			set
			{
				if( _configuration != null )
					_configuration.SettingsChanged -= HandleSettingsChanged;
				_configuration = value;
				if( _configuration != null )
				{
					_configuration.SettingsChanged += HandleSettingsChanged;
					// The new configuration is applied at once, without waiting for its first
					// change event.
					HandleSettingsChanged();
				}
			}
		} private IPPortConfiguration _configuration;

		private void HandleSettingsChanged()
		{
			// The state is captured before the rebuild is queued, so OnStateChanged compares
			// against the state from before the change; the rebuild itself has finished when the
			// notification is raised.
			var previousState = LatestState;
			TryApplyConfiguration();
			OnStateChanged( previousState );
		}

		/// <summary>
		/// ResetAll closes and nulls all three before each rebuild, and every other method treats
		/// null as "Not configured".
		/// </summary>
		public TcpListener TcpListener { get; set; }
		public TcpClient TcpClient { get; set; }
		public UdpClient UdpClientOrListener { get; set; }

		/// <summary>Dispose.</summary>
		protected override void Dispose( bool disposing )
		{
			// The flag makes a second Dispose call return at once, and the finally block makes
			// sure the base class is disposed on the first call even if the local part throws.
			if( _disposed )
				return;
			try
			{
				if( disposing )
				{
				}

				_disposed = true;
			}
			finally
			{
				base.Dispose( disposing );
			}
		} private bool _disposed = false;

		/// <summary>
		/// This is static and shared by every IPPort; each constructor sets it back to three
		/// seconds, so a value set earlier is overwritten whenever another port is created.
		/// </summary>
		public static TimeSpan ConnectTimeout { get; set; }

		#endregion Configuration
		#region Constructor

		public IPPort()
		{
			// Assigning through the property subscribes to settings changes and applies the
			// default configuration.
			Configuration = new IPPortConfiguration();
			ConnectTimeout = TimeSpan.FromSeconds( 3 );
		} private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger( typeof( IPPort ) );

		/// <summary>Returns port description.</summary>
		public override string ToString() => Description;

		#endregion Constructor
		#region Description

		public override string Description => Configuration.GetDescription();
		public override string DescriptionShort => Configuration.GetDescriptionShort();

		#endregion Description
		#region Port mechanism

		protected override bool EqualsPort( IComPort other )
		{
			// A port of another kind never matches; two IP ports match when their descriptions
			// agree ignoring case, so two separate objects whose configurations give the same
			// description text count as the same port.
			var otherIP = other as IPPort;
			if( otherIP == null )
				return false;
			// Networks only look at the properties, because IPPort object per device (even different service port)
			// will never be the same instance.
			if( Description.EqualsCaseInsensitive( otherIP.Description ) )
				return true;
			return false;
		}

		protected override void InternalTick( long tickCnt )
		{
			// Work happens only on every tenth tick, e.g. tick counts 0, 10 and 20, and only while
			// the port should be open; failures are logged and not rethrown, so one bad check does
			// not stop later ticks.
			if( ShouldBeOpen && tickCnt % (10) == 0 ) // 1000/100ms
			{
				// Check connection status etc.
				try
				{
					CheckTick();
				}
				catch( Exception ex )
				{
					_logger.Error( "Tick failed: " + ex.FlatMessage() );
				}
			}
		}

		/// <summary>Initializes port.</summary>
		protected override void InitInternal( ComPortConfiguration configuration )
		{
			// Anything other than an IPPortConfiguration is rejected. The property assignment
			// already applies it once and this call applies it again, each under the general
			// lock and finished before Open can run.
			var cast = configuration as IPPortConfiguration;
			if( cast == null )
				throw new Exception( "No or invalid configuration given!" );
			Configuration = cast;
			TryApplyConfiguration();
		}

		/// <summary>Closes and forgets all accepted clients.</summary>
		private void CloseConnectedClients()
		{
			lock( _generalLock )
			{
				if( _connectedClients == null )
					return;
				foreach( var client in _connectedClients )
					client.Close();
				_connectedClients.Clear();
			}
		}

		/// <summary>Resets all underlying objects.</summary>
		private void ResetAll()
		{
			// Close accepted clients.
			CloseConnectedClients();

			// Stop listener.
			if( TcpListener != null )
			{
				// Each object is nulled after it is closed, so later checks report the port as not
				// configured until ApplyConfiguration creates a new one.
				TcpListener.Stop();
				TcpListener = null;
			}

			// Close client.
			if( TcpClient != null )
			{
				TcpClient.Close();
				TcpClient = null;
			}

			// Close UDP client.
			if( UdpClientOrListener != null )
			{
				UdpClientOrListener.Close();
				UdpClientOrListener = null;
			}
		}

		/// <summary>Tries to apply configuration now, may cause errors, you'll be notified by status change.</summary>
		private void TryApplyConfiguration()
		{
			try
			{
				// The rebuild runs on the calling thread, so sockets are ready and any error is
				// caught before the settings handler returns.
				ApplyConfiguration();
			}
			catch( Exception ex )
			{
				LatestState = PortState.ConfigurationError( ex );
			}
		}

		/// <summary>Tries to apply configuration now, may cause errors, you'll be notified by status change.</summary>
		private void ApplyConfiguration()
		{
			_logger.Debug( PortLogID + " - Applying port configuration..." );
			// The general lock keeps the tick from accepting or reading on sockets while they are
			// being closed and replaced.
			lock( _generalLock )
			{
				// Cleanup open connections etc.
				ResetAll();

				// We can apply common things now.
				KeepAlive = Configuration.KeepAlive;

				#region Apply port configuration, prepare socket

				// And now apply connection-specific configuration.
				switch( Configuration.PortType )
				{
				case IPPortTypes.None:
					break;

				case IPPortTypes.TCPWaiting:
					if( Configuration.LocalPort == null )
						throw new IXNODEXException( Resources.ConfigurationInvalid );
					// The listener binds to the configured local address, or to all interfaces
					// when none is set; it is only created here and starts listening in
					// OpenInternal.
					TcpListener = new TcpListener( (IPAddress)( Configuration.LocalIPAddress ?? (IPAddressXml)IPAddress.Any ), Configuration.LocalPort.Value );
					TcpListener.Server.ReceiveTimeout = 10;
					// Non-blocking mode, together with the Pending check in TryAcceptClient, keeps
					// the tick from stalling while no client is connecting.
					TcpListener.Server.Blocking = false;
					break;

				case IPPortTypes.TCPConnecting:
					// The destination is only checked here; the client socket is created later by
					// TryTCPConnectIfNotYetAsync.
					if( Configuration.DestinationHostOrIPAddress == null )
						throw new IXNODEXException( Resources.ConfigurationInvalid );
					if( Configuration.DestinationPort == null )
						throw new IXNODEXException( Resources.ConfigurationInvalid );
					break;

				case IPPortTypes.UDPWaiting:
				case IPPortTypes.UDPConnecting:
					if( Configuration.LocalPort == null )
						throw new IXNODEXException( Resources.ConfigurationInvalid );
					// Both UDP modes bind a fresh socket to the local port now, so datagrams that
					// arrive before the port is opened are already buffered.
					EnsureUdpClientOrListener( true );
					break;

				default:
					throw new Exception( "Unknown IP port type." );
				}

				#endregion Apply port configuration, prepare socket
			}
		}

		/// <summary>Makes sure we have UDP listener. If not, tries to create one.</summary>
		private void EnsureUdpClientOrListener( bool forceNew )
		{
			try
			{
				// An existing socket is kept unless forceNew is set; any exception while checking
				// it falls through to creating a new one.
				if( UdpClientOrListener != null && UdpClientOrListener.Client != null && !forceNew )
					return;
				// ReSharper disable once EmptyGeneralCatchClause
			}
			catch
			{
			}
			// Construct new UDP port.
			if( Configuration.LocalPort != null )
				UdpClientOrListener = new UdpClient( Configuration.LocalPort.Value );
			else
				UdpClientOrListener = new UdpClient();
			// The timeouts are in milliseconds: 15 s for sends and 1 s for receives.
			UdpClientOrListener.Client.SendTimeout = 15000;
			UdpClientOrListener.Client.ReceiveTimeout = 1000;
		}

		protected override ComPortConfiguration GetConfigurationInternal() => Configuration;

		/// <summary>Opens port, you'll be notified of errors via the Error event.</summary>
		protected override PortState OpenInternal()
		{
			_logger.Debug( PortLogID + " - Opening port..." );

			switch( Configuration.PortType )
			{
			// No port type specified.
			case IPPortTypes.None:
				return PortState.Error( Resources.NoPortTypeGiven );

			// Create and check the listener.
			case IPPortTypes.TCPWaiting:
				if( TcpListener == null )
					return PortState.Error( "Not configured." );
				// Start begins listening; clients are accepted later by the tick, so OK here means
				// listening, not connected.
				TcpListener.Start();
				return PortState.OK();

			case IPPortTypes.TCPConnecting:
				// The caller is blocked until the connect attempt ends. A timeout or a missing
				// destination port leaves TcpClient null ("Not configured."), while a refused
				// connection leaves a client that is not connected ("ConnErr").
				Task.Run( () => TryTCPConnectIfNotYetAsync() ).Wait();
				if( TcpClient == null )
					return PortState.Error( "Not configured." );
				return TcpClient.Connected ? PortState.OK() : PortState.Error( "ConnErr" );

			// Do nothing for WAITING.
			case IPPortTypes.UDPWaiting:
				if( UdpClientOrListener == null )
					return PortState.Error( "Not configured." );
				return PortState.OK();

			// Initializing UDP connection does nothing special.
			case IPPortTypes.UDPConnecting:
				// A connecting UDP port needs its destination only when it sends, so opening
				// succeeds even without a socket; CheckInternal creates one if it is missing.
				return PortState.OK();

			default:
				throw new Exception( "Unknown IP port type." );
			}
		}

		/// <summary>Tries to connect over TCP if it's disconnected. You should call port's <see cref="CheckInternal"/> regularly or this will never run. This does nothing for UDP.</summary>
		private async Task TryTCPConnectIfNotYetAsync()
		{
			// If we're already connected, quit.
			if( TcpClient != null )
			{
				// A client is kept only when its socket exists and reports Connected; any other
				// client, including one whose Connected check throws, is closed and replaced.
				if( TcpClient.Client != null )
				{
					try
					{
						// Client is in state of connected.
						if( TcpClient.Connected )
							return;
					}
					catch( Exception )
					{
					}
				}

				// It was a connected client.
				try
				{
					TcpClient.Close();
				}
				catch
				{
				}

				TcpClient = null; // drop the old client
			}

			// No destination port set, quit.
			if( ! Configuration.DestinationPort.HasValue )
			{
				return;
			}

			// (Re-)create client as needed.
			if( TcpClient == null )
			{
				_logger.Debug( PortLogID + " - Creating port and connecting..." );
				TcpClient = new TcpClient();
				TcpClient.Client.Blocking = false;
			}
			_logger.Debug( PortLogID + " - (Re-)connecting to port..." );

			// (Re-)connect to remote TCP port.
			var port = Configuration.DestinationPort.Value; // don't query too often, could change in between
			try
			{
				// Blocking is switched on for the connect and back off in the finally block, so
				// later Send and Receive calls on this socket return without waiting.
				TcpClient.Client.Blocking = true;

				using( var cts = new System.Threading.CancellationTokenSource( ConnectTimeout ) )
				{
					var connectTask = TcpClient.ConnectAsync( Configuration.DestinationHostOrIPAddress, port );

					// The connect races a delay of ConnectTimeout. With the default 3 s, a host
					// that never answers lets the delay win; the client is then closed and nulled,
					// and the TimeoutException is only logged by the catch below.
					var completedTask = await Task.WhenAny( connectTask, Task.Delay( ConnectTimeout, cts.Token ) );
					if( completedTask != connectTask )
					{
						// Timeout occurred; abort the connection attempt.
						TcpClient.Close();
						TcpClient = null;
						throw new TimeoutException( "Connection attempt timed out." );
					}

					// Awaiting the finished connect task rethrows its failure, such as a refused
					// connection, into the catch.
					await connectTask;
				}
			}
			catch( Exception ex )
			{
				// Failures are logged and not rethrown, so callers judge the result only by
				// TcpClient being null or connected.
				_logger.Error( "Could not connect to " + Configuration.DestinationHostOrIPAddress + ":" + Configuration.DestinationPort + ": " + ex.FlatMessage() );
			}
			finally
			{
				if( TcpClient != null && TcpClient.Client != null )
					TcpClient.Client.Blocking = false;
			}
		}

		/// <summary>Closes port, you'll be notified of errors via the Error event.</summary>
		protected override Result CloseInternal()
		{
			_logger.Debug( PortLogID + " - Closing port..." );

			// Closing leaves the objects assigned; only ResetAll in ApplyConfiguration sets them
			// to null.
			switch( Configuration.PortType )
			{
			// No port type specified.
			case IPPortTypes.None:
				return Result.Success();

			// Stop the listener.
			case IPPortTypes.TCPWaiting:
				if( TcpListener != null )
					TcpListener.Stop();
				CloseConnectedClients();
				return Result.Success();

			// Terminate the connection.
			case IPPortTypes.TCPConnecting:
				if( TcpClient != null )
					TcpClient.Close();
				return Result.Success();

			// Terminate the UDP.
			case IPPortTypes.UDPWaiting:
			case IPPortTypes.UDPConnecting:
				if( UdpClientOrListener != null )
					UdpClientOrListener.Close();
				return Result.Success();

			default:
				throw new Exception( "Unknown IP port type." );
			}
		}

		/// <summary>Checks that port is available. You don't need to call this to open port, you may call it to verify port at any time.</summary>
		protected override PortState CheckInternal()
		{
			switch( Configuration.PortType )
			{
			// No port type specified.
			case IPPortTypes.None:
				return PortState.Error( Resources.NoPortTypeGiven );

			// Server listens for connection.
			case IPPortTypes.TCPWaiting:
				if( TcpListener == null )
					return PortState.Error( "Not configured." );
				if( ! TcpListener.Server.IsBound ) // do not use Active, that is the client thing
					return OpenInternal(); // reopens the port, has no other consequences
				return PortState.OK();

			// Connects to server.
			case IPPortTypes.TCPConnecting:
				// This is the same blocking reconnect as in OpenInternal, so each check of a
				// dropped link tries to connect again.
				lock( _generalLock )
					Task.Run( () => TryTCPConnectIfNotYetAsync() ).Wait();
				if( TcpClient == null )
					return PortState.Error( "Not configured." );

				// When KeepAlive is on, every check sends KeepAliveBytes to the device. The send
				// result is ignored, and only the connection state decides the returned state.
				if( KeepAlive )
					SendInternal( KeepAliveBytes );

				return TcpClient.Connected ? PortState.OK() : PortState.Error( "ConnErr" );

			// We don't really use IP, we just make sure port's open. That's all.
			case IPPortTypes.UDPWaiting:
				if( UdpClientOrListener == null )
					return PortState.Error( "Not configured." );
				// A socket is created only if the current one is missing, unlike the forced
				// rebuild in ApplyConfiguration.
				EnsureUdpClientOrListener( false );
				return PortState.OK();

			// We don't really use IP, we just make sure port's open. That's all.
			case IPPortTypes.UDPConnecting:
				// There is no null check here because EnsureUdpClientOrListener creates the socket
				// when it is missing.
				EnsureUdpClientOrListener( false );
				return PortState.OK();

			default:
				throw new Exception( "Unknown IP port type." );
			}
		}

		/// <summary>Used for keep-alive message which device might have used to determine if the program is still alive.</summary>
		public readonly byte[] KeepAliveBytes = new byte[1]; // byte(0)

		/// <summary>Sends data over the port. Errors are returned in the result.</summary>
		protected override Result SendInternal( byte[] bytes )
		{
			_logger.Debug( PortLogID + " - Sending over port..." );

			switch( Configuration.PortType )
			{
			// No port type specified.
			case IPPortTypes.None:
				return Result.Error( "No port type given." );

			// Waiting on TCP.
			case IPPortTypes.TCPWaiting:
				if( TcpListener == null )
					return Result.Error( "Not configured." );
				// A listening port sends to every client it has accepted, not to one destination.
				return SendToConnectedClients( bytes );

			// Sending over TCP.
			case IPPortTypes.TCPConnecting:
				// Each send first reconnects if needed, and can block for up to ConnectTimeout.
				lock( _generalLock )
					Task.Run( () => TryTCPConnectIfNotYetAsync() ).Wait();
				if( TcpClient == null )
					return Result.Error( "Not configured." );
				if( ! TcpClient.Connected )
					return Result.Error( "No connection." );
				try
				{
					// Any positive byte count counts as success.
					var sent = TcpClient.Client.Send( bytes);
					if( sent > 0 )
						return Result.Success();
					else
						return Result.Error( "TCP send error" );
				}
				catch( Exception ex )
				{
					return Result.Error( "TCP send error: " + ex.Message );
				}

			// Sending/waiting over UDP.
			case IPPortTypes.UDPWaiting:
			case IPPortTypes.UDPConnecting:
				if( UdpClientOrListener == null )
					return Result.Error( "Not configured." );
				try
				{
					// Both UDP modes send to the destination in the configuration. If
					// DestinationPort is missing, .Value throws, and the catch returns that as a
					// send error.
					var sent = UdpClientOrListener.Send( bytes, bytes.Length, Configuration.DestinationHostOrIPAddress, Configuration.DestinationPort.Value );
					if( sent > 0 )
						return Result.Success();
					else
						return Result.Error( "UDP send error" );
				}
				catch( Exception ex )
				{
					return Result.Error( "UDP send error: " + ex.Message );
				}

			default:
				throw new Exception( "Unknown IP port type." );
			}
		}

		/// <summary>Sends to all connected clients. Returns an error when no client is connected or all sends failed.</summary>
		private Result SendToConnectedClients( byte[] bytes )
		{
			if( _connectedClients == null )
				return Result.Error( "No client connected." );
			// The general lock keeps the tick from changing the list while it is iterated.
			lock( _generalLock )
			{
				if( ! _connectedClients.SafeAny() )
					return Result.Error( "No client connected." );
				var anyError = 0;
				var anySuccess = 0;
				foreach( var client in _connectedClients )
				{
					try
					{
						// anyError counts attempts and anySuccess counts sends that did not throw,
						// so the error comes back only when every attempt threw; e.g. three
						// clients that all throw give "All 3 sends failed."
						++anyError;
						var sent = client.Send( bytes );
						++anySuccess;
					}
					catch( Exception )
					{
					}
				}
				if( anyError > 0 && anySuccess == 0 )
					return Result.ErrorFormat( "All {0} sends failed.", anyError );
			}
			return Result.Success();
		}

		/// <summary>Called regularly to determine port state for sending.</summary>
		private PortState CheckTick()
		{
			RawData data = null;

			switch( Configuration.PortType )
			{
			// No port type specified.
			case IPPortTypes.None:
				return PortState.Error( Resources.NoPortTypeGiven );

			// Check listener and accept clients.
			case IPPortTypes.TCPWaiting:
				if( TcpListener == null )
					return PortState.Error( "Not configured." );
				lock( _generalLock )
				{
					// Accepting and reading share the general lock, so a rebuild cannot close the
					// listener in the middle.
					TryAcceptClient();
					ReadClients();
				}
				return PortState.OK();

			// Attempt connection each tick as needed, then check connected.
			case IPPortTypes.TCPConnecting:
				lock( _generalLock )
				{
					// This reconnects on the tick when the link is down, and can block the tick
					// for up to ConnectTimeout.
					Task.Run( () => TryTCPConnectIfNotYetAsync() ).Wait();
					if( TcpClient == null )
					{
						return PortState.Error( "Not configured." );
					}
					if( TcpClient == null || ! TcpClient.Connected )
					{
						return PortState.Error( "ConnErr" );
					}
					// At most 255 bytes are read per tick into this port's own buffer, and the
					// rest waits for the next check; a failed Receive leaves br at 0, so nothing
					// is reported. The data is raised only after the lock is released.
					if( TcpClient.Client.Available > 0 )
					{
						var br = 0;
						try
						{
							br = TcpClient.Client.Receive( _recvBuffer );
						}
						catch( Exception )
						{
						}
						if( br > 0 )
						{
							data = new RawData( _recvBuffer, br );
						}
					}
				}
				if( data != null )
					OnDataReceived( data );

				return PortState.OK();

			case IPPortTypes.UDPWaiting:
			case IPPortTypes.UDPConnecting:
				if( UdpClientOrListener == null )
					return PortState.Error( "Not configured." );
				try
				{
					// Every waiting datagram is drained, one Receive per datagram, and each is
					// raised after the lock is left.
					while( UdpClientOrListener.Available > 0 )
					{
						data = null;
						lock( _generalLock )
						{
							// The endpoint is a required ref argument; Receive replaces it with
							// the sender's endpoint, which is not used afterwards.
							var from = new IPEndPoint( IPAddress.Any, 11000 );
							byte[] received = null;
							try
							{
								received = UdpClientOrListener.Receive( ref from );
							}
							catch( Exception )
							{
							}
							if( received != null && received.Length > 0 )
							{
								// Notify with no destination = all ports.
								data = new RawData( received );
							}
						}
						if( data != null )
							OnDataReceived( data );
					}
				}
				catch( Exception ex )
				{
					// Errors are logged at info level, and the returned state stays OK.
					_logger.Info( "IP Port - error: " + ex.FlatMessage() );
				}
				return PortState.OK();

			default:
				throw new Exception( "Unknown IP port type." );
			}
		}

		/// <summary>Accepts so far unknown clients as they become pending.</summary>
		private void TryAcceptClient()
		{
			// Pending makes AcceptSocket return at once. At most one new client is accepted per
			// tick, e.g. three clients that connect together are all added after three checks.
			if( ! TcpListener.Pending() )
				return;
			var accepted = TcpListener.AcceptSocket();
			if( accepted == null )
				return;
			_logger.Debug( PortLogID + " - Accepted client: " + accepted.RemoteEndPoint?.ToString() );
			// The list is created only when the first client is accepted, which is why other code
			// checks it for null.
			if( _connectedClients == null )
				_connectedClients = new List<Socket>();
			_connectedClients.Add( accepted );
		}

		/// <summary>Reads from connected clients.</summary>
		private void ReadClients()
		{
			if( _connectedClients == null )
				return;
			// Only sockets with data waiting are read, each into a fresh 8192-byte buffer. A
			// Receive that throws ends reading for this tick; InternalTick logs the error.
			foreach( var client in _connectedClients.ToArray() )
			{
				if( client.Available == 0 )
				{
					// Readable with nothing waiting means the peer has closed the connection.
					if( client.Poll( 0, SelectMode.SelectRead ) && client.Available == 0 )
					{
						_connectedClients.Remove( client );
						client.Close();
					}
					continue;
				}
				var buf = new byte[ 8192 ];
				var read = client.Receive( buf );
				if( read > 0 )
				{
					var data = new RawData( buf, read );
					_logger.Debug( PortLogID + " - Received data from " + client.RemoteEndPoint?.ToString() + ": " + data );
					OnDataReceived( data );
				}
			}
		}

		public const int DefaultListenPort = 1844;
		protected List<Socket> _connectedClients; // guarded by lock
		private byte[] _recvBuffer = new byte[ 255 ]; // DON'T use shared common buffer! It will get overwritten by some other device while being read.

		#endregion Port mechanism
	}
}
