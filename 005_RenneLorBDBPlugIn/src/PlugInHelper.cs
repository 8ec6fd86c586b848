/*
 * Holds a reference to the owning plug-in and gives it a toolbar hook that adds no items.
 */
using System.Windows.Controls;

namespace RenneLorBDBPlugIn
{
    internal class PlugInHelper
    {
        private PlugInImpl owner;

        internal PlugInHelper (PlugInImpl owner)
        {
            this.owner = owner;
        }

        internal void AddItemsToConnectionToolBar (ToolBar toolbar)
        {
        }
    }
}
