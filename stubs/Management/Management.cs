// Stand-in for WMI (System.Management), compiled into the program in place of the real assembly
// when it is not built on Windows: Mono has the assembly, but every query throws
// NotImplementedException. Only the members UsbDeviceRegistry calls are here. A query is answered
// from the registry: one object per subkey of HKLM\<query>, each property that subkey's value of
// the same name.
using System.Collections.Generic;
using Microsoft.Win32;

namespace System.Management
{
    internal class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection objects = new ManagementObjectCollection();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(query))
            {
                if (key == null)
                    return objects;
                foreach (string name in key.GetSubKeyNames())
                {
                    using (RegistryKey item = key.OpenSubKey(name))
                    {
                        ManagementBaseObject managementObject = new ManagementBaseObject();
                        foreach (string valueName in item.GetValueNames())
                            managementObject.Properties[valueName] = new PropertyData { Value = item.GetValue(valueName) };
                        objects.Add(managementObject);
                    }
                }
            }
            return objects;
        }

        public void Dispose() { }
    }

    internal class ManagementObjectCollection : List<ManagementBaseObject> { }

    internal class ManagementBaseObject
    {
        // An unknown property name throws, as WMI does.
        public readonly Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();
    }

    internal class PropertyData
    {
        public object Value { get; set; }
    }
}
