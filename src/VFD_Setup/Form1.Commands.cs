/*
 * Turns typed input into bytes for RunCommand and sends the texts of up to five slot boxes to a
 * serial port. In hex mode the input is cut down to hex digits, shown again as spaced byte pairs
 * and sent. In text mode it is encoded with a chosen code page before it is sent. SendSlots joins
 * the enabled slot texts into one comma-separated string. SendPayload splits that string again and
 * writes each non-empty field between a prefix command and a two-byte trailer, then waits for a
 * reply byte. Other handlers swap the mode labels, pick a model from the selected port entry and
 * turn Enter presses into button actions.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DeviceFirmware;
using PrinterCommands;
using SerialPortHelper;
using StringTable;

namespace VFD_Setup
{
    public partial class Form1 : Form
    {
        // ----------------------------------
        // GENERATES HEX CODE FROM KEYBOARD IN
        // ----------------------------------
        private void ConvertInput(object sender, EventArgs e)
        {
            // When textModeCheck is clear, detailBox holds hex digits; when it is checked,
            // detailBox holds text to encode.
            if (textModeCheck.Checked == false)
            {
                // Uppercasing first lets one Replace remove both "0x" and "0X". For example,
                // "0x1b, 0x40" becomes "1B40".
                string NewString = detailBox.Text.ToUpper().Replace("0X", "")
                    .Replace(",", "").Replace(" ", "");
                int i;

                // PERMIT HEX DIGIT AND SPACE ONLY
                for (i = 0; i < NewString.Length; i++)
                {
                    // Spaces are already gone by this point, so only hex digits remain. The i--
                    // makes the loop look again at the character that moved into position i.
                    if (!Uri.IsHexDigit(NewString[i]) && NewString[i] != ' ')
                    {
                        NewString = NewString.Substring(0, i) +
                            NewString.Substring(i + 1);
                        i--;
                    }
                }

                // A single digit such as "A" cannot make a byte yet, so the cleaned text is
                // written back and nothing is sent.
                if (NewString.Length < 2)
                {
                    detailBox.Text = NewString;
                    return;
                }

                byte[] Src = FirmwareHelpers.HexToBytes(NewString);
                // Writing the spaced pairs back into detailBox (for example "1B40" becomes "1B
                // 40") also gives RunCommand its input string.
                detailBox.Text = BitConverter.ToString(Src).Replace("-", " ");

                logTextBox.AppendText("Inserted Bytes: " + detailBox.Text + "\r\n");

                // The second argument is 1 here and 0 in the text path. Only a non-empty reply
                // gets logged.
                byte[] reply = RunCommand(detailBox.Text, 1);

                if (reply.Length > 0)
                {
                    string replyHex = BitConverter.ToString(reply).Replace("-", " ");
                    logTextBox.AppendText("Edited Bytes: " + replyHex + "\r\n");

                    string replyText = "";
                    for (i = 0; i < reply.Length; i++)
                    {
                        // Bytes at or below 0x20, including space and control codes, show as "?".
                        // ASCII decoding also turns bytes above 0x7F into "?".
                        replyText += (reply[i] > 0x20) ?
                            Encoding.ASCII.GetString(reply, i, 1) : "?";
                    }
                    logTextBox.AppendText("Unicode: " + replyText + "\r\n");
                }
                logTextBox.AppendText("\r\n");
            }

            // CONVERT UNICODE TO ESCAPED STRING.
            else
            {
                int CP = FirmwareHelpers.ParseDigits(codePageTextBox.Text);
                // No number, or any number GetEncoding rejects, falls back to code page 437.
                try
                {
                    if (CP == 0) CP = 437;
                    // This call only tests the code page and its result is discarded. A number the
                    // runtime rejects throws into the catch.
                    Encoding.GetEncoding(CP);
                }
                catch
                {
                    CP = 437;
                }
                Encoding myEncoding = Encoding.GetEncoding(CP);

                // With code page 437, the text "AB" gives "41 42".
                string Escape = BitConverter.ToString(
                    myEncoding.GetBytes(detailBox.Text)).Replace("-", " ");
                logTextBox.AppendText("Inserted Bytes: " + Escape + "\r\n");
                logTextBox.AppendText("Unicode: " + detailBox.Text + "\r\n");
                // The reply is not used in text mode.
                RunCommand(Escape, 0);
            }
        }

        private void ClearLog(object sender, EventArgs e)
        {
            logTextBox.Text = "";
        }

        private void HandleEnterKey(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Enter acts only while convertButton is enabled. Handled keeps the key from reaching
                // the box.
                if (convertButton.Enabled)
                {
                    // ConvertInput ignores its sender and event arguments, so nulls are passed.
                    ConvertInput(null, null);
                    e.Handled = true;
                }
            }
        }

        private void detailBox_Enter(object sender, EventArgs e)
        {
            // Selecting everything on focus lets new typing replace the old input.
            detailBox.SelectAll();
        }

        private void SendSlots(object sender, EventArgs e)
        {
            // Tx and cb pair by index. Entries 0 and 1 are handled apart and send only their last
            // four characters, or all of a shorter text; entries 2 to 4 go through the loop.
            TextBox[] Tx = { SlotBox1, SlotBox2, SlotBox3, SlotBox5, SlotBox8 };
            CheckBox[] cb = { slot1Enabled, slot2Enabled, slot3Enabled, slot5Enabled, slot8Enabled };

            // SendPayload reports failure by returning false instead of throwing, so
            // AllEnabled(true) is reached either way.
            AllEnabled(false);

            // The result always has five comma-ended fields, and an unchecked slot leaves an empty
            // field. For example, slot 1 holding "AB12345" with only slot 1 checked gives
            // "2345,,,,,".
            string Send = "";
            Send += (slot1Enabled.Checked ?
                SlotBox1.Text.Substring(Math.Max(0, SlotBox1.Text.Length - 4)) : "") + ",";
            Send += (slot2Enabled.Checked ?
                SlotBox2.Text.Substring(Math.Max(0, SlotBox2.Text.Length - 4)) : "") + ",";

            for (int i = 2; i < cb.Length; i++)
            {
                if (cb[i].Checked) Send += Tx[i].Text;
                Send += ",";
            }

            if (!SendPayload(Send)) MessageBox.Show("Comm Error - Check Configuration");
            AllEnabled(true);
        }

        // ------------------------------
        // PROGRAM UNITS AND LOAD TEXT TO
        // ------------------------------
        private bool SendPayload(string Send)
        {
            // ESC[i] goes before field i. Fields 2 and 3 use DordelinCommand3 and DordelinCommand2, in
            // that order.
            byte[][] ESC = new byte[5][]
            {
                PrinterCommandTable.DordelinCommand0, PrinterCommandTable.DordelinCommand1,
                PrinterCommandTable.DordelinCommand3, PrinterCommandTable.DordelinCommand2, PrinterCommandTable.DordelinCommand5
            };

            SerialPortConnection client = new SerialPortConnection();
            try
            {
                // Five comma-ended fields split into six entries, and the last one is empty. The
                // empty check below skips it, so ESC[5] is never used.
                string[] Split = Send.Split(new string[] { "," }, StringSplitOptions.None);

                // The port number is the text before the first space. An entry with no space
                // throws, and the catch turns that into false.
                string COMPort = portBox.Text
                    .Substring(0, portBox.Text.IndexOf(' '));
                // Returning here still runs the finally block, which closes the port.
                if (client.OpenComPort(FirmwareHelpers.ParseDigits(COMPort), FirmwareHelpers.ParseDigits(baudRateBox.Text)) == false)
                    return false;
                // Clearing stale input means each byte read below answers the field that was just
                // written.
                client.ClearInputBuffer();

                if (Split[0] != "")
                {
                    client.WriteWithPacing(ESC[0], false);
                    client.WriteWithPacing(Encoding.ASCII.GetBytes(Split[0]), false);
                    // Each field ends with bytes 8A 8C, and then one byte is read with 500 as the
                    // second argument. Any byte other than 0xAA throws, so later fields are not
                    // sent and the method returns false.
                    client.WriteWithPacing(FirmwareHelpers.HexToBytes("8A,8C"), false);
                    if (client.ReadBytes(1, 500)[0] != 0xAA)
                        throw new Exception("Base address failed");
                }

                if (Split[1] != "")
                {
                    client.WriteWithPacing(ESC[1], false);
                    client.WriteWithPacing(Encoding.ASCII.GetBytes(Split[1]), false);
                    client.WriteWithPacing(FirmwareHelpers.HexToBytes("8A,8C"), false);
                    if (client.ReadBytes(1, 500)[0] != 0xAA)
                        throw new Exception("Base address failed");
                }

                for (int i = 2; i < Split.Length; i++)
                {
                    if (Split[i] != "")
                    {
                        client.WriteWithPacing(ESC[i], false);
                        client.WriteWithPacing(Encoding.ASCII.GetBytes(Split[i]), false);
                        client.WriteWithPacing(FirmwareHelpers.HexToBytes("8A,8C"), false);
                        if (client.ReadBytes(1, 500)[0] != 0xAA)
                            throw new Exception("Base address failed");
                    }
                }

                // The closing 06 9A is written after all fields, and no reply is read.
                client.WriteWithPacing(FirmwareHelpers.HexToBytes("06,9A"), false);
            }
            catch
            {
                return false;
            }
            finally
            {
                // The port is closed on success, on a failed open and after any exception.
                client.ClosePort();
            }
            return true;
        }

        private void UpdateSubtype(object sender, EventArgs e)
        {
            if (portBox.SelectedIndex > -1)
            {
                string selectedDevice = portBox.SelectedItem.ToString();

                // Entries ending in '7' hide the orientation controls and force OrientationCombo
                // to index 1.
                if (selectedDevice[selectedDevice.Length - 1] == '7')
                {
                    orientationLabel.Visible = OrientationCombo.Visible = false;
                    OrientationCombo.SelectedIndex = 1;
                }
                else
                {
                    orientationLabel.Visible = OrientationCombo.Visible = true;
                }

                // The loop has no break, so if several keywords match, the last match wins. If
                // none matches, ModelCombo keeps its current selection.
                for (int i = 0; i < keywords.Length; i++)
                {
                    if (selectedDevice.Contains(keywords[i]))
                        ModelCombo.SelectedIndex = i;
                }
            }
        }

        private static String DecodeBase64(string encoded)
        {
            // Input that is not valid Base64 throws a FormatException here. Decoded bytes above
            // 0x7F come back as "?".
            byte[] data = Convert.FromBase64String(encoded);
            string text = System.Text.Encoding.ASCII.GetString(data, 0, data.Length);
            return text;
        }

        private void HandleSendKeyDown(object sender, KeyEventArgs e)
        {
            // Enter acts like a click on sendButton.
            if (e.KeyCode == Keys.Enter) OnButtonClick(sendButton, null);
        }

        private void ToggleMode(object sender, EventArgs e)
        {
            // The button stays disabled while its labels change, and it is turned back on at the
            // end.
            modeButton.Enabled = false;

            // == LP Server XE ==
            if (modeButton.Text == "LP Server XE")
            {
                // The current button text picks the branch, so each click switches to the other
                // set of labels and visible controls.
                modeButton.Text = Strings.MwmSNmDeu1(18618);
                modeLabel.Text = "Controller for XE002-based third-party hardware";

                profileCombo.Visible = true;
                driveCombo.Visible = false;

                browseButton.Text = Strings.MwmSNmDeu1(18664);
                flashButton.Text = Strings.MwmSNmDeu1(18706);
                flashImageButton.Text = Strings.MwmSNmDeu1(18748);
                // bootImagesButton is shown only in the other mode.
                bootImagesButton.Visible = false;
            }
            else
            {
                // Setting this text makes the next click take the first branch again.
                modeButton.Text = "LP Server XE";
                modeLabel.Text = "Pin to pin USB replacement for second source parts";

                profileCombo.Visible = false;
                driveCombo.Visible = true;

                browseButton.Text = Strings.MwmSNmDeu1(18790);
                flashButton.Text = Strings.MwmSNmDeu1(18830);
                flashImageButton.Text = Strings.MwmSNmDeu1(18870);
                bootImagesButton.Text = Strings.MwmSNmDeu1(18910);
                bootImagesButton.Visible = true;
            }

            modeButton.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when called with disposing true, then the base
            // form finishes the cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
