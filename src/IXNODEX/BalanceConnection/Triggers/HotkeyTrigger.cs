using System;
using System.Windows.Forms;
using IXNODEX.GUI;

namespace IXNODEX.BalanceConnection.Triggers
{
	/// <summary>
	/// Fires when its key combination (KeyDesc, e.g. "Ctrl+Shift+F5") is pressed, as the global key
	/// hook (UserActivityHook) reports it. Its timer values are kept in BackupTimerSettings while the
	/// trigger is a hotkey, so the settings screen can switch between the two kinds.
	/// </summary>
	public class HotkeyTrigger : BCTriggerBase
	{
		public string KeyDesc { get; set; }
		/// <summary>
		/// The key press that fires the trigger is marked as handled, so it goes no further.
		/// </summary>
		public bool MarkKeyDownAsHandled { get; set; }
		public TimerTrigger BackupTimerSettings { get; set; }

		public override string Description => "Hotkey " + KeyDesc;
		public override bool IsSetupCorrectly => base.IsSetupCorrectly && !string.IsNullOrWhiteSpace(KeyDesc);

		public override void Initialize()
		{
			base.Initialize();
			UserActivityHook.KeyDown -= UserActivityHook_KeyDown;
			UserActivityHook.KeyDown += UserActivityHook_KeyDown;
		}

		public override void Close()
		{
			UserActivityHook.KeyDown -= UserActivityHook_KeyDown;
			base.Close();
		}

		private void UserActivityHook_KeyDown(object sender, KeyEventArgs e)
		{
			if (!Enabled || !IsKey(KeyDesc, e.KeyData)) return;
			if (MarkKeyDownAsHandled) e.Handled = true;
			Trigger(true, false);
		}

		/// <summary>
		/// True when the key description names this key combination (case does not matter).
		/// </summary>
		public static bool IsKey(string keyDesc, Keys keyData)
		{
			return !string.IsNullOrWhiteSpace(keyDesc) && GetKeyEventAsString(keyData).Equals(keyDesc, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The text form of a key combination: the modifiers as "Ctrl+", "Shift+", "Alt+" and then
		/// the key, e.g. "Ctrl+Shift+F5"; a modifier key pressed alone leaves the text ending in "+".
		/// </summary>
		public static string GetKeyEventAsString(Keys keyData)
		{
			var text = ((keyData & Keys.Control) != 0 ? "Ctrl+" : "") + ((keyData & Keys.Shift) != 0 ? "Shift+" : "") + ((keyData & Keys.Alt) != 0 ? "Alt+" : "");
			var key = keyData & Keys.KeyCode;
			switch (key)
			{
				case Keys.ControlKey: case Keys.LControlKey: case Keys.RControlKey:
				case Keys.ShiftKey: case Keys.LShiftKey: case Keys.RShiftKey:
				case Keys.Menu: case Keys.LMenu: case Keys.RMenu: case Keys.None:
					return text;
				default:
					return text + key;
			}
		}

		/// <summary>
		/// A timer trigger doing what this trigger does, with the timer values kept in
		/// BackupTimerSettings, and this trigger as its backup hotkey settings.
		/// </summary>
		public TimerTrigger CreateTimer()
		{
			var timer = BackupTimerSettings ?? new TimerTrigger();
			BackupTimerSettings = null;
			CopyTo(timer);
			timer.BackupHotKeySettings = this;
			return timer;
		}
	}
}
