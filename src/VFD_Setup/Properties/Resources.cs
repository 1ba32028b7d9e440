using System.IO;
using System.IO.Compression;

namespace VFD_Setup.Properties
{
    /// <summary>
    /// The images the program sends to the display, embedded gzip-compressed from
    /// VFD_Setup/Resources. Those files are blank (zero-filled) placeholders of the sizes the
    /// callers read: the real images are hidden and are not reproduced.
    /// </summary>
    internal class Resources
    {
        private static byte[] Read(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(name + ".bin"))
            using (GZipStream image = new GZipStream(stream, CompressionMode.Decompress))
            using (MemoryStream copy = new MemoryStream())
            {
                image.CopyTo(copy);
                return copy.ToArray();
            }
        }

        // Boot image, 62 pages of 256 bytes.
        internal static byte[] ocUSJCDpVg() { return Read("ocUSJCDpVg"); }

        // Character sets, 192 pages of 256 bytes each.
        internal static byte[] EQhSOWmVbL() { return Read("EQhSOWmVbL"); }

        internal static byte[] r5sSdK3YPb() { return Read("r5sSdK3YPb"); }

        internal static byte[] Korean { get { return Read("Korean"); } }

        internal static byte[] Japanese { get { return Read("Japanese"); } }

        // Flash image, 8192 pages of 256 bytes.
        internal static byte[] aADSyuUSpC() { return Read("aADSyuUSpC"); }

        // Helper image sent before the boot loader, 64 KiB.
        internal static byte[] O8wS5hZVK4() { return Read("O8wS5hZVK4"); }

        // Boot loader image, sent in words of 4 bytes.
        internal static byte[] eRwSUXSDNC() { return Read("eRwSUXSDNC"); }
    }
}
