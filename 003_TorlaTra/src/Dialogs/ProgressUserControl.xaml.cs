using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for ProgressUserControl.xaml
    /// </summary>
    public partial class ProgressUserControl : RenneLorUserControl
    {
        /// <summary>
        /// Set only by ValidateData, that is, when the single button (relabelled Cancel) is
        /// clicked. Never reset, so IsCancelled stays true once set.
        /// </summary>
        private bool cancelClicked;

        public ProgressUserControl()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return "Progress";
        }

        public override string GetInitialMessage()
        {
            return "Displays the progress of the current operation";
        }

        public override Button[] GetButtons(Button[] existingButtons)
        {
            // Only the first of the existing buttons is kept and relabelled, so existingButtons
            // must hold at least one.
            Button[] allButtons = new Button[1];

            //Let's just make use of the OK button to provide Cancel option
            allButtons[0] = existingButtons[0];
            allButtons[0].Content = "Cancel";

            //Return the array back to the caller
            return allButtons;
        }

        public override ErrorType ValidateData()
        {
            //This method will be called when the user clicks on the OK button,
            //which happens to be the Cancel button. So, we just get out of here.
            cancelClicked = true;

            //null indicates that the data entered is valid
            return null;
        }

        internal bool IsCancelled
        {
            get { return cancelClicked; }
        }

        private delegate void StringParameterDelegate(string value);

        internal void DisplayStatus(string message)
        {
            // Calls from other threads are queued to the UI thread asynchronously. Such a call
            // returns before the text is appended, though messages keep their call order.
            if (txtMessages.Dispatcher.Thread != Thread.CurrentThread)
            {
                txtMessages.Dispatcher.BeginInvoke(new StringParameterDelegate(DisplayStatus), message);
                return;
            }

            // Any failure while updating the text box is swallowed, so it never reaches the
            // caller.
            try
            {
                //Display the message
                txtMessages.AppendText(DateTime.Now + " : " + message + Environment.NewLine);

                //Scroll so that the last line is visible
                txtMessages.ScrollToLine(txtMessages.LineCount - 1);

                //This forced repaint is necessary.
                txtMessages.Refresh();
                Utils.DoEvents();
            }
            catch (Exception)
            {
            }
        }
    }
}
