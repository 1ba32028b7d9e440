/*
 * Uses SerialPortConnection directly on the harness's port, with no window. In the first test the
 * display runs at 57600 while the port opens at 9600, so every read meets silence and its empty or
 * zero result is checked. The second test opens the port twice and reads a one-byte reply.
 */
using System.IO.Ports;
using PrinterCommands;
using SerialPortHelper;
using Xunit;

namespace VfdSetup.Tests
{
    // What the jobs rest on: the serial connection's reads and time-outs, against the display stand-in.
    [Collection("display")]
    public class SerialTests
    {
        private readonly Harness harness;

        public SerialTests(Harness harness) { this.harness = harness; }

        [Fact]
        public void SilenceGivesEmptyRepliesAndAMissingPortIsRefused()
        {
            harness.Identity("baud=57600");
            harness.Run(() =>
            {
                SerialPortConnection port = new SerialPortConnection();
                // Opens at 9600 while the display is set to 57600, so the query gets no reply that
                // can be read.
                Assert.True(port.OpenComPort(Harness.Port, 9600));
                port.WriteWithPacing(PrinterCommandTable.ModelIdQuery);
                Assert.Empty(port.ReadUntilIdle(0, 999));
                // On silence ReadBytes still returns the requested length, filled with zeros.
                Assert.Equal(new byte[1], port.ReadBytes(1, 100));
                byte[] buffer = { 7 };
                // Returns 0 and leaves the caller's buffer as it was, so the 7 survives.
                Assert.Equal(0, port.ReadWithTimeout(ref buffer, 1, 100));
                Assert.Equal(7, buffer[0]);
                Assert.False(port.VerifyAcknowledgement(PrinterCommandTable.ModelIdQuery));
                port.ClosePort();
                // The display offers no port at Port + 1, so opening fails and PortName is left
                // empty.
                Assert.False(port.OpenComPort(Harness.Port + 1, 9600));
                Assert.Equal("", port.PortName);
            });
        }

        [Fact]
        public void ReadIntoCountsWhatArrivedAndOpeningAgainClosesTheOldPort()
        {
            harness.Identity("modelid=0x41");
            harness.Run(() =>
            {
                SerialPortConnection port = new SerialPortConnection();
                Assert.True(port.OpenComPort(Harness.Port, 9600));
                // Holds the first SerialPort so the test can check that reopening closed it.
                SerialPort first = port.Port;
                Assert.True(port.OpenComPort(Harness.Port, 9600));
                Assert.False(first.IsOpen);
                port.WriteWithPacing(PrinterCommandTable.ModelIdQuery);
                Assert.True(port.WaitForBytes(1, 1000));
                byte[] buffer = new byte[4];
                // modelid 0x41 is a single byte, so asking for four returns the one that arrived.
                Assert.Equal(1, port.ReadInto(ref buffer, 4, 500));
                port.ClosePort();
            });
        }
    }
}
