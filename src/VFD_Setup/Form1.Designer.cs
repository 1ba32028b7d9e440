namespace VFD_Setup
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.resetButton2 = new System.Windows.Forms.Button();
            this.applyButton = new System.Windows.Forms.Button();
            this.scanButton = new System.Windows.Forms.Button();
            this.finishButton = new System.Windows.Forms.Button();
            this.ReadButton = new System.Windows.Forms.Button();
            this.tabButton6 = new System.Windows.Forms.Button();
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
            this.phcLJonoVC = new System.Windows.Forms.CheckBox();
            this.registerCheck = new System.Windows.Forms.CheckBox();
            this.desktopIconCheck = new System.Windows.Forms.CheckBox();
            this.autoStartCheck = new System.Windows.Forms.CheckBox();
            this.sendButton = new System.Windows.Forms.Button();
            this.secretLabel = new System.Windows.Forms.Label();
            this.OrientationCombo = new System.Windows.Forms.ComboBox();
            this.ItemsTwoCombo = new System.Windows.Forms.ComboBox();
            this.ListCombo = new System.Windows.Forms.ComboBox();
            this.CodePageCombo = new System.Windows.Forms.ComboBox();
            this.DisplayCombo = new System.Windows.Forms.ComboBox();
            this.IntervalCombo = new System.Windows.Forms.ComboBox();
            this.FlagOneCheck = new System.Windows.Forms.CheckBox();
            this.FlagTwoCheck = new System.Windows.Forms.CheckBox();
            this.debugBox = new System.Windows.Forms.TextBox();
            this.saveButton = new System.Windows.Forms.Button();
            this.loadButton = new System.Windows.Forms.Button();
            this.SlotBox9 = new System.Windows.Forms.TextBox();
            this.SlotBox10 = new System.Windows.Forms.TextBox();
            this.filePathBox = new System.Windows.Forms.TextBox();
            this.ejectButton = new System.Windows.Forms.Button();
            this.formatButton = new System.Windows.Forms.Button();
            this.chooseButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.detailBox = new System.Windows.Forms.TextBox();
            this.w9ELBmAwly = new System.Windows.Forms.Button();
            this.compressCheck = new System.Windows.Forms.CheckBox();
            this.codePageTextBox = new System.Windows.Forms.TextBox();
            this.logTextBox = new System.Windows.Forms.TextBox();
            this.clearLogButton = new System.Windows.Forms.Button();
            this.Vd3LtkIZWS = new System.Windows.Forms.Label();
            this.debugRunButton = new System.Windows.Forms.Button();
            this.profileCombo = new System.Windows.Forms.ComboBox();
            this.driveCombo = new System.Windows.Forms.ComboBox();
            this.HexFieldsA = new System.Windows.Forms.TextBox[20];
            this.HexFieldsB = new System.Windows.Forms.TextBox[40];
            this.mainTabs.SuspendLayout();
            this.SuspendLayout();
            //
            // tab buttons
            //
            System.Windows.Forms.Button[] tabButtons = { this.resetButton2, this.applyButton, this.scanButton, this.finishButton, this.ReadButton, this.tabButton6 };
            string[] tabNames = { "resetButton2", "applyButton", "scanButton", "finishButton", "ReadButton", "tabButton6" };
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
            System.Windows.Forms.CheckBox[] slotChecks = { this.slot1Enabled, this.phcLJonoVC, this.registerCheck, this.desktopIconCheck, this.autoStartCheck };
            string[] slotCheckNames = { "slot1Enabled", "phcLJonoVC", "registerCheck", "desktopIconCheck", "autoStartCheck" };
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
            this.secretLabel.Name = "secretLabel";
            this.secretLabel.Text = "Orientation";
            this.secretLabel.Bounds = new System.Drawing.Rectangle(10, 13, 140, 20);
            System.Windows.Forms.ComboBox[] settingCombos = { this.OrientationCombo, this.ItemsTwoCombo, this.ListCombo, this.CodePageCombo, this.DisplayCombo, this.IntervalCombo };
            string[] settingComboNames = { "OrientationCombo", "ItemsTwoCombo", "ListCombo", "CodePageCombo", "DisplayCombo", "IntervalCombo" };
            for (int i = 0; i < settingCombos.Length; i++)
            {
                settingCombos[i].Name = settingComboNames[i];
                settingCombos[i].DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                settingCombos[i].Bounds = new System.Drawing.Rectangle(160, 10 + 32 * i, 200, 21);
            }
            this.ListCombo.SelectedIndexChanged += new System.EventHandler(this.ListCombo_SelectedIndexChanged);
            this.CodePageCombo.SelectedIndexChanged += new System.EventHandler(this.CodePageCombo_SelectedIndexChanged);
            this.FlagOneCheck.Name = "FlagOneCheck";
            this.FlagOneCheck.Text = "Flag one";
            this.FlagOneCheck.Bounds = new System.Drawing.Rectangle(160, 205, 200, 20);
            this.FlagTwoCheck.Name = "FlagTwoCheck";
            this.FlagTwoCheck.Text = "Wide second line";
            this.FlagTwoCheck.Bounds = new System.Drawing.Rectangle(160, 230, 200, 20);
            this.FlagTwoCheck.CheckedChanged += new System.EventHandler(this.FlagTwoCheck_CheckedChanged);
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
            this.settingsPage.Controls.Add(this.secretLabel);
            this.settingsPage.Controls.AddRange(settingCombos);
            this.settingsPage.Controls.AddRange(new System.Windows.Forms.Control[] { this.FlagOneCheck, this.FlagTwoCheck, this.debugBox, this.saveButton, this.loadButton });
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
            this.ejectButton.Name = "ejectButton";
            this.ejectButton.Text = "Browse";
            this.ejectButton.Bounds = new System.Drawing.Rectangle(480, 8, 110, 28);
            this.ejectButton.Click += new System.EventHandler(this.BrowseForImage);
            this.formatButton.Name = "formatButton";
            this.formatButton.Text = "Update";
            this.formatButton.Bounds = new System.Drawing.Rectangle(10, 50, 150, 28);
            this.formatButton.Click += new System.EventHandler(this.StartFlashing);
            this.chooseButton.Name = "chooseButton";
            this.chooseButton.Text = "Flash image";
            this.chooseButton.Bounds = new System.Drawing.Rectangle(170, 50, 150, 28);
            this.chooseButton.Click += new System.EventHandler(this.UploadFlashImage);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Text = "Boot images";
            this.cancelButton.Bounds = new System.Drawing.Rectangle(330, 50, 150, 28);
            this.cancelButton.Click += new System.EventHandler(this.UploadBootImages);
            this.firmwarePage.Controls.AddRange(new System.Windows.Forms.Control[] { this.filePathBox, this.ejectButton, this.formatButton, this.chooseButton, this.cancelButton });
            //
            // consolePage
            //
            this.detailBox.Name = "detailBox";
            this.detailBox.Bounds = new System.Drawing.Rectangle(10, 12, 350, 20);
            this.detailBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleEnterKey);
            this.detailBox.Enter += new System.EventHandler(this.detailBox_Enter);
            this.w9ELBmAwly.Name = "w9ELBmAwly";
            this.w9ELBmAwly.Text = "Send";
            this.w9ELBmAwly.Bounds = new System.Drawing.Rectangle(370, 8, 80, 28);
            this.w9ELBmAwly.Click += new System.EventHandler(this.ConvertInput);
            this.compressCheck.Name = "compressCheck";
            this.compressCheck.Text = "Text";
            this.compressCheck.Bounds = new System.Drawing.Rectangle(460, 12, 60, 20);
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
            this.consolePage.Controls.AddRange(new System.Windows.Forms.Control[] { this.detailBox, this.w9ELBmAwly, this.compressCheck, this.codePageTextBox, this.logTextBox, this.clearLogButton });
            //
            // productPage: debugRunButton is shown only in test mode
            //
            this.Vd3LtkIZWS.Name = "Vd3LtkIZWS";
            this.Vd3LtkIZWS.Text = "Pin to pin USB replacement for second source parts";
            this.Vd3LtkIZWS.Bounds = new System.Drawing.Rectangle(10, 12, 580, 20);
            this.debugRunButton.Name = "debugRunButton";
            this.debugRunButton.Text = "LP Server XE";
            this.debugRunButton.Visible = false;
            this.debugRunButton.Bounds = new System.Drawing.Rectangle(10, 45, 150, 28);
            this.debugRunButton.Click += new System.EventHandler(this.ToggleMode);
            this.profileCombo.Name = "profileCombo";
            this.profileCombo.Visible = false;
            this.profileCombo.Bounds = new System.Drawing.Rectangle(170, 48, 200, 21);
            this.driveCombo.Name = "driveCombo";
            this.driveCombo.Bounds = new System.Drawing.Rectangle(170, 48, 200, 21);
            this.productPage.Controls.AddRange(new System.Windows.Forms.Control[] { this.Vd3LtkIZWS, this.debugRunButton, this.profileCombo, this.driveCombo });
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

        internal System.Windows.Forms.Button resetButton2;
        internal System.Windows.Forms.Button applyButton;
        internal System.Windows.Forms.Button scanButton;
        internal System.Windows.Forms.Button finishButton;
        internal System.Windows.Forms.Button ReadButton;
        internal System.Windows.Forms.Button tabButton6;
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
        internal System.Windows.Forms.CheckBox phcLJonoVC;
        internal System.Windows.Forms.CheckBox registerCheck;
        internal System.Windows.Forms.CheckBox desktopIconCheck;
        internal System.Windows.Forms.CheckBox autoStartCheck;
        internal System.Windows.Forms.Button sendButton;
        internal System.Windows.Forms.Label secretLabel;
        internal System.Windows.Forms.ComboBox OrientationCombo;
        internal System.Windows.Forms.ComboBox ItemsTwoCombo;
        internal System.Windows.Forms.ComboBox ListCombo;
        internal System.Windows.Forms.ComboBox CodePageCombo;
        internal System.Windows.Forms.ComboBox DisplayCombo;
        internal System.Windows.Forms.ComboBox IntervalCombo;
        internal System.Windows.Forms.CheckBox FlagOneCheck;
        internal System.Windows.Forms.CheckBox FlagTwoCheck;
        internal System.Windows.Forms.TextBox debugBox;
        internal System.Windows.Forms.Button saveButton;
        internal System.Windows.Forms.Button loadButton;
        internal System.Windows.Forms.TextBox SlotBox9;
        internal System.Windows.Forms.TextBox SlotBox10;
        internal System.Windows.Forms.TextBox[] HexFieldsA;
        internal System.Windows.Forms.TextBox[] HexFieldsB;
        internal System.Windows.Forms.TextBox filePathBox;
        internal System.Windows.Forms.Button ejectButton;
        internal System.Windows.Forms.Button formatButton;
        internal System.Windows.Forms.Button chooseButton;
        internal System.Windows.Forms.Button cancelButton;
        internal System.Windows.Forms.TextBox detailBox;
        internal System.Windows.Forms.Button w9ELBmAwly;
        internal System.Windows.Forms.CheckBox compressCheck;
        internal System.Windows.Forms.TextBox codePageTextBox;
        internal System.Windows.Forms.TextBox logTextBox;
        internal System.Windows.Forms.Button clearLogButton;
        internal System.Windows.Forms.Label Vd3LtkIZWS;
        internal System.Windows.Forms.Button debugRunButton;
        internal System.Windows.Forms.ComboBox profileCombo;
        internal System.Windows.Forms.ComboBox driveCombo;
    }
}
