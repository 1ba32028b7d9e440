/*
 * Finds devices in HKEY_LOCAL_MACHINE keys and in the objects a WMI query returns, and turns them
 * into names, counts, indexes or delimited records. Every key path, value name, query and
 * separator comes from Strings.MwmSNmDeu1 by number, so one number means one text in every method.
 * The methods share no state: each opens and closes its own keys and searchers, and most swallow
 * errors, returning an empty string, 0 or a fixed fallback. Several walk one two-level tree of
 * device keys and instance keys, and FindUsbDeviceName repeats that walk over a chain of base
 * paths.
 */
using System;
using System.Management;
using Microsoft.Win32;
using Strings = StringTable.Strings;

namespace VfdSetup.UsbRegistry
{
    class UsbDeviceRegistry
    {
        /// <summary>
        /// Reads one value under a fixed HKLM prefix plus subKey. A missing key, an empty string or
        /// any exception (including the cast failing on a non-string value) all give the same
        /// fallback string 842. A missing value name gives null, because only an empty string is
        /// mapped to the fallback.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ReadRegistryValue(string subKey, string valueName)
        {
            try
            {
                // Opening the registry key
                string keyPath = Strings.MwmSNmDeu1(24858) + subKey;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
                // Open succeed
                if (key != null)
                {
                    // Getting the value
                    string value = (string)key.GetValue(valueName);
                    // Closing the registry
                    key.Close();
                    return ((value == "") ? Strings.MwmSNmDeu1(842) : value);
                }
                return Strings.MwmSNmDeu1(842);
            }
            catch
            {
                return Strings.MwmSNmDeu1(842);
            }
        }

        /// <summary>
        /// The only method here that writes. It opens the key writable, creates it if absent, and
        /// stores one fixed name and value pair. There is no try, so an access or I/O error reaches
        /// the caller. It returns 0 whenever it returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int WriteRegistryMarker()
        {
            // Opening the registry key
            string keyPath = Strings.MwmSNmDeu1(24954);
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true);
            // Open failed - we create the key
            if (key == null)
            {
                // CreateSubKey returns a writable key, so the SetValue below works whether the key
                // was opened or created.
                key = Registry.LocalMachine.CreateSubKey(keyPath);
            }
            key.SetValue(Strings.MwmSNmDeu1(24994), Strings.MwmSNmDeu1(25014));
            key.Close();
            return 0;
        }

