/*
 * Checks Form1's state right after Harness.Open, and how choosing a port, typing a model text or
 * clicking a tab button changes the model combo, the orientation combo and the baud rate box.
 * Model items are compared through Strings.Get of the program's ids, as the form builds them.
 */
using System.Linq;
using System.Windows.Forms;
using StringTable;
using VFD_Setup;
using Xunit;

namespace VfdSetup.Tests
{
    // The window at start, port and model choice, the tab buttons.
    [Collection("display")]
    public class StartTests
    {
        private readonly Harness harness;

        public StartTests(Harness harness) { this.harness = harness; }

        [Fact]
        public void WindowOpensWithTheDisplaysPortAndTheLists()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                // Open has already selected this entry, so it must be in the list.
                Assert.Contains(form.portBox.Items.Cast<string>(), p => p.StartsWith("COM" + Harness.Port + " "));
                // Seven models, in this order, each the text of its id.
                Assert.Equal(new[] { 0, 42, 56, 70, 86, 102, 1052 }.Select(Strings.Get), form.ModelCombo.Items.Cast<string>());
                Assert.True(form.baudRateBox.Items.Count >= 3);
                foreach (ComboBox list in new[] { form.OrientationCombo, form.ItemsTwoCombo, form.CodePageNameCombo, form.CodePageCombo, form.DisplayCombo, form.IntervalCombo })
                    Assert.Equal(0, list.SelectedIndex);
                // Twenty A fields and forty B fields.
                Assert.Equal(20, form.HexFieldsA.Length);
                Assert.Equal(40, form.HexFieldsB.Length);
                form.Dispose();
            });
        }

        [Fact]
        public void ChoosingAPortOrAModelTextSelectsTheModel()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                // Control.Visible reads false on a hidden page, so the page holding the
                // orientation combo is shown before its visibility is checked.
                form.mainTabs.SelectedIndex = 1;
                // The last model id the port entry contains wins; an entry ending in 7 hides
                // the orientation choice and forces its second item.
                form.portBox.SelectedIndex = form.portBox.Items.Add("COM9 " + Strings.Get(102) + "7");
                Assert.Equal(Strings.Get(102), form.ModelCombo.SelectedItem);
                Assert.False(form.OrientationCombo.Visible);
                Assert.Equal(1, form.OrientationCombo.SelectedIndex);
                // An entry not ending in 7 shows the orientation choice again.
                form.portBox.SelectedIndex = form.portBox.Items.Add("COM9 " + Strings.Get(86));
                Assert.True(form.OrientationCombo.Visible);
                Assert.Equal(Strings.Get(86), form.ModelCombo.SelectedItem);

                // The leading x does not stop the model text from being matched.
                form.SlotBox5.Text = "x" + Strings.Get(1052);
                Assert.Equal(Strings.Get(1052), form.ModelCombo.SelectedItem);
                // A model text with this marker but not the second stands for model 70.
                form.SlotBox5.Text = Strings.Get(15982);
                Assert.Equal(Strings.Get(70), form.ModelCombo.SelectedItem);
                form.Dispose();
            });
        }

        [Fact]
        public void TabButtonsSwitchPagesAndTheBaudRateOnlyAfterTheThird()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                // On the first page the baud rate box is disabled.
                Assert.False(form.baudRateBox.Enabled);
                form.firmwareTabButton.PerformClick();
                // The firmware button opens page 3, which enables the baud rate box; the message
                // button opens page 2, which disables it again.
                Assert.Equal(3, form.mainTabs.SelectedIndex);
                Assert.True(form.baudRateBox.Enabled);
                form.messageTabButton.PerformClick();
                Assert.Equal(2, form.mainTabs.SelectedIndex);
                Assert.False(form.baudRateBox.Enabled);
                form.Dispose();
            });
        }
    }
}
