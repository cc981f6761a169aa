/*
 * Base class for commands that act on an Excel output port. It takes the port either from the
 * context or from an instance found by the ExcelInstanceID argument. The command fails when no
 * port is found; otherwise it hands the context to the port before running the subclass's Excel
 * logic.
 */
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Output;
using log4net;

namespace IXNODEX.BalanceConnection
{
	public abstract class ExcelBaseCommand : BCCommand
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(ExcelBaseCommand));


		protected abstract IBCCommandResult ExecuteInternalExcel();

		/// <summary>
		/// Three cases. If the context port is Excel and its ID equals ExcelInstanceID, that port
		/// is used. If the context port is not Excel, or a different ID is given, the port comes
		/// from the instance lookup, or is null when none is found. If the context port is Excel
		/// and no ID is given, the context port is used.
		/// </summary>
		public ExcelOutputPort ExcelPort
		{
			get
			{
				var port = Context.OutputPort as ExcelOutputPort;
				string instanceID = Arguments.GetString("ExcelInstanceID");
				if (port != null && !instanceID.IsNullOrWhitespace() && instanceID.SafeEquals(port.ID.ToString()))
				{
					return port;
				}
				else if (port == null || !instanceID.IsNullOrWhitespace())
				{
					var inst = ExcelInstanceManager.getInstance(Arguments.GetString("ExcelInstanceID"));
					if (inst == null) return null;
					port = inst.ExcelOutputPort;
					return inst.ExcelOutputPort;
				}
				else
				{
					if (!(Context.OutputPort is ExcelOutputPort) && Arguments.GetString("ExcelInstanceID").IsNullOrWhitespace())
					{
						_logger.Info("Executing Excel - SetCell : Excel instance ID must be defined for Non - excel output method or trigger");
					}
					return port;
				}
				
			}
		}

		protected sealed override IBCCommandResult ExecuteInternal()
		{
			// ExcelPort is resolved again on each read, so the null check and the assignment each
			// repeat the lookup.
			if (ExcelPort == null) return BCCommandResult.Failed("No Excel output port.");
			ExcelPort.CurrentCommandContext = Context;
			return ExecuteInternalExcel();
		}
	}
}
