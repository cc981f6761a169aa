using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using log4net;

namespace IXNODEX.GUI.TrayNotification
{
	/// <summary>
	/// A window that is used to show notifications which will close automatically after a given timeout.
	/// </summary>
	public class TrayPopupNotification: TransparentDialog
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(TrayPopupNotification));

		/// <summary>
		/// The image type for the default images which are shown in a popup.
		/// </summary>
		public enum DefaultNotificationImages
		{
			None = 0,
			Info = 1,
			OK = 2,
			Bad = 3,
			NotGood = 4,
			Smiley = 5
		}

		#region Message queue classes

		private class QueueItem
		{
			public string Message { get; set; }
			public Image Image { get; set; }
			public int CloseTimeout { get; set; }
			public Form Owner { get; set; }
			#region Constructors
			public QueueItem(string message, Image image, int closeTimeout, Form owner)
			{
				Message = message;
				Image = image;
				CloseTimeout = closeTimeout;
				Owner = owner;
			}
			#endregion
		}
		private static object _queueLock = new object();
		private static Queue<QueueItem> _queue = new Queue<QueueItem>();

		private static object _activeNotificationLock = new object();

		#endregion

		private const int CloseTimeoutBase = 3000; //3s
		private const int CloseTimeoutPerChar = 50;
		private const int MaxTimeout = 20000; //20s

		private static TrayPopupNotification _activeNotification = null;
		
		#region Windows Forms designer

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lbText;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Timer _timerClosing;

		#endregion

		#region Constructors
		protected TrayPopupNotification() : base(true)
		{
			InitializeComponent();

			_timerClosing.Tick += new System.EventHandler(this.timerClosing_Tick);
			
			TopMost = false;
		}
		#endregion
		#region Overridden OnLoad, OnClosed and others

		private void Notification_Load(object sender, EventArgs e)
		{
			int notificationPopupWidth = Screen.PrimaryScreen.WorkingArea.Width;
			int notificationPopupHeight = Screen.PrimaryScreen.WorkingArea.Height;

			Left = notificationPopupWidth - Width; //maximum x position on screen
			Top = notificationPopupHeight - Height; //maximum y position on screen

			//Start the timer the form closes automatically
			_timerClosing.Start();
		}
		
		#endregion

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public static int CalculateCloseTimeoutForMessage(string message)
		{
			int len = message.Length;
			int timeout = len*CloseTimeoutPerChar + CloseTimeoutBase;
			return Math.Min(timeout, MaxTimeout);
		}

		private static DefaultNotificationImages MessageTypeToImage(MessageType messageType)
		{
			switch (messageType)
			{
				case MessageType.Information:
					return DefaultNotificationImages.OK;
				case MessageType.Debug:
					return DefaultNotificationImages.Info;
				case MessageType.Warning:
					return DefaultNotificationImages.NotGood;
				case MessageType.Error:
				case MessageType.FatalError:
					return DefaultNotificationImages.Bad;
				default:
					return DefaultNotificationImages.Info;
			}
		}

		private static Image NotificationImageTypeToRealImage(DefaultNotificationImages givenImage)
		{
			Image image;
			switch (givenImage)
			{
				case DefaultNotificationImages.OK:
					image = GUIResources.TrayNotification_OK;
					break;
				case DefaultNotificationImages.Info:
					image = GUIResources.TrayNotification_Info;
					break;
				case DefaultNotificationImages.Bad:
					image = GUIResources.TrayNotification_Bad;
					break;
				case DefaultNotificationImages.NotGood:
					image = GUIResources.TrayNotification_NotGood;
					break;
				case DefaultNotificationImages.Smiley:
					image = GUIResources.TrayNotification_Smiley;
					break;
				default:
					image = GUIResources.TrayNotification_None;
					break;
			}
			return image;
		}
		
		/// <summary>
		/// Shows a popup window
		/// </summary>
		/// <param name="message">The text to show.</param>
		public static void Show(string message, Form owner)
		{
			Show(message, (Image)null, CalculateCloseTimeoutForMessage(message), owner);
		}

		/// <summary>
		/// Shows a popup window.
		/// </summary>
		/// <param name="message">The text to show.</param>
		/// <param name="closeTimeout">The time until the popup window closes automatically.</param>
		public static void Show(string message, int closeTimeout, Form owner)
		{
			Show(message, (Image)null, closeTimeout, owner);
		}
		
		/// <summary>
		/// Shows a popup window.
		/// </summary>
		/// <param name="message">The text to show.</param>
		/// <param name="messageType">The message type which determines the icon shown in the popup.</param>
		public static void Show(string message, MessageType messageType, Form owner)
		{
			Show(message, MessageTypeToImage(messageType), CalculateCloseTimeoutForMessage(message), owner);
		}

		/// <summary>
		/// Shows a popup window.
		/// </summary>
		/// <param name="message">The text to show</param>
		/// <param name="messageType">The message type which determines the icon shown in the popup.</param>
		/// <param name="closeTimeout">The time until the popup window closes automatically.</param>
		public static void Show(string message, MessageType messageType, int closeTimeout, Form owner)
		{
			Show(message, MessageTypeToImage(messageType), closeTimeout, owner);
		}

		/// <summary>
		/// Shows a popup window.
		/// </summary>
		/// <param name="message">The text to show.</param>
		/// <param name="givenImage">The image to show.</param>
		public static void Show(string message, DefaultNotificationImages givenImage, Form owner)
		{
			Show(message, givenImage, CalculateCloseTimeoutForMessage(message), owner);
		}

		/// <summary>
		/// Shows a popup window.
		/// </summary>
		/// <param name="message">The text to show.</param>
		/// <param name="givenImage">The image to show.</param>
		/// <param name="closeTimeout">The time until the popup window closes automatically.</param>
		public static void Show(string message, DefaultNotificationImages givenImage, int closeTimeout, Form owner)
		{
			Image image = NotificationImageTypeToRealImage(givenImage);
			Show(message, image, closeTimeout, owner);
		}
		

		/// <summary>
		/// Shows a popup window
		/// </summary>
		/// <param name="message">The text to show.</param>
		public static void Show(string message, Image image, Form owner)
		{
			Show(message, image, CalculateCloseTimeoutForMessage(message), owner);
		}

		/// <summary>
		/// Shows a popup window.
		/// </summary>
		/// <param name="message">The text to show.</param>
		/// <param name="image">The image to show.</param>
		/// <param name="closeTimeout">The time until the popup window closes automatically.</param>
		/// <param name="owner">The form that owns the popup window.</param>
		public static void Show(string message, Image image, int closeTimeout, Form owner)
		{
			if (owner == null)
				throw new IXNODEXArgumentException("No owner for TrayPopup.");

			if (image == null)
				image = GUIResources.TrayNotification_None;

			lock (_activeNotificationLock)
			{
				QueueItem item = new QueueItem(message, image, closeTimeout, owner);

				if (_activeNotification == null)
				{
					owner.BeginInvokeIfRequired(c =>
					{
						lock (_activeNotificationLock)
						{
							if (_activeNotification != null)
							{
								QueueMessage(item);
								return;
							}
							_activeNotification = new TrayPopupNotification();
							_activeNotification.SetMessage(item);
							_activeNotification.Show();
						}
					}, true);
				}
				else
				{
					QueueMessage(item);
				}
			}
		}
		
		private void SetMessage(QueueItem item)
		{
			_activeNotification.Text = item.Message.LimitLength(30);
			_activeNotification.lbText.Text = item.Message;
			_activeNotification._timerClosing.Interval = item.CloseTimeout;
			_activeNotification.pictureBox.Image = item.Image;
			_activeNotification.Owner = item.Owner;
			_activeNotification._timerClosing.Start();
			// TopMost = false to reliably respect owner, TopMost = true to actually show the window above any other windows
			_activeNotification.TopMost = item.Owner == null;
			_activeNotification.BringToFront();
		}
		
		private void timerClosing_Tick(object sender, System.EventArgs e)
		{
			// If there are messages in the queue, show the next one
			// If not, mark that there is no current popup
			_logger.Info("Closing: Before lock");
			lock (_activeNotificationLock)
			{
				_logger.Info("Closing: In lock A");

				lock (_queueLock)
				{
					_logger.Info("Closing: In lock B");

					if (_queue.Count > 0)
					{
						QueueItem i = _queue.Dequeue();
						SetMessage(i);
						_timerClosing.Start();
					}
					else
					{
						_timerClosing.Stop();
						_activeNotification = null;
						Close();
					}
				}
			}
			_logger.Info("Closing: After lock");
		}

		private static void QueueMessage(QueueItem item)
		{
			lock (_queueLock)
			{
				_queue.Enqueue(item);
			}
		}

		/// <summary>
		/// Waits till all notifications in the queue have been shown.
		/// </summary>
		public static void WaitForAllNotificationsShown()
		{
			while (_activeNotification != null) //loop while there is an active popup
				Thread.Sleep(1000);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Forms designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbText = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this._timerClosing = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			//
			// lbText
			//
			this.lbText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lbText.AutoEllipsis = true;
			this.lbText.Location = new System.Drawing.Point(81, 8);
			this.lbText.Name = "lbText";
			this.lbText.Size = new System.Drawing.Size(226, 72);
			this.lbText.TabIndex = 0;
			this.lbText.Text = "<text>";
			//
			// pictureBox
			//
			this.pictureBox.Location = new System.Drawing.Point(8, 8);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(71, 72);
			this.pictureBox.TabIndex = 1;
			this.pictureBox.TabStop = false;
			//
			// timerClosing
			//
			this._timerClosing.Interval = CloseTimeoutBase;
			//
			// TrayPopupNotification
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(340, 88);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox);
			this.Controls.Add(this.lbText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "TrayPopupNotification";
			this.ShowInTaskbar = false;
			this.Text = "<title>";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.Notification_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
