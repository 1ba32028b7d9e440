using System;
using System.Linq;
using DeviceFirmware;
using Microsoft.Win32;
using StringTable;
using VfdSetup.UsbRegistry;
using Xunit;

namespace VfdSetup.Tests
{
    // Job 13: device look-ups in the registry and through WMI (answered from the registry here).
    // Job 14: FirmwareHelpers' look-ups. Keys are built from the program's own ids, as it builds them.
    [Collection("display")]
    public class LookupTests
    {
        private static readonly string Separator = Strings.Get(25146);

        public LookupTests(Harness harness) { }

        private static void Write(string key, string name, string value)
        {
            using (RegistryKey created = Registry.LocalMachine.CreateSubKey(key))
                if (name != null) created.SetValue(name, value);
        }

        private static void Delete(params string[] keys)
        {
            foreach (string key in keys)
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
        }

        [Fact]
        public void PortListAndPortLookupsFindTheDisplay()
        {
            Assert.Contains("COM" + Harness.Port + Strings.Get(25414), UsbDeviceRegistry.FindMatchingDeviceKey());
            Assert.Equal(Harness.Port, UsbDeviceRegistry.FindValueIndex("COM" + Harness.Port));
            Assert.Equal(0, UsbDeviceRegistry.FindValueIndex("COM0"));
            Assert.Equal((Strings.Get(24206) + "0D0D&" + Strings.Get(24172) + (5000 + Harness.Port)).ToLower(),
                UsbDeviceRegistry.FindDeviceKeyByValue("COM" + Harness.Port).ToLower());
            Assert.Equal("", UsbDeviceRegistry.FindDeviceKeyByValue("COM0"));
        }

        [Fact]
        public void RegistryValuesAndSubKeysAreReadWhereTheyExist()
        {
            string values = Strings.Get(24858) + "VfdTest", device = Strings.Get(25052) + "0D0D" + Strings.Get(25132) + "5099";
            Write(values, "name", "value");
            Write(values, "empty", "");
            Write(device + "\\first", null, null);
            Write(device + "\\second", null, null);
            Write(device + Separator + "second" + Strings.Get(25152), Strings.Get(25192), "COM99");
            try
            {
                Assert.Equal("value", UsbDeviceRegistry.ReadRegistryValue("VfdTest", "name"));
                Assert.Equal(Strings.Get(842), UsbDeviceRegistry.ReadRegistryValue("VfdTest", "empty"));
                Assert.Null(UsbDeviceRegistry.ReadRegistryValue("VfdTest", "missing"));
                Assert.Equal(Strings.Get(842), UsbDeviceRegistry.ReadRegistryValue("VfdMissing", "name"));

                Assert.Equal(2, UsbDeviceRegistry.CountRegistrySubKeys("0D0D:5099"));
                Assert.Equal(0, UsbDeviceRegistry.CountRegistrySubKeys("0D0D:5098"));
                Assert.Equal(0, UsbDeviceRegistry.CountRegistrySubKeys("0D0"));
                string subKey = "", value = "";
                UsbDeviceRegistry.GetSubKeyAndValueByIndex("0D0D:5099", 1, ref subKey, ref value);
                Assert.Equal(new[] { "second", "COM99" }, new[] { subKey, value });
                subKey = value = "kept";
                UsbDeviceRegistry.GetSubKeyAndValueByIndex("0D0D:5099", 2, ref subKey, ref value);
                Assert.Equal(new[] { "kept", "kept" }, new[] { subKey, value });
            }
            finally { Delete(values, device, device + Separator + "second" + Strings.Get(25152)); }
        }

        [Fact]
        public void DeviceNameIsFoundOnTheFallbackPathAndCutAtItsBracket()
        {
            string device = Strings.Get(25608) + Separator + "dev", instance = device + Separator + "inst";
            Write(Strings.Get(25608) + "\\dev", null, null);
            Write(device + "\\inst", null, null);
            Write(instance, Strings.Get(25496), "Test Display (COM99)");
            Write(instance + Strings.Get(25152), Strings.Get(25192), "COM99");
            try
            {
                Assert.Equal("Test Display ", UsbDeviceRegistry.FindUsbDeviceName("COM99", Strings.Get(25426)));
                Assert.Equal("", UsbDeviceRegistry.FindUsbDeviceName("COM98", Strings.Get(25426)));
            }
            finally { Delete(Strings.Get(25608), device, instance, instance + Strings.Get(25152)); }
        }

