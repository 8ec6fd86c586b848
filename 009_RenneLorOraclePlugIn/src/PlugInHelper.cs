/*
 * Keeps the owning PlugInImpl, which forwards its connection-toolbar requests to this helper.
 */
using System.Windows.Controls;

namespace RenneLorOraclePlugIn
{
	internal class PlugInHelper
	{
		#region Construction and initialization

		private PlugInImpl owner;

		internal PlugInHelper(PlugInImpl owner)
		{
			this.owner = owner;
		}
		#endregion

		/// <summary>
		/// Adds nothing, so the passed toolbar keeps its items.
		/// </summary>
		internal void AddItemsToConnectionToolBar(ToolBar toolbar)
		{
		}
	}
}
