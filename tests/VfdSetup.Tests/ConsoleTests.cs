/*
 * Drives Form1 on the harness's window thread. Each test opens a fresh window through Harness.Open
 * and works its controls by setting properties, by PerformClick, or by calling private key
 * handlers through Harness.Call. It then checks the texts and the harness's dialog count and
 * disposes the window. The harness answers every modal dialog with Yes and counts it, so a failed
 * send shows up as Harness.Dialogs rising by one.
 */
using System.Windows.Forms;
using VFD_Setup;
using Xunit;

namespace VfdSetup.Tests
{
    // Programming the display's fields, and the hex console.
    [Collection("display")]
    public class ConsoleTests
    {
        /// <summary>
        /// The one Harness instance that xUnit shares across every class in the "display"
        /// collection.
        /// </summary>
        private readonly Harness harness;

        public ConsoleTests(Harness harness) { this.harness = harness; }

        // Each field ends in 8A 8C, written as HexToBytes("8A,8C"); HexToBytes removes a hidden
        // string (264) rather than the comma, so the send fails at the first field and the
        // error is shown. Enter in a field box presses the send button.
        [Fact]
        public void EnterInAFieldSendsTheFieldsAndReportsTheFailure()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                form.slot1Enabled.Checked = true;
                form.SlotBox1.Text = "VFD2029";
                // The count is taken before the send because earlier tests on the shared fixture
                // leave their own dialogs in the total.
                int dialogs = harness.Dialogs;
                // The handler is private, so it is reached by reflection, with SlotBox1 as the
                // sender as if Enter were pressed in it.
                Harness.Call(form, "HandleSendKeyDown", form.SlotBox1, new KeyEventArgs(Keys.Enter));
                Assert.Equal(dialogs + 1, harness.Dialogs);
                // Checks that the tabs are enabled once the failed send has returned.
                Assert.True(form.mainTabs.Enabled);
                // A text shorter than four characters is sent whole.
                form.SlotBox1.Text = "VF";
                Harness.Call(form, "HandleSendKeyDown", form.SlotBox1, new KeyEventArgs(Keys.Enter));
                Assert.Equal(dialogs + 2, harness.Dialogs);
                Assert.True(form.mainTabs.Enabled);
                form.Dispose();
            });
        }

        [Fact]
        public void ConsoleSendsHexAndTextAndLogsTheReply()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                form.consoleTabButton.PerformClick();
                // Accepts hex with 0x prefixes, commas and spaces; Convert rewrites it as
                // upper-case pairs split by single spaces.
                form.detailBox.Text = "0x1d, 0x49, 0x01";
                form.convertButton.PerformClick();
                Assert.Equal("1D 49 01", form.detailBox.Text);
                // The second line holds the ASCII codes of the seven characters of VFD2029, which
                // the third line shows as text, and a blank line ends the entry.
                Assert.Equal("Inserted Bytes: 1D 49 01\r\nEdited Bytes: 56 46 44 32 30 32 39\r\nUnicode: VFD2029\r\n\r\n", form.logTextBox.Text);
                form.clearLogButton.PerformClick();
                Assert.Equal("", form.logTextBox.Text);
                // In text mode the box is sent as characters, so "AB" goes out as 41 42 and no
                // Edited Bytes line follows.
                form.textModeCheck.Checked = true;
                form.detailBox.Text = "AB";
                Harness.Call(form, "HandleEnterKey", form.detailBox, new KeyEventArgs(Keys.Enter));
                Assert.Equal("Inserted Bytes: 41 42\r\nUnicode: AB\r\n", form.logTextBox.Text);
                form.Dispose();
            });
        }

        [Fact]
        public void ConsoleSkipsShortInputMarksControlBytesAndFallsBackTo437()
        {
            Form1 form = harness.Open();
            // Set after Open because Open deletes the identity file.
            harness.Identity("modelid=0x410D");
            harness.Run(() =>
            {
                form.consoleTabButton.PerformClick();
                // The x is dropped and the lone digit left is not a whole byte, so nothing is sent
                // or logged.
                form.detailBox.Text = "x1";
                form.convertButton.PerformClick();
                Assert.Equal("1", form.detailBox.Text);
                Assert.Equal("", form.logTextBox.Text);
                form.detailBox.Text = "1D4901";
                form.convertButton.PerformClick();
                // With modelid 0x410D, the reply's 41 shows as A and the control byte 0D is marked
                // with a question mark.
                Assert.Contains("Unicode: A?\r\n", form.logTextBox.Text);
                form.textModeCheck.Checked = true;
                // 99999 is not a usable code page, so the text is encoded with 437, where é is 82.
                form.codePageTextBox.Text = "99999";
                form.detailBox.Text = "\u00e9";
                // Clearing first lets StartsWith see only this send's entry.
                form.clearLogButton.PerformClick();
                form.convertButton.PerformClick();
                Assert.StartsWith("Inserted Bytes: 82\r\n", form.logTextBox.Text);
                // An empty code page box falls back to 437 as well.
                form.codePageTextBox.Text = "";
                form.clearLogButton.PerformClick();
                form.convertButton.PerformClick();
                Assert.StartsWith("Inserted Bytes: 82\r\n", form.logTextBox.Text);
                form.Dispose();
            });
        }
    }
}
