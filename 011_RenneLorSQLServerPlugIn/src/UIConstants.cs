/*
 * Holds the fixed user-facing strings for this plug-in: tooltip texts, a grid caption, the
 * validation messages that AttachDatabaseUserControl.ValidateData wraps in ErrorType, and
 * confirmation messages for attach and detach. All are const, so their values are compiled into
 * each use within the assembly.
 */
using TorlaTra.Public;
namespace RenneLorSQLServerPlugIn
{
internal class UIConstants
	{
	internal const string TOOLTIP_SERVER_DETAILS = "Server Details";
	internal const string TOOLTIP_BACKUP_DATABASE = "Backup Database";
	internal const string TOOLTIP_RESTORE_DATABASE = "Restore Database";
	internal const string TOOLTIP_ATTACH_DATABASE = "Attach Database";
	internal const string TOOLTIP_DEATTACH_DATABASE = "Detach Database";

	internal const string GRID_CAPTION_SERVER_DETAILS = "Server Details";

	// ========================================================================
	internal const string DatabaseNameIsMandatory = "Database name is mandatory.";
	internal const string DatabasePathNameIsMandatory = "Database path name is mandatory.";
	internal const string DatabaseLogPathNameIsMandatory = "Database log path name is mandatory.";
	// ========================================================================
	internal const string DatabaseSuccessfullyAttachedMessage = "Database Successfully Attached";
	// ========================================================================
	internal const string DatabaseSuccessfullyDetachedMessage = "Database Successfully Detached";
	} // UIConstants
}
