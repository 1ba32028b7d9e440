/*
 * Configures a display device over a serial port and edits the two message lines it shows. The
 * constructor fills the combos and lists the ports that the USB registry lookup returns.
 * DetectDevice queries the device to set DeviceMode and the SlotBox fields, and the save and load
 * handlers write and read those settings as text. Text in SlotBox9 or SlotBox10 is encoded with
 * codePage (or UTF-16) into one hex string placed in the row's first field. SplitHexInput then
 * spreads that string along the row through nested TextChanged events, which pendingSplitEvents
 * counts. The code-page combos set codePage, which the encoding reads, and each serial job opens
 * its own SerialPortConnection and closes it in finally.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using DeviceFirmware;
using PrinterCommands;
using SerialPortHelper;

namespace VFD_Setup
{
    public partial class Form1 : Form
    {
        // Code page of the message lines; the combos on the settings page change it.
        private int codePage = 437;
        // Step of the running upload, shown after the status text.
        private string currentStatus = "";
        // What DetectDevice found: 0 to 5, or -1 when nothing answered.
        private int DeviceMode;
        // Nested TextChanged events a hex split still has to raise, and the fields focus moves on.
        private int pendingSplitEvents;
        /// <summary>
        /// Set by SplitHexInput to half the pending event count. It is cleared once focus has
        /// moved, or when a split reaches the last field.
        /// </summary>
        private int focusOffset;
        // Hex digits per field: 2 for a single-byte code page, 4 for UTF-16.
        private int digitsPerField = 2;
        /// <summary>
        /// Read only when digitsPerField is 4. It chooses Encoding.Unicode over BigEndianUnicode
        /// and makes SplitHexInput swap each byte pair.
        /// </summary>
        private bool littleEndian = false;
        // One model id per ModelCombo item, in the same order.
        private string[] keywords;
        // The items of OrientationCombo, ItemsTwoCombo, DisplayCombo and IntervalCombo.
        private string[] orientationItems;
        private string[] itemsTwo;
        private string[] displayItems;
        private string[] intervalItems;
        // The message line texts last turned into hex.
        private string displayText;
        /// <summary>
        /// Pairs with SlotBox10 the way displayText pairs with SlotBox9. Both start null, so the
        /// first TextChanged always encodes, even for an empty box.
        /// </summary>
        private string nameText;
        /// <summary>
        /// Backs CodePageNameCombo. It is read and written through the getter and setter, and
        /// LoadSettings replaces it as a whole.
        /// </summary>
        private string[] codePageNames;
        private string[] codePageNumbers;
        /// <summary>
        /// Flipped each time the first A hex field is given one particular string. The flag decides
        /// whether modeButton is shown.
        /// </summary>
        private bool testMode;

        public Form1()
        {
            InitializeComponent();
            // SelectModelFromText and LoadSettings pick the ModelCombo index by finding one of
            // these entries inside a text, so this array must stay in the same order as the
            // combo's items.
            keywords = new string[] { StringTable.Strings.Get(0), StringTable.Strings.Get(42), StringTable.Strings.Get(56), StringTable.Strings.Get(70),
                                      StringTable.Strings.Get(86), StringTable.Strings.Get(102), StringTable.Strings.Get(1052) };
            ModelCombo.Items.AddRange(keywords);
            ModelCombo.SelectedIndex = 0;
            baudRateBox.SelectedIndex = 0;
            orientationItems = new string[] { "Normal", "Rotated" };
            itemsTwo = new string[] { "One line", "Two lines" };
            displayItems = new string[] { "25%", "50%", "75%", "100%" };
            intervalItems = new string[] { "Off", "1 s", "2 s", "5 s" };
            // Names and numbers are separate lists that back two combos. Their selected indices
            // are saved and restored independently of each other.
            SetCodePageNames(new string[] { "PC437", "PC850", "PC858", "PC866", "WPC1252" });
            SetCodePageNumbers(new string[] { "437", "850", "1252", StringTable.Strings.Get(264), StringTable.Strings.Get(16268) });
            OrientationCombo.Items.AddRange(orientationItems);
            ItemsTwoCombo.Items.AddRange(itemsTwo);
            CodePageNameCombo.Items.AddRange(GetCodePageNames());
            CodePageCombo.Items.AddRange(GetCodePageNumbers());
            DisplayCombo.Items.AddRange(displayItems);
            IntervalCombo.Items.AddRange(intervalItems);
            // Assigning index 0 needs each combo to hold at least one item, and every list above
            // has two or more.
            OrientationCombo.SelectedIndex = ItemsTwoCombo.SelectedIndex = CodePageNameCombo.SelectedIndex = CodePageCombo.SelectedIndex = DisplayCombo.SelectedIndex = IntervalCombo.SelectedIndex = 0;
            // Each entry is the port name, then the device's codes; the port name is shown apart.
            string marker = StringTable.Strings.Get(25414);
            // Each entry must contain marker. The text before marker and the text after it are
            // joined with a space, and later the part before the first space is read as the port
            // number.
            foreach (string entry in VfdSetup.UsbRegistry.UsbDeviceRegistry.FindMatchingDeviceKey().Split(new string[] { StringTable.Strings.Get(286) }, StringSplitOptions.RemoveEmptyEntries))
                portBox.Items.Add(entry.Substring(0, entry.IndexOf(marker)) + " " + entry.Substring(entry.IndexOf(marker) + marker.Length));
            // With no entries portBox stays unselected. DetectDevice and RunCommand then catch the
            // failed text parsing and return -1 or no bytes.
            if (portBox.Items.Count > 0) portBox.SelectedIndex = 0;
        }

        private string[] GetCodePageNames() { return codePageNames; }

        private void SetCodePageNames(string[] names) { codePageNames = names; }

        private string[] GetCodePageNumbers() { return codePageNumbers; }

        private void SetCodePageNumbers(string[] names) { codePageNumbers = names; }

        private bool GetTestMode() { return testMode; }

        private void SetTestMode(bool enabled)
        {
            testMode = enabled;
            modeButton.Visible = enabled;
        }

        // Enables or disables the inputs while a job runs; the baud rate stays tied to the tab.
        private void AllEnabled(bool enabled)
        {
            foreach (Control control in new Control[] { mainTabs, portBox, ModelCombo, deviceTabButton, settingsTabButton, messageTabButton, firmwareTabButton, consoleTabButton, productTabButton })
                control.Enabled = enabled;
            // The same rule as TabButton_Click: the baud rate can only be edited on tabs after
            // index 2.
            baudRateBox.Enabled = enabled && mainTabs.SelectedIndex > 2;
        }

        // A reply as text, from index start on; zero bytes are dropped unless keepZeros is set.
        private string BytesToText(byte[] reply, bool keepZeros, int start)
        {
            // Bytes above 127 decode to '?' under ASCII. start must lie between 0 and
            // reply.Length, and an empty reply gives empty text.
            string text = Encoding.ASCII.GetString(reply, start, reply.Length - start);
            return keepZeros ? text : text.Replace("\0", "");
        }

        private int SelectedPortNumber()
        {
            // The text before the first space of the port item goes to ParseDigits. Without a
            // space, Substring throws.
            return FirmwareHelpers.ParseDigits(portBox.Text.Substring(0, portBox.Text.IndexOf(' ')));
        }

        // Sends spaced hex to the display; mode 1 returns its reply. Any failure gives no bytes.
        private byte[] RunCommand(string hex, int mode)
        {
            SerialPortConnection port = new SerialPortConnection();
            try
            {
                // If the port fails to open, no bytes are returned and nothing is written; finally
                // still closes the port.
                if (!port.OpenComPort(SelectedPortNumber(), FirmwareHelpers.ParseDigits(baudRateBox.Text))) return new byte[0];
                port.ClearInputBuffer();
                // Spaces are removed before the hex is parsed, so "1B 40" is passed on as "1B40".
                port.WriteWithPacing(FirmwareHelpers.HexToBytes(hex.Replace(" ", "")), false);
                // Any mode other than 1 only writes. Mode 1 reads with the same ReadUntilIdle
                // arguments that DetectDevice uses.
                return (mode == 1) ? port.ReadUntilIdle(0, 999) : new byte[0];
            }
            catch { return new byte[0]; }
            finally { port.ClosePort(); }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            ((Button)sender).PerformClick();
        }

        /// <summary>
        /// The result of DetectDevice is dropped here. It shows through the SlotBoxes and
        /// DeviceMode.
        /// </summary>
        private void DetectButton_Click(object sender, EventArgs e)
        {
            DetectDevice();
        }

        // The three flash routines, over the port and baud rate chosen on the form.
        private bool UploadPages(byte[] image)
        {
            // Each upload gets a new SerialPortConnection, and the ref progress value is thrown
            // away after the call.
            int progress = 0;
            return FirmwareHelpers.ProgramFirmwareSmall(image, new SerialPortConnection(), SelectedPortNumber(), FirmwareHelpers.ParseDigits(baudRateBox.Text), ref progress);
        }

        private bool UploadSectors(byte[] image)
        {
            int progress = 0;
            return FirmwareHelpers.ProgramFirmwareLarge(image, new SerialPortConnection(), SelectedPortNumber(), FirmwareHelpers.ParseDigits(baudRateBox.Text), ref progress);
        }

        private bool UploadBootloaderPages(byte[] image)
        {
            int progress = 0;
            return FirmwareHelpers.ProgramFirmwareBootloader(image, new SerialPortConnection(), SelectedPortNumber(), FirmwareHelpers.ParseDigits(baudRateBox.Text), ref progress);
        }

        /// <summary>
        /// Chooses a ModelCombo item from the model text in SlotBox5, or from the port entry when
        /// SlotBox5 lacks the first marker. When the marker is found, text becomes keywords[0] or
        /// keywords[3], depending on a second marker. Otherwise, if SlotBox5 contains any of three
        /// other table strings, text becomes keywords[2] or keywords[5]. In every other case
        /// SlotBox5 is matched as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectModelFromText(object sender, EventArgs e)
        {
            string text = SlotBox5.Text;
            if (text.Contains(StringTable.Strings.Get(15982))) text = (text.Contains(StringTable.Strings.Get(15992))) ? StringTable.Strings.Get(0) :
                                     StringTable.Strings.Get(70);
            else
                if (portBox.SelectedItem.ToString().Contains(StringTable.Strings.Get(15982))) text = (portBox.SelectedItem.ToString().Contains(StringTable.Strings.Get(15992))) ? StringTable.Strings.Get(0) :
                                     StringTable.Strings.Get(70);
            else
            if (text.Contains(StringTable.Strings.Get(16000)) || text.Contains(StringTable.Strings.Get(16010)) || text.Contains(StringTable.Strings.Get(16020)))  text = (text.Contains(StringTable.Strings.Get(15992))) ? StringTable.Strings.Get(56) :
                                                                                                                                                                                                  StringTable.Strings.Get(102);
            // Later matches overwrite earlier ones, so the last keyword found in text decides.
            // With no match the selection is left unchanged.
            for (int i = 0; i < keywords.Length; i++) if (text.Contains(keywords[i])) ModelCombo.SelectedIndex = i;
        }

        /// <summary>
        /// The clicked button's position in the array becomes the tab index, so the six buttons
        /// must stay in tab order. The baud rate can be edited only from the fourth tab on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabButton_Click(object sender, EventArgs e)
        {
            foreach (Button button in new Button[] { deviceTabButton, settingsTabButton, messageTabButton, firmwareTabButton, consoleTabButton, productTabButton })
                if (sender.Equals(button)) mainTabs.SelectedIndex = Array.IndexOf(new Button[] { deviceTabButton, settingsTabButton, messageTabButton, firmwareTabButton, consoleTabButton, productTabButton }, button);
            baudRateBox.Enabled = (mainTabs.SelectedIndex > 2);
        }

        /// <summary>
        /// Writes four lines. The first holds DeviceMode, the model text, six combo indices and two
        /// check markers, all joined by one separator. Then come the two message texts, and last
        /// the six combo item lists after a marker. LoadSettings reads the values in this exact
        /// order, so any change here must be made there as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveSettings_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog {
                Filter = StringTable.Strings.Get(16030), Title = StringTable.Strings.Get(16068)
            };
            dialog.ShowDialog();
            // A cancelled dialog leaves FileName empty, and nothing is written.
            if (dialog.FileName != "")
            {
                // An empty SlotBox5 is first filled with the selected model, so the saved file
                // always names one.
                SlotBox5.Text = (SlotBox5.Text == "") ? ModelCombo.SelectedItem.ToString() : SlotBox5.Text;
                StreamWriter writer = new StreamWriter(dialog.FileName);
                writer.WriteLine(DeviceMode.ToString() + StringTable.Strings.Get(286) + SlotBox5.Text +
                                     StringTable.Strings.Get(286) + OrientationCombo.SelectedIndex + StringTable.Strings.Get(286) + ItemsTwoCombo.SelectedIndex + StringTable.Strings.Get(286) + CodePageNameCombo.SelectedIndex +
                                     StringTable.Strings.Get(286) + CodePageCombo.SelectedIndex + StringTable.Strings.Get(286) + DisplayCombo.SelectedIndex + StringTable.Strings.Get(286) +
                                     IntervalCombo.SelectedIndex + StringTable.Strings.Get(286) + (FlagOneCheck.Checked ? StringTable.Strings.Get(16126) : StringTable.Strings.Get(16118)) +
                                     StringTable.Strings.Get(286) + (WideLineCheck.Checked ? StringTable.Strings.Get(16134) : StringTable.Strings.Get(842)));
                writer.WriteLine(SlotBox9.Text);
                writer.WriteLine(SlotBox10.Text);
                // The leading marker is what LoadSettings splits on to set the lists apart from
                // the settings. One separator joins the lists and another joins the items inside
                // each list.
                writer.WriteLine(StringTable.Strings.Get(16140) + string.Join(StringTable.Strings.Get(16150), orientationItems) + StringTable.Strings.Get(16164) +
                                     string.Join(StringTable.Strings.Get(16150), itemsTwo) + StringTable.Strings.Get(16164) + string.Join(StringTable.Strings.Get(16150), GetCodePageNames()) +
                                     StringTable.Strings.Get(16164) + string.Join(StringTable.Strings.Get(16150), GetCodePageNumbers()) + StringTable.Strings.Get(16164) +
                                     string.Join(StringTable.Strings.Get(16150), displayItems) + StringTable.Strings.Get(16164) + string.Join(StringTable.Strings.Get(16150), intervalItems));
                writer.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSettings_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = StringTable.Strings.Get(16030), Title = StringTable.Strings.Get(16178) };
            dialog.ShowDialog();
            if (dialog.FileName != "")
            {
                // The inputs stay disabled during the load. A false return is reported in a
                // message box instead of an exception.
                AllEnabled(false);
                string content = File.ReadAllText(dialog.FileName);
                if (!LoadSettings(content, "")) MessageBox.Show(StringTable.Strings.Get(16228));
                AllEnabled(true);
            }
        }

        /// <summary>
        /// Returns false on any exception, but because controls are set one by one, everything set
        /// before the failure keeps its new value. The saved lists, when present, replace all six
        /// combos' items before the indices are applied, so the saved indices point into the saved
        /// lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoadSettings(string settings, string lists = "")
        {
            try
            {
                if (lists == "")
                {
                    string[] parts = settings.Split(new string[] { StringTable.Strings.Get(16140) }, StringSplitOptions.RemoveEmptyEntries);
                    // With no list marker, or nothing after it, the current combo items are kept.
                    if (parts.Length > 1)
                    {
                        settings = parts[0];
                        lists = parts[1];
                    }
                }
                if (lists != "")
                {
                    string[] listSeparator = new string[] { StringTable.Strings.Get(16164) };
                    string[] itemSeparator = new string[] { StringTable.Strings.Get(16150) };
                    // Six list parts are read in save order. With fewer, indexing throws and the
                    // method returns false.
                    string[] listParts = lists.Split(listSeparator, StringSplitOptions.RemoveEmptyEntries);
                    OrientationCombo.Items.Clear();
                    ItemsTwoCombo.Items.Clear();
                    CodePageNameCombo.Items.Clear();
                    CodePageCombo.Items.Clear();
                    DisplayCombo.Items.Clear();
                    IntervalCombo.Items.Clear();
                    orientationItems = null;
                    orientationItems = listParts[0].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries);
                    itemsTwo = null;
                    itemsTwo = listParts[1].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries);
                    SetCodePageNames(null);
                    SetCodePageNames(listParts[2].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries)); 
                    SetCodePageNumbers(null);
                    SetCodePageNumbers(listParts[3].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries));
                    displayItems = null;
                    displayItems = listParts[4].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries);
                    intervalItems = null;
                    intervalItems = listParts[5].Split(itemSeparator, StringSplitOptions.RemoveEmptyEntries);
                    OrientationCombo.Items.AddRange(orientationItems);
                    ItemsTwoCombo.Items.AddRange(itemsTwo);
                    CodePageNameCombo.Items.AddRange(GetCodePageNames());
                    CodePageCombo.Items.AddRange(GetCodePageNumbers());
                    DisplayCombo.Items.AddRange(displayItems);
                    IntervalCombo.Items.AddRange(intervalItems);
                }
                // None keeps an empty message line, so each line stays at its index.
                string[] lineSeparator = new string[] { StringTable.Strings.Get(278) }, lines = settings.Split(lineSeparator, StringSplitOptions.None), values = lines[0].Split(new string[] { StringTable.Strings.Get(286) }, StringSplitOptions.None);
                // values keeps the save order: mode, model text, six indices and two flags.
                // DeviceMode is restored without running detection again.
                DeviceMode = Convert.ToInt32(values[0]);
                // The model is chosen by keyword substring as in SelectModelFromText, and the last
                // keyword found wins.
                for (int i = 0; i < keywords.Length; i++) if (values[1].Contains(keywords[i])) ModelCombo.SelectedIndex = i;
                OrientationCombo.SelectedIndex = Convert.ToInt32(values[2]);
                ItemsTwoCombo.SelectedIndex = Convert.ToInt32(values[3]);
                CodePageNameCombo.SelectedIndex = Convert.ToInt32(values[4]);
                CodePageCombo.SelectedIndex = Convert.ToInt32(values[5]);
                DisplayCombo.SelectedIndex = Convert.ToInt32(values[6]);
                IntervalCombo.SelectedIndex = Convert.ToInt32(values[7]);
                // Any value other than the exact marker unchecks the box.
                FlagOneCheck.Checked = values[8] == StringTable.Strings.Get(16126);
                WideLineCheck.Checked = values[9] == StringTable.Strings.Get(16134);
                // Clearing the boxes and calling both handlers resets displayText and nameText.
                // This way the loaded text differs from the cache and is encoded even when it
                // matches the text that was there before.
                SlotBox9.Text = SlotBox10.Text = "";
                SlotBox9_TextChanged(null, null);
                SlotBox10_TextChanged(null, null);
                // The second line is padded to 40 so it fills the wide layout when WideLineCheck is
                // set.
                SlotBox9.Text = lines[1];SlotBox10.Text = lines[2].PadRight(40);
                // Called directly, so both hex rows are rebuilt from the loaded text with the
                // current code page and line width.
                SlotBox9_TextChanged(null, null);
                SlotBox10_TextChanged(null, null);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queries the device on the selected port: first the model id, trying the other baud rates
        /// if nothing answers, then the type id, the firmware version and further info queries that
        /// set DeviceMode. Returns -1 when no baud rate answers, when the type reply is empty, or
        /// when anything throws. Otherwise it returns DeviceMode, which starts at 0 and stays 0
        /// when the version reply ends in 170 or is one byte or shorter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int DetectDevice()
        {
            SerialPortConnection port = new SerialPortConnection();
            DeviceMode = 0;
            try {
                string portNumber = portBox.Text.Substring(0, portBox.Text.IndexOf(' '));
                port.OpenComPort(FirmwareHelpers.ParseDigits(portNumber), FirmwareHelpers.ParseDigits(baudRateBox.Text));
                port.ClearInputBuffer();
                // All eight boxes are cleared first, so no value from an earlier detection is left
                // behind.
                SlotBox8.Text = SlotBox7.Text = SlotBox6.Text = SlotBox5.Text = SlotBox4.Text = SlotBox3.Text = SlotBox2.Text = SlotBox1.Text = "";
                port.WriteWithPacing(PrinterCommandTable.ModelIdQuery, false);
                // WaitForBytes checks that a first byte has arrived before the full reply is read.
                if (port.WaitForBytes(1, 300)) SlotBox1.Text = BytesToText(port.ReadUntilIdle(0, 999), false, 0);
                else {
                    port.ClosePort();
                    // Tries baud items 0 to 2 and skips the one already tried. For example,
                    // starting at index 1 it tries 0 and then 2. The combo keeps the rate that
                    // answered, or the last rate tried.
                    for (int originalIndex = baudRateBox.SelectedIndex, i = 0; i < 3; i++) {
                        if (i != originalIndex) {
                            baudRateBox.SelectedIndex = i;
                            port.OpenComPort(FirmwareHelpers.ParseDigits(portNumber), FirmwareHelpers.ParseDigits(baudRateBox.Text));
                            port.WriteWithPacing(PrinterCommandTable.ModelIdQuery, false);
                            if (port.WaitForBytes(1, 300)) { SlotBox1.Text = BytesToText(port.ReadUntilIdle(0, 999), false, 0); break; } else port.ClosePort();
                        }
                        // Reached after a failed try at index 2, or when index 2 was the one
                        // skipped. A success at index 2 breaks out of the loop before this check.
                        if (i == 2) return -1;
                    }
                }
                port.WriteWithPacing(PrinterCommandTable.TypeIdQuery, false);
                // No wait is made here; an empty reply ends detection with -1.
                SlotBox2.Text = BytesToText(port.ReadUntilIdle(0, 999), false, 0);
                if (SlotBox2.Text == "") return -1;
                port.WriteWithPacing(PrinterCommandTable.FirmwareVersionQuery, false);byte[] reply = port.ReadUntilIdle(0, 999);
                SlotBox3.Text = BytesToText(reply, false, 0);
                // A reply longer than one byte whose last byte is not 170 leads to the info
                // queries. Any other reply stops detection with DeviceMode 0.
                if ((reply.Length > 1) && (reply[reply.Length - 1] != 170)) {
                    port.WriteWithPacing(PrinterCommandTable.InfoQuery18, false);
                    port.WriteWithPacing(FirmwareHelpers.HexToBytes(StringTable.Strings.Get(402)), false);
                    SlotBox5.Text = BytesToText(port.ReadUntilIdle(0, 999), false, 0);port.WriteWithPacing(PrinterCommandTable.InfoQuery5, false);
                    SlotBox4.Text = BytesToText(port.ReadUntilIdle(0, 999), false, 0);
                    // One exact InfoQuery5 reply gives mode 2, and any other gives 1. The checks
                    // below can override this.
                    if (SlotBox4.Text == StringTable.Strings.Get(16254)) DeviceMode = 2;
                    else DeviceMode = 1;
                    // The serial check runs when the reply is longer than two characters and
                    // starts with a two-character marker, or when ParseDigits gives 0 for it.
                    if ((SlotBox4.Text.Length > 2 && SlotBox4.Text.Substring(0, 2) == StringTable.Strings.Get(15992)) ||
                      (FirmwareHelpers.ParseDigits(SlotBox4.Text) == 0)) {
                        port.WriteWithPacing(PrinterCommandTable.SerialNumberQuery, false);
                        SlotBox6.Text = BytesToText(port.ReadUntilIdle(0, 999), false, 0);
                        int serialNumber = FirmwareHelpers.ParseDigits(SlotBox6.Text);
                        // Serial 7700 gives mode 3 before any text check. Otherwise keyword text
                        // in the reply gives mode 1 or 5, and mode 4 needs both keywords[5]
                        // selected and a listed serial number.
                        if (serialNumber == 7700) DeviceMode = 3;
                        else if (SlotBox4.Text.Contains(StringTable.Strings.Get(42))) {
                            DeviceMode = 1;
                            string previousText = SlotBox5.Text;
                            SlotBox5.Text = StringTable.Strings.Get(42);
                            SlotBox5.Text = previousText;
                        }
                        else if (SlotBox4.Text.Contains(StringTable.Strings.Get(56))) {
                            DeviceMode = 5;
                            string previousText = SlotBox5.Text;
                            SlotBox5.Text = StringTable.Strings.Get(56);
                            SlotBox5.Text = previousText;
                        }
                        else if (ModelCombo.SelectedItem.ToString() == StringTable.Strings.Get(102)) {
                            // Serial numbers not in this list keep the mode set above.
                            switch (serialNumber) {
                                case 117000:
                                case 118000:
                                case 123000:
                                case 127100:
                                case 141000:
                                case 627000:
                                case 657300: { DeviceMode = 4; break; }
                            }
                        }
                    }
                }
            } catch { return -1; } finally { port.ClosePort(); }
            return DeviceMode;
        }

        /// <summary>
        /// Acts only when CodePageCombo shows one table entry and has a selection. The name combo
        /// then sets codePage through name lookup, then digits, then 437. The first keyword model
        /// with a detected device forces 437. GetEncoding throws on an unsupported page, which
        /// falls back to 437, and debugBox shows the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CodePageNameCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CodePageCombo.Text == StringTable.Strings.Get(264) && CodePageCombo.SelectedIndex > -1) {
                try
                {
                    codePage = FirmwareHelpers.GetCodePageNumber(CodePageNameCombo.Text);
                    if (codePage == 0) codePage = FirmwareHelpers.ParseDigits(CodePageNameCombo.Text);
                    if (codePage == 0) codePage = 437;
                    if (ModelCombo.SelectedItem.ToString() == StringTable.Strings.Get(0) && DeviceMode > 0) codePage = 437;
                    Encoding.GetEncoding(codePage);
                }
                catch { codePage = 437; }
                debugBox.Text = codePage.ToString();
            }
        }

        /// <summary>
        /// Sets codePage from CodePageCombo: a text containing one table string gives 932,
        /// otherwise its digits are used. A result of 0 falls back to the name combo and finally to
        /// 437. The existing hex fields are not re-encoded, because the SlotBox handlers encode
        /// only when their text changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CodePageCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CodePageCombo.SelectedIndex > -1)
            {
                try
                {
                    // Name lookup is tried first in CodePageNameCombo_SelectedIndexChanged but last here,
                    // after the digits.
                    if (CodePageCombo.Text.ToLower().Contains(StringTable.Strings.Get(16268))) codePage = 932;
                    else codePage = FirmwareHelpers.ParseDigits(CodePageCombo.Text);
                    if (codePage == 0) codePage = FirmwareHelpers.ParseDigits(CodePageNameCombo.Text);
                    if (codePage == 0) codePage = FirmwareHelpers.GetCodePageNumber(CodePageNameCombo.Text);
                    if (codePage == 0) codePage = 437;
                    Encoding.GetEncoding(codePage);
                }
                catch { codePage = 437; }
                debugBox.Text = codePage.ToString();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HexFieldA_TextChanged(object sender, EventArgs e)
        {
            // Each time the first field holds this exact string, test mode flips.
            if (HexFieldsA[0].Text == StringTable.Strings.Get(16288)) SetTestMode(!GetTestMode());
            int index = 0;
            // If sender is not in the row, index ends at Length, so no split happens and focus
            // stays where it is.
            for (index = 0; index < HexFieldsA.Length; index++) {
                if (sender.Equals(HexFieldsA[index])) {
                    SplitHexInput(HexFieldsA, index);
                    break;
                }
            }
            // While nested events from a split are still pending, each one only lowers the count.
            // The last one moves focus focusOffset fields on, puts the caret at the end, and
            // rebuilds the message text once that field is full.
            if (pendingSplitEvents != 0) pendingSplitEvents--;
            else if (index + focusOffset < HexFieldsA.Length) { if (HexFieldsA[index + focusOffset].Text.Length == digitsPerField) { SlotBox9.Text = ReadEncodedFields(HexFieldsA, false); }; HexFieldsA[index + focusOffset].Focus(); HexFieldsA[index + focusOffset].Select(HexFieldsA[index + focusOffset].Text.Length, 0); focusOffset = 0; }
        }

        /// <summary>
        /// Mirrors HexFieldA_TextChanged for the second row without the test-mode check, passing
        /// WideLineCheck.Checked where the first row passes false. pendingSplitEvents and
        /// focusOffset are shared with the first row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HexFieldB_TextChanged(object sender, EventArgs e)
        {
            int index = 0;
            for (index = 0; index < HexFieldsB.Length; index++) {
                if (sender.Equals(HexFieldsB[index])) {
                    SplitHexInput(HexFieldsB, index);
                    break;
                }
            }
            if (pendingSplitEvents != 0) pendingSplitEvents--;
            else if (index + focusOffset < HexFieldsB.Length) { if (HexFieldsB[index + focusOffset].Text.Length == digitsPerField) { SlotBox10.Text = ReadEncodedFields(HexFieldsB, WideLineCheck.Checked); }; HexFieldsB[index + focusOffset].Focus(); HexFieldsB[index + focusOffset].Select(HexFieldsB[index + focusOffset].Text.Length, 0); focusOffset = 0; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SlotBox9_TextChanged(object sender, EventArgs e)
        {
            // displayText caches the last encoded text so repeated events do nothing. digitsPerField 2
            // uses the single-byte code page; otherwise UTF-16 is used, little-endian when
            // littleEndian is set.
            if (displayText != SlotBox9.Text) { displayText = SlotBox9.Text;Encoding encoding = (digitsPerField == 2) ? Encoding.GetEncoding(codePage) : littleEndian ? Encoding.Unicode : Encoding.BigEndianUnicode;
                // Padding to 20 characters gives 20 bytes under a single-byte page, one field each
                // when digitsPerField is 2. Longer text is not cut. The whole hex string goes into
                // field 0, whose TextChanged splits it along the row.
                string hex = BitConverter.ToString(encoding.GetBytes(SlotBox9.Text.PadRight(20))).Replace(StringTable.Strings.Get(292), ""); HexFieldsA[0].Text = hex; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SlotBox10_TextChanged(object sender, EventArgs e)
        {
            // Unlike the first line, the text is cut to 20 or 40 characters after padding. For
            // example, "HELLO" with the wide layout off becomes 20 characters: 20 bytes under a
            // single-byte page, 40 under UTF-16.
            if (nameText != SlotBox10.Text) { nameText = SlotBox10.Text; int length = (WideLineCheck.Checked) ? 40 : 20;
                Encoding encoding = (digitsPerField == 2) ? Encoding.GetEncoding(codePage) : littleEndian ? Encoding.Unicode : Encoding.BigEndianUnicode;
                HexFieldsB[0].Text = BitConverter.ToString(encoding.GetBytes(SlotBox10.Text.PadRight(length).Substring(0,length))).Replace(StringTable.Strings.Get(292), "");
            }
        }

        /// <summary>
        /// Fields from index 20 on are shown only in the wide layout, which matches the
        /// 40-character length SlotBox10 then encodes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WideLineCheck_CheckedChanged(object sender, EventArgs e)
        {for (int i = 20; i < HexFieldsB.Length; i++) HexFieldsB[i].Visible = WideLineCheck.Checked;}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HexField_MouseClick(object sender, MouseEventArgs e) {((TextBox)sender).SelectAll();}

        /// <summary>
        /// Keeps digitsPerField characters in fields[index] and moves the rest into the next field,
        /// whose TextChanged calls back into this method, so a long paste ripples along the row one
        /// field per event. Only the first call of a cascade sets the counters. Input no longer
        /// than digitsPerField is left alone, and at the last field the leftover is dropped and the
        /// counters are cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SplitHexInput(TextBox[] fields, int index)
        {
            if (fields[index].Text.Length > digitsPerField) {
                if (pendingSplitEvents == 0) {
                    // pendingSplitEvents counts the nested TextChanged events this split is about to
                    // raise, so the handlers skip moving focus until the cascade ends. For
                    // example, pasting 6 hex chars with digitsPerField 2 gives 6/2*2-2 = 4 events and
                    // focusOffset 2, so focus lands two fields ahead.
                    pendingSplitEvents = fields[index].Text.Length / digitsPerField * 2 - (fields[index].Text.Length % digitsPerField == 0 ? 2 : 0);
                    // Capped at two events per field minus one, so a row of 20 fields allows at
                    // most 39.
                    pendingSplitEvents = pendingSplitEvents > fields.Length * 2 - 1 ? fields.Length * 2 - 1 : pendingSplitEvents;
                    focusOffset = pendingSplitEvents / 2; }
                bool allHex = true;
                // Only the first digitsPerField chars are checked. A non-hex unit is replaced by a fixed
                // string rather than rejected.
                for (int i = 0; i < digitsPerField; i++) { if (!Uri.IsHexDigit(fields[index].Text[i])) allHex = false; }

                if (digitsPerField == 4) {
                    string input = fields[index].Text;
                    // With littleEndian the text came from little-endian UTF-16, so the two bytes are
                    // swapped for display. For example, "41004200" becomes "0041".
                    if (allHex) fields[index].Text = (input.Length >= 8 && littleEndian) ? input.Substring(2, 2) + input.Substring(0, 2) : input.Substring(0, 4);
                    else fields[index].Text = StringTable.Strings.Get(390);
                    // The swapped rest is used only when exactly eight digits came in. For
                    // example, "41004200" leaves "0042". Longer input passes on unswapped for the
                    // next field to split.
                    if (index + 1 < fields.Length) {
                        string rest = (input.Length == 8 && littleEndian) ? input.Substring(6, 2) + input.Substring(4, 2) : input.Substring(4, input.Length - 4);
                        // Setting the same text raises no TextChanged, so the pending count is
                        // lowered here instead.
                        if (fields[index + 1].Text == rest) pendingSplitEvents--; else fields[index + 1].Text = rest;
                    }
                    else { pendingSplitEvents = 0; focusOffset = 0; }
                }
                else if (digitsPerField == 2) {
                    string input = fields[index].Text;
                    fields[index].Text = (allHex) ? input.Substring(0, 2) : StringTable.Strings.Get(270);
                    if (index + 1 < fields.Length) {
                        // Everything after the first two digits moves on, so "A1B2C3" leaves
                        // "B2C3" for the next field.
                        string rest = input.Substring(2, input.Length - 2);
                        if (fields[index + 1].Text == rest) pendingSplitEvents--; else fields[index + 1].Text = rest;
                    }
                    else { pendingSplitEvents = 0; focusOffset = 0; }
                }
            }
        }
    }
}
