/*
 * Dialog wrapping a column-name search control. Its read-only properties cast the base UserControl
 * back to that control and pass on its three search-mode flags and search text. The help ID is set
 * in the constructor.
 */
namespace TorlaTra.Dialogs
{
   public class SearchTablesByColumnNameDLG : BaseDialog
   {
      public SearchTablesByColumnNameDLG()
         : base( new SearchTablesByColumnNameUserControl() )
      {
         HelpLinkID = NonUIConstants.HELP_ID_DLG_SEARCH_TABLES_BY_COLUMN_NAME;
      }

      internal bool SearchExact
      {
         get { return ( ( SearchTablesByColumnNameUserControl )UserControl ).SearchExact; }
      }

      internal bool SearchContaining
      {
         get { return ( ( SearchTablesByColumnNameUserControl )UserControl ).SearchContaining; }
      }

      internal bool SearchStarting
      {
         get { return ( ( SearchTablesByColumnNameUserControl )UserControl ).SearchStarting; }
      }

      internal string SearchString
      {
         get { return ( ( SearchTablesByColumnNameUserControl )UserControl ).SearchString; }
      }
   }
}
