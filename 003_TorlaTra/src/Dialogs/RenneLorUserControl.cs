using System.Windows.Controls;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Content hosted in a dialog window. Subclasses supply the title, the message shown under the
    /// title bar and the bottom buttons. On OK they decide whether the window may close:
    /// ValidateData returns null when there is nothing to report.
    /// </summary>
    public abstract class RenneLorUserControl : UserControl {

        public RenneLorUserControl() {
        }

        /// <summary>
        /// return the title to appear on window's title bar
        /// </summary>
        /// <returns></returns>
        public virtual string GetTitle() { return null; }

        /// <summary>
        /// Return the message to display immediately below window's title bar
        /// </summary>
        /// <returns></returns>
        public virtual string GetInitialMessage() { return null; }

        /// <summary>
        /// Return an array of buttons representing the window buttons to display (on the right side at the bottom of the window).
        /// 
        /// The incoming array of buttons will be passed to the call and will contain as many buttons as was specified when the
        /// AddOrEditRowDialogWindow was statically instantiated.  The incoming buttons will be fully configured, so you may return
        /// them or you may return new ones.  If you return new ones, you must configure the Content if yours as well as configure
        /// any click event handlers that may be needed.
        /// </summary>
        /// <param name="existingButtons"></param>
        /// <returns></returns>
        public virtual Button[] GetButtons(Button[] existingButtons) { return existingButtons; }

        /// <summary>
        /// OK button was pressed.
        /// 
        /// Return null for no problems.  Return an instance of ErrorType to show the user and return an ErrorType
        /// with no actual error information to force the window to remian open after the error is shown (as opposed
        /// to closing it after the error is shown.
        /// </summary>
        /// <returns></returns>
        public virtual ErrorType ValidateData() { return null; }

        /// <summary>
        /// A new button looking like the dialog's own buttons; the caller sets Content and Click.
        /// </summary>
        protected Button CreateDefaultButton() {
            Button button = new Button();
            SetButtonDefaults(button);
            return button;
        }

        /// <summary>
        /// Gives a button the size and spacing of the dialog's own buttons.
        /// </summary>
        protected internal void SetButtonDefaults(Button button) {
            button.MinWidth = 75;
            button.Margin = new System.Windows.Thickness(5, 0, 0, 10);
            button.Padding = new System.Windows.Thickness(8, 2, 8, 2);
        }
    }
}
