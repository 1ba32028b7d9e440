/*
 * Static helpers for a serial-port firmware loader: parsing digits and hex text, mapping encoding
 * names and code page numbers to table strings, turning numeric codes into text, testing Unicode
 * code points, and writing a firmware image to a device in three frame formats. The text lookups
 * read display strings from StringTable.Strings.MwmSNmDeu1 by numeric key, and GetCodePageNumber
 * builds one shared dictionary on its first call. Each programming method opens a
 * SerialPortConnection, puts the device into download mode, sends the image page by page from the
 * highest address down, reports progress through a ref int, and closes the port in a finally
 * block. Progress is -2 while connecting and -1 while entering download mode. It then runs through
 * 0 to 99, or to 100 for the bootloader path, and is set back to 0 on exit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Runtime.CompilerServices;
using SerialPortHelper;

namespace DeviceFirmware
{
    /// <summary>
    /// Holds only static members, so callers use it without an instance and the one piece of state,
    /// the code page dictionary, is shared by every caller.
    /// </summary>
    internal class FirmwareHelpers
    {
        #region UTILITIES

        /// <summary>
        /// Null until the first GetCodePageNumber call fills it. After that it is reused by every
        /// later call and is never rebuilt.
        /// </summary>
        private static Dictionary<string, int> codePageNumbers;

        /// <summary>
        /// Builds a number from the digit characters in the string and skips every other character,
        /// so "a1b2" gives 12 and "" gives 0. A null string throws on value.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ParseDigits(string value)
        {
            int number = 0;
            for (int i = 0; i < value.Length; i++)
                if (char.IsNumber(value[i]))
                    number = number * 10 + value[i] - '0';
            return number;
        }


        /// <summary>
        /// Decodes the bytes as ASCII before parsing. Bytes above 0x7F become '?', which
        /// ParseDigits skips like any other non-digit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ParseAsciiDigits(byte[] value)
        {
            return ParseDigits(Encoding.ASCII.GetString(value));
        }




        /// <summary>
        /// Maps an encoding name to one of four target names. The switch is case-sensitive, so only
        /// the exact spellings listed match. Any other input gives the empty string, including
        /// "utf-8" itself and upper-case forms other than "EUC-KR".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NormalizeEncodingName(string sEncoding)
        {
            switch (sEncoding)
            {
                case "utf-7":
                case "us-ascii":
                case "windows-1250":
                case "windows-1251":
                case "windows-1252":
                case "windows-1253":
                case "windows-1254":
                case "windows-1255":
                case "windows-1256":
                case "windows-1257":
                case "windows-1258":
                case "ibm850":
                case "ibm852":
                case "ibm855":
                case "ibm857":
                case "ibm861":
                case "ibm869":
                case "koi8-r":
                case "koi8-u":
                case "iso-8859-2":
                case "iso-8859-3":
                case "iso-8859-4":
                case "iso-8859-5":
                case "iso-8859-6":
                case "iso-8859-7":
                case "iso-8859-8":
                case "iso-8859-9":
                case "iso-8859-13":
                case "iso-8859-15":
                    // Single-byte Windows, IBM, KOI8 and ISO-8859 names all map to "utf-8", and so
                    // does "utf-7".
                    return "utf-8";

                case "euc-jp":
                case "shift_jis":
                case "iso-2022-jp":
                case "ibm862":
                case "ibm437":
                case "ibm737":
                    // These Japanese, Hebrew, Greek and US DOS names are kept as a second group
                    // but give the same "utf-8" result as the first.
                    return "utf-8";


                case "utf-16":
                    return "utf-16";

                case "gb2312":
                case "hz-gb-2312":
                case "gb18030":
                case "big5":
                    // Simplified and traditional Chinese names, including big5, all map to
                    // "gb2312".
                    return "gb2312";

                case "euc-kr":
                case "iso-2022-kr":
                case "ks_c_5601-1987":
                case "johab":
                // Listed beside the lower-case form because the switch compares names exactly, so
                // "EUC-KR" would not match "euc-kr".
                case "EUC-KR":
                    return "ks_c_5601-1987";
            }

            return "";
        }


        /// <summary>
        /// Returns the table string for a code page number, or "" for any number not listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCodePageName(int iCodepage)
        {
            switch (iCodepage)
            {
                #region Windows
                case 437: return StringTable.Strings.MwmSNmDeu1(26190);
                case 737: return StringTable.Strings.MwmSNmDeu1(26214);
                case 775: return StringTable.Strings.MwmSNmDeu1(26228);
                case 850: return StringTable.Strings.MwmSNmDeu1(26244);
                case 852: return StringTable.Strings.MwmSNmDeu1(26322);
                case 855: return StringTable.Strings.MwmSNmDeu1(26374);
                case 857: return StringTable.Strings.MwmSNmDeu1(26392);
                case 858: return StringTable.Strings.MwmSNmDeu1(26410);
                case 860: return StringTable.Strings.MwmSNmDeu1(26452);
                case 861: return StringTable.Strings.MwmSNmDeu1(26476);
                case 862: return StringTable.Strings.MwmSNmDeu1(26498);
                case 863: return StringTable.Strings.MwmSNmDeu1(26514);
                case 864: return StringTable.Strings.MwmSNmDeu1(26548);
                case 865: return StringTable.Strings.MwmSNmDeu1(26590);
                case 866: return StringTable.Strings.MwmSNmDeu1(26606);
                case 874: return StringTable.Strings.MwmSNmDeu1(26624);
                case 932: return StringTable.Strings.MwmSNmDeu1(26636);
                case 936: return StringTable.Strings.MwmSNmDeu1(26656);
                case 949: return StringTable.Strings.MwmSNmDeu1(26696);
                case 950: return StringTable.Strings.MwmSNmDeu1(26712);
                case 997: return StringTable.Strings.MwmSNmDeu1(26754);
                case 1250: return StringTable.Strings.MwmSNmDeu1(26772);
                case 1251: return StringTable.Strings.MwmSNmDeu1(26808);
                case 1252: return StringTable.Strings.MwmSNmDeu1(26828);
                // Several code pages share a key with an earlier one and so return the same
                // string. 1253 uses 737's key, 1254 uses 857's, 1255 uses 862's and 1257 uses
                // 775's.
                case 1253: return StringTable.Strings.MwmSNmDeu1(26214);
                case 1254: return StringTable.Strings.MwmSNmDeu1(26392);
                case 1255: return StringTable.Strings.MwmSNmDeu1(26498);
                case 1256: return StringTable.Strings.MwmSNmDeu1(26880);
                case 1257: return StringTable.Strings.MwmSNmDeu1(26228);
                case 1258: return StringTable.Strings.MwmSNmDeu1(26896);
                // Uses key 20184, the same key DescribeCode returns for code 1.
                case 9320: return StringTable.Strings.MwmSNmDeu1(20184);
                #endregion
                default: return "";
            }
        }


        /// <summary>
        /// Turns an encoding name into a code page number through a dictionary keyed by table
        /// strings. An unknown name gives 0, and a null name throws at ToLower.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCodePageNumber(string sEncoding)
        {
            // Lower-cases the name before the lookup, so a key can only match if its table string
            // is itself lower case.
            sEncoding = sEncoding.ToLower();

            // The dictionary is built on the first call and kept in the static field. Later calls
            // go straight to the lookup.
            if (codePageNumbers == null)
            {
                // The capacity of 65 equals the number of Add calls below. Dictionary.Add throws
                // ArgumentException on a repeated key, so the table strings used as keys must all
                // differ or the first call fails.
                Dictionary<string, int> names = new Dictionary<string, int>(65);
                names.Add(StringTable.Strings.MwmSNmDeu1(26920), 437);
                names.Add(StringTable.Strings.MwmSNmDeu1(26944), 850);
                names.Add(StringTable.Strings.MwmSNmDeu1(27022), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27038), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27058), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27080), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27096), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27116), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27134), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27150), 852);
                names.Add(StringTable.Strings.MwmSNmDeu1(27202), 855);
                names.Add(StringTable.Strings.MwmSNmDeu1(27220), 858);
                names.Add(StringTable.Strings.MwmSNmDeu1(27250), 858);
                names.Add(StringTable.Strings.MwmSNmDeu1(27292), 863);
                names.Add(StringTable.Strings.MwmSNmDeu1(27318), 863);
                names.Add(StringTable.Strings.MwmSNmDeu1(27352), 864);
                names.Add(StringTable.Strings.MwmSNmDeu1(27394), 865);
                names.Add(StringTable.Strings.MwmSNmDeu1(27410), 866);
                names.Add(StringTable.Strings.MwmSNmDeu1(27426), 866);
                names.Add(StringTable.Strings.MwmSNmDeu1(27460), 866);
                names.Add(StringTable.Strings.MwmSNmDeu1(27478), 874);
                names.Add(StringTable.Strings.MwmSNmDeu1(27490), 932);
                names.Add(StringTable.Strings.MwmSNmDeu1(27504), 932);
                names.Add(StringTable.Strings.MwmSNmDeu1(27524), 936);
                names.Add(StringTable.Strings.MwmSNmDeu1(27564), 949);
                names.Add(StringTable.Strings.MwmSNmDeu1(27580), 950);
                names.Add(StringTable.Strings.MwmSNmDeu1(27622), 997);
                names.Add(StringTable.Strings.MwmSNmDeu1(27640), 1250);
                names.Add(StringTable.Strings.MwmSNmDeu1(27676), 1251);
                names.Add(StringTable.Strings.MwmSNmDeu1(27696), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27726), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27746), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27760), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27782), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27806), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27822), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27836), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27854), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27872), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27890), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27906), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27922), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27940), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27956), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(27978), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28002), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28016), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28034), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28050), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28072), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28096), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28110), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28128), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28144), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28162), 1252);
                names.Add(StringTable.Strings.MwmSNmDeu1(28214), 1253);
                names.Add(StringTable.Strings.MwmSNmDeu1(28228), 1254);
                names.Add(StringTable.Strings.MwmSNmDeu1(28246), 1255);
                names.Add(StringTable.Strings.MwmSNmDeu1(28262), 1256);
                names.Add(StringTable.Strings.MwmSNmDeu1(28278), 1257);
                names.Add(StringTable.Strings.MwmSNmDeu1(28298), 1257);
                names.Add(StringTable.Strings.MwmSNmDeu1(28316), 1257);
                names.Add(StringTable.Strings.MwmSNmDeu1(28340), 1257);
                names.Add(StringTable.Strings.MwmSNmDeu1(28356), 1258);
                names.Add(StringTable.Strings.MwmSNmDeu1(16268), 9320);
                // The field is assigned only after every entry is added, so a throw part-way
                // leaves it null and the next call tries the build again.
                codePageNumbers = names;
            }

            int iCodepage;
            if (codePageNumbers.TryGetValue(sEncoding, out iCodepage))
                return iCodepage;

            // Returns 0 for a name not in the table. 0 is not among the mapped values, so it marks
            // a name that was not found.
            return 0;
        }


        /// <summary>
        /// Turns a numeric code into a table string. A code not listed comes back as its decimal
        /// text, so 7 gives "7".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DescribeCode(int iCode)
        {
            switch (iCode)
            {
                case 0: return StringTable.Strings.MwmSNmDeu1(20170);
                case 1: return StringTable.Strings.MwmSNmDeu1(20184);
                case 2: return StringTable.Strings.MwmSNmDeu1(20204);
                case 3: return StringTable.Strings.MwmSNmDeu1(20218);
                case 4: return StringTable.Strings.MwmSNmDeu1(20232);
                case 5: return StringTable.Strings.MwmSNmDeu1(20246);
                case 11: return StringTable.Strings.MwmSNmDeu1(28380);
                case 12: return StringTable.Strings.MwmSNmDeu1(28394);
                case 13: return StringTable.Strings.MwmSNmDeu1(28408);
                case 14: return StringTable.Strings.MwmSNmDeu1(28422);
                case 16: return StringTable.Strings.MwmSNmDeu1(20260);
                case 17: return StringTable.Strings.MwmSNmDeu1(20276);
                case 18: return StringTable.Strings.MwmSNmDeu1(20290);
                case 19: return StringTable.Strings.MwmSNmDeu1(20304);
                case 21: return StringTable.Strings.MwmSNmDeu1(28436);
                case 32: return StringTable.Strings.MwmSNmDeu1(28450);
                case 33: return StringTable.Strings.MwmSNmDeu1(28464);
                case 34: return StringTable.Strings.MwmSNmDeu1(28478);
                case 35: return StringTable.Strings.MwmSNmDeu1(28492);
                case 36: return StringTable.Strings.MwmSNmDeu1(28506);
                case 37: return StringTable.Strings.MwmSNmDeu1(28520);
                case 38: return StringTable.Strings.MwmSNmDeu1(28534);
                case 45: return StringTable.Strings.MwmSNmDeu1(28548);
                case 46: return StringTable.Strings.MwmSNmDeu1(28564);
                case 47: return StringTable.Strings.MwmSNmDeu1(20318);
                case 48: return StringTable.Strings.MwmSNmDeu1(28580);
                case 49: return StringTable.Strings.MwmSNmDeu1(20334);
                case 50: return StringTable.Strings.MwmSNmDeu1(28596);
                case 51: return StringTable.Strings.MwmSNmDeu1(20350);
                case 52: return StringTable.Strings.MwmSNmDeu1(20366);
                case 241: return StringTable.Strings.MwmSNmDeu1(28612);
                case 242: return StringTable.Strings.MwmSNmDeu1(28626);
                case 243: return StringTable.Strings.MwmSNmDeu1(28640);
                case 244: return StringTable.Strings.MwmSNmDeu1(28654);
                case 255: return StringTable.Strings.MwmSNmDeu1(1038);
            }
            // Covers every code without a case, such as 6 through 10, 15, 20 and anything above
            // 255.
            return iCode.ToString();
        }


        /// <summary>
        /// Decodes Base64 text into bytes and reads them as UTF-16 little-endian
        /// (Encoding.Unicode). Input that is not valid Base64 makes Convert.FromBase64String throw
        /// FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string _PICKit2_String_Decryptor(string Base64Result)
        {
            byte[] bytes = Convert.FromBase64String(Base64Result);
            string result = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
            return result;
        }


        /// <summary>
        /// Takes a full code point as an int, not a UTF-16 unit, so the ranges above 0xFFFF can be
        /// matched. It returns true for single points and ranges in the Hebrew, Arabic and related
        /// right-to-left blocks, the presentation forms and some supplementary-plane scripts. For
        /// example, 0x05D0 is true and 0x0041 is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRightToLeftCodePoint(int Char)
        {
            if (
                    Char == 0x05BE ||
                    Char == 0x05C0 ||
                    Char == 0x05C3 ||
                    Char == 0x05C6 ||
                    (Char >= 0x05D0 && Char <= 0x05F4) ||
                    Char == 0x0608 ||
                    Char == 0x060B ||
                    Char == 0x060D ||
                    (Char >= 0x061B && Char <= 0x064A) ||
                    (Char >= 0x066D && Char <= 0x066F) ||
                    (Char >= 0x0671 && Char <= 0x06D5) ||
                    (Char >= 0x06E5 && Char <= 0x06E6) ||
                    (Char >= 0x06EE && Char <= 0x06EF) ||
                    (Char >= 0x06FA && Char <= 0x0710) ||
                    (Char >= 0x0712 && Char <= 0x072F) ||
                    (Char >= 0x074D && Char <= 0x07A5) ||
                    (Char >= 0x07B1 && Char <= 0x07EA) ||
                    (Char >= 0x07F4 && Char <= 0x07F5) ||
                    (Char >= 0x07FA && Char <= 0x0815) ||
                    Char == 0x081A ||
                    Char == 0x0824 ||
                    Char == 0x0828 ||
                    (Char >= 0x0830 && Char <= 0x0858) ||
                    (Char >= 0x085E && Char <= 0x08AC) ||

                    Char == 0x200F ||       // Right-To-Left

                    Char == 0xFB1D ||
                    (Char >= 0xFB1F && Char <= 0xFB28) ||
                    (Char >= 0xFB2A && Char <= 0xFD3D) ||
                    (Char >= 0xFD50 && Char <= 0xFDFC) ||
                    (Char >= 0xFE70 && Char <= 0xFEFC) ||
                    (Char >= 0x10800 && Char <= 0x1091B) ||
                    (Char >= 0x10920 && Char <= 0x10A00) ||
                    (Char >= 0x10A10 && Char <= 0x10A33) ||
                    (Char >= 0x10A40 && Char <= 0x10B35) ||
                    (Char >= 0x10B40 && Char <= 0x10C48) ||
                    (Char >= 0x1EE00 && Char <= 0x1EEBB))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Tests each range in turn and returns at the first hit. 0x0E48, for example, matches
        /// 0x0E47–0x0E4E and gives true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNonSpacingMark(int Char)
        {
            // The Thai combining vowels and tone marks and the Hebrew points return true. U+05C0
            // is also in the set tested by IsRightToLeftCodePoint.
            if (Char == 0x0E31) return true;
            if (Char >= 0x0E34 && Char <= 0x0E3A) return true;
            if (Char >= 0x0E47 && Char <= 0x0E4E) return true;
            if (Char >= 0x05BF && Char <= 0x05C1) return true;
            if (Char >= 0x05B0 && Char <= 0x05BD) return true;
            return false;
        }


        /// <summary>
        /// Returns a class from 0 to 3 that depends mainly on iGroup. Group 30 always gives 2 and
        /// group 238 always gives 3. In group 1, Char 40, 41, 104 or 105 gives 2 and any other Char
        /// gives 1. In group 0, the ten listed values give 3 and any other gives 0. Any other group
        /// gives 0, so (195, 0) gives 3 and (65, 7) gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ClassifyCharacter(int Char, int iGroup)
        {
            switch (iGroup)
            {
                case 30:
                    return 2;

                case 1:
                    if (Char == 40 || Char == 41 || Char == 104 || Char == 105)
                        return 2;
                    return 1;

                case 0:
                    if (Char == 195 || Char == 204 || Char == 210 || Char == 213 || Char == 221 ||
                        Char == 227 || Char == 236 || Char == 242 || Char == 245 || Char == 253)
                        return 3;
                    return 0;

                case 238:
                    return 3;
            }
            return 0;
        }


        /// <summary>
        /// Turns hex text into bytes, two characters per byte. For example, "0A1F" gives {0x0A,
        /// 0x1F}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] HexToBytes(string sHex)
        {
            // Removes every occurrence of a table string before parsing, so that string can be
            // used as a separator between hex pairs.
            sHex = sHex.Replace(StringTable.Strings.MwmSNmDeu1(264), "");
            // Integer division drops a trailing odd character, so "ABC" gives one byte. A pair
            // that is not valid hex makes Convert.ToByte throw FormatException.
            byte[] bytes = new byte[sHex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(sHex.Substring(i * 2, 2), 16);
            return bytes;
        }


        /// <summary>
        /// Turns an error number into a table string. The numbers fall in groups 1–14, 501–505,
        /// 5001–5025, 5501–5515 and 1000001–1005003. Any other number comes back as its decimal
        /// text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DescribeErrorCode(int iError)
        {
            switch (iError)
            {
                case 1: return StringTable.Strings.MwmSNmDeu1(28668);
                case 2: return StringTable.Strings.MwmSNmDeu1(28696);
                case 3: return StringTable.Strings.MwmSNmDeu1(28742);
                case 4: return StringTable.Strings.MwmSNmDeu1(28782);
                case 5: return StringTable.Strings.MwmSNmDeu1(28820);
                case 6: return StringTable.Strings.MwmSNmDeu1(28850);
                case 7: return StringTable.Strings.MwmSNmDeu1(28884);
                case 8: return StringTable.Strings.MwmSNmDeu1(28934);
                case 9: return StringTable.Strings.MwmSNmDeu1(28988);
                case 10: return StringTable.Strings.MwmSNmDeu1(29012);
                case 11: return StringTable.Strings.MwmSNmDeu1(29048);
                case 12: return StringTable.Strings.MwmSNmDeu1(29094);
                case 13: return StringTable.Strings.MwmSNmDeu1(29126);
                case 14: return StringTable.Strings.MwmSNmDeu1(29162);
                case 501: return StringTable.Strings.MwmSNmDeu1(29196);
                case 502: return StringTable.Strings.MwmSNmDeu1(29244);
                case 503: return StringTable.Strings.MwmSNmDeu1(29302);
                case 504: return StringTable.Strings.MwmSNmDeu1(29354);
                case 505: return StringTable.Strings.MwmSNmDeu1(29418);
                case 5001: return StringTable.Strings.MwmSNmDeu1(29466);
                case 5002: return StringTable.Strings.MwmSNmDeu1(29494);
                case 5003: return StringTable.Strings.MwmSNmDeu1(29512);
                case 5004: return StringTable.Strings.MwmSNmDeu1(29542);
                case 5005: return StringTable.Strings.MwmSNmDeu1(29570);
                case 5006: return StringTable.Strings.MwmSNmDeu1(29592);
                case 5007: return StringTable.Strings.MwmSNmDeu1(29620);
                case 5008: return StringTable.Strings.MwmSNmDeu1(29656);
                case 5009: return StringTable.Strings.MwmSNmDeu1(29686);
                case 5010: return StringTable.Strings.MwmSNmDeu1(29724);
                case 5011: return StringTable.Strings.MwmSNmDeu1(29748);
                case 5012: return StringTable.Strings.MwmSNmDeu1(29778);
                case 5013: return StringTable.Strings.MwmSNmDeu1(29818);
                case 5014: return StringTable.Strings.MwmSNmDeu1(29856);
                case 5015: return StringTable.Strings.MwmSNmDeu1(29882);
                case 5016: return StringTable.Strings.MwmSNmDeu1(29916);
                case 5017: return StringTable.Strings.MwmSNmDeu1(29928);
                case 5018: return StringTable.Strings.MwmSNmDeu1(29958);
                case 5019: return StringTable.Strings.MwmSNmDeu1(29980);
                case 5020: return StringTable.Strings.MwmSNmDeu1(30004);
                case 5021: return StringTable.Strings.MwmSNmDeu1(30030);
                case 5022: return StringTable.Strings.MwmSNmDeu1(30054);
                case 5023: return StringTable.Strings.MwmSNmDeu1(30088);
                case 5024: return StringTable.Strings.MwmSNmDeu1(30108);
                case 5025: return StringTable.Strings.MwmSNmDeu1(30128);
                case 5501: return StringTable.Strings.MwmSNmDeu1(30152);
                case 5502: return StringTable.Strings.MwmSNmDeu1(30172);
                case 5503: return StringTable.Strings.MwmSNmDeu1(30202);
                case 5504: return StringTable.Strings.MwmSNmDeu1(30236);
                case 5505: return StringTable.Strings.MwmSNmDeu1(30268);
                case 5506: return StringTable.Strings.MwmSNmDeu1(30294);
                case 5507: return StringTable.Strings.MwmSNmDeu1(30322);
                case 5508: return StringTable.Strings.MwmSNmDeu1(30348);
                case 5509: return StringTable.Strings.MwmSNmDeu1(30376);
                case 5510: return StringTable.Strings.MwmSNmDeu1(30406);
                case 5511: return StringTable.Strings.MwmSNmDeu1(30438);
                case 5512: return StringTable.Strings.MwmSNmDeu1(30464);
                case 5513: return StringTable.Strings.MwmSNmDeu1(30488);
                case 5514: return StringTable.Strings.MwmSNmDeu1(30510);
                case 5515: return StringTable.Strings.MwmSNmDeu1(30550);
                case 1000001: return StringTable.Strings.MwmSNmDeu1(30580);
                case 1000002: return StringTable.Strings.MwmSNmDeu1(30614);
                case 1000003: return StringTable.Strings.MwmSNmDeu1(30652);
                case 1000004: return StringTable.Strings.MwmSNmDeu1(30676);
                case 1005001: return StringTable.Strings.MwmSNmDeu1(30728);
                case 1005002: return StringTable.Strings.MwmSNmDeu1(30764);
                case 1005003: return StringTable.Strings.MwmSNmDeu1(30798);
            }
            return iError.ToString();
        }


        /// <summary>
        /// Writes a 0x80000-byte image in 256-byte pages over a port that runs mainly at 115200
        /// baud. It returns true only after every page and the closing frame have been accepted.
        /// The image must hold at least 0x80000 bytes, or the page copy throws
        /// IndexOutOfRangeException. The port is closed and progress reset on every exit, including
        /// a throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ProgramFirmwareLarge(byte[] image, SerialPortConnection _PCmd, int portNumber, int baudRate, ref int progress)
        {
            // Every frame is a command byte followed by 0x55 0xAA.
            byte[] probeFrame = new byte[3] { 2, 0x55, 0xAA };
            byte[] downloadFrame = new byte[3] { 0, 0x55, 0xAA };
            byte[] finishFrame = new byte[3] { 5, 0x55, 0xAA };

            // Sent as one frame to make the device enter download mode. The first byte is a
            // command code, like the first byte of the three frames above.
            byte[] askDownload = { 29, 0x49, 0x80, 0x4c, 0x41, 0x42, 0x41, 0x55, 0x4c, 0x41, 0x42, 0x41, 0x55 };

            try
            {
                // -2 tells the caller that the port is opening and the device is being probed.
                progress = -2;


                bool success = true;

                // If this first open fails, the method skips the whole body and ends at the final
                // return false.
                if (_PCmd.OpenComPort(portNumber, 115200))
                {

                    _PCmd.ClearInputBuffer();

                    // A device already in download mode answers the probe at 115200, and then the
                    // reset sequence is skipped.
                    if (_PCmd.VerifyAcknowledgement(probeFrame, 0xaa, 1) == false)                         //重启串口 
                    {

                        _PCmd.ClosePort();

                        // Reopens at the caller's baud rate, which is the speed the running device
                        // listens at before it is reset.
                        _PCmd.OpenComPort(portNumber, baudRate); //新增后续背景切换波特率

                        // Writes a table string, turned into bytes by HexToBytes, before the
                        // download request.
                        _PCmd.WriteWithPacing(HexToBytes(StringTable.Strings.MwmSNmDeu1(18016)), false);

                        _PCmd.ClearInputBuffer();

                        // The assignment keeps the request's result in success, so a refused
                        // request leaves success false and skips the reopen.
                        if (success = _PCmd.VerifyAcknowledgement(askDownload, 0xaa, 1))                              ////REST命令
                        {
                            _PCmd.ClosePort();                                            ////关闭串口,change baudrate to 115200

                            _PCmd.OpenComPort(portNumber, 115200);

                            // The two-second wait gives the device time to restart at 115200
                            // before it is probed again.
                            Thread.Sleep(2000);

                            success = _PCmd.VerifyAcknowledgement(probeFrame, 0xaa, 1);

                        }

                    }

                    // -1 tells the caller that the download command is being sent.
                    progress = -1;

                    // Short-circuits, so the command-0 frame is only sent while every earlier step
                    // has succeeded, and no page is sent after a failed step.
                    success = success && _PCmd.VerifyAcknowledgement(downloadFrame, 0xaa, 5);
                    if (success == false)
                        return false;

                    // Each page frame is 262 bytes: command 1, 0x55, 0xAA, a 3-byte big-endian
                    // address, then 256 data bytes. Only the address and data change between
                    // pages.
                    byte[] ArrayToSend = new byte[262];

                    ArrayToSend[0] = 0x1;

                    ArrayToSend[1] = 0x55;

                    ArrayToSend[2] = 0xaa;

                    // 0x7C0 = 1984 pages of 256 bytes. Addresses run from 0x7FF00 at i = 0 down to
                    // 0x4000 at i = 1983, so image bytes below 0x4000 are never sent.
                    for (int i = 0; i < (0x7c0); i++)
                    {
                        // Splits the page address into three bytes, high first. For i = 0 the
                        // address 0x7FF00 gives 0x07, 0xFF, 0x00.
                        ArrayToSend[3] = (byte)(((0x80000 - 0x100 * (i + 1))) >> 16);
                        ArrayToSend[4] = (byte)(((0x80000 - 0x100 * (i + 1))) >> 8);
                        ArrayToSend[5] = (byte)(0x80000 - 0x100 * (i + 1));

                        for (int j = 0; j < 0x100; j++)
                        {
                            // Copies the 256 image bytes starting at the page's address, so an
                            // image offset is also the device address.
                            ArrayToSend[j + 6] = image[(0x80000 - (0x100 * (i + 1))) + j];
                        }

                        // Each page gets at most three tries. The counter goes 0 → 1 → 2 over the
                        // first two failures, and a third failure returns false.
                        int iCounter = 0;

                        while (_PCmd.VerifyAcknowledgement(ArrayToSend, 0xaa, 1) == false)
                        {
                            if (iCounter == 2)
                                return false;
                            iCounter++;
                        }

                        // Integer division keeps progress between 0 and 99. For example, i = 992
                        // gives 50 and the last page, i = 1983, gives 99.
                        progress = i * 100 / (0x7c0);
                        // Lets the form handle pending window messages between pages, so the
                        // window keeps responding during the long write.
                        Application.DoEvents();

                    }

                    // The closing frame, command 5, must also be accepted, or the whole transfer
                    // counts as failed.
                    if (_PCmd.VerifyAcknowledgement(finishFrame, 0xaa, 1) == false)
                        return false;

                    return true;

                }

            }
            finally
            {
                // Runs on every exit path, so the caller always finds the port closed and progress
                // back at 0, even after success.
                _PCmd.ClosePort();

                progress = 0;
            }
            // Reached only when the first OpenComPort returns false.
            return false;
        }


        /// <summary>
        /// Writes a 64 KiB image in 240 pages of 256 bytes at the caller's baud rate, using the
        /// same frame layout and three-try rule as ProgramFirmwareLarge. The image must hold at
        /// least 65536 bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ProgramFirmwareSmall(byte[] image, SerialPortConnection _PCmd, int portNumber, int baudRate, ref int progress)
        {
            byte[] probeFrame = new byte[3] { 2, 0x55, 0xAA };
            byte[] downloadFrame = new byte[3] { 0, 0x55, 0xAA };
            byte[] finishFrame = new byte[3] { 5, 0x55, 0xAA };
            // A 12-byte download request with a different command byte from the one
            // ProgramFirmwareLarge uses. It is written without checking for a reply.
            byte[] bAskDownload = new byte[12] { 27, 0xEA, 0x4C, 0x41, 0x42, 0x41, 0x55, 0x4C, 0x41, 0x42, 0x41, 0x55 };

            try
            {
                progress = -2;

                bool success = true;
                // This variant never switches speed, so every step, including the probes, uses
                // baudRate.
                if (_PCmd.OpenComPort(portNumber, baudRate))
                {
                    _PCmd.ClearInputBuffer();

                    // A probe that is answered means the device is already in download mode, so
                    // the request and the wait are skipped.
                    if (_PCmd.VerifyAcknowledgement(probeFrame, 0xaa, 1) == false)
                    {
                        _PCmd.WriteWithPacing(bAskDownload, false);     //REST命令

                        // Waits one second for the device to act on the request before probing
                        // again.
                        Thread.Sleep(1000);

                        success = _PCmd.VerifyAcknowledgement(probeFrame, 0xaa, 1);
                    }

                    progress = -1;

                    // Sends the download command with 1 as the third argument, where
                    // ProgramFirmwareLarge passes 5.
                    success = success && _PCmd.VerifyAcknowledgement(downloadFrame, 0xaa, 1);
                    if (success == false)
                        return false;

                    byte[] ArrayToSend = new byte[262];
                    ArrayToSend[0] = 0x1;

                    ArrayToSend[1] = 0x55;

                    ArrayToSend[2] = 0xaa;

                    // 0xF0 = 240 pages. Addresses run from 0xFF00 at i = 0 down to 0x1000 at i =
                    // 239, so image bytes below 0x1000 are not sent.
                    for (int i = 0; i < 0xF0; i++)
                    {
                        // Every address here is below 0x10000, so this high byte is always 0.
                        ArrayToSend[3] = (byte)((65536 - 0x100 * (i + 1)) >> 16);

                        ArrayToSend[4] = (byte)((65536 - 0x100 * (i + 1)) >> 8);

                        ArrayToSend[5] = (byte)(65536 - 0x100 * (i + 1));

                        for (int j = 0; j < 0x100; j++)
                        {
                            ArrayToSend[j + 6] = image[65536 - 0x100 * (i + 1) + j];
                        }

                        int iCounter = 0;

                        // Allows three tries per page. The third failure returns false.
                        while (_PCmd.VerifyAcknowledgement(ArrayToSend, 0xaa, 1) == false)
                        {
                            if (iCounter == 2)
                                return false;

                            iCounter++;
                        }

                        // Goes from 0 to 99. For example, i = 120 gives 50.
                        progress = i * 100 / 0xF0;
                        Application.DoEvents();

                    }

                    // The result of the closing frame is the method's result.
                    return _PCmd.VerifyAcknowledgement(finishFrame, 0xaa, 1);
                }
            }
            finally
            {
                _PCmd.ClosePort();

                progress = 0;
            }

            // Reached only when OpenComPort fails at the start.
            return false;

        }


        /// <summary>
        /// Writes 126 pages of 512 bytes at 19200 baud, from image offset 64000 down to 0. The
        /// device is first reset into its loader if it does not answer a probe. The image must hold
        /// at least 64512 bytes. Each early failure returns false, and the finally block closes the
        /// port and resets progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ProgramFirmwareBootloader(byte[] image, SerialPortConnection _PCmd, int portNumber, int baudRate, ref int progress)
        {
            // A 17-byte reset request sent at the caller's baud rate. It is checked with 9 as the
            // second argument, not the 0xAA used for the other frames.
            byte[] resetFrame = new byte[17] { 0x1B, 0xCC, 0xDD, 0x4C, 0x41, 0x42, 0x41, 0x55, 0x4C, 0x41, 0x42, 0x41, 0x55, 5, 6, 7, 8 };

            byte[] bComp = new byte[1];
            // Unlike the other methods, this probe has no command byte. It is just 0x55, 0xAA.
            byte[] probeFrame = new byte[2] { 0x55, 0xAA };
            byte[] downloadFrame = new byte[3] { 0, 0x55, 0xAA };

            // Each page frame is 519 bytes. Bytes 1–2 hold the start offset big-endian, 0xFA00 =
            // 64000, and bytes 3–4 hold the end offset, 0xFBFF = 64511. The 512 data bytes fill
            // positions 5–516.
            byte[] arrSend = new byte[519];
            arrSend[0] = 1;
            arrSend[1] = 0xFA;
            arrSend[2] = 0;
            arrSend[3] = 0xFB;
            arrSend[4] = 0xFF;
            // The trailer 0x55, 0xAA stays fixed in the last two bytes of every page.
            arrSend[517] = 0x55;
            arrSend[518] = 0xAA;

            try
            {

                progress = -2;

                // The loader is first tried at a fixed 19200 baud.
                if (!_PCmd.OpenComPort(portNumber, 19200))
                    return false;

                // The reply is read into bComp, which starts as 0. Unless the read leaves 0x55 in
                // it, the reset path below runs.
                _PCmd.WriteWithPacing(probeFrame, false);

                _PCmd.ReadWithTimeout(ref bComp, 1, 500);

                // Anything other than 0x55 is taken to mean the loader is not running. The device
                // is then reached at baudRate and told to reset.
                if (bComp[0] != 0x55)
                {

                    _PCmd.ClosePort();

                    if (!_PCmd.OpenComPort(portNumber, baudRate))
                        return false;


                    // The reset frame must be accepted before the table bytes are written.
                    if (!_PCmd.VerifyAcknowledgement(resetFrame, 9, 1))
                        return false;

                    // Writes a table string, turned into bytes by HexToBytes, then closes the port
                    // so it can be reopened at 19200.
                    _PCmd.WriteWithPacing(HexToBytes(StringTable.Strings.MwmSNmDeu1(298)), false);     //REST命令

                    _PCmd.ClosePort();


                    // Waits three seconds for the device to restart into its loader before the
                    // port is reopened.
                    Thread.Sleep(3000);


                    // Reopens at 19200 and clears the input buffer, so bytes left from the restart
                    // are not read as the download reply.
                    if (!_PCmd.OpenComPort(portNumber, 19200))
                        return false;


                    _PCmd.ClearInputBuffer();

                }

                progress = -1;

                // Forces 0x55 so the first pass of the loop below always sends the download
                // command.
                bComp[0] = 0x55;
                // Makes at most two download attempts. A 0x55 reply triggers a resend and 0xAA
                // stops the loop early. Any other byte leaves the loop idle, and the check after
                // the loop then fails.
                for (int i = 0; i < 2; i++)
                {

                    if (bComp[0] == 0x55)
                    {
                        _PCmd.WriteWithPacing(downloadFrame, false);


                        // Waits up to 5000 for one byte before the 500 read, so a slow device
                        // still gets its reply read.
                        _PCmd.WaitForBytes(1, 5000);

                        _PCmd.ReadWithTimeout(ref bComp, 1, 500);
                    }
                    else if (bComp[0] == 0xAA)
                    {
                        break;
                    }

                }

                // Download mode counts as entered only if the last byte read is 0xAA.
                if (bComp[0] != 0xAA)
                {

                    return false;

                }

                // The first page sent is the highest one, at offset 64000.
                int offset = 64000;

                // Pages 0 to 125 make 126 pages. Offsets fall by 512 each time, reaching 64000 −
                // 125 × 512 = 0 at the last page.
                for (int page = 0; page <= 125; page++)
                {

                    for (int i = 0; i < 512; i++)
                    {

                        // Copies 512 image bytes into positions 5–516. The first page reads
                        // image[64000..64511].
                        arrSend[i + 5] = image[offset + i];
                    }
                    if (!_PCmd.VerifyAcknowledgement(arrSend, 0xaa, 1))
                    {

                        return false;
                    }

                    // Each step lowers offset by 512 and lowers the high address bytes by 2, since
                    // 512 = 2 × 256. The start goes from 0xFA00 to 0xF800 and the end from 0xFBFF
                    // to 0xF9FF. Skipping the step after page 125 leaves the last frame at
                    // 0x0000–0x01FF.
                    if (page < 125)
                    {
                        offset -= 512;
                        arrSend[1] -= 2;// 0xFA;
                        arrSend[3] -= 2;// 0xFB
                    }


                    // Goes from 0 to 100. page = 125 gives 100.
                    progress = page * 100 / 125;
                    Application.DoEvents();

                }

                return true;
            }
            finally
            {

                // Closes the port and resets progress on every exit, whether the method returns
                // true, returns false or throws.
                _PCmd.ClosePort();
                progress = 0;
            }
        }

        #endregion


    }


}
