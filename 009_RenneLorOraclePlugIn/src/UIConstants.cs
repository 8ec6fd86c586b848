/*
 * Holds fixed user message text, here that Oracle cannot rename a schema.
 */
namespace RenneLorOraclePlugIn
{
	internal class UIConstants
	{
		#region Messages
		internal const string MSG_001 = "Oracle does not support renaming a database schema";
		#endregion // Messages
	} // class UIConstants
}
