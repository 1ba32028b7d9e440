/*
 * Tests that drive Form1's firmware, boot-image and flash-image uploads through the shared
 * Harness. Each test opens a form and, for firmware, writes a seeded random image into the harness
 * folder. It then clicks the buttons inside harness.Run, counts the dialogs that appeared and
 * compares the bytes the harness recorded under a name and range against the source image or
 * resource.
 */
using System;
using System.IO;
using System.Linq;
using StringTable;
using VFD_Setup;
using VFD_Setup.Properties;
using Xunit;

namespace VfdSetup.Tests
{
    // Firmware update from a file (the browse dialog stops at its hidden filter, 16324, so the path
    // is typed), the boot and character-set images, and the flash image.
    [Collection("display")]
    public class UploadTests
    {
        /// <summary>
        /// Holds the folder the image is written to, the running dialog count and the bytes
        /// received per name and range.
        /// </summary>
        private readonly Harness harness;

        /// <summary>
        /// xUnit supplies the same harness to every test class in the "display" collection.
        /// </summary>
        public UploadTests(Harness harness) { this.harness = harness; }

        // A firmware file of random bytes; the version digits at 58860 decide whether the
        // display is detected again afterwards (a version above 100 skips it).
        private byte[] Image(int size, string version)
        {
            byte[] image = new byte[size];
            // Seeding with the size makes every image of a given size identical from run to run.
            new Random(size).NextBytes(image);
            // Smaller images keep their random bytes there. For "999", the ten bytes become
            // '9','9','9' followed by seven 'x'.
            if (size > 58870)
                for (int i = 0; i < 10; i++)
                    image[58860 + i] = (byte)(i < version.Length ? version[i] : 'x');
            File.WriteAllBytes(Path.Combine(harness.Folder, "image.bin"), image);
            return image;
        }

        // Runs the update for a model in a device mode and hands back how many dialogs it showed.
        private int Update(Form1 form, int model, int mode)
        {
            // Snapshot of the dialog count; the difference after the run is what this update alone
            // showed.
            int dialogs = harness.Dialogs;
            harness.Run(() =>
            {
                form.ModelCombo.SelectedItem = Strings.Get(model);
                // DeviceMode is set through Harness.SetField rather than through any control.
                Harness.SetField(form, "DeviceMode", mode);
                form.firmwareTabButton.PerformClick();
                form.filePathBox.Text = Path.Combine(harness.Folder, "image.bin");
                form.flashButton.PerformClick();
            });
            return harness.Dialogs - dialogs;
        }

        [Fact]
        public void FirmwareUpdateOfModel56WritesItsPagesThenDetectsTheDisplay()
        {
            Form1 form = harness.Open();
            byte[] image = Image(0x10000, "0");
            // The question and the result.
            Assert.Equal(2, Update(form, 56, 0));
            // Only the bytes from 0x1000 to the end of the image are expected under "pages"; the
            // first 0x1000 are not compared.
            Assert.Equal(image.Skip(0x1000), harness.Received("pages", 0x1000, 0x10000));
            // Version "0" is not above 100, so the display is detected again and its name fills
            // SlotBox1.
            harness.Run(() => Assert.Equal("VFD2029", form.SlotBox1.Text));
            // A display that stays out of download mode gets no pages.
            harness.Identity("download=no");
            // Removing the earlier pages file lets its absence afterwards show that nothing was
            // written, while the dialog count stays at two.
            File.Delete(Path.Combine(harness.Folder, "display-pages.bin"));
            Assert.Equal(2, Update(form, 56, 0));
            Assert.False(File.Exists(Path.Combine(harness.Folder, "display-pages.bin")));
            harness.Run(form.Dispose);
        }

        [Fact]
        public void FirmwareUpdateOfModel56InMode5SendsTheHelperAndBootLoaderFirst()
        {
            Form1 form = harness.Open();
            // Version "999" is above 100, so no detection follows the update.
            byte[] image = Image(0x10000, "999");
            Assert.Equal(2, Update(form, 56, 5));
            // Mode 5 sends the helper resource from offset 7164 up to 0x10000, then a 4096-byte
            // loader, then the image pages.
            Assert.Equal(Resources.O8wS5hZVK4().Skip(7164), harness.Received("words", 7164, 0x10000));
            Assert.Equal(Resources.eRwSUXSDNC(), harness.Received("loader", 0, 4096));
            Assert.Equal(image.Skip(0x1000), harness.Received("pages", 0x1000, 0x10000));
            harness.Run(form.Dispose);
        }

        [Theory]
        [InlineData(102, 0x80000, "pages", 0x4000)]
        [InlineData(42, 0x10000, "blocks", 0)]
        public void FirmwareUpdateTakesTheRoutineOfTheModel(int model, int size, string name, int from)
        {
            Form1 form = harness.Open();
            byte[] image = Image(size, "999");
            // "blocks" stops at 64512 instead of the image end. Model 42 expects bytes 0 to 64512
            // of 0x10000, and model 102 expects 0x4000 to 0x80000.
            int to = name == "blocks" ? 64512 : size;
            Assert.Equal(2, Update(form, model, 0));
            Assert.Equal(image.Skip(from).Take(to - from), harness.Received(name, from, to));
            harness.Run(form.Dispose);
        }

        [Fact]
        public void FirmwareUpdateWithoutAFileOnlyWarns()
        {
            Form1 form = harness.Open();
            File.Delete(Path.Combine(harness.Folder, "image.bin"));
            // The single dialog is the warning, and the tabs stay enabled because no update ran.
            Assert.Equal(1, Update(form, 56, 0));
            harness.Run(() =>
            {
                Assert.True(form.mainTabs.Enabled);
                form.Dispose();
            });
        }

        [Fact]
        public void BootImagesAreSentPageByPage()
        {
            Form1 form = harness.Open();
            int dialogs = harness.Dialogs;
            harness.Run(() =>
            {
                form.firmwareTabButton.PerformClick();
                form.bootImagesButton.PerformClick();
                form.Dispose();
            });
            // The upload shows no dialog at all.
            Assert.Equal(dialogs, harness.Dialogs);
            // A 15872-byte boot image is followed by four character sets of 49152 bytes each.
            Assert.Equal(Resources.ocUSJCDpVg(), harness.Received("boot", 0, 15872));
            Assert.Equal(Resources.EQhSOWmVbL(), harness.Received("charset1", 0, 49152));
            Assert.Equal(Resources.r5sSdK3YPb(), harness.Received("charset2", 0, 49152));
            Assert.Equal(Resources.Korean, harness.Received("charset3", 0, 49152));
            Assert.Equal(Resources.Japanese, harness.Received("charset4", 0, 49152));
        }

        [Fact]
        public void FlashImageIsSentPageByPage()
        {
            Form1 form = harness.Open();
            int dialogs = harness.Dialogs;
            harness.Run(() =>
            {
                form.firmwareTabButton.PerformClick();
                form.flashImageButton.PerformClick();
                form.Dispose();
            });
            Assert.Equal(dialogs, harness.Dialogs);
            Assert.Equal(Resources.aADSyuUSpC(), harness.Received("flash", 0, 0x200000));
        }
    }
}
