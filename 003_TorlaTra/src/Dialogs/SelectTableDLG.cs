using System.Windows.Controls;

using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    /// <summary>
    /// Dialog for selecting a table
    /// </summary>
    public class SelectTableDLG : BaseDialog
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public SelectTableDLG()
            :
            base(new SelectTableUserControl())
        {
            // Setup the online help link
            this.HelpLinkID = (int)OnlineHelpLink.SelectTableDLG;
        }

        #endregion // Constructors


        #region Properties

        /// <summary>
        /// PlugInInterface for whose implementation is being used to
        /// retrieve the table (and other DB objects)
        /// </summary>
        internal PlugInInterface ImplOwner
        {
            // These casts hold because the constructor always passes a SelectTableUserControl to
            // the base dialog.
            get
            {
                // Delegate to the same member of UserControl
                return ((SelectTableUserControl)this.UserControl).ImplOwner;
            }
        }

        /// <summary>
        /// The selected Catalog
        /// </summary>
        internal string Catalog
        {
            get
            {
                // Delegate to the same member of UserControl
                return ((SelectTableUserControl)this.UserControl).Catalog;
            }
        }

        /// <summary>
        /// The selected Schema
        /// </summary>
        internal string Schema
        {
            get
            {
                // Delegate to the same member of UserControl
                return ((SelectTableUserControl)this.UserControl).Schema;
            }
        }

        /// <summary>
        /// The selected Table
        /// </summary>
        internal string TableName
        {
            // Each value is read from the control on every access, so reading after the dialog
            // closes gives the user's final choice.
            get
            {
                // Delegate to the same member of UserControl
                return ((SelectTableUserControl)this.UserControl).TableName;
            }
        }

        #endregion // Properties
    }
}
