namespace VFD_Setup
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.deviceTabButton = new System.Windows.Forms.Button();
            this.settingsTabButton = new System.Windows.Forms.Button();
            this.messageTabButton = new System.Windows.Forms.Button();
            this.firmwareTabButton = new System.Windows.Forms.Button();
            this.consoleTabButton = new System.Windows.Forms.Button();
            this.productTabButton = new System.Windows.Forms.Button();
            this.portBox = new System.Windows.Forms.ComboBox();
            this.baudRateBox = new System.Windows.Forms.ComboBox();
            this.ModelCombo = new System.Windows.Forms.ComboBox();
            this.mainTabs = new System.Windows.Forms.TabControl();
            this.devicePage = new System.Windows.Forms.TabPage();
            this.settingsPage = new System.Windows.Forms.TabPage();
            this.messagePage = new System.Windows.Forms.TabPage();
            this.firmwarePage = new System.Windows.Forms.TabPage();
            this.consolePage = new System.Windows.Forms.TabPage();
            this.productPage = new System.Windows.Forms.TabPage();
            this.statusLabel = new System.Windows.Forms.Label();
            this.installProgress = new System.Windows.Forms.ProgressBar();
            this.detectButton = new System.Windows.Forms.Button();
            this.SlotBox1 = new System.Windows.Forms.TextBox();
            this.SlotBox2 = new System.Windows.Forms.TextBox();
            this.SlotBox3 = new System.Windows.Forms.TextBox();
            this.SlotBox4 = new System.Windows.Forms.TextBox();
            this.SlotBox5 = new System.Windows.Forms.TextBox();
            this.SlotBox6 = new System.Windows.Forms.TextBox();
            this.SlotBox7 = new System.Windows.Forms.TextBox();
            this.SlotBox8 = new System.Windows.Forms.TextBox();
            this.slot1Enabled = new System.Windows.Forms.CheckBox();
            this.slot2Enabled = new System.Windows.Forms.CheckBox();
            this.slot3Enabled = new System.Windows.Forms.CheckBox();
            this.slot5Enabled = new System.Windows.Forms.CheckBox();
            this.slot8Enabled = new System.Windows.Forms.CheckBox();
            this.sendButton = new System.Windows.Forms.Button();
            this.orientationLabel = new System.Windows.Forms.Label();
            this.OrientationCombo = new System.Windows.Forms.ComboBox();
            this.ItemsTwoCombo = new System.Windows.Forms.ComboBox();
            this.CodePageNameCombo = new System.Windows.Forms.ComboBox();
            this.CodePageCombo = new System.Windows.Forms.ComboBox();
            this.DisplayCombo = new System.Windows.Forms.ComboBox();
            this.IntervalCombo = new System.Windows.Forms.ComboBox();
            this.FlagOneCheck = new System.Windows.Forms.CheckBox();
            this.WideLineCheck = new System.Windows.Forms.CheckBox();
            this.debugBox = new System.Windows.Forms.TextBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.loadButton = new System.Windows.Forms.Button();
            this.SlotBox9 = new System.Windows.Forms.TextBox();
            this.SlotBox10 = new System.Windows.Forms.TextBox();
            this.filePathBox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.flashButton = new System.Windows.Forms.Button();
            this.flashImageButton = new System.Windows.Forms.Button();
            this.bootImagesButton = new System.Windows.Forms.Button();
            this.detailBox = new System.Windows.Forms.TextBox();
            this.convertButton = new System.Windows.Forms.Button();
            this.textModeCheck = new System.Windows.Forms.CheckBox();
            this.codePageTextBox = new System.Windows.Forms.TextBox();
            this.logTextBox = new System.Windows.Forms.TextBox();
            this.clearLogButton = new System.Windows.Forms.Button();
            this.modeLabel = new System.Windows.Forms.Label();
            this.modeButton = new System.Windows.Forms.Button();
            this.profileCombo = new System.Windows.Forms.ComboBox();
            this.driveCombo = new System.Windows.Forms.ComboBox();
            this.HexFieldsA = new System.Windows.Forms.TextBox[20];
            this.HexFieldsB = new System.Windows.Forms.TextBox[40];
            this.mainTabs.SuspendLayout();
            this.SuspendLayout();
            //
            // tab buttons
            //
            System.Windows.Forms.Button[] tabButtons = { this.deviceTabButton, this.settingsTabButton, this.messageTabButton, this.firmwareTabButton, this.consoleTabButton, this.productTabButton };
            string[] tabNames = { "deviceTabButton", "settingsTabButton", "messageTabButton", "firmwareTabButton", "consoleTabButton", "productTabButton" };
            string[] tabTexts = { "Device", "Settings", "Message", "Firmware", "Console", "Product" };
            for (int i = 0; i < tabButtons.Length; i++)
            {
                tabButtons[i].Name = tabNames[i];
                tabButtons[i].Text = tabTexts[i];
                tabButtons[i].Bounds = new System.Drawing.Rectangle(10, 45 + 40 * i, 110, 32);
                tabButtons[i].Click += new System.EventHandler(this.TabButton_Click);
            }
            //
            // portBox, baudRateBox, ModelCombo
            //
            this.portBox.Name = "portBox";
            this.portBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.portBox.Bounds = new System.Drawing.Rectangle(130, 12, 260, 21);
            this.portBox.SelectedIndexChanged += new System.EventHandler(this.UpdateSubtype);
            this.baudRateBox.Name = "baudRateBox";
            this.baudRateBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.baudRateBox.Items.AddRange(new object[] { "9600", "19200", "38400", "115200" });
            this.baudRateBox.Bounds = new System.Drawing.Rectangle(400, 12, 100, 21);
            this.baudRateBox.Enabled = false;
            this.ModelCombo.Name = "ModelCombo";
            this.ModelCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ModelCombo.Bounds = new System.Drawing.Rectangle(510, 12, 230, 21);
            //
            // mainTabs
            //
            this.mainTabs.Name = "mainTabs";
            this.mainTabs.Controls.AddRange(new System.Windows.Forms.Control[] { this.devicePage, this.settingsPage, this.messagePage, this.firmwarePage, this.consolePage, this.productPage });
            this.mainTabs.Bounds = new System.Drawing.Rectangle(130, 45, 610, 440);
            this.devicePage.Text = "Device";
            this.settingsPage.Text = "Settings";
            this.messagePage.Text = "Message";
            this.firmwarePage.Text = "Firmware";
            this.consolePage.Text = "Console";
            this.productPage.Text = "Product";
            //
            // devicePage: the identity boxes; the check boxes choose the fields sendButton programs
            //
            this.detectButton.Name = "detectButton";
            this.detectButton.Text = "Detect";
            this.detectButton.Bounds = new System.Drawing.Rectangle(10, 10, 110, 28);
            this.detectButton.Click += new System.EventHandler(this.DetectButton_Click);
            System.Windows.Forms.TextBox[] slotBoxes = { this.SlotBox1, this.SlotBox2, this.SlotBox3, this.SlotBox4, this.SlotBox5, this.SlotBox6, this.SlotBox7, this.SlotBox8 };
            for (int i = 0; i < slotBoxes.Length; i++)
            {
                slotBoxes[i].Name = "SlotBox" + (i + 1);
                slotBoxes[i].Bounds = new System.Drawing.Rectangle(160, 50 + 32 * i, 300, 20);
            }
            this.SlotBox5.TextChanged += new System.EventHandler(this.SelectModelFromText);
            System.Windows.Forms.CheckBox[] slotChecks = { this.slot1Enabled, this.slot2Enabled, this.slot3Enabled, this.slot5Enabled, this.slot8Enabled };
            string[] slotCheckNames = { "slot1Enabled", "slot2Enabled", "slot3Enabled", "slot5Enabled", "slot8Enabled" };
            string[] slotCheckTexts = { "Model id", "Type id", "Firmware", "Model", "Extra" };
            System.Windows.Forms.TextBox[] sentBoxes = { this.SlotBox1, this.SlotBox2, this.SlotBox3, this.SlotBox5, this.SlotBox8 };
            for (int i = 0; i < slotChecks.Length; i++)
            {
                slotChecks[i].Name = slotCheckNames[i];
                slotChecks[i].Text = slotCheckTexts[i];
                slotChecks[i].Bounds = new System.Drawing.Rectangle(10, sentBoxes[i].Top, 140, 20);
                sentBoxes[i].KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleSendKeyDown);
            }
            this.sendButton.Name = "sendButton";
            this.sendButton.Text = "Program";
            this.sendButton.Bounds = new System.Drawing.Rectangle(160, 310, 110, 28);
            this.sendButton.Click += new System.EventHandler(this.SendSlots);
            this.devicePage.Controls.Add(this.detectButton);
            this.devicePage.Controls.AddRange(slotBoxes);
            this.devicePage.Controls.AddRange(slotChecks);
            this.devicePage.Controls.Add(this.sendButton);
            //
            // settingsPage
            //
            this.orientationLabel.Name = "orientationLabel";
            this.orientationLabel.Text = "Orientation";
            this.orientationLabel.Bounds = new System.Drawing.Rectangle(10, 13, 140, 20);
            System.Windows.Forms.ComboBox[] settingCombos = { this.OrientationCombo, this.ItemsTwoCombo, this.CodePageNameCombo, this.CodePageCombo, this.DisplayCombo, this.IntervalCombo };
            string[] settingComboNames = { "OrientationCombo", "ItemsTwoCombo", "CodePageNameCombo", "CodePageCombo", "DisplayCombo", "IntervalCombo" };
            for (int i = 0; i < settingCombos.Length; i++)
            {
                settingCombos[i].Name = settingComboNames[i];
                settingCombos[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                settingCombos[i].Bounds = new System.Drawing.Rectangle(160, 10 + 32 * i, 200, 21);
            }
            this.CodePageNameCombo.SelectedIndexChanged += new System.EventHandler(this.CodePageNameCombo_SelectedIndexChanged);
            this.CodePageCombo.SelectedIndexChanged += new System.EventHandler(this.CodePageCombo_SelectedIndexChanged);
            this.FlagOneCheck.Name = "FlagOneCheck";
            this.FlagOneCheck.Text = "Flag one";
            this.FlagOneCheck.Bounds = new System.Drawing.Rectangle(160, 205, 200, 20);
            this.WideLineCheck.Name = "WideLineCheck";
            this.WideLineCheck.Text = "Wide second line";
            this.WideLineCheck.Bounds = new System.Drawing.Rectangle(160, 230, 200, 20);
            this.WideLineCheck.CheckedChanged += new System.EventHandler(this.WideLineCheck_CheckedChanged);
            this.debugBox.Name = "debugBox";
            this.debugBox.ReadOnly = true;
            this.debugBox.Bounds = new System.Drawing.Rectangle(370, 106, 80, 20);
            this.saveButton.Name = "saveButton";
            this.saveButton.Text = "Save";
            this.saveButton.Bounds = new System.Drawing.Rectangle(160, 265, 95, 28);
            this.saveButton.Click += new System.EventHandler(this.SaveSettings_Click);
            this.loadButton.Name = "loadButton";
            this.loadButton.Text = "Load";
            this.loadButton.Bounds = new System.Drawing.Rectangle(265, 265, 95, 28);
            this.loadButton.Click += new System.EventHandler(this.LoadSettings_Click);
            this.settingsPage.Controls.Add(this.orientationLabel);
            this.settingsPage.Controls.AddRange(settingCombos);
            this.settingsPage.Controls.AddRange(new System.Windows.Forms.Control[] { this.FlagOneCheck, this.WideLineCheck, this.debugBox, this.saveButton, this.loadButton });
            //
            // messagePage: the two message lines and their hex fields, ten to a row
            //
            this.SlotBox9.Name = "SlotBox9";
            this.SlotBox9.Bounds = new System.Drawing.Rectangle(10, 10, 580, 20);
            this.SlotBox9.TextChanged += new System.EventHandler(this.SlotBox9_TextChanged);
            this.SlotBox10.Name = "SlotBox10";
            this.SlotBox10.Bounds = new System.Drawing.Rectangle(10, 110, 580, 20);
            this.SlotBox10.TextChanged += new System.EventHandler(this.SlotBox10_TextChanged);
            this.messagePage.Controls.Add(this.SlotBox9);
            this.messagePage.Controls.Add(this.SlotBox10);
            for (int i = 0; i < this.HexFieldsA.Length + this.HexFieldsB.Length; i++)
            {
                bool first = i < this.HexFieldsA.Length;
                int index = first ? i : i - this.HexFieldsA.Length;
                System.Windows.Forms.TextBox field = new System.Windows.Forms.TextBox();
                field.Name = (first ? "HexFieldA" : "HexFieldB") + index;
                field.Bounds = new System.Drawing.Rectangle(10 + 40 * (index % 10), (first ? 40 : 140) + 28 * (index / 10), 34, 20);
                field.TextChanged += first ? new System.EventHandler(this.HexFieldA_TextChanged) : new System.EventHandler(this.HexFieldB_TextChanged);
                field.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HexField_MouseClick);
                field.Visible = first || index < 20;
                if (first) this.HexFieldsA[index] = field; else this.HexFieldsB[index] = field;
                this.messagePage.Controls.Add(field);
            }
            //
            // firmwarePage
            //
            this.filePathBox.Name = "filePathBox";
            this.filePathBox.Bounds = new System.Drawing.Rectangle(10, 12, 460, 20);
            this.browseButton.Name = "browseButton";
            this.browseButton.Text = "Browse";
            this.browseButton.Bounds = new System.Drawing.Rectangle(480, 8, 110, 28);
            this.browseButton.Click += new System.EventHandler(this.BrowseForImage);
            this.flashButton.Name = "flashButton";
            this.flashButton.Text = "Update";
            this.flashButton.Bounds = new System.Drawing.Rectangle(10, 50, 150, 28);
            this.flashButton.Click += new System.EventHandler(this.StartFlashing);
            this.flashImageButton.Name = "flashImageButton";
            this.flashImageButton.Text = "Flash image";
            this.flashImageButton.Bounds = new System.Drawing.Rectangle(170, 50, 150, 28);
            this.flashImageButton.Click += new System.EventHandler(this.UploadFlashImage);
            this.bootImagesButton.Name = "bootImagesButton";
            this.bootImagesButton.Text = "Boot images";
            this.bootImagesButton.Bounds = new System.Drawing.Rectangle(330, 50, 150, 28);
            this.bootImagesButton.Click += new System.EventHandler(this.UploadBootImages);
            this.firmwarePage.Controls.AddRange(new System.Windows.Forms.Control[] { this.filePathBox, this.browseButton, this.flashButton, this.flashImageButton, this.bootImagesButton });
            //
            // consolePage
            //
            this.detailBox.Name = "detailBox";
            this.detailBox.Bounds = new System.Drawing.Rectangle(10, 12, 350, 20);
            this.detailBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleEnterKey);
            this.detailBox.Enter += new System.EventHandler(this.detailBox_Enter);
            this.convertButton.Name = "convertButton";
            this.convertButton.Text = "Send";
            this.convertButton.Bounds = new System.Drawing.Rectangle(370, 8, 80, 28);
            this.convertButton.Click += new System.EventHandler(this.ConvertInput);
            this.textModeCheck.Name = "textModeCheck";
            this.textModeCheck.Text = "Text";
            this.textModeCheck.Bounds = new System.Drawing.Rectangle(460, 12, 60, 20);
            this.codePageTextBox.Name = "codePageTextBox";
            this.codePageTextBox.Text = "437";
            this.codePageTextBox.Bounds = new System.Drawing.Rectangle(525, 12, 65, 20);
            this.logTextBox.Name = "logTextBox";
            this.logTextBox.Multiline = true;
            this.logTextBox.ReadOnly = true;
            this.logTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.logTextBox.Bounds = new System.Drawing.Rectangle(10, 45, 580, 320);
            this.clearLogButton.Name = "clearLogButton";
            this.clearLogButton.Text = "Clear";
            this.clearLogButton.Bounds = new System.Drawing.Rectangle(10, 375, 80, 28);
            this.clearLogButton.Click += new System.EventHandler(this.ClearLog);
            this.consolePage.Controls.AddRange(new System.Windows.Forms.Control[] { this.detailBox, this.convertButton, this.textModeCheck, this.codePageTextBox, this.logTextBox, this.clearLogButton });
            //
            // productPage: modeButton is shown only in test mode
            //
            this.modeLabel.Name = "modeLabel";
            this.modeLabel.Text = "Pin to pin USB replacement for second source parts";
            this.modeLabel.Bounds = new System.Drawing.Rectangle(10, 12, 580, 20);
            this.modeButton.Name = "modeButton";
            this.modeButton.Text = "LP Server XE";
            this.modeButton.Visible = false;
            this.modeButton.Bounds = new System.Drawing.Rectangle(10, 45, 150, 28);
            this.modeButton.Click += new System.EventHandler(this.ToggleMode);
            this.profileCombo.Name = "profileCombo";
            this.profileCombo.Visible = false;
            this.profileCombo.Bounds = new System.Drawing.Rectangle(170, 48, 200, 21);
            this.driveCombo.Name = "driveCombo";
            this.driveCombo.Bounds = new System.Drawing.Rectangle(170, 48, 200, 21);
            this.productPage.Controls.AddRange(new System.Windows.Forms.Control[] { this.modeLabel, this.modeButton, this.profileCombo, this.driveCombo });
            //
            // statusLabel, installProgress
            //
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Bounds = new System.Drawing.Rectangle(130, 492, 610, 18);
            this.installProgress.Name = "installProgress";
            this.installProgress.Bounds = new System.Drawing.Rectangle(130, 512, 610, 18);
            //
            // Form1
            //
            this.ClientSize = new System.Drawing.Size(750, 540);
            this.Controls.AddRange(tabButtons);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.portBox, this.baudRateBox, this.ModelCombo, this.mainTabs, this.statusLabel, this.installProgress });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "VFD Setup";
            this.mainTabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        internal System.Windows.Forms.Button deviceTabButton;
        internal System.Windows.Forms.Button settingsTabButton;
        internal System.Windows.Forms.Button messageTabButton;
        internal System.Windows.Forms.Button firmwareTabButton;
        internal System.Windows.Forms.Button consoleTabButton;
        internal System.Windows.Forms.Button productTabButton;
        internal System.Windows.Forms.ComboBox portBox;
        internal System.Windows.Forms.ComboBox baudRateBox;
        internal System.Windows.Forms.ComboBox ModelCombo;
        internal System.Windows.Forms.TabControl mainTabs;
        private System.Windows.Forms.TabPage devicePage;
        private System.Windows.Forms.TabPage settingsPage;
        private System.Windows.Forms.TabPage messagePage;
        private System.Windows.Forms.TabPage firmwarePage;
        private System.Windows.Forms.TabPage consolePage;
        private System.Windows.Forms.TabPage productPage;
        internal System.Windows.Forms.Label statusLabel;
        internal System.Windows.Forms.ProgressBar installProgress;
        internal System.Windows.Forms.Button detectButton;
        internal System.Windows.Forms.TextBox SlotBox1;
        internal System.Windows.Forms.TextBox SlotBox2;
        internal System.Windows.Forms.TextBox SlotBox3;
        internal System.Windows.Forms.TextBox SlotBox4;
        internal System.Windows.Forms.TextBox SlotBox5;
        internal System.Windows.Forms.TextBox SlotBox6;
        internal System.Windows.Forms.TextBox SlotBox7;
        internal System.Windows.Forms.TextBox SlotBox8;
        internal System.Windows.Forms.CheckBox slot1Enabled;
        internal System.Windows.Forms.CheckBox slot2Enabled;
        internal System.Windows.Forms.CheckBox slot3Enabled;
        internal System.Windows.Forms.CheckBox slot5Enabled;
        internal System.Windows.Forms.CheckBox slot8Enabled;
        internal System.Windows.Forms.Button sendButton;
        internal System.Windows.Forms.Label orientationLabel;
        internal System.Windows.Forms.ComboBox OrientationCombo;
        internal System.Windows.Forms.ComboBox ItemsTwoCombo;
        internal System.Windows.Forms.ComboBox CodePageNameCombo;
        internal System.Windows.Forms.ComboBox CodePageCombo;
        internal System.Windows.Forms.ComboBox DisplayCombo;
        internal System.Windows.Forms.ComboBox IntervalCombo;
        internal System.Windows.Forms.CheckBox FlagOneCheck;
        internal System.Windows.Forms.CheckBox WideLineCheck;
        internal System.Windows.Forms.TextBox debugBox;
        internal System.Windows.Forms.Button saveButton;
        internal System.Windows.Forms.Button loadButton;
        internal System.Windows.Forms.TextBox SlotBox9;
        internal System.Windows.Forms.TextBox SlotBox10;
        internal System.Windows.Forms.TextBox[] HexFieldsA;
        internal System.Windows.Forms.TextBox[] HexFieldsB;
        internal System.Windows.Forms.TextBox filePathBox;
        internal System.Windows.Forms.Button browseButton;
        internal System.Windows.Forms.Button flashButton;
        internal System.Windows.Forms.Button flashImageButton;
        internal System.Windows.Forms.Button bootImagesButton;
        internal System.Windows.Forms.TextBox detailBox;
        internal System.Windows.Forms.Button convertButton;
        internal System.Windows.Forms.CheckBox textModeCheck;
        internal System.Windows.Forms.TextBox codePageTextBox;
        internal System.Windows.Forms.TextBox logTextBox;
        internal System.Windows.Forms.Button clearLogButton;
        internal System.Windows.Forms.Label modeLabel;
        internal System.Windows.Forms.Button modeButton;
        internal System.Windows.Forms.ComboBox profileCombo;
        internal System.Windows.Forms.ComboBox driveCombo;
    }
}
