/*
 * Drives Form1's message-line hex fields, code page choice and product mode through the shared
 * Harness. Each test opens a form, does all its work inside harness.Run and disposes the form
 * there. Private members are reached by name through Harness.Call, Harness.Field and
 * Harness.SetField, so renaming ReadEncodedFields, SplitHexInput, pendingSplitEvents, focusOffset
 * or DeviceMode breaks these tests at run time, not at compile time. Fields builds detached text
 * boxes, so the private methods work on copies rather than the form's own fields.
 */
using System.Linq;
using System.Windows.Forms;
using StringTable;
using VFD_Setup;
using Xunit;

namespace VfdSetup.Tests
{
    // The message lines as hex in the chosen code page, and product mode.
    [Collection("display")]
    public class MessageTests
    {
        private readonly Harness harness;

        /// <summary>
        /// xUnit passes in the Harness for the "display" collection, so every test here shares one
        /// harness.
        /// </summary>
        public MessageTests(Harness harness) { this.harness = harness; }

        // Text to hex stops at a hidden string: the separator BitConverter puts between the
        // bytes is removed by its id (292), so past the first field the hex is not spread. The
        // first field and the way back, hex fields to text, run.
        [Fact]
        public void MessageLineGoesToHexAndHexFieldsBackToText()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                // Code page 850 must be chosen before typing, because it is what makes é encode as
                // 0x82.
                form.CodePageCombo.SelectedItem = "850";
                form.SlotBox9.Text = "\u00e9t\u00e9";
                Assert.Equal("82", form.HexFieldsA[0].Text);
                // The fields hold 82 74 82 41 and then sixteen 20s. Read in page 850 they give é,
                // t, é, A and sixteen spaces, so twenty characters in all.
                TextBox[] fields = Fields(new[] { "82", "74", "82", "41" }.Concat(Enumerable.Repeat("20", 16)).ToArray());
                Assert.Equal("\u00e9t\u00e9A".PadRight(20), Harness.Call(form, "ReadEncodedFields", fields, false));
                // A short field is filled with zeros in front.
                fields = Fields("41", "5");
                // The one-digit field "5" is read as 05, and the padded text is also written back
                // into the field.
                Assert.StartsWith("A", (string)Harness.Call(form, "ReadEncodedFields", fields, false));
                Assert.Equal("05", fields[1].Text);
                form.Dispose();
            });
        }

        [Fact]
        public void HexSpreadsOverTheFollowingFields()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                TextBox[] fields = Fields("414243");
                // With "414243" at index 0, field 0 keeps "41" and the rest, "4243", goes whole
                // into field 1. Field 2 stays empty until field 1 is split in turn.
                Harness.Call(form, "SplitHexInput", fields, 0);
                Assert.Equal(new[] { "41", "4243", "" }, fields.Take(3).Select(f => f.Text));
                // Four more TextChanged events are due before focus moves two fields on.
                Assert.Equal(4, Harness.Field<int>(form, "pendingSplitEvents"));
                Assert.Equal(2, Harness.Field<int>(form, "focusOffset"));
                // Splitting index 1 turns "4243" into 42, with 43 carried into field 2.
                Harness.Call(form, "SplitHexInput", fields, 1);
                Assert.Equal(new[] { "41", "42", "43" }, fields.Take(3).Select(f => f.Text));
                // A field that is not hex is replaced; the last field keeps no rest.
                fields = Fields("ZZ41");
                Harness.Call(form, "SplitHexInput", fields, 0);
                Assert.Equal(Strings.Get(270), fields[0].Text);
                Assert.Equal("41", fields[1].Text);
                fields[39].Text = "4142";
                // Index 39 is the last of the forty fields, so the surplus "42" has nowhere to go
                // and is dropped. No split events are left pending.
                Harness.Call(form, "SplitHexInput", fields, 39);
                Assert.Equal("41", fields[39].Text);
                Assert.Equal(0, Harness.Field<int>(form, "pendingSplitEvents"));
                form.Dispose();
            });
        }

        [Fact]
        public void SecondLineIsWideOnlyWithItsFlag()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                form.mainTabs.SelectedIndex = 2;
                Assert.False(form.HexFieldsB[20].Visible);
                form.WideLineCheck.Checked = true;
                Assert.True(form.HexFieldsB[39].Visible);
                // The same forty 0x41 fields give twenty A's when the flag is false and forty when
                // it is true. So the flag sets whether one line or both lines are read.
                TextBox[] fields = Fields(Enumerable.Repeat("41", 40).ToArray());
                Assert.Equal(new string('A', 20), Harness.Call(form, "ReadEncodedFields", fields, false));
                Assert.Equal(new string('A', 40), Harness.Call(form, "ReadEncodedFields", fields, true));
                form.Dispose();
            });
        }

        // Forty fields outside the window, holding the texts given.
        private static TextBox[] Fields(params string[] texts)
        {
            // There are always forty boxes, one for each field of a wide line, and any box past
            // the given texts starts empty.
            return Enumerable.Range(0, 40).Select(i => new TextBox { Text = i < texts.Length ? texts[i] : "" }).ToArray();
        }

        [Fact]
        public void CodePageComesFromTheCombosAndFallsBackTo437()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                form.CodePageCombo.SelectedItem = "850";
                // debugBox shows the code page number in use, and these asserts read it from
                // there.
                Assert.Equal("850", form.debugBox.Text);
                form.SlotBox9.Text = "\u00e9";
                Assert.Equal("82", form.HexFieldsA[0].Text);
                form.CodePageCombo.SelectedItem = Strings.Get(16268);
                Assert.Equal("932", form.debugBox.Text);
                // This item takes the page from the name list.
                form.CodePageCombo.SelectedItem = Strings.Get(264);
                form.CodePageNameCombo.SelectedItem = "PC866";
                Assert.Equal("866", form.debugBox.Text);
                // A name with no known page number makes the form fall back to page 437.
                form.CodePageNameCombo.SelectedIndex = form.CodePageNameCombo.Items.Add("PC99999");
                Assert.Equal("437", form.debugBox.Text);
                // Model 0, once detected, always uses 437.
                Harness.SetField(form, "DeviceMode", 1);
                form.ModelCombo.SelectedItem = Strings.Get(0);
                form.CodePageNameCombo.SelectedItem = "PC850";
                Assert.Equal("437", form.debugBox.Text);
                form.Dispose();
            });
        }

        [Fact]
        public void TestModeValueShowsTheModeButtonWhichTogglesTheTexts()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                form.productTabButton.PerformClick();
                // The mode button stays hidden until the first hex field holds the test-mode
                // value.
                Assert.False(form.modeButton.Visible);
                form.HexFieldsA[0].Text = Strings.Get(16288);
                Assert.True(form.modeButton.Visible);
                form.modeButton.PerformClick();
                Assert.Equal(Strings.Get(18618), form.modeButton.Text);
                Assert.Equal(Strings.Get(18706), form.flashButton.Text);
                Assert.True(form.profileCombo.Visible);
                Assert.False(form.driveCombo.Visible);
                // The firmware tab hides the boot-images button while the toggled mode is on. A
                // second click on the mode button restores the first texts and the drive list.
                form.firmwareTabButton.PerformClick();
                Assert.False(form.bootImagesButton.Visible);
                form.productTabButton.PerformClick();
                form.modeButton.PerformClick();
                Assert.Equal("LP Server XE", form.modeButton.Text);
                Assert.Equal(Strings.Get(18910), form.bootImagesButton.Text);
                Assert.True(form.driveCombo.Visible);
                form.Dispose();
            });
        }
    }
}
