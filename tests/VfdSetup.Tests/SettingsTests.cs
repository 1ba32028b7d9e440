using System.Linq;
using StringTable;
using VFD_Setup;
using Xunit;

namespace VfdSetup.Tests
{
    // Settings. Both file dialogs stop at a hidden string: their filter (16030) is not a
    // "text|pattern" pair, so saving and the load button go no further here; LoadSettings, which
    // the load button hands the file to, runs. The loaded lines reach the hex fields only as far
    // as their first byte (see MessageTests).
    [Collection("display")]
    public class SettingsTests
    {
        private static readonly string Line = Strings.Get(278);
        private static readonly string Value = Strings.Get(286);
        private readonly Harness harness;

        public SettingsTests(Harness harness) { this.harness = harness; }

        // The first line, as SaveSettings writes it.
        private static string Values(params string[] values)
        {
            return string.Join(Strings.Get(286), values);
        }

        private static string Lists(params string[][] lists)
        {
            return Strings.Get(16140) + string.Join(Strings.Get(16164), lists.Select(list => string.Join(Strings.Get(16150), list)));
        }

        [Fact]
        public void LoadSettingsSetsTheChoicesTheListsAndTheLines()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                string settings = Values("3", "x" + Strings.Get(56), "1", "0", "2", "1", "1", "3", Strings.Get(16126), "no") + Line + "Line one" + Line + "Mine two" +
                    Lists(new[] { "Up", "Down" }, new[] { "A", "B" }, new[] { "PC437", "PC850", "PC852" }, new[] { "437", "850" }, new[] { "Dim", "Bright" }, new[] { "1 s", "2 s", "3 s", "4 s" });
                Assert.True((bool)Harness.Call(form, "LoadSettings", settings, ""));
                Assert.Equal(3, Harness.Field<int>(form, "DeviceMode"));
                Assert.Equal(Strings.Get(56), form.ModelCombo.SelectedItem);
                Assert.Equal(new object[] { "Down", "A", "PC852", "850", "Bright", "4 s" },
                    new[] { form.OrientationCombo, form.ItemsTwoCombo, form.CodePageNameCombo, form.CodePageCombo, form.DisplayCombo, form.IntervalCombo }.Select(c => c.SelectedItem));
                Assert.Equal("850", form.debugBox.Text);
                Assert.True(form.FlagOneCheck.Checked);
                Assert.False(form.WideLineCheck.Checked);
                Assert.Equal("4C", form.HexFieldsA[0].Text);
                Assert.Equal("4D", form.HexFieldsB[0].Text);
                form.Dispose();
            });
        }

        [Fact]
        public void LoadSettingsKeepsTheListsWithoutTheirMarkerAndFailsOnAShortFile()
        {
            Form1 form = harness.Open();
            harness.Run(() =>
            {
                Assert.True((bool)Harness.Call(form, "LoadSettings", Values("0", "x", "1", "1", "1", "1", "1", "1", "no", "no") + Line + "a" + Line + "b", ""));
                Assert.Equal(new object[] { "Normal", "Rotated" }, form.OrientationCombo.Items.Cast<object>());
                Assert.Equal("Rotated", form.OrientationCombo.SelectedItem);
                // An empty message line is loaded as empty.
                Assert.True((bool)Harness.Call(form, "LoadSettings", Values("0", "x", "1", "1", "1", "1", "1", "1", "no", "no") + Line + Line + "b", ""));
                Assert.Equal("62", form.HexFieldsB[0].Text);
                Assert.False((bool)Harness.Call(form, "LoadSettings", Values("0", "x", "0", "0", "0", "0", "0", "0", "no", "no") + Line + "a" + Line + "b" + Lists(new[] { "Up" }, new[] { "A" }), ""));
                form.Dispose();
            });
        }
    }
}
