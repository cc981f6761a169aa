using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using IXNODEX.GUI;

namespace IXNODEX.BalanceConnection.Triggers
{
	/// <summary>
	/// Fires every IntervalMs while the time of day is between StartTime and EndTime (both
	/// included) on one of the Weekdays (none: every day). With a key (KeyDesc) the timer waits
	/// for that key, and each press starts or stops it; without one it runs from the start. With
	/// AutoStopTimerEnabled it stops by itself AutoStopTimeLimit ms after it was started. Its
	/// hotkey values are kept in BackupHotKeySettings while the trigger is a timer. Like the triggers
	/// list, it runs only when IsSetupCorrectly (an interval over 10 ms and something to run).
	/// </summary>
	public class TimerTrigger : BCTriggerBase
	{
		private System.Threading.Timer _timer;
		private DateTime _startedAt;
		private int _firing;
		private DateTime _lastFired;

		public int IntervalMs { get; set; } = 1000;
		[XmlIgnore]
		public TimeSpan? StartTime { get; set; }
		[XmlIgnore]
		public TimeSpan? EndTime { get; set; }
		[XmlElement("StartTime")]
		public string StartTimeXml { get => StartTime.HasValue ? XmlConvert.ToString(StartTime.Value) : null; set => StartTime = value == null ? (TimeSpan?)null : XmlConvert.ToTimeSpan(value); }
		[XmlElement("EndTime")]
		public string EndTimeXml { get => EndTime.HasValue ? XmlConvert.ToString(EndTime.Value) : null; set => EndTime = value == null ? (TimeSpan?)null : XmlConvert.ToTimeSpan(value); }
		public List<DayOfWeek> Weekdays { get; set; } = new List<DayOfWeek>();
		/// <summary>
		/// The key that starts and stops the timer.
		/// </summary>
		public string KeyDesc { get; set; }
		public bool MarkTimerKeyDownAsHandled { get; set; }
		public bool AutoStopTimerEnabled { get; set; }
		public long AutoStopTimeLimit { get; set; }
		public HotkeyTrigger BackupHotKeySettings { get; set; }

		[XmlIgnore]
		public bool IsRunning => _timer != null;
		public override bool IsActive => Enabled && IsRunning && IsInTimeWindow(DateTime.Now);
		public override string Description => "Timer " + Helper.Dates.MillisecondsToTimeString(IntervalMs);
		public override bool IsSetupCorrectly => base.IsSetupCorrectly && IntervalMs > 10;

		public bool IsInTimeWindow(DateTime now)
		{
			return (Weekdays == null || Weekdays.Count == 0 || Weekdays.Contains(now.DayOfWeek))
				&& now.TimeOfDay >= (StartTime ?? TimeSpan.Zero) && now.TimeOfDay <= (EndTime ?? TimeSpan.FromDays(1));
		}

		public override void Initialize()
		{
			base.Initialize();
			UserActivityHook.KeyDown -= UserActivityHook_KeyDown;
			UserActivityHook.KeyDown += UserActivityHook_KeyDown;
			if (string.IsNullOrWhiteSpace(KeyDesc)) Start(); else Stop();
		}

		public override void Close()
		{
			UserActivityHook.KeyDown -= UserActivityHook_KeyDown;
			Stop();
			base.Close();
		}

		public void Start()
		{
			Stop();
			if (!IsSetupCorrectly) return;
			_startedAt = DateTime.Now;
			_timer = new System.Threading.Timer(Tick, null, Math.Max(IntervalMs, 1), Math.Max(IntervalMs, 1));
		}

		public void Stop()
		{
			_timer?.Dispose();
			_timer = null;
		}

		private void Tick(object state)
		{
			if (AutoStopTimerEnabled && (DateTime.Now - _startedAt).TotalMilliseconds >= AutoStopTimeLimit)
			{
				Stop();
				return;
			}
			// Ticks that queued up while the thread pool was busy come at once: only the first fires.
			var now = DateTime.Now;
			if (!Enabled || _timer == null || !IsInTimeWindow(now) || (now - _lastFired).TotalMilliseconds < IntervalMs / 2 || Interlocked.Exchange(ref _firing, 1) == 1) return;
			_lastFired = now;
			try { Trigger(false, false); }
			finally { _firing = 0; }
		}

		private void UserActivityHook_KeyDown(object sender, KeyEventArgs e)
		{
			if (!Enabled || !HotkeyTrigger.IsKey(KeyDesc, e.KeyData)) return;
			if (MarkTimerKeyDownAsHandled) e.Handled = true;
			if (IsRunning) Stop(); else Start();
		}

		/// <summary>
		/// A hotkey trigger doing what this trigger does, with the hotkey values kept in
		/// BackupHotKeySettings, and this trigger as its backup timer settings.
		/// </summary>
		public HotkeyTrigger CreateHotKey()
		{
			var hotkey = BackupHotKeySettings ?? new HotkeyTrigger();
			BackupHotKeySettings = null;
			CopyTo(hotkey);
			hotkey.BackupTimerSettings = this;
			return hotkey;
		}
	}
}
