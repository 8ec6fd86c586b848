/*
 * Dialog around a SelectSchemaUserControl, which receives the catalog display flag and optional
 * catalog term. The dialog exposes the control's connection title, schema list and chosen schema
 * as its own members by casting UserControl.
 */
namespace TorlaTra.Dialogs
{
    public class SelectSchemaDLG : BaseDialog
    {
        public SelectSchemaDLG(bool showsCatalogs, string catalogTerm = null) : base(new TorlaTra.Dialogs.SelectSchemaUserControl(showsCatalogs, catalogTerm))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_SELECT_SCHEMA;
        }

        /// <summary>
        /// Write-only: the dialog can set the title but cannot read it back.
        /// </summary>
        public string ConnectionTitle
        {
            set
            {
                ((TorlaTra.Dialogs.SelectSchemaUserControl)this.UserControl).ConnectionTitle = value;
            }
        }

        public void AddSchemas(string[] schemas)
        {
            ((TorlaTra.Dialogs.SelectSchemaUserControl)this.UserControl).AddSchemas(schemas);
        }

        public string SelectedSchema { get { return ((TorlaTra.Dialogs.SelectSchemaUserControl)this.UserControl).SelectedSchema; } }
    }
}
