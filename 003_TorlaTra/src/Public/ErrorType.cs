using System.Windows.Controls;


namespace TorlaTra.Public
{
    /// <summary>
    /// Result of a validation check: the message to show and, when the control can take focus, the
    /// control holding the bad input.
    /// </summary>
    public class ErrorType
    {
        private string message;
        private Control setFocusOn;

        public string Message
        {
            get
            {
                return message;
            }
        }

        /// <summary>
        /// Null when the message-only constructor was used, so check it before calling Focus().
        /// </summary>
        public Control SetFocusOn
        {
            get
            {
                return setFocusOn;
            }
        }

        /// <summary>
        /// Use this constructor when this error type indicates that a control contains 
        /// invalid data but focus cannot be set on that control using its Focus() method.
        /// For example, focus cannot be set on a DataGrid using its Focus() method. 
        /// </summary>
        /// <param name="message"></param>
        public ErrorType(string message)
        {
            this.message = message;
        }

        /// <summary>
        /// Use this constructor when it is possible to set focus on the control that contains the
        /// invalid data by calling its Focus() method.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="setFocusOn"></param>
        public ErrorType(string message, Control setFocusOn)
        {
            this.message = message;
            this.setFocusOn = setFocusOn;
        }
    }
}
