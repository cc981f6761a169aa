/*
 * Reads an OPUS 10 through the packet protocol of OPUSOldBaseReader. Before the first value it
 * sends "?S" and waits for the base to report the device ID through OnDetectedOpus. It then asks
 * for channel 1 as temperature and channel 2 as humidity, passing LowValue and HighValue to
 * GetCurrentValue, and keeps the ID so later reads skip the query.
 */
using log4net;
using System;

namespace IXNODEX.Com.Environment
{
	public class OPUS10ReaderA : OPUSOldBaseReader 
	{
		public const double LowValue = -20.0;
		public const double HighValue = 50.0;

		int? _opusCANID = null;

		public OPUS10ReaderA(IXNODEX.SerialComPort port) : base(port)
		{
		}

		protected override void OnDetectedOpus(int opusID)
		{
			_logger.Info("Detected OPUS10 ID=" + opusID);
			_opusCANID = opusID;

			base.OnDetectedOpus(opusID);
		}

		protected void RequestOpusID()
		{
			// Cleared first, so a reply-less query leaves no stale ID behind.
			_opusCANID = null;
			if (!StartPacket(true))
				return;

			AppendString("?S");
			SendChecksummed();

			// Set after sending so that the wait in GetChannelValue sees the status change.
			_status = StatusType.OnlineWaitingForAckS;
		}

		public override string SensorTypeName => "OPUS 10A";

		public override double? GetTemperature()
		{
			return GetChannelValue(1);
		}

		public override double? GetRelHumidity()
		{
			return GetChannelValue(2);
		}

		protected double? GetChannelValue(int channel)
		{
			if (!_opusCANID.HasValue)
			{
				RequestOpusID();
				if (!WaitForStatusChangeForSomeTime())
				{
					_logger.Error("No answer for OPUS ID within time.");
					return null;
				}
			}
			// The wait can end on a status change that did not deliver an ID.
			if (!_opusCANID.HasValue)
			{
				_logger.Error("No OPUS CAN ID known.");
				return null;
			}

			return GetCurrentValue(_opusCANID.Value, channel, LowValue, HighValue);
		}

		private static ILog _logger = log4net.LogManager.GetLogger(typeof(OPUS10ReaderA));
	}
}
