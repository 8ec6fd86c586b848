using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace TorlaTra.Tests
{
    /// <summary>
    /// A plug-in's PlugInImpl overrides members whose signatures name WPF types (UserControl ...), and some of
    /// its methods name WPF classes (CreateConnectionUserControl); loading them resolves PresentationFramework
    /// and WindowsBase 10. Linux has no WPF runtime, so the reference assemblies of the Windows desktop
    /// targeting pack are handed out for their metadata; their UI still can't run. They live in a load context
    /// of their own, as the default one holds Microsoft.NETCore.App's WindowsBase 4.0 facade under the same name,
    /// and the runtime refuses reference assemblies, so their ReferenceAssemblyAttribute is renamed on loading.
    /// </summary>
    internal sealed class WindowsDesktopMetadata : AssemblyLoadContext
    {
        private readonly string dir;

        private WindowsDesktopMetadata(string dir) : base("WindowsDesktopMetadata")
        {
            this.dir = dir;
        }

        [ModuleInitializer]
        internal static void Register()
        {
            string dir = typeof(WindowsDesktopMetadata).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "WindowsDesktopRefDir").Value;
            WindowsDesktopMetadata wpf = new WindowsDesktopMetadata(dir);
            Default.Resolving += (context, name) => File.Exists(wpf.PathOf(name)) ? wpf.LoadFromAssemblyName(name) : null;
        }

        private string PathOf(AssemblyName name)
        {
            return Path.Combine(dir, name.Name + ".dll");
        }

        protected override Assembly Load(AssemblyName name)
        {
            if (!File.Exists(PathOf(name)))
                return null;
            byte[] image = File.ReadAllBytes(PathOf(name));
            int at = image.AsSpan().IndexOf(System.Text.Encoding.ASCII.GetBytes("ReferenceAssemblyAttribute"));
            if (at >= 0)
                image[at] = (byte)'X';
            return LoadFromStream(new MemoryStream(image));
        }
    }
}
