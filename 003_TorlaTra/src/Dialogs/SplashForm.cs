/*
 * Builds a borderless, always-on-top start-up window entirely in code. It stacks a large title, a
 * read-only release-date box and a wrapping message line inside a one-pixel border. txtReleaseDate
 * is internal so that other code in the assembly can fill it, and Message shows each start-up
 * step.
 */
using System.Windows;
using System.Windows.Controls;
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Start-up window: the product name, the release date and the current step of initialization.
    /// </summary>
    public class SplashForm : Window
    {
        private TextBlock txtMessage;
        /// <summary>
        /// A read-only, borderless TextBox rather than a TextBlock: it looks like a label, but its
        /// text can still be selected.
        /// </summary>
        internal TextBox txtReleaseDate;

        public SplashForm()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Width is fixed at 400 and height follows the content, so a long message that wraps
            // makes the window taller.
            SizeToContent = SizeToContent.Height;
            Width = 400;
            ShowInTaskbar = false;
            Topmost = true;

            TextBlock txtTitle = new TextBlock();
            txtTitle.Text = "TorlaTra";
            txtTitle.FontSize = 28;
            txtTitle.Margin = new Thickness(20, 20, 20, 5);

            txtReleaseDate = new TextBox();
            txtReleaseDate.IsReadOnly = true;
            txtReleaseDate.BorderThickness = new Thickness(0);
            txtReleaseDate.Margin = new Thickness(20, 0, 20, 10);

            txtMessage = new TextBlock();
            txtMessage.TextWrapping = TextWrapping.Wrap;
            txtMessage.Margin = new Thickness(20, 10, 20, 20);

            StackPanel panel = new StackPanel();
            panel.Children.Add(txtTitle);
            panel.Children.Add(txtReleaseDate);
            panel.Children.Add(txtMessage);

            Border border = new Border();
            border.BorderThickness = new Thickness(1);
            // The one-pixel border uses the system's active border colour, because
            // WindowStyle.None removes the window frame.
            border.BorderBrush = SystemColors.ActiveBorderBrush;
            border.Child = panel;
            Content = border;
        }

        /// <summary>
        /// The step being done; shown at once, as start-up keeps the UI thread busy.
        /// </summary>
        public string Message
        {
            get { return txtMessage.Text; }
            set
            {
                txtMessage.Text = value;
                // Utils.DoEvents runs right after the assignment so the new text is drawn before
                // the caller goes on.
                Utils.DoEvents();
            }
        }
    }
}
