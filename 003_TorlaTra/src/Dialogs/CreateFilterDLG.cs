/*
 * Dialog that hosts a filter-creation user control for the given filter object and sets its help
 * topic.
 */
using System.Windows;
using TorlaTra.DataObjects;

namespace TorlaTra.Dialogs
{
    class CreateFilterDLG : BaseDialog
    {
        internal CreateFilterDLG(FilterDOType filterDO)
            : base(new CreateFilterUserControl(filterDO))
        {
            HelpLinkID = NonUIConstants.HELP_ID_DLG_CREATE_FILTER;
        }
    }
}
