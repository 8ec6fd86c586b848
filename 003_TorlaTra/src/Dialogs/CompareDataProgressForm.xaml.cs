/*
 * Shows the progress of a table comparison in a window. Callers push the table names, a status
 * text and the counts of added, modified and deleted records through write-only properties, which
 * update the labels straight away. Percent completion works only if the total is set before the
 * processed count is pushed.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Interaction logic for CompareDataProgressForm.xaml
    /// </summary>
    public partial class CompareDataProgressForm : Window
    {
        /// <summary>
        /// Kept only as the divisor for the percentage; nothing reads it except the
        /// TotalNumberOfRecsProcessed setter.
        /// </summary>
        private long totalNumberOfRecsToProcess;

        public CompareDataProgressForm()
        {
            InitializeComponent();
        }

        internal string TableBeingCompared
        {
            set { lblTableBeingCompared.Content = value; }
        }

        internal string BaseTable
        {
            set { lblBaseTable.Content = value; }
        }

        internal string Status
        {
            set { lblStatus.Content = value; }
        }

        internal long NumberAdded
        {
            set { lblNbrAdded.Content = value.ToString(); }
        }

        internal long NumberModified
        {
            set { lblNbrModified.Content = value.ToString(); }
        }

        internal long NumberDeleted
        {
            set { lblNbrDeleted.Content = value.ToString(); }
        }

        internal int TotalNumberOfRecsToProcess
        {
            set { totalNumberOfRecsToProcess = value; }
        }

        internal int TotalNumberOfRecsProcessed
        {
            set
            {
                // Until a positive total is set, processed counts are ignored, which avoids
                // dividing by zero and leaves the label and bar unchanged.
                if (totalNumberOfRecsToProcess > 0)
                {
                    // The float cast keeps the fraction that integer division would drop; for
                    // example, 250 of 1000 gives 0.25 * 100 = 25.
                    var percentCompleted = (int) (((float) value / totalNumberOfRecsToProcess) * 100.0);
                    lblStatus.Content = percentCompleted + "% completed";
                    progressBar1.Value = percentCompleted;
                }
            }
        }
    }
}
