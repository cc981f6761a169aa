/*
 * Provides an in-memory port with no device behind it: opening, closing, checking and sending
 * always succeed without doing anything. Incoming data appears only when outside code calls
 * ReceiveData, which passes it straight to OnDataReceived. The text overload first wraps the
 * string, with the given encoding, into RawData.
 */
using System;
using System.Text;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.Com;

namespace IXNODEX.BalanceConnection.Com
{
	/// <summary>Special port used to "receive" data manually for networks which can only send.</summary>
	public class DummyInputPort : ComPort, IDummyInputPort
	{
		#region Description

		public override string Description => "Dummy Port";
		public override string DescriptionShort => "Dummy Port";

		#endregion Description
		#region Port mechanism

		protected override bool EqualsPort( IComPort other )
		{
			// Reference equality: a dummy port equals only itself, never another DummyInputPort.
			return this == other;
		}

		/// <summary>Dispose.</summary>
		protected override void Dispose( bool disposing )
		{
			// A second Dispose call returns at once, and the base class is disposed in the finally
			// block on the first call.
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

		protected override void InitInternal( ComPortConfiguration configuration )
		{
		}

		protected override PortState OpenInternal()
		{
			return PortState.OK();
		}

		protected override Result CloseInternal()
		{
			return Result.Success();
		}

		protected override PortState CheckInternal()
		{
			return PortState.OK(); // nothing to test, this is in-memory port
		}

		protected override Result SendInternal( byte[] bytes )
		{
			return Result.Success(); // no destination device for this port, just allow sending
		}

		/// <summary>Must be called from outside manually as there's no receive functionality.</summary>
		public void ReceiveData( string data, Encoding encoding )
		{
			ReceiveData( new RawData( data, encoding ) );
		}

		/// <summary>Must be called from outside manually as there's no receive functionality.</summary>
		public void ReceiveData( RawData data )
		{
			OnDataReceived( data );
		}

		/// <summary>
		/// A new, empty configuration is returned on each call, because this port keeps no settings
		/// of its own.
		/// </summary>
		protected override ComPortConfiguration GetConfigurationInternal() => new ComPortConfiguration();

		protected override void InternalTick( long tickCnt )
		{
			// nothing
		}

		private Random _random = new Random();

		#endregion Port mechanism
	}
}
