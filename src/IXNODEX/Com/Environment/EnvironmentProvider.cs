/*
 * Polls environment sensors on a below-normal-priority background thread that Start launches.
 * While no sensor is current, each pass walks the candidate list under the lock and adopts the
 * first reader that returns both temperature and humidity, sleeping one second between passes.
 * Once a reader is adopted, only it is read, every CheckInterval. One failure counter, reset only
 * by a success, clears the readings and closes the reader after three failures, and drops the
 * reader after ten so detection starts over.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Threading;

namespace IXNODEX.Com.Environment
{
	public class EnvironmentProvider
	{
		public TimeSpan CheckInterval { get; private set; }
		Thread _backgroundReader;
		public IEnumerable<SensorReader> PossibleSensorReaders { get { return _possibleSensorReaders; } }
		List<SensorReader> _possibleSensorReaders;

		/// <summary>
		/// Held for the whole read or detect step of each pass and by Add, Remove and Clear, so the
		/// candidate list is not changed in the middle of a scan.
		/// </summary>
		object _lock = new object();
		/// <summary>
		/// Counts consecutive failures across whichever readers were tried; a drop does not reset
		/// it, so a candidate that fails right after a drop is closed on its first failure.
		/// </summary>
		int _failsSinceLastRead = 0;

		public EnvironmentProvider(TimeSpan checkInterval)
		{
			_possibleSensorReaders = new List<SensorReader>();

			_backgroundReader = new Thread(BackgroundReaderMain);
			_backgroundReader.Name = "IXNODEX.EnvironmentProvider";
			_backgroundReader.IsBackground = true;
			_backgroundReader.Priority = ThreadPriority.BelowNormal;
			CheckInterval = checkInterval;
		}

		public void Start()
		{
			if (_backgroundReader.IsAlive)
				return;

			_backgroundReader.Start();
		}

		public void Stop()
		{
			_backgroundReader.Abort();
		}

		public SensorReader CurrentSensorReader { get; private set; }

		public string CurrentSensorTypeName
		{
			get
			{
				if (CurrentSensorReader == null)
					return null;
				return CurrentSensorReader.SensorTypeName;
			}
		}

		public DateTime? LastReadout { get; private set; }
		public double? Temperature { get; private set; }
		public double? Humidity { get; private set; }
		public string Serial { get; private set; }

		public void ClearPossibleSensorReaders()
		{
			lock (_lock)
			{
				_possibleSensorReaders.Clear();
			}
		}

		public void RemovePossibleSensorReader(SensorReader sensorReader)
		{
			lock (_lock)
			{
				_possibleSensorReaders.Remove(sensorReader);
			}
		}

		public void AddPossibleSensorReader(SensorReader sensorReader)
		{
			lock (_lock)
			{
				_possibleSensorReaders.Add(sensorReader);
			}
		}

		private void BackgroundReaderMainSafe(object o)
		{
			while (true)
			{
				// This snapshot, taken before the lock, also picks the sleep: in the pass that
				// finds a sensor it is still null, so that pass sleeps one second and later passes
				// use CheckInterval.
				var currentSensorReader = CurrentSensorReader;
				lock (_lock)
				{
					if (currentSensorReader != null)
					{
						_logger.Info("Try reading current environment sensor: " + CurrentSensorReader);
						if (!TryReadSensorReader(currentSensorReader))
						{
							// TryReadSensorReader has already incremented the counter, so the
							// eleventh straight failure drops the reader after the fourth has
							// cleared the readings.
							if (_failsSinceLastRead > 10)
							{
								CurrentSensorReader = null;
								// Cleared so that TryReadSensorReader fetches the serial again
								// from the next reader adopted.
								Serial = null;
							}
						}
					}
					else
					{
						foreach (var sensorReader in PossibleSensorReaders)
						{
							_logger.Info("Try detecting environment sensor: " + sensorReader);
							if (TryReadSensorReader(sensorReader))
							{
								CurrentSensorReader = sensorReader;
								_logger.Info("Found environment sensor: " + CurrentSensorReader);
								break;
							}
						}
					}
				}

				if (currentSensorReader == null)
					Thread.Sleep(1000);
				else
					Thread.Sleep(CheckInterval);
			}
		}

		private void BackgroundReaderMain(object o)
		{
			try
			{
				BackgroundReaderMainSafe(o);
			}
			catch (Exception e)
			{
				_logger.Error("BackgroundReaderMain crashed:\n\n" + e.Flatten());
				// Logged and rethrown, so the polling loop ends for good.
				throw;
			}
		}

		private bool TryReadSensorReader(SensorReader sensorReader)
		{
			double? t, h;
			try
			{
				t = sensorReader.GetTemperature();
				h = sensorReader.GetRelHumidity();

				if (t == null || h == null)
				{
					if (++_failsSinceLastRead > 3)
					{
						Temperature = null;
						Humidity = null;
						sensorReader.Close(true);
					}
					return false;
				}

				_failsSinceLastRead = 0;
				Temperature = t;
				Humidity = h;
				LastReadout = DateTime.Now;
				// Asked only while Serial is empty, which after a drop means once per adopted
				// reader.
				if (Serial == null)
					Serial = sensorReader.GetDeviceSerial();
				return true;
			}
			catch (Exception e)
			{
				_logger.Error("Error reading SensorReader " + sensorReader.SensorTypeName + ": " + e.Message);
				if (++_failsSinceLastRead > 3)
				{
					Temperature = null;
					Humidity = null;
					sensorReader.Close(true);
				}
				return false;
			}
		}

		private static ILog _logger = LogManager.GetLogger(typeof(EnvironmentProvider));
	}
}
