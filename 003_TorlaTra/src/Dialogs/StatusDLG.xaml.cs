using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using TorlaTra.Public;


namespace TorlaTra.Dialogs
{
	/// <summary>
	/// Interaction logic for StatusDLG.xaml
	/// </summary>
	public partial class StatusDLG : Window
	{
		/// <summary>
		/// Created on first use of Instance and reused until that window is closed.
		/// </summary>
		private static StatusDLG _instance;
		private bool _showCloseButton;
		private bool _showProgressBar;

		private StatusDLG(bool showCloseButton = false, bool showProgressBar = false)
		{
			InitializeComponent();
			_showCloseButton = showCloseButton;
			_showProgressBar = showProgressBar;
		}

		public static StatusDLG Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new StatusDLG();
				}
				
				// Owner is set only while the main window is active, so the dialog centres over
				// it. Without an owner, hiding cannot bring the main window back.
				if (_instance.Owner == null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsActive)
				{
					_instance.Owner = (MainWindow)Application.Current.MainWindow;
				}
					
				return _instance;
			}
		}
		
		/// <summary>
		/// This is to get a new instance, which doesn't work on background threads
		/// </summary>
		/// <returns></returns>
		public static StatusDLG NewInstance()
		{
			return new StatusDLG();
		}
		
		void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Hide();
		}

		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Owner may only be set from the dispatcher thread that owns the main window; other
			// threads skip this and leave the dialog unowned.
			if (Application.Current.Dispatcher.Thread == Thread.CurrentThread && Application.Current.MainWindow.IsLoaded && Application.Current.MainWindow.IsActive)
			{
				this.Owner = Application.Current.MainWindow;
			}
			
			progressBar1.Maximum = 100;
			
			AdjustUIControls();
		}
		
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			if (_instance == this)
			{
				_instance = null;
			}
		}
		
		public void Reset()
		{
			_showCloseButton = false;
			_showProgressBar = false;
			AdjustUIControls();
		}
		
		public bool ShowCloseButton
		{
			get
			{
				return _showCloseButton;
			}
			set
			{
				_showCloseButton = value;
				AdjustUIControls();
			}
		}
		
		public bool ShowProgressBar
		{
			get
			{
				return _showProgressBar;
			}
			set
			{
				_showProgressBar = value;
				AdjustUIControls();
			}
		}
		
		public string Message
		{
			set
			{
				// Shows the window before setting the text, so assigning a message is enough to
				// make the dialog appear.
				this.Show();
				lblMessage.Content = value;
				TorlaTra.Public.Utils.DoEvents();
			}
		}
		
		/// <summary>
		/// Calling this turns the progress bar on by itself. With Maximum 100, a value of 50 fills
		/// half the bar. Off the bar's thread the value is skipped, but the window is still shown.
		/// </summary>
		public void Progress(double value)
		{
			if (ShowProgressBar == false)
			{
				ShowProgressBar = true;
			}
			
			Show();
			if (progressBar1.Dispatcher.Thread == Thread.CurrentThread)
			{
				progressBar1.Value = value;
			}
			Utils.DoEvents();
		}
		
		/// <summary>
		/// Hidden rather than Collapsed keeps the space reserved, so a SizeToContent window keeps
		/// its size when these are toggled.
		/// </summary>
		void AdjustUIControls()
		{
			if (_showCloseButton)
			{
				CloseButton.Visibility = Visibility.Visible;
			}
			else
			{
				CloseButton.Visibility = Visibility.Hidden;
			}
			
			if (_showProgressBar == false)
			{
				progressBar1.Visibility = Visibility.Hidden;
			}
			else
			{
				progressBar1.Visibility = Visibility.Visible;
			}
		}
		
		/// <summary>
		/// Since no owner is set for threads that aren't dispatcher threads, the popup window
		/// stays on top of other applications and tells users to "Please wait", which is
		/// confusing if it is really waiting on that other application.
		/// 
		/// This function forces the main window to become active when the window closes.
		/// </summary>
		void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// This fires on show as well as hide; only hiding reactivates the owner.
			if (this.Visibility != Visibility.Visible)
			{
				if (this.Owner != null)
				{
					Owner.Activate();
				}
			}
		}
	}
}
