/*
 * Dialog showing a rename control seeded with the current table name, and exposing the entered
 * NewName through a cast.
 */
namespace TorlaTra.Dialogs
{
   public class RenameTableDLG : BaseDialog
   {
      public RenameTableDLG( string tableName )
         : base( new RenameTableUserControl( tableName ) )
      {
         HelpLinkID = NonUIConstants.HELP_ID_DLG_RENAME_TABLE;
      }

      public string NewName
      {
         get { return ( ( RenameTableUserControl )UserControl ).NewName; }
      }
   }
}
