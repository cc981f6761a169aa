/*
 * Shows questions, errors, warnings and notices to the user, either as modal message boxes or, in
 * the unobtrusive mode, as tray pop-ups, and logs most of them through log4net first. Two shared
 * instances are created lazily, one per mode. Other instances are built with an owner form that
 * their tray pop-ups attach to. Selection prompts go through FormStringSelector and text prompts
 * through InputBox, and each of them blocks the caller until it is closed. The mode is fixed at
 * construction and only changes how ShowError, ShowWarning and ShowInformation present their text.
 */
namespace IXNODEX.GUI
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using log4net;
	using IXNODEX.BalanceConnection;
	using CoreResources = IXNODEX.BalanceConnection.GUI.MessageBoxResources;

	public class MessageBoxDisplay : IUserInteraction, IMessageDisplay
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(MessageBoxDisplay));

		public Form OwnerForm { get; private set; }

		/// <summary>
		/// Put in front of logged questions and notices so they can be told apart in the log
		/// output.
		/// </summary>
		public const string LoggerPrefix = "UserInteraction: ";

		private static MessageBoxDisplay _instance;
		/// <summary>
		/// Created on first access in the modal mode and without an owner form, so its tray pop-ups
		/// fall back to CoreGUIConfiguration.MainForm.
		/// </summary>
		public static MessageBoxDisplay Instance
		{
			get
			{
				// Lazy initializing
				if (_instance == null)
					_instance = new MessageBoxDisplay(mostlyUnobtrusive: false);

				return _instance;
			}
		}

		private static MessageBoxDisplay _instanceUnobtrusive;
		/// <summary>
		/// Same as Instance but in the unobtrusive mode, where errors, warnings and information go
		/// to tray pop-ups instead of message boxes.
		/// </summary>
		public static MessageBoxDisplay InstanceUnobtrusive
		{
			get
			{
				// Lazy initializing
				if (_instanceUnobtrusive == null)
					_instanceUnobtrusive = new MessageBoxDisplay(mostlyUnobtrusive: true);

				return _instanceUnobtrusive;
			}
		}


		public bool AllowUserInteraction { get { return true; } }

		/// <summary>
		/// When true, ShowError, ShowWarning and ShowInformation use tray pop-ups, while questions,
		/// fatal errors and ShowModalInformation stay modal.
		/// </summary>
		private bool _mostlyUnobtrusive;

		public MessageBoxDisplay(Form ownerForm, bool mostlyUnobtrusive) : this(mostlyUnobtrusive)
		{
			OwnerForm = ownerForm;
		}

		private MessageBoxDisplay(bool mostlyUnobtrusive)
		{
			_mostlyUnobtrusive = mostlyUnobtrusive;
		}

		/// <summary>
		/// Wraps each object together with its display string and lets the user pick one. The
		/// chosen entry is then unwrapped back to the original object. Cancel or an empty pick give
		/// null.
		/// </summary>
		public T AskForStringSelection<T>(string title, IEnumerable<T> objs, Func<T, string> stringifier) where T : class
		{
			SimpleStringSelection items = SimpleStringSelection.FromObjectArray(objs, allowCustom: false, stringifier: stringifier);
			using (FormStringSelector form = new FormStringSelector(title))
			{
				form.DataSource = items;

				// No validator is set, so any entry of the list is accepted.
				form.Validator = null;
				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
				{
					var stringSelectable = (SimpleStringSelectableString)(object)form.Value;
					if (stringSelectable == null)
						return default(T);
					return (T)stringSelectable.Object;
				}
				else
					return default(T);
			}
		}

		/// <summary>
		/// Passes the validator on to the dialog and returns the chosen entry as the dialog holds
		/// it, or null when the dialog is not closed with OK.
		/// </summary>
		public IStringSelectable AskForStringSelection(string title, IStringSelectableCollection data, InputStringValidator validator)
		{
			using (FormStringSelector form = new FormStringSelector(title))
			{
				form.DataSource = data;
				form.Validator = validator;
				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK)
					return (IStringSelectable)form.Value;
				else
					return null;
			}
		}

		public bool AskYesNo(string question)
		{
			var result = MessageBox.Show(question, CoreResources.MessageBoxQuestion, MessageBoxButtons.YesNo);
			var val = (result == System.Windows.Forms.DialogResult.Yes);
			_logger.Debug(LoggerPrefix + question + " ==> " + (val ? "Ja" : "Nein"));
			return val;
		}

		/// <summary>
		/// Turns the pattern into a predicate with Regex.IsMatch, which matches anywhere in the
		/// text unless the pattern is anchored. For example, with "\d+" the input "a1" passes,
		/// while "^\d+$" rejects it.
		/// </summary>
		public string AskForInput(string question, string def, string regExPattern)
		{
			return AskForInput(question, def, s => System.Text.RegularExpressions.Regex.IsMatch(s, regExPattern));
		}

		public string AskForInput(string question, string def, Func<string, bool> predicate = null)
		{
			var result = InputBox.Show(question, CoreResources.MessageBoxInput, def, false, FormStartPosition.WindowsDefaultLocation, predicate: predicate);
			_logger.Debug(LoggerPrefix + question + " ==> " + result);
			return result;
		}

		public bool AskYesNo(string question, bool def)
		{
			return AskYesNo(question);
		}

		/// <summary>
		/// Logs the question as an error and then asks whether to go on. Only a Yes returns true.
		/// </summary>
		public bool AskErrorContinue(string question, bool def)
		{
			_logger.Error(LoggerPrefix + question);
			return MessageBox.Show(question + "\n\n" + CoreResources.MessageBoxContinueProcess, CoreResources.MessageBoxError, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes;
		}

		public void ShowFatalError(string msg)
		{
			ShowFatalError(msg, null);
		}

		/// <summary>
		/// Logs the message and shows it, with the exception text added when one is given. The
		/// application is asked to exit only after the box is closed.
		/// </summary>
		public void ShowFatalError(string msg, Exception ex)
		{
			string appendedMsg = msg;
			if (ex != null)
				appendedMsg = msg + "\n\n" + ex.Flatten();

			_logger.Error(msg + "\n\n" + ex.Flatten());
			MessageBox.Show(CoreResources.MessageBoxFatalErrorProgramClosed + "\n\n" + appendedMsg, CoreResources.MessageBoxFatalError, MessageBoxButtons.OK, MessageBoxIcon.Error);
			// Runs only after the user closes the box, because MessageBox.Show blocks until then.
			Application.Exit();
		}

		public void ShowError(string msg)
		{
			ShowError(msg, null);
		}

		public void ShowError(string msg, Exception ex)
		{
			// The exception text is added to msg itself, so the pop-up or box shows it too.
			if (ex != null)
				msg = msg + "\n\n" + ex.Flatten();

			_logger.Error(msg + "\n\n" + ex.Flatten());
			if (_mostlyUnobtrusive)
				ShowUnobtrusive(msg, MessageType.Error);
			else
				MessageBox.Show(msg, CoreResources.MessageBoxError + " - " + Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public void ShowWarning(string msg)
		{
			_logger.Warn(msg);
			if (_mostlyUnobtrusive)
				ShowUnobtrusive(msg, MessageType.Warning);
			else
				MessageBox.Show(msg, CoreResources.MessageBoxWarning + " - " + Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Always modal and never logged, whatever the mode.
		/// </summary>
		public void ShowModalInformation(string msg)
		{
			MessageBox.Show(msg, CoreResources.MessageBoxInformation + " - " + Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowInformation(string msg, Color textColor)
		{
			_logger.Info(LoggerPrefix + msg);
			if (_mostlyUnobtrusive)
				ShowUnobtrusive(msg, MessageType.Information);
			else
				MessageBox.Show(msg, CoreResources.MessageBoxInformation + " - " + Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowInformation(string msg)
		{
			ShowInformation(msg, Color.Black);
		}

		public void ShowDebug(string info)
		{
			// Shown only while Helper.Reflection.IsInDebugMode is true, and then handled like
			// ShowInformation.
			if (Helper.Reflection.IsInDebugMode)
				ShowInformation(info);
		}

		/// <summary>
		/// Overloads without an owner use OwnerForm and fall back to CoreGUIConfiguration.MainForm
		/// when none was set, as for the shared instances.
		/// </summary>
		public void ShowUnobtrusive(string msg)
		{
			IXNODEX.GUI.TrayNotification.TrayPopupNotification.Show(msg, owner: OwnerForm ?? CoreGUIConfiguration.MainForm);
		}

		public void ShowUnobtrusive(string msg, Form owner)
		{
			IXNODEX.GUI.TrayNotification.TrayPopupNotification.Show(msg, owner: owner);
		}

		public void ShowUnobtrusive(string msg, MessageType messageType)
		{
			IXNODEX.GUI.TrayNotification.TrayPopupNotification.Show(msg, messageType, owner: OwnerForm ?? CoreGUIConfiguration.MainForm);
		}

		public void ShowUnobtrusive(string msg, MessageType messageType, Form owner)
		{
			IXNODEX.GUI.TrayNotification.TrayPopupNotification.Show(msg, messageType, owner: owner);
		}

		public void ShowUnobtrusive(string msg, MessageType messageType, int timeoutMsec)
		{
			IXNODEX.GUI.TrayNotification.TrayPopupNotification.Show(msg, messageType, timeoutMsec, owner: OwnerForm ?? CoreGUIConfiguration.MainForm);
		}

		public void ShowUnobtrusive(string msg, MessageType messageType, int timeoutMsec, Form owner)
		{
			IXNODEX.GUI.TrayNotification.TrayPopupNotification.Show(msg, messageType, timeoutMsec, owner: owner);
		}

		public void ShowIXNODEXError(string msg)
		{
			ShowError(msg);
		}

		public void ShowImage(Image img)
		{
			// The preview form is disposed once the modal dialog closes.
			using (var fip = new FormImagePreviewer())
			{
				fip.Image = img;
				fip.ShowDialog();
			}
		}
	}
}
