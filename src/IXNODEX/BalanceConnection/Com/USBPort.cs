/*
 * Abstract base for USB ports. It supplies fixed description texts and a dispose override that
 * only guards against repeated disposal before passing on to ComPort.
 */
namespace IXNODEX.BalanceConnection.Com
{
	public abstract class USBPort : ComPort, IUSBPort
	{
		#region IDescribeable

		public override string Description
		{
			get { return "USB Port"; }
		}

		public override string DescriptionShort
		{
			get { return this.Description; }
		}

		#endregion


		#region Dispose pattern

		private bool _disposed = false;

		protected override void Dispose(bool disposing)
		{
			if (_disposed) return;
			try
			{
				if (disposing)
				{
					// free managed resources
				}
				// free unmanaged resources
				_disposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion
	}
}
