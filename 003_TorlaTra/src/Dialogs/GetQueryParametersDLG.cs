/*
 * Shows the query-parameters control for the given query data as a dialog with its own help id.
 */
using TorlaTra.Public;

namespace TorlaTra.Dialogs
{
    public class GetQueryParametersDLG : BaseDialog
    {
        public GetQueryParametersDLG(QueryData queryData)
            : base(new GetQueryParametersUserControl(queryData))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_GET_QUERY_PARAMETERS;
        }
    }
}
