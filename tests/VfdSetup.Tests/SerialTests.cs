using PrinterCommands;
using SerialPortHelper;
using Xunit;

namespace VfdSetup.Tests
{
    // Job 15: the serial connection, against the display stand-in.
    [Collection("display")]
    public class SerialTests
    {
        private readonly Harness harness;

        public SerialTests(Harness harness) { this.harness = harness; }

        [Fact]
        public void ConnectionQueriesTheDisplayAndReopens()
        {
            harness.Identity();
            harness.Run(() =>
            {
                SerialPortConnection port = new SerialPortConnection();
                Assert.True(port.OpenComPort(Harness.Port, 9600));
                Assert.Equal("VFD2029", port.QueryText(PrinterCommandTable.ModelIdQuery, 7));
                // The restart command is acknowledged, then the display greets with BB.
                Assert.True(port.VerifyAcknowledgement(new byte[] { 0x1C, 0x3E, 0x03 }));
                Assert.Equal(0xBB, port.ReadBytes(1, 500)[0]);
                port.ClosePort();
                Assert.False(port.IsConnected);
                Assert.True(port.Reopen());
                port.WriteAndWait(PrinterCommandTable.TypeIdQuery, 0, 3);
                Assert.Equal("20x2", System.Text.Encoding.ASCII.GetString(port.ReadUntilIdle(0, 999)));
                port.ClosePort();
            });
        }

        [Fact]
        public void SilenceGivesEmptyRepliesAndAMissingPortIsRefused()
        {
            harness.Identity("baud=57600");
            harness.Run(() =>
            {
                SerialPortConnection port = new SerialPortConnection();
                Assert.True(port.OpenComPort(Harness.Port, 9600));
                port.WriteWithPacing(PrinterCommandTable.ModelIdQuery);
                Assert.Empty(port.ReadUntilIdle(0, 999));
                Assert.Equal(new byte[1], port.ReadBytes(1, 100));
                byte[] buffer = { 7 };
                Assert.Equal(0, port.ReadWithTimeout(ref buffer, 1, 100));
                Assert.Equal(7, buffer[0]);
                Assert.Equal("", port.QueryText(PrinterCommandTable.ModelIdQuery, 7));
                Assert.False(port.VerifyAcknowledgement(PrinterCommandTable.ModelIdQuery));
                port.ClosePort();
                Assert.False(port.OpenComPort(Harness.Port + 1, 9600));
                Assert.Equal("", port.PortName);
                Assert.False(port.Reopen());
            });
        }
    }
}
