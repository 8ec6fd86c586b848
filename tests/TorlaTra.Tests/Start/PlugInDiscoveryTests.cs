using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using TorlaTra.DataObjects;
using TorlaTra.Public;
using Xunit;

namespace TorlaTra.Tests.Start
{
    public class PlugInDiscoveryTests
    {
        /// <summary>
        /// The non-UI steps of AppInitializerType.LoadPlugIn on each plug-in the build put under the host's
        /// output folder: its assembly Guid, and the lookup a saved connection makes with it.
        /// </summary>
        [Theory]
        [InlineData("RenneLorAccessPlugIn", NonUIConstants.GUID_ACCESS_PLUGIN)]
        [InlineData("RenneLorSQLitePlugIn", NonUIConstants.GUID_SQLITE_PLUGIN)]
        [InlineData("RenneLorBDBPlugIn", "50ba27b6-fac8-46f3-9fcd-73de00e463e0")]
        public void ConnectionSavedWithAPlugInsGuidFindsThatPlugInAgain(string name, string guid)
        {
            // tests/TorlaTra.Tests/bin/<cfg>/<tfm>/ -> 003_TorlaTra/bin/<cfg>/<tfm>/PlugIns/<name>/<name>.dll
            DirectoryInfo testOut = new DirectoryInfo(AppContext.BaseDirectory);
            string dll = Path.GetFullPath(Path.Combine(testOut.FullName, "../../../../../003_TorlaTra/bin",
                testOut.Parent.Name, testOut.Name, "PlugIns", name, name + ".dll"));
            Assembly assembly = new AssemblyLoadContext(name, true).LoadFromAssemblyPath(dll);
            // Its PlugInImpl can't be loaded here (its members name WPF types), so it is found by the Guid alone.
            PlugInDOType plugInDO = new PlugInDOType { PlugInNameAndPath = dll, Assembly = assembly,
                AssemblyGUID = Utils.AssemblyGuidString(assembly) };
            GlobalData.PlugInDOs = new[] { new PlugInDOType { AssemblyGUID = Guid.NewGuid().ToString() }, plugInDO };

            Assert.Equal(guid, plugInDO.AssemblyGUID);
            Assert.Same(plugInDO, GlobalData.FindPlugInDOByGUID(guid.ToUpperInvariant()));
            Assert.Null(GlobalData.FindPlugInDOByGUID(Guid.NewGuid().ToString()));
        }
    }
}