        [Fact]
        public void WmiLookupsFindTheSerialDeviceByNameAndIds()
        {
            string query = Strings.Get(25274), name = "Port " + Strings.Get(25348) + " " + Strings.Get(25404) + "99";
            Write(query + "\\serial", Strings.Get(25336), name + Strings.Get(176));
            Write(query + "\\serial", Strings.Get(25360), "USB\\" + Strings.Get(24206) + "0D0D&" + Strings.Get(24172) + "5099\\" + Strings.Get(25380));
            Write(query + "\\other", Strings.Get(25336), "Keyboard");
            Write(query + "\\other", Strings.Get(25360), "USB\\" + Strings.Get(24206) + "0D0E");
            try
            {
                Assert.Equal(new[] { Strings.Get(25398) + name + Strings.Get(176) }, UsbDeviceRegistry.GetUsbDeviceNames());
                // From the vendor marker to 8 characters past the start of the product marker.
                Assert.Equal(Strings.Get(24206) + "0D0D&" + (Strings.Get(24172) + "5099").Substring(0, 8), UsbDeviceRegistry.FindPortForDevice(name));
                Assert.Equal("", UsbDeviceRegistry.FindPortForDevice("Keyboard"));
                Assert.Equal(Strings.Get(25404) + "99", UsbDeviceRegistry.FindDeviceByIdentifier("0D0D:5099"));
                Assert.Equal("", UsbDeviceRegistry.FindDeviceByIdentifier("0D0E:5099"));
                Assert.StartsWith(Strings.Get(25404) + "99" + Strings.Get(25414), UsbDeviceRegistry.BuildDeviceList());
                Assert.EndsWith(Strings.Get(286), UsbDeviceRegistry.BuildDeviceList());
            }
            finally { Delete(query); }
        }

        [Fact]
        public void CodePageNamesAndNumbersAreLookedUp()
        {
            Assert.Equal(932, FirmwareHelpers.GetCodePageNumber(Strings.Get(27490)));
            Assert.Equal(0, FirmwareHelpers.GetCodePageNumber("nonesuch"));
            Assert.Equal(FirmwareHelpers.GetCodePageName(737), FirmwareHelpers.GetCodePageName(1253));
            Assert.Equal("", FirmwareHelpers.GetCodePageName(1));
            Assert.Equal(new[] { "utf-8", "gb2312", "ks_c_5601-1987", "" },
                new[] { "windows-1252", "big5", "EUC-KR", "Big5" }.Select(FirmwareHelpers.NormalizeEncodingName));
        }

        [Fact]
        public void CodesAndErrorsAreDescribedOrGivenAsTheirNumber()
        {
            Assert.Equal(Strings.Get(20170), FirmwareHelpers.DescribeCode(0));
            Assert.Equal("7", FirmwareHelpers.DescribeCode(7));
            Assert.Equal(Strings.Get(30406), FirmwareHelpers.DescribeErrorCode(5510));
            Assert.Equal("42", FirmwareHelpers.DescribeErrorCode(42));
        }

        [Fact]
        public void CharactersAreClassed()
        {
            Assert.True(FirmwareHelpers.IsLeftToRightCodePoint(0x05D0));
            Assert.True(FirmwareHelpers.IsLeftToRightCodePoint(0x10800));
            Assert.False(FirmwareHelpers.IsLeftToRightCodePoint('A'));
            Assert.True(FirmwareHelpers.IsNonThaiCodePoint(0x0E31));
            Assert.False(FirmwareHelpers.IsNonThaiCodePoint(0x0E01));
            Assert.Equal(new[] { 2, 1, 3, 0, 2, 3, 0 }, new[] { Tuple.Create(40, 1), Tuple.Create(50, 1), Tuple.Create(195, 0), Tuple.Create(50, 0),
                Tuple.Create(50, 30), Tuple.Create(50, 238), Tuple.Create(50, 7) }.Select(c => FirmwareHelpers.ClassifyCharacter(c.Item1, c.Item2)));
        }

        [Fact]
        public void HexAndDigitsAreParsed()
        {
            Assert.Equal(new byte[] { 0x0A, 0x1B }, FirmwareHelpers.HexToBytes("0A1B"));
            Assert.Equal(new byte[] { 0xAB }, FirmwareHelpers.HexToBytes("ABC"));
            Assert.Throws<FormatException>(() => FirmwareHelpers.HexToBytes("ZZ"));
            Assert.Equal(12, FirmwareHelpers.ParseDigits("a1b2"));
            Assert.Equal(0, FirmwareHelpers.ParseDigits(""));
            Assert.Equal(105, FirmwareHelpers.ParseAsciiDigits(new byte[] { (byte)'V', (byte)'1', (byte)'.', (byte)'0', (byte)'5', 0xB5 }));
        }
    }
}
