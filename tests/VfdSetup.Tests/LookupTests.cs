using System;
using DeviceFirmware;
using Microsoft.Win32;
using StringTable;
using VfdSetup.UsbRegistry;
using Xunit;

namespace VfdSetup.Tests
{
    // What the jobs rest on: the port list from the registry, and FirmwareHelpers' parsing and
    // code page look-up. Keys are built from the program's own ids, as it builds them.
    [Collection("display")]
    public class LookupTests
    {
        public LookupTests(Harness harness) { }

        [Fact]
        public void PortListHoldsOnlyDevicesWhosePortIsKnown()
        {
            // A device whose port is not among the serial ports, entered as the display enters its own.
            string device = Strings.Get(24206) + "0D0D&" + Strings.Get(24172) + "5098", path = Strings.Get(25426) + Strings.Get(25146) + device;
            Registry.LocalMachine.CreateSubKey(Strings.Get(25426) + "\\" + device).Close();
            Registry.LocalMachine.CreateSubKey(path + "\\unknown").Close();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(path + Strings.Get(25146) + "unknown" + Strings.Get(25152)))
                key.SetValue(Strings.Get(25192), "COM98");
            // The run's registry holds just the display's port and this device.
            string entry = Assert.Single(UsbDeviceRegistry.FindMatchingDeviceKey().Split(new[] { Strings.Get(286) }, StringSplitOptions.RemoveEmptyEntries));
            Assert.StartsWith("COM" + Harness.Port + Strings.Get(25414), entry);
        }

        [Fact]
        public void RegistryMarkerIsWrittenWhereItIsLookedFor()
        {
            Assert.Equal(0, UsbDeviceRegistry.WriteRegistryMarker());
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Strings.Get(24954)))
                Assert.Equal(Strings.Get(25014), key?.GetValue(Strings.Get(24994)));
        }

        [Fact]
        public void CodePageNumbersAreLookedUp()
        {
            Assert.Equal(932, FirmwareHelpers.GetCodePageNumber(Strings.Get(27490)));
            Assert.Equal(0, FirmwareHelpers.GetCodePageNumber("nonesuch"));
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
