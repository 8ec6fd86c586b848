/*
 * Holds one plug-in's load details and builds its implementation on demand. CreateImplementation
 * loads the assembly from PlugInNameAndPath only when Assembly is unset, keeps it for later calls,
 * and then creates ClassName as a PlugInInterface.
 */
using System;
using Public = TorlaTra.Public;
using TorlaTra.DataObjects;
using System.Reflection;
using System.Windows;
using TorlaTra.Utilities;
using System.ServiceModel;

namespace TorlaTra.DataObjects
{
    class PlugInDOType
    {
        public string PlugInNameAndPath { get; set; }
        public bool IsDisabled { get; set; }
        public Assembly Assembly { get; set; }
        public string AssemblyGUID { get; set; }
        public string ClassName { get; set; }
        public Object Description { get; set; }
        public Object Name { get; set; }

        internal Public.PlugInInterface CreateImplementation()
        {
            // Any exception from loading, creating or casting leaves this null, and CreateInstance
            // also gives null for an unknown class name, so callers must check the result.
            Public.PlugInInterface instance = null;
            try
            {
                if (Assembly == null)
                    Assembly = Assembly.LoadFrom(this.PlugInNameAndPath);
                instance = 
                    (Public.PlugInInterface)Assembly.CreateInstance(this.ClassName);
            }
            catch (Exception)
            {
            }
            return instance;
        }
        internal string Message { get; set; }
    }
}