        /// <summary>
        /// Counts the subkeys of one device key. The path joins a fixed prefix, the first four and
        /// the last four characters of deviceId, and a fixed middle part. For "abcd_wxyz" it uses
        /// "abcd" and "wxyz". A deviceId shorter than four characters makes Substring throw, and
        /// the catch returns 0, as a missing key does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int CountRegistrySubKeys(string deviceId)
        {
            try
            {
                string keyPath = Strings.MwmSNmDeu1(25052) + deviceId.Substring(0, 4) + Strings.MwmSNmDeu1(25132) + deviceId.Substring(deviceId.Length - 4, 4);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
                // Open succeed
                if (key != null)
                {
                    int count = key.GetSubKeyNames().Length;
                    key.Close();
                    return count;
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds the same path as CountRegistrySubKeys, so index must be below that method's count
        /// for the same deviceId. Subkey order is whatever GetSubKeyNames returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetSubKeyAndValueByIndex(string deviceId, int index, ref string subKeyName, ref string value)
        {
            try
            {
                string keyPath = Strings.MwmSNmDeu1(25052) + deviceId.Substring(0, 4) + Strings.MwmSNmDeu1(25132) + deviceId.Substring(deviceId.Length - 4, 4);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
                // Open succeed
                if (key != null)
                {
                    // An out-of-range index throws here. The empty catch then leaves both ref
                    // arguments as the caller passed them.
                    subKeyName = key.GetSubKeyNames()[index];

                    key.Close();
                    // The child path is the parent, the level separator 25146, the subkey name and
                    // the suffix 25152. The tree walks below build their paths the same way.
                    key = Registry.LocalMachine.OpenSubKey(keyPath + Strings.MwmSNmDeu1(25146) + subKeyName + Strings.MwmSNmDeu1(25152));
                    // Open succeed
                    if (key != null)
                    {
                        // Getting the value
                        value = (string)key.GetValue(Strings.MwmSNmDeu1(25192));
                        // Closing the registry
                        key.Close();
                    }
                    else value = "";
                }
                else subKeyName = value = "";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Scans every value under a fixed key and stops at the first one whose data equals
        /// searched. It returns the number formed by that data's characters after the first three,
        /// so "abc12" gives 12.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int FindValueIndex(string searched)
        {
            string keyPath = Strings.MwmSNmDeu1(25212);
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
                // Open succeed
                if (key != null)
                {
                    string[] valueNames = key.GetValueNames();
                    for (int index = 0; index < valueNames.Length; index++)
                    {
                        string value = (string)key.GetValue(valueNames[index]);
                        // A tail that is not a number makes Convert throw, and the catch returns
                        // 0. A result of 0 therefore means no match, a failure or a parsed 0.
                        if (value == searched) { key.Close(); return Convert.ToInt32(value.Substring(3)); }
                    }
                    key.Close();
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Gathers the display names (property 25336) of the WMI objects whose upper-cased name
        /// contains text 25348. Each name is followed by separator 1008 and split apart at the end.
        /// Because the test runs on the upper-cased name, text 25348 matches only where it is upper
        /// case.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string[] GetUsbDeviceNames()
        {
            string[] separators = new string[] { Strings.MwmSNmDeu1(1008) };
            string names = "";
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(Strings.MwmSNmDeu1(25274));
                ManagementObjectCollection devices = searcher.Get();
                foreach (ManagementBaseObject device in devices)
                {
                    // Each device gets its own try, so a null property (a NullReferenceException
                    // on Value) skips only that device.
                    try
                    {
                        string displayName = device.Properties[Strings.MwmSNmDeu1(25336)].Value.ToString().ToUpper();
                        if (displayName.Contains(Strings.MwmSNmDeu1(25348)))
                        {
                            // The tag 25398 is added only when the ID (property 25360) contains
                            // both markers 24206 and 25380. A failure while reading the ID still
                            // lets the name be added below.
                            try
                            {
                                string deviceId = device.Properties[Strings.MwmSNmDeu1(25360)].Value.ToString().ToUpper();
                                if (deviceId.Contains(Strings.MwmSNmDeu1(24206)) && deviceId.ToUpper().Contains(Strings.MwmSNmDeu1(25380))) names += Strings.MwmSNmDeu1(25398);
                            }
                            catch { }
                            // The name is added in its original case, not the upper-cased copy
                            // used for the test.
                            names = names + device.Properties[Strings.MwmSNmDeu1(25336)].Value.ToString() + Strings.MwmSNmDeu1(1008);
                        }
                    }
                    catch
                    {
                    }
                }
                searcher.Dispose();
            }
            catch
            {
            }
            // RemoveEmptyEntries drops the empty piece after the last separator. A failed query
            // yields an empty array.
            return names.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Returns the piece of the upper-cased device ID for the first WMI object whose display
        /// name contains name followed by suffix 176. It returns "" when nothing matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FindPortForDevice(string name)
        {
            name += Strings.MwmSNmDeu1(176);
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(Strings.MwmSNmDeu1(25274));
                ManagementObjectCollection devices = searcher.Get();
                foreach (ManagementBaseObject device in devices)
                {
                    try
                    {
                        if (device.Properties[Strings.MwmSNmDeu1(25336)].Value.ToString().Contains(name))
                        {
                            string deviceId = device.Properties[Strings.MwmSNmDeu1(25360)].Value.ToString().ToUpper();
                            if (deviceId.Contains(Strings.MwmSNmDeu1(24206)) && deviceId.Contains(Strings.MwmSNmDeu1(24172)))
                            {
                                // The piece starts at marker 24206 and ends 8 characters after the
                                // start of marker 24172. With 24206 at index 4 and 24172 at 13,
                                // the length is 13 - 4 + 8 = 17. If 24172 comes first or the end
                                // passes the string, Substring throws and the loop moves to the
                                // next device.
                                string port = deviceId.Substring(deviceId.IndexOf(Strings.MwmSNmDeu1(24206)), deviceId.IndexOf(Strings.MwmSNmDeu1(24172)) - deviceId.IndexOf(Strings.MwmSNmDeu1(24206)) + 8);
                                searcher.Dispose();
                                return port;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                searcher.Dispose();
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Characters 0 to 3 of identifier are one code, and 5 to 8 the other; character 4 is
        /// skipped. So "abcd:efgh" gives "abcd" and "efgh". A shorter identifier throws, and the
        /// outer catch returns "".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FindDeviceByIdentifier(string identifier)
        {
            try
            {
                string vendor = identifier.Substring(0, 4);
                string product = identifier.Substring(5, 4);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(Strings.MwmSNmDeu1(25274));
                ManagementObjectCollection devices = searcher.Get();
                foreach (ManagementBaseObject device in devices)
                {
                    try
                    {
                        if (device.Properties[Strings.MwmSNmDeu1(25336)].Value.ToString().Contains(Strings.MwmSNmDeu1(25404)))
                        {
                            string deviceId = device.Properties[Strings.MwmSNmDeu1(25360)].Value.ToString().ToUpper();
                            string displayName = device.Properties[Strings.MwmSNmDeu1(25336)].Value.ToString();
                            // The ID is upper-cased and Contains compares case-sensitively, so
                            // letters in the two codes match only in upper case.
                            if (deviceId.Contains(Strings.MwmSNmDeu1(24206)) && deviceId.Contains(Strings.MwmSNmDeu1(24172)) && deviceId.Contains(vendor) && deviceId.Contains(product))
                            {
                                // Returns the display name from marker 25404 up to, but not
                                // including, suffix 176. With the marker at 0 and the suffix at
                                // 10, that is 10 characters. If the suffix comes first the length
                                // is negative, Substring throws, and the next device is tried.
                                string name = displayName.Substring(displayName.IndexOf(Strings.MwmSNmDeu1(25404)), displayName.IndexOf(Strings.MwmSNmDeu1(176)) - displayName.IndexOf(Strings.MwmSNmDeu1(25404)));
                                searcher.Dispose();
                                return name;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                searcher.Dispose();
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Builds one record per matching WMI object: the name from marker 25404 up to suffix 176,
        /// separator 25414, a four-character code, separator 25420, another code, and terminator
        /// 286. FindMatchingDeviceKey writes records in the same layout.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string BuildDeviceList()
        {
            string list = "";
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(Strings.MwmSNmDeu1(25274));
                ManagementObjectCollection devices = searcher.Get();
                foreach (ManagementBaseObject device in devices)
                {
                    try
                    {
                        if (device.Properties[Strings.MwmSNmDeu1(25336)].Value.ToString().Contains(Strings.MwmSNmDeu1(25348)))
                        {
                            string deviceId = device.Properties[Strings.MwmSNmDeu1(25360)].Value.ToString().ToUpper();
                            string displayName = device.Properties[Strings.MwmSNmDeu1(25336)].Value.ToString();
                            displayName = displayName.Substring(displayName.IndexOf(Strings.MwmSNmDeu1(25404)));
                            // Each code is the four characters after its marker's own four,
                            // lowercased. With 24206 at index 10, the code is characters 14 to 17.
                            // A display name without marker 25404 makes Substring(-1) throw in the
                            // line above, so the device is skipped.
                            if (deviceId.Contains(Strings.MwmSNmDeu1(24206)) && deviceId.Contains(Strings.MwmSNmDeu1(24172)) && displayName.Contains(Strings.MwmSNmDeu1(176))) list += displayName.Substring(0, displayName.IndexOf(Strings.MwmSNmDeu1(176))) + Strings.MwmSNmDeu1(25414) + deviceId.Substring(deviceId.IndexOf(Strings.MwmSNmDeu1(24206)) + 4, 4).ToLower() + Strings.MwmSNmDeu1(25420) + deviceId.Substring(deviceId.IndexOf(Strings.MwmSNmDeu1(24172)) + 4, 4).ToLower() + Strings.MwmSNmDeu1(286);
                        }
                    }
                    catch
                    {
                    }
                }
                searcher.Dispose();
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Works in two phases. First it collects the data of every value under key 25212. Then it
        /// walks each device key and instance key under 25426, reads value 25192 from each
        /// instance's suffix 25152 subkey, and adds a record for every known value it equals. Known
        /// values that repeat add repeated records.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FindMatchingDeviceKey()
        {
            string values = "";
            string result = "";
            string[] separators = new string[] { Strings.MwmSNmDeu1(286) };
            try
            {
                string keyPath = Strings.MwmSNmDeu1(25212);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
                // Open succeed
                if (key != null)
                {
                    string[] valueNames = key.GetValueNames();
                    int index = 0;
                    while (index < valueNames.Length)
                    {
                        // A non-string value makes the cast throw here, and the catch returns the
                        // still-empty result.
                        values += (string)key.GetValue(valueNames[index]) + Strings.MwmSNmDeu1(286);
                        index++;
                    }
                    // Closing the registry
                    key.Close();
                }
                // Data that contains separator 286 is split into several known values, and empty
                // data is dropped.
                string[] knownValues = values.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                keyPath = Strings.MwmSNmDeu1(25426);
                key = Registry.LocalMachine.OpenSubKey(keyPath);
                // Open succeed
                if (key != null)
                {
                    string[] deviceKeys = key.GetSubKeyNames();
                    key.Close();
                    string deviceValue;
                    foreach (string deviceKey in deviceKeys)
                    {
                        // An exception anywhere in this walk ends it, and the method returns the
                        // records built so far.
                        key = Registry.LocalMachine.OpenSubKey(keyPath + Strings.MwmSNmDeu1(25146) + deviceKey);
                        // Open succeed
                        if (key != null)
                        {
                            string[] instanceKeys = key.GetSubKeyNames();
                            key.Close();
                            foreach (string instance in instanceKeys)
                            {
                                string[] parts = new string[] { keyPath, Strings.MwmSNmDeu1(25146), deviceKey, Strings.MwmSNmDeu1(25146), instance, Strings.MwmSNmDeu1(25152) };
                                key = Registry.LocalMachine.OpenSubKey(string.Concat(parts));
                                // Open succeed
                                if (key != null)
                                {
                                    // Instances without the value are skipped, so deviceValue
                                    // below is never null.
                                    if (key.GetValue(Strings.MwmSNmDeu1(25192)) == null) { key.Close(); continue; }
                                    deviceValue = (string)key.GetValue(Strings.MwmSNmDeu1(25192));
                                    int match = 0;
                                    while (match < knownValues.Length)
                                    {
                                        if (deviceValue == knownValues[match])
                                        {
                                            // The first code is taken at fixed position 4 of the
                                            // device key name. The second is taken after marker
                                            // 24172, as in BuildDeviceList.
                                            parts = new string[] { result, knownValues[match], Strings.MwmSNmDeu1(25414), deviceKey.Substring(4, 4).ToLower(), Strings.MwmSNmDeu1(25420), deviceKey.Substring(deviceKey.IndexOf(Strings.MwmSNmDeu1(24172)) + 4, 4).ToLower(), Strings.MwmSNmDeu1(286) };
                                            result = string.Concat(parts);
                                        }
                                        match++;
                                    }
                                    key.Close();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Runs the same two-level walk as FindMatchingDeviceKey. It returns the first device key
        /// name with an instance whose value 25192 equals searched, in GetSubKeyNames order, or ""
        /// if none does or an error occurs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FindDeviceKeyByValue(string searched)
        {
            string basePath = Strings.MwmSNmDeu1(25426);
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(basePath);
                // Open succeed
                if (key != null)
                {
                    string[] deviceKeys = key.GetSubKeyNames();
                    // Closing the registry
                    key.Close();
                    foreach (string deviceKey in deviceKeys)
                    {
                        key = Registry.LocalMachine.OpenSubKey(basePath + Strings.MwmSNmDeu1(25146) + deviceKey);
                        // Open succeed
                        if (key != null)
                        {
                            string[] instanceKeys = key.GetSubKeyNames();
                            // Closing the registry
                            key.Close();
                            foreach (string instance in instanceKeys)
                            {
                                string[] parts = new string[] { basePath, Strings.MwmSNmDeu1(25146), deviceKey, Strings.MwmSNmDeu1(25146), instance, Strings.MwmSNmDeu1(25152) };
                                key = Registry.LocalMachine.OpenSubKey(string.Concat(parts));
                                // Open succeed
                                if (key != null)
                                {
                                    // Only the device-level name is returned; the matching
                                    // instance name is dropped.
                                    if (searched == (string)key.GetValue(Strings.MwmSNmDeu1(25192))) { key.Close(); return deviceKey; }
                                    key.Close();
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Runs the same walk from basePath. On a match it returns the instance key's value 25496,
        /// not the suffix subkey's. With no match, three known base paths each hand over to the
        /// next: 25426 to 25608, 25608 to 25680, and 25680 to 25524. Path 25524 has no next entry,
        /// so the chain ends there, and any other base path ends at once with "".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FindUsbDeviceName(string searched, string basePath = "SYSTEM\\CurrentControlSet\\Enum\\USB")
        {
            string result = "";
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(basePath);
                // Open succeed
                if (key != null)
                {
                    string[] deviceKeys = key.GetSubKeyNames();
                    // Closing the registry
                    key.Close();
                    foreach (string deviceKey in deviceKeys)
                    {
                        key = Registry.LocalMachine.OpenSubKey(basePath + Strings.MwmSNmDeu1(25146) + deviceKey);
                        // Open succeed
                        if (key != null)
                        {
                            string[] instanceKeys = key.GetSubKeyNames();
                            // Closing the registry
                            key.Close();
                            foreach (string instance in instanceKeys)
                            {
                                string[] parts = new string[] { basePath, Strings.MwmSNmDeu1(25146), deviceKey, Strings.MwmSNmDeu1(25146), instance, Strings.MwmSNmDeu1(25152) };
                                key = Registry.LocalMachine.OpenSubKey(string.Concat(parts));
                                // Open succeed
                                if (key != null)
                                {
                                    // The key is closed before the parent instance key is
                                    // reopened, so only one handle is open at a time.
                                    if (searched == (string)key.GetValue(Strings.MwmSNmDeu1(25192)))
                                    {
                                        // Closing the registry
                                        key.Close();
                                        parts = new string[] { basePath, Strings.MwmSNmDeu1(25146), deviceKey, Strings.MwmSNmDeu1(25146), instance };
                                        key = Registry.LocalMachine.OpenSubKey(string.Concat(parts));
                                        // If the value is missing, result becomes null and the
                                        // IndexOf below throws. The catch then returns null, not
                                        // "". If the instance key has gone, the null key throws
                                        // first, and "" is returned.
                                        result = (string)key.GetValue(Strings.MwmSNmDeu1(25496));
                                        key.Close();
                                        // The text is cut before the first '(' only when that is
                                        // after position 0, so "Name (x)" becomes "Name " with its
                                        // trailing space. "(x)" stays unchanged.
                                        if (result.IndexOf('(') > 0) result = result.Substring(0, result.IndexOf('('));
                                        // Only for base path 25524, the result gets suffix 25602.
                                        // It also gets the tag 25398 that GetUsbDeviceNames uses,
                                        // when the device key contains marker 24172.
                                        if (basePath == Strings.MwmSNmDeu1(25524)) result = (deviceKey.Contains(Strings.MwmSNmDeu1(24172)) ? Strings.MwmSNmDeu1(25398) : "") + result + Strings.MwmSNmDeu1(25602);
                                        return result;
                                    }
                                    // Closing the registry
                                    key.Close();
                                }
                            }
                        }
                    }
                }
                // Each recursive call tries one more base path, and its result, found or "", is
                // returned unchanged.
                if (basePath == Strings.MwmSNmDeu1(25426)) result = FindUsbDeviceName(searched, Strings.MwmSNmDeu1(25608));
                else if (basePath == Strings.MwmSNmDeu1(25608)) result = FindUsbDeviceName(searched, Strings.MwmSNmDeu1(25680));
                else if (basePath == Strings.MwmSNmDeu1(25680)) result = FindUsbDeviceName(searched, Strings.MwmSNmDeu1(25524));
                return result;
            }
            catch
            {
                return result;
            }
        }
    }
}
