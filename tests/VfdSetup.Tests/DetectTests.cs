/*
 * Checks how Form1 identifies the display. It covers the detect button filling the five slot boxes
 * and the model choice, the mode that private DetectDevice returns for each identity reply, and
 * which baud rate it keeps. The identity file is always written after Harness.Open, because Open
 * deletes it.
 */
using StringTable;
using VFD_Setup;
using Xunit;

namespace VfdSetup.Tests
{
    // Detecting the display and reading its identity.
    [Collection("display")]
    public class DetectTests
    {
        private readonly Harness harness;

        public DetectTests(Harness harness) { this.harness = harness; }

        [Fact]
        public void DetectFillsTheIdentityBoxes()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                // With no identity file the display gives its default replies.
                form.detectButton.PerformClick();
                Assert.Equal(new[] { "VFD2029", "20x2", "V1.05", "V2", "Display " + Strings.Get(42) },
                    new[] { form.SlotBox1.Text, form.SlotBox2.Text, form.SlotBox3.Text, form.SlotBox4.Text, form.SlotBox5.Text });
                // DeviceMode is private, so it is read by reflection.
                Assert.Equal(1, Harness.Field<int>(form, "DeviceMode"));
                Assert.Equal(Strings.Get(42), form.ModelCombo.SelectedItem);
                form.Dispose();
            });
        }

        // The hidden two-character prefix can't be written here; 56 or 42 followed by 32 zeros
        // reaches the same branch, as ParseDigits wraps it to 0 (10^32 is a multiple of 2^32).
        [Theory]
        [InlineData(0, "firmware=0x56AA")]
        [InlineData(2, "info=16254")]
        [InlineData(3, "info=X", "serial=7700")]
        [InlineData(4, "info=X", "serial=117000", "model=102")]
        [InlineData(5, "info=5600000000000000000000000000000000")]
        [InlineData(1, "info=4200000000000000000000000000000000")]
        [InlineData(-1, "type=")]
        public void DeviceModeFollowsTheReplies(int mode, params string[] identity)
        {
            Form1 form = harness.Open();
            harness.Identity(identity);
            harness.Run(() =>
            {
                // Harness.Call hands back the boxed int; an empty type reply yields -1.
                Assert.Equal(mode, Harness.Call(form, "DetectDevice"));
                form.Dispose();
            });
        }

        /// <summary>
        /// The same form runs twice, and it is disposed only in the second run.
        /// </summary>
        [Fact]
        public void DetectTriesTheFirstThreeRatesAndKeepsTheOneThatAnswered()
        {
            Form1 form = harness.Open();
            harness.Identity("baud=19200");
            harness.Run(() =>
            {
                Assert.Equal(1, Harness.Call(form, "DetectDevice"));
                // A display at 19200 is found, and that rate is left in the box.
                Assert.Equal("19200", form.baudRateBox.Text);
                Assert.Equal("VFD2029", form.SlotBox1.Text);
            });
            // Open is not called again, so this file is not deleted before the second detect.
            harness.Identity("baud=57600");
            harness.Run(() =>
            {
                Assert.Equal(-1, Harness.Call(form, "DetectDevice"));
                // 57600 is not among the three rates tried, so the box is left on index 2, the
                // last rate tried.
                Assert.Equal(2, form.baudRateBox.SelectedIndex);
                form.Dispose();
            });
        }
    }
}
