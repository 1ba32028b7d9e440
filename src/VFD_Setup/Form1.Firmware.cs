/*
 * Flashes firmware and built-in images to a serially attached device from a Windows Forms window.
 * BrowseForImage puts a file path in filePathBox, and StartFlashing reads that file and picks a
 * transfer routine by the selected model and DeviceMode. UploadBootImages and UploadFlashImage
 * stream resource or file images themselves, and SendFirmwareImage and RunBootHandshake speak a
 * boot-mode protocol. Most transfers open the port named by the text of portBox before its first
 * space at the user's baud rate, send a command, then reopen at 115200 and wait for
 * acknowledgement bytes, usually 0xAA, after each block. The routines share statusLabel,
 * installProgress, currentStatus and AllEnabled, and they call Application.DoEvents so the window
 * repaints during blocking loops.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;
using VFD_Setup.Properties;
using DeviceFirmware;
using PrinterCommands;
using SerialPortHelper;
using StringTable;

namespace VFD_Setup
{
    public partial class Form1 : Form
    {
        //Swaps the two character pairs of every four-character group.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string SwapWordBytes(string text)
        {
            string result = "";
            // Takes the text four characters at a time, so its length must be a multiple of four,
            // or Substring throws on the last short group; for example "12345678" becomes
            // "34127856".
            for (int index = 0; index < text.Length; index += 4)
            {
                string word = text.Substring(index, 4);
                result += word.Substring(2, 2) + word.Substring(0, 2);
            }
            return result;
        }
        //Joins the hex text of the fields and decodes it to a string. 20 fields are used, or 40 when wide is set.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ReadEncodedFields(System.Windows.Forms.TextBox[] fields, bool wide = false)
        {
            string hexText = "";
            // The fields array needs at least fieldCount entries, or indexing it throws.
            int fieldCount = wide ? 40 : 20;
            for (int fieldIndex = 0; fieldIndex < fieldCount; fieldIndex++)
            {
                // An empty field passes this check because the inner loop never runs, so it is
                // padded to all zeros.
                bool isHex = true;
                for (int charIndex = 0; charIndex < fields[fieldIndex].Text.Length; charIndex++)
                    if (!Uri.IsHexDigit(fields[fieldIndex].Text[charIndex]))
                        isHex = false;

                // PadLeft only widens a field to digitsPerField characters, with leading zeros, and never
                // shortens it. A field with any non-hex character is replaced by a fixed string.
                if (isHex)
                    fields[fieldIndex].Text = fields[fieldIndex].Text.PadLeft(digitsPerField, '0');
                else
                    fields[fieldIndex].Text = digitsPerField == 2 ? Strings.MwmSNmDeu1(270) : Strings.MwmSNmDeu1(390);

                // A field longer than digitsPerField is kept whole, so every later field's digits
                // shift in the joined hex string.
                hexText += fields[fieldIndex].Text;
            }

            // With digitsPerField other than 2 the text is read as big-endian UTF-16, two bytes and so
            // four hex digits per character.
            System.Text.Encoding encoding = digitsPerField == 2 ? Encoding.GetEncoding(codePage) : Encoding.BigEndianUnicode;
            // The joined hex string is turned into bytes and decoded. With four digits per field,
            // "0041" gives the single UTF-16 character 'A'; with two digits per field each byte is
            // decoded by the configured code page.
            return encoding.GetString(FirmwareHelpers.HexToBytes(hexText));
        }
        //Opens a file dialog to select the firmware file.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BrowseForImage(object sender, EventArgs e) 
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = Strings.MwmSNmDeu1(16324);  
            dialog.Title = Strings.MwmSNmDeu1(16372); 

            // When the base folder under the startup path exists, the dialog starts in the
            // subfolder named after the selected model if there is one, otherwise in the base
            // folder. ModelCombo must have a selection here, as ToString is called on
            // SelectedItem.
            if (System.IO.Directory.Exists(Application.StartupPath + Strings.MwmSNmDeu1(16406))) 
            {
                string model = ModelCombo.SelectedItem.ToString();
                if (System.IO.Directory.Exists(Application.StartupPath + Strings.MwmSNmDeu1(16428) + model))
                    dialog.InitialDirectory = Application.StartupPath + Strings.MwmSNmDeu1(16428) + model;
                else
                    dialog.InitialDirectory = Application.StartupPath + Strings.MwmSNmDeu1(16406);
            }

            // The dialog's result is not checked; cancelling leaves FileName empty, so filePathBox
            // keeps its old text.
            dialog.ShowDialog();

            if (dialog.FileName != "")
                filePathBox.Text = dialog.FileName;
        }
        //Starts the firmware update process.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StartFlashing(object sender, EventArgs e)
        {
            byte[] image = null;

            try
            {
                // Nothing is sent unless the path in filePathBox names an existing file and the
                // user confirms; a missing file only shows a message.
                if (System.IO.File.Exists(filePathBox.Text))
                {
                    if (MessageBox.Show(Strings.MwmSNmDeu1(16452), "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        installProgress.Value = 0;
                        // Controls stay disabled for the whole transfer; the finally block
                        // re-enables them even when an exception escapes, since there is no catch
                        // here.
                        AllEnabled(false);

                        // The whole file is read into memory before any model branch runs.
                        FileStream stream = new FileStream(filePathBox.Text, FileMode.Open);
                        image = new byte[stream.Length];
                        stream.Read(image, 0, (int)stream.Length);
                        stream.Close();

                        string model = ModelCombo.SelectedItem.ToString();
                        bool success = true;
                        byte[] versionDigits = new byte[10];
                        // A versionCheck of 0 is the condition for sending the follow-up payload;
                        // 5 suppresses it.
                        int versionCheck = 0;

                        if (model == Strings.MwmSNmDeu1(56))
                        {
                            if (DeviceMode == 0)
                                success = UploadPages(image);
                            else if (DeviceMode == 5 && versionCheck == 0)
                            {
                                // In mode 5 the boot handshake must succeed before the pages are
                                // uploaded, after a 1.5 second pause.
                                success = RunBootHandshake();
                                if (success)
                                {
                                    currentStatus = Strings.MwmSNmDeu1(16470);
                                    statusLabel.Text = Strings.MwmSNmDeu1(16566) + currentStatus;
                                    installProgress.Value = 0;
                                    // DoEvents lets the status label repaint before the thread
                                    // blocks in Sleep.
                                    Application.DoEvents();
                                    Thread.Sleep(1500);
                                    success = UploadPages(image);
                                }
                                currentStatus = "";
                            }
                            else if (DeviceMode == 5)
                                success = SendFirmwareImage(image);

                            // The version is read as ten ASCII bytes at fixed offset 58860, so a
                            // file shorter than 58870 bytes throws here. A parsed value above 100
                            // sets versionCheck to 5.
                            for (int i = 0; i < 10; i++)
                                versionDigits[i] = image[58860 + i];
                            versionCheck = FirmwareHelpers.ParseAsciiDigits(versionDigits) > 100 ? 5 : 0;

                            if (success && versionCheck == 0)
                            {
                                // A 4.5 second pause comes before DetectDevice is called.
                                Thread.Sleep(4500);
                                // The payload is sent only when DetectDevice does not return -1,
                                // DeviceMode is 0 and SlotBox1 matches neither of the two strings.
                                if (DetectDevice() != -1 && DeviceMode == 0 && SlotBox1.Text != Strings.MwmSNmDeu1(16608) && SlotBox1.Text != Strings.MwmSNmDeu1(16628))
                                {
                                    // The payload is the selected model name set between two
                                    // string-table pieces.
                                    string payload = Strings.MwmSNmDeu1(16648) + model + Strings.MwmSNmDeu1(16712);
                                    SendPayload(payload);
                                }
                            }
                        }
                        else if (model == Strings.MwmSNmDeu1(102) || model == Strings.MwmSNmDeu1(1052) || model == Strings.MwmSNmDeu1(86))
                        {
                            // For this model group the version is found by scanning the first half
                            // of the image for the ASCII bytes 'P','I','D'.
                            success = UploadSectors(image);

                            bool found = false;
                            for (int i = 0; i < image.Length / 2; i++)
                            {
                                if (image[i] == 'P' && image[i + 1] == 'I' && image[i + 2] == 'D')
                                {
                                    // From 8 to 79 bytes past the match, the first place where
                                    // three ASCII digits (48 to 57) follow one another starts the
                                    // ten version bytes. For example, with "PID" at 1000 and
                                    // digits at 1012, bytes 1012 to 1021 are copied.
                                    for (int t = 8; t < 80; t++)
                                    {
                                        if (image[i + t] >= 48 && image[i + t] <= 57 && image[i + t + 1] >= 48 && image[i + t + 1] <= 57 && image[i + t + 2] >= 48 && image[i + t + 2] <= 57)
                                        {
                                            for (int z = 0; z < 10; z++)
                                                versionDigits[z] = image[i + t + z];
                                            found = true;
                                            break;
                                        }
                                    }
                                }

                                // found stops the outer scan at the first "PID" that had a digit
                                // run; a "PID" with no run lets the scan go on.
                                if (found)
                                    break;
                            }

                            // Only versions strictly between 15800 and 117000 clear versionCheck;
                            // 20000 passes, while 15800 and 117000 both keep 5 and suppress the
                            // payload.
                            versionCheck = 5;
                            int version = FirmwareHelpers.ParseAsciiDigits(versionDigits);
							if ((version > 15800) && (version< 117000))
								versionCheck = 0;

                            if (success && versionCheck == 0)
                            {
                                Thread.Sleep(4500);
                                if (DetectDevice() != -1 && DeviceMode == 0 && SlotBox1.Text != Strings.MwmSNmDeu1(16608) && SlotBox1.Text != Strings.MwmSNmDeu1(16628))
                                {
                                    string payload = Strings.MwmSNmDeu1(16760) + model + Strings.MwmSNmDeu1(16712);
                                    SendPayload(payload);
                                }
                            }
                        }
                        else
                            success = UploadBootloaderPages(image);

                        if (success)
                            MessageBox.Show(Strings.MwmSNmDeu1(16824));
                        else
                            MessageBox.Show(Strings.MwmSNmDeu1(16984));
                    }
                }
                else
                    MessageBox.Show(Strings.MwmSNmDeu1(17232));
            }
            finally
            {
                // Runs on every exit path, including a declined confirmation, so progress, status
                // text and enabled controls are always reset.
                image = null;
                GC.Collect();
                installProgress.Value = 0;
                statusLabel.Text = Strings.MwmSNmDeu1(17272);
                AllEnabled(true);
                Application.DoEvents(); 
            }
        }
        //Uploads the built-in boot and character set images to the device.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UploadBootImages(object sender, EventArgs e)
        {
            // failed is set before each early return, and the finally block shows the error
            // message only after cleanup.
            bool failed = false;
            byte[] image = null;
            SerialPortConnection connection = new SerialPortConnection();

            try
            {
                AllEnabled(false);
                int pageCount = 192;
                double percent = 0;
                // 830 is the total page count over the five passes: 62 + 4 × 192.
                installProgress.Maximum = 830;
                installProgress.Value = 0;
                byte[] command = new byte[3] { 0x1C, 0xBD, 0xF1 };
                byte[] acknowledge = new byte[1] { 0xAA };

                statusLabel.Text = Strings.MwmSNmDeu1(16566);
                // Each pass sends one built-in image: pass 0 uses a two-byte command and 62 pages,
                // and passes 1 to 4 use 192 pages with a last command byte of 0xF1 to 0xF4.
                for (int i = 0; i < 5; i++)
                {
                    // If portBox contains no space, IndexOf returns -1 and Substring throws.
                    string portName = portBox.Text.Substring(0, portBox.Text.IndexOf(' '));
                    Application.DoEvents();

                    switch (i)
                    {
                        case 0:
                            pageCount = 62;
                            command = new byte[2] { 0x1C, 0xBC };
                            image = Resources.ocUSJCDpVg();
                            currentStatus = Strings.MwmSNmDeu1(17292);
                            break;
                        case 1:
                            pageCount = 192;
                            command = new byte[3] { 0x1C, 0xBD, 0xF1 };
                            image = Resources.EQhSOWmVbL();
                            currentStatus = Strings.MwmSNmDeu1(17324);
                            break;
                        case 2:
                            pageCount = 192;
                            command = new byte[3] { 0x1C, 0xBD, 0xF2 };
                            image = Resources.r5sSdK3YPb();
                            currentStatus = Strings.MwmSNmDeu1(17362);
                            break;
                        case 3:
                            pageCount = 192;
                            command = new byte[3] { 0x1C, 0xBD, 0xF3 };
                            image = Resources.Korean;
                            currentStatus = Strings.MwmSNmDeu1(17400);
                            break;
                        case 4:
                            pageCount = 192;
                            command = new byte[3] { 0x1C, 0xBD, 0xF4 };
                            image = Resources.Japanese;
                            currentStatus = Strings.MwmSNmDeu1(17428);
                            break;
                    }

                    // The command is sent at the user's baud rate and the port is closed, then
                    // after one second it is reopened at a fixed 115200 for the data.
                    connection.OpenComPort(FirmwareHelpers.ParseDigits(portName), FirmwareHelpers.ParseDigits(baudRateBox.Text));
                    connection.WriteWithPacing(command, false);
                    connection.ClosePort();

                    Thread.Sleep(1000);
                    connection.OpenComPort(FirmwareHelpers.ParseDigits(portName), 115200);

                    // Both the acknowledgement exchange and a further single byte read must give
                    // 0xAA, or the pass is abandoned.
                    if (!connection.VerifyAcknowledgement(acknowledge, 0xAA, 1))
                    {
                        failed = true;
                        return;
                    }

                    if (connection.ReadBytes(1, 5000)[0] != 0xAA)
                    {
                        failed = true;
                        return;
                    }

                    // Page z is the 256 bytes at offset 256 × z, and each page must be answered
                    // with 0xAA before the next is sent; 192 pages cover 49152 bytes and 62 cover
                    // 15872.
                    for (int z = 0; z < pageCount; z++)
                    {
                        connection.WriteAndWait(image, 256 * z, 256);
                        if (connection.ReadBytes(1, 1000)[0] != 0xAA)
                        {
                            failed = true;
                            return;
                        }

                        installProgress.Value += 1;
                        // The division is done in integers before the value is stored in the
                        // double, so 415 of 830 gives exactly 50.
                        percent = installProgress.Value * 100 / installProgress.Maximum;
                        statusLabel.Text = Strings.MwmSNmDeu1(17460) + percent.ToString() + Strings.MwmSNmDeu1(17498) + currentStatus;
                        Application.DoEvents();
                    }

                    // The port is closed at the end of each pass so the next pass can reopen it at
                    // the user's baud rate.
                    connection.ClosePort();

                    image = null;
                    GC.Collect();
                    Application.DoEvents();
                }
            }
            finally
            {
                image = null;
                GC.Collect();
                connection.ClosePort();

                installProgress.Value = 0;
                statusLabel.Text = Strings.MwmSNmDeu1(17272);
                currentStatus = "";
                AllEnabled(true);
                Application.DoEvents();

                if (failed)
                    MessageBox.Show(Strings.MwmSNmDeu1(17504));
            }
        }
        //Uploads a flash image, from a chosen file or the built-in one, to the device.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UploadFlashImage(object sender, EventArgs e)
        {
            bool failed = false;
            byte[] image = null;
            SerialPortConnection connection = new SerialPortConnection();
            installProgress.Value = 0;
            // 8192 pages of 256 bytes each means offsets up to 256 × 8191 are read from the image.
            installProgress.Maximum = 8192;

            try
            {
                statusLabel.Text = Strings.MwmSNmDeu1(16566);
                Application.DoEvents();
                // LoadSettings runs before firmwareVersion is read from SlotBox6.
                LoadSettings(null, null);
                AllEnabled(false);
                double percent = 0;

                int firmwareVersion = FirmwareHelpers.ParseDigits(SlotBox6.Text);

                // The file dialog is offered only when the startup folder holds the named
                // subfolder or files matching either pattern; otherwise, or if the dialog is
                // cancelled, the built-in resource image is used.
                if (System.IO.Directory.Exists(Application.StartupPath + Strings.MwmSNmDeu1(17536))
                    || System.IO.Directory.GetFiles(Application.StartupPath, Strings.MwmSNmDeu1(17550)).Length > 0
                    || System.IO.Directory.GetFiles(Application.StartupPath, Strings.MwmSNmDeu1(17570)).Length > 0)
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.InitialDirectory = Application.StartupPath;
                    dialog.Filter = Strings.MwmSNmDeu1(17586);  
                    dialog.Title = Strings.MwmSNmDeu1(17640);  
                    dialog.ShowDialog();

                    if (dialog.FileName != "")
                    {
                        FileStream stream = new FileStream(dialog.FileName, FileMode.Open);
                        image = new byte[stream.Length];
                        stream.Read(image, 0, (int)stream.Length);
                        stream.Close();
                    }
                }
                if (image == null)
                    image = Resources.aADSyuUSpC();  

                System.Threading.Thread.Sleep(500);
                Application.DoEvents();
                string portName = portBox.Text.Substring(0, portBox.Text.IndexOf(' '));

                connection.OpenComPort(FirmwareHelpers.ParseDigits(portName), FirmwareHelpers.ParseDigits(baudRateBox.Text));
                // Two command-table entries are sent at the user's baud rate, one second apart.
                connection.WriteWithPacing(PrinterCommandTable.ParamQuery21_3, false);

                Thread.Sleep(1000);
                connection.WriteWithPacing(PrinterCommandTable.FsCommand204, false);

                statusLabel.Text = Strings.MwmSNmDeu1(17676);
                // When DeviceMode is 0, or the version is above 130000, or it is exactly 657300,
                // the port is reopened at 115200 and an extra string-table command is sent. For
                // example, 140000 takes this branch, while 120000 with a nonzero mode skips it.
                if (DeviceMode == 0 || firmwareVersion > 130000 || firmwareVersion == 657300)
                {
                    connection.ClosePort();
                    Thread.Sleep(300);
                    connection.OpenComPort(FirmwareHelpers.ParseDigits(portName), 115200);
                    connection.WriteWithPacing(FirmwareHelpers.HexToBytes(Strings.MwmSNmDeu1(298)), false);
                    connection.ReadBytes(1, 40000);
                }
                connection.ReadBytes(1, 40000);

                // The first reply other than 0xAA sets failed and stops the loop; the remaining
                // pages are not sent.
                for (int page = 0; page < 8192; page++)
                {
                    connection.WriteAndWait(image, 256 * page, 256);
                    if (connection.ReadBytes(1, 1000)[0] != 0xAA)
                    {
                        failed = true;
                        break;
                    }

                    installProgress.Value += 1;
                    // Dividing by 100d keeps fractions, so one page of 8192 gives about 0.0122
                    // before formatting.
                    percent = installProgress.Value * 100d / installProgress.Maximum;
                    statusLabel.Text = Strings.MwmSNmDeu1(17460) + percent.ToString(Strings.MwmSNmDeu1(17712)) + Strings.MwmSNmDeu1(17498);
                    Application.DoEvents();
                }
                Application.DoEvents();
            }
            finally
            {
                image = null;
                GC.Collect();
                connection.ClosePort();

                installProgress.Value = 0;
                statusLabel.Text = Strings.MwmSNmDeu1(17272);
                AllEnabled(true);
                Application.DoEvents();
                if (failed)
                    MessageBox.Show(Strings.MwmSNmDeu1(17504));
            }
        }
        //Sends a firmware image to the device in boot mode.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool SendFirmwareImage(byte[] image)
        {
            SerialPortConnection connection = new SerialPortConnection();
            byte[] enterBootCommand = new byte[3] { 0x1C, 0x3E, 0x3 };
            byte[] unlockCommand = new byte[12] { 0x1b, 0xea, 0x4c, 0x41, 0x42, 0x41, 0x55, 0x4c, 0x41, 0x42, 0x41, 0x55 };
            byte[] eraseCommand = new byte[3] { 0x0, 0x9, 0x6 };
            byte[] writeCommand = new byte[3] { 0x1, 0xA, 0x7 };
            try
            {
                string portName = portBox.Text.Substring(0, portBox.Text.IndexOf(' '));
                statusLabel.Text = Strings.MwmSNmDeu1(16566) + currentStatus;

                // Every failed step returns false, the catch turns any exception into false, and
                // the finally block closes the port on every path.
                if (!connection.OpenComPort(FirmwareHelpers.ParseDigits(portName), FirmwareHelpers.ParseDigits(baudRateBox.Text)))
                    return false;
                connection.ClearInputBuffer();
                if (!connection.VerifyAcknowledgement(enterBootCommand, 0xAA, 1))
                    return false;
                connection.ClosePort();

                if (!connection.OpenComPort(FirmwareHelpers.ParseDigits(portName), 115200))
                    return false;
                // After the reopen at 115200 the first byte must be 0xBB.
                if ((connection.ReadBytes(1, 2000)[0]) != 0xBB)
                    return false;

                connection.WriteWithPacing(unlockCommand, false);
                connection.WriteWithPacing(eraseCommand, false);

                // The two bytes that follow the erase command are read but not checked.
                connection.WaitForBytes(2, 2000);
                connection.ReadBytes(2, 500);

                statusLabel.Text = Strings.MwmSNmDeu1(17676) + currentStatus;
                if (!connection.VerifyAcknowledgement(writeCommand, 0xAA, 1))
                    return false;

                // The loop below sends (65532 − 7172) / 4 + 1 = 14591 words, with the bar starting
                // at 1.
                installProgress.Maximum = 14593;
                installProgress.Value = 1;
                byte[] word = new byte[4];
                byte[] reply = new byte[1];

                // The image is sent from its end backwards, each four-byte group reversed: at i =
                // 65532 the bytes sent are 65535, 65534, 65533 and 65532. The image must be at
                // least 65536 bytes long.
                for (int i = 65532; i >= 7172; i -= 4)
                {
                    word[0] = image[i + 3];
                    word[1] = image[i + 2];
                    word[2] = image[i + 1];
                    word[3] = image[i];
                    connection.WriteWithPacing(word, false);
                    connection.ReadInto(ref reply, 1, 500);
                    if (reply[0] != 0xAA)
                        return false;

                    installProgress.Value += 1;
                    statusLabel.Text = Strings.MwmSNmDeu1(17720) + (installProgress.Value * 100 / installProgress.Maximum).ToString() + Strings.MwmSNmDeu1(17498) + currentStatus;
                    Application.DoEvents();
                }

                // The trailer is bytes 7171 down to 7164 in that order, sent without waiting for a
                // reply.
                byte[] trailer = new byte[8];
                for (int i = 0; i < 8; i++)
                    trailer[i] = image[7171 - i];
                connection.WriteWithPacing(trailer, false);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                connection.ClosePort();
            }
        }
        //Loads a helper image, then writes the boot loader image to the device with retries.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool RunBootHandshake()
        {
            // The result of this first transfer is ignored; the sequence carries on after a 7.5
            // second pause either way.
            currentStatus = Strings.MwmSNmDeu1(17756);
            SendFirmwareImage(Resources.O8wS5hZVK4());

            currentStatus = Strings.MwmSNmDeu1(17852);
            statusLabel.Text = Strings.MwmSNmDeu1(16566) + currentStatus;
            installProgress.Value = 0;
            Application.DoEvents();
            Thread.Sleep(7500);

            SerialPortConnection connection = new SerialPortConnection();
            // This unlock command differs from the one in SendFirmwareImage only in its second
            // byte, 0xEF instead of 0xEA.
            byte[] unlockCommand = new byte[12] { 0x1B, 0xEF, 0x4C, 0x41, 0x42, 0x41, 0x55, 0x4C, 0x41, 0x42, 0x41, 0x55 };
            byte[] eraseCommand = new byte[3] { 0x0, 0x9, 0x6 };
            byte[] writeCommand = new byte[3] { 0x1, 0xA, 0x7 };
            byte[] finishCommand = new byte[3] { 0x5, 0x55, 0xAA };

            try
            {
                string portName = portBox.Text.Substring(0, portBox.Text.IndexOf(' '));
                if (!connection.OpenComPort(FirmwareHelpers.ParseDigits(portName), FirmwareHelpers.ParseDigits(baudRateBox.Text)))
                    return false;
                connection.ClearInputBuffer();
                connection.WriteWithPacing(unlockCommand, false);

                statusLabel.Text = Strings.MwmSNmDeu1(17676) + currentStatus;
                Application.DoEvents();

                Thread.Sleep(500);
                int attempt = 0;
                // A failure at any command step skips to the next attempt. A full pass ends the
                // loop only when every word was acknowledged, so an attempt can resend the whole
                // boot image.
                for (attempt = 0; attempt < 100; attempt++)
                {
                    if (!connection.VerifyAcknowledgement(eraseCommand, 0xAA, 1))
                        continue;
                    if (connection.ReadBytes(1, 10000)[0] != 0xAA)
                        continue;
                    if (!connection.VerifyAcknowledgement(writeCommand, 0xAA, 1))
                        continue;

                    byte[] bootImage = Resources.eRwSUXSDNC();
                    byte[] word = new byte[4];
                    byte[] reply = new byte[1];
                    bool allAcknowledged = true;
                    installProgress.Maximum = bootImage.Length / 4;
                    installProgress.Value = 0;

                    // Unlike SendFirmwareImage, words go in forward order with their bytes
                    // unreversed, and a bad reply does not stop the pass. The image length must be
                    // a multiple of four.
                    for (int i = 0; i < bootImage.Length; i += 4)
                    {
                        word[0] = bootImage[i];
                        word[1] = bootImage[i + 1];
                        word[2] = bootImage[i + 2];
                        word[3] = bootImage[i + 3];

                        connection.WriteWithPacing(word, false);
                        connection.ReadInto(ref reply, 1, 500);
                        if (reply[0] != 0xAA) allAcknowledged = false;

                        installProgress.Value += 1;
                        statusLabel.Text = Strings.MwmSNmDeu1(17720) + (installProgress.Value * 100 / installProgress.Maximum).ToString() + Strings.MwmSNmDeu1(17498) + currentStatus;
                        Application.DoEvents();
                    }

                    if (allAcknowledged)
                        break;
                }

                // attempt reaches 100 only when no pass broke out of the loop.
                if (attempt >= 100)
                {
                    MessageBox.Show(Strings.MwmSNmDeu1(17948));
                    return false;
                }

                // The acknowledgement of the finish command decides the method's result.
                return connection.VerifyAcknowledgement(finishCommand, 0xAA, 1);
            }
            catch
            {
                return false;
            }
            finally
            {
                connection.ClosePort();
            }
        }
    }
}
