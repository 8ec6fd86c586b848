/*
 * Stores the PlugInImpl passed to its constructor and does nothing else.
 */
namespace RenneLorDb2PlugIn
{
    internal class PlugInHelper
    {
        private PlugInImpl plugInImpl;

        public PlugInHelper(PlugInImpl plugInImpl)
        {
            this.plugInImpl = plugInImpl;
        }
    }
}
