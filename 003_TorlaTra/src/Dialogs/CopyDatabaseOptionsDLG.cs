/*
 * Wraps the copy-database options control in the common dialog and exposes its settings as typed
 * members. Each member casts the base dialog's UserControl back to the
 * CopyDatabaseOptionsUserControl created in the constructor and forwards the call, so the dialog
 * keeps no state of its own. Callers push type mappings in with SetDataMappings and read the
 * chosen values back through the getters.
 */
using System.Collections.Generic;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using TorlaTra.DbManager;

namespace TorlaTra.Dialogs
{
    class CopyDatabaseOptionsDLG : BaseDialog
    {
        /// <summary>
        /// The flag is only forwarded to the control's constructor.
        /// </summary>
        internal CopyDatabaseOptionsDLG(bool showOnlyMapper) : base(new CopyDatabaseOptionsUserControl(showOnlyMapper))
        {
            this.HelpLinkID = NonUIConstants.HELP_ID_DLG_COPY_DATABASE_OPTIONS;
        }

        internal void SetDataMappings(IDictionary<DataTypeDOType, DataTypeDOType> sourceToTargetTypeNameMap, List<DataTypeDOType> availableTargetTypeNames, PlugInInterface source, PlugInInterface target)
        {
            ((CopyDatabaseOptionsUserControl)this.UserControl).SetDataMappings(sourceToTargetTypeNameMap, availableTargetTypeNames, source, target);
        }

        /// <summary>
        /// The returned map is keyed by string, unlike the DataTypeDOType-keyed map passed to
        /// SetDataMappings.
        /// </summary>
        internal IDictionary<string, DataTypeMappingDOType> GetDataMappings
        {
            get
            {
                return ((CopyDatabaseOptionsUserControl)this.UserControl).GetDataMappings;
            }
        }

        internal int CommitSize
        {
            get
            {
                return ((CopyDatabaseOptionsUserControl)this.UserControl).CommitSize;
            }
        }

        internal int TableCopyErrorThreshold
        {
            get
            {
                return ((CopyDatabaseOptionsUserControl)this.UserControl).TableCopyErrorThreshold;
            }
        }

        internal CopyModeEnum CopyMode
        {
            get
            {
                return ((CopyDatabaseOptionsUserControl)this.UserControl).CopyMode;
            }
        }

        internal CopyModeEnum CopyModeIfTableDoesNotExist
        {
            get
            {
                return ((CopyDatabaseOptionsUserControl)this.UserControl).CopyModeIfTableDoesNotExist;
            }
        }

        /// <summary>
        /// This is the only setting with a setter, so a caller can preload a log path into the
        /// control.
        /// </summary>
        internal string LogPath
        {
            get
            {
                return ((CopyDatabaseOptionsUserControl)this.UserControl).LogPath;
            }
            set
            {
                ((CopyDatabaseOptionsUserControl)this.UserControl).LogPath = value;
            }
        }
    }
}
