// Stand-in for the serial customer display, which is not attached here. It opens a pseudo-terminal,
// links it as COM<n> in the folder it runs in, writes the registry entries the program looks the
// port up by (built with the program's own string ids, so they match whatever the texts are), and
// answers the program's exchanges. The identity it reports is read from display-identity.txt in
// that folder (lines key=value, a value starting 0x is hex bytes) on every identity query, and
// what it receives is written beside it: display-fields.txt and one display-<name>.bin for each
// image, every byte at its address.
//   usage: mono Display.exe <port number>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DeviceFirmware;
using Microsoft.Win32;
using StringTable;

namespace DisplayStandIn
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Display display = new Display(int.Parse(args[0]));
            Console.WriteLine("ready");
            display.Run();
        }
    }

    // The device side of a pseudo-terminal.
    internal class Pty
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd { public int fd; public short events; public short revents; }

        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int symlink(string target, string link);
        [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] private static extern uint cfgetospeed(byte[] termios);
        [DllImport("libc")] private static extern int poll(PollFd[] fds, uint count, int timeout);
        [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        private readonly int master;

        public Pty(string link)
        {
            master = posix_openpt(2 | 256); // O_RDWR | O_NOCTTY
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("no pseudo-terminal");
            // Raw from the start, so nothing is echoed before the program sets the line up.
            byte[] termios = new byte[256];
            tcgetattr(master, termios);
            cfmakeraw(termios);
            tcsetattr(master, 0, termios);
            File.Delete(link);
            symlink(Marshal.PtrToStringAnsi(ptsname(master)), link);
        }

        // The rate the program set on its side of the line.
        public int BaudRate
        {
            get
            {
                byte[] termios = new byte[256];
                tcgetattr(master, termios);
                uint speed = cfgetospeed(termios);
                return speed == 4097 ? 57600 : speed == 4098 ? 115200 : speed >= 11 && speed <= 15 ? 2400 << (int)(speed - 11) : 0;
            }
        }

        // What arrives within timeout ms: no bytes on a time-out, null while the port is closed.
        public byte[] Read(int timeout)
        {
            PollFd[] fds = { new PollFd { fd = master, events = 1 } };
            if (poll(fds, 1, timeout) <= 0)
                return new byte[0];
            byte[] buffer = new byte[4096];
            int count = (int)read(master, buffer, (IntPtr)buffer.Length);
            if (count <= 0)
            {
                Thread.Sleep(10);
                return null;
            }
            Array.Resize(ref buffer, count);
            return buffer;
        }

        public void Write(params byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
        }
    }

    internal class Display
    {
        private enum Mode { Idle, Field, BootPages, Flash, Words, Frames }

        private delegate void Handler(byte[] command);

        private class Command
        {
            public byte[] Prefix;
            public int Length;
            public Handler Handle;
        }

        private const byte Ack = 0xAA;
        private readonly Pty pty;
        private readonly List<Command> commands = new List<Command>();
        private readonly List<byte> pending = new List<byte>();
        private readonly SortedDictionary<int, string> fields = new SortedDictionary<int, string>();
        private Mode mode = Mode.Idle;
        // The image being received, its unit size, and how many units are left (-1: no count).
        private string target;
        private int field, unit, remaining, received;
        private bool download, reversed, closedSinceStart, awaitingStart;

        public Display(int number)
        {
            string port = "COM" + number;
            pty = new Pty(port);
            string device = Strings.Get(24206) + "0D0D&" + Strings.Get(24172) + (5000 + number), instance = "Display" + number;
            string devicePath = Strings.Get(25426) + Strings.Get(25146) + device;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Strings.Get(25212))) key.SetValue("Display" + number, port);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Strings.Get(25426))) key.CreateSubKey(device).Close();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(devicePath)) key.CreateSubKey(instance).Close();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(devicePath + Strings.Get(25146) + instance + Strings.Get(25152))) key.SetValue(Strings.Get(25192), port);

            int extra = FirmwareHelpers.HexToBytes(Strings.Get(402)).Length;
            byte[] unlock = { 0x4C, 0x41, 0x42, 0x41, 0x55, 0x4C, 0x41, 0x42, 0x41, 0x55 };
            On(new byte[] { 0x1D, 0x49, 0x01 }, 3, c => Identify("modelid"));
            On(new byte[] { 0x1D, 0x49, 0x02 }, 3, c => Identify("type"));
            On(new byte[] { 0x1D, 0x49, 0x03 }, 3, c => Identify("firmware"));
            On(new byte[] { 0x1D, 0x49, 0x04 }, 3, c => Identify("serial"));
            On(new byte[] { 0x1D, 0x49, 0x05 }, 3, c => Identify("info"));
            On(new byte[] { 0x1D, 0x49, 0x12 }, 3 + extra, c => Identify("model"));
            // A field: the command names it by its last byte, the text follows up to 8A 8C.
            On(new byte[] { 0x1D, 0x48, 0x4C, 0x41, 0x42, 0x41, 0x55, 0x20, 0x6C, 0x61, 0x62, 0x61, 0x75 }, 14, c => { field = c[13]; mode = Mode.Field; });
            On(new byte[] { 0x06, 0x9A }, 2, c => { });
            On(new byte[] { 0x1D, 0x49, 0x15, 0x03 }, 4, c => { });
            // Boot image and character sets: after the reopen AA is answered AA, and one AA follows.
            On(new byte[] { 0x1C, 0xBC }, 2, c => Receive(Mode.BootPages, "boot", 256, 62));
            On(new byte[] { 0x1C, 0xBD }, 3, c => Receive(Mode.BootPages, "charset" + (c[2] - 0xF0), 256, 192));
            // Flash image: one byte when ready; after a reopen the program asks again first.
            On(new byte[] { 0x1C, 0xCC }, 2, c => { Receive(Mode.Flash, "flash", 256, 8192); pty.Write(Ack); });
            // Firmware words: 1C 3E 03 restarts the display, which greets with BB at 115200.
            On(new byte[] { 0x1C, 0x3E, 0x03 }, 3, c => pty.Write(Ack, 0xBB));
            // 1B EA and the unlock bytes ask for download mode; with download=no in the identity it is ignored.
            On(new byte[] { 0x1B, 0xEA }.Concat(unlock).ToArray(), 12, c => { download = Identity()["download"] != "no"; reversed = true; });
            On(new byte[] { 0x1B, 0xEF }.Concat(unlock).ToArray(), 12, c => reversed = false);
            On(new byte[] { 0x00, 0x09, 0x06 }, 3, c => pty.Write(Ack, Ack));
            On(new byte[] { 0x01, 0x0A, 0x07 }, 3, c => { Receive(Mode.Words, reversed ? "words" : "loader", 4, -1); pty.Write(Ack); });
            // Frames of 262 (after 02 55 AA) or 519 bytes (after 55 AA); the probes are answered
            // only in download mode, which the reset commands enter.
            On(new byte[] { 0x02, 0x55, 0xAA }, 3, c => { unit = 262; if (download) pty.Write(Ack); });
            On(new byte[] { 0x55, 0xAA }, 2, c => { unit = 519; if (download) pty.Write(0x55); });
            On(new byte[] { 0x1D, 0x49, 0x80 }.Concat(unlock).ToArray(), 13, c => { download = true; pty.Write(Ack); });
            On(new byte[] { 0x1B, 0xCC, 0xDD }.Concat(unlock).ToArray(), 17, c => { download = true; unit = 519; pty.Write(0x09); });
            On(new byte[] { 0x00, 0x55, 0xAA }, 3, c =>
            {
                download = false;
                Receive(Mode.Frames, unit == 262 ? "pages" : "blocks", unit, -1);
                pty.Write(Enumerable.Repeat(Ack, pty.BaudRate == 115200 ? 5 : 1).ToArray());
            });
            On(new byte[] { 0x05, 0x55, 0xAA }, 3, c => pty.Write(Ack));
        }

        private void On(byte[] prefix, int length, Handler handle)
        {
            commands.Add(new Command { Prefix = prefix, Length = length, Handle = handle });
        }

        public void Run()
        {
            while (true)
            {
                byte[] data = pty.Read(50);
                if (data == null)
                {
                    // The program closed the port: whatever it was sending ends with it, unless
                    // it reopens the port to start the transfer.
                    closedSinceStart = true;
                    if (!awaitingStart)
                    {
                        mode = Mode.Idle;
                        pending.Clear();
                    }
                }
                else if (data.Length > 0)
                {
                    pending.AddRange(data);
                    while (Step()) { }
                }
                else if (pending.Count > 0)
                {
                    // Quiet with bytes left: the boot loader's closing 05 55 AA, or a stray byte.
                    if (mode == Mode.Words && !reversed && pending.SequenceEqual(new byte[] { 0x05, 0x55, 0xAA }))
                    {
                        pending.Clear();
                        mode = Mode.Idle;
                        pty.Write(Ack);
                    }
                    else if (mode == Mode.Idle)
                    {
                        pending.RemoveAt(0);
                        while (Step()) { }
                    }
                }
            }
        }

        // Handles what the pending bytes hold; false when it has to wait for more.
        private bool Step()
        {
            if (pending.Count == 0)
                return false;
            switch (mode)
            {
                case Mode.Field:
                    for (int i = 0; i + 1 < pending.Count; i++)
                    {
                        if (pending[i] == 0x8A && pending[i + 1] == 0x8C)
                        {
                            fields[field] = Encoding.ASCII.GetString(Take(i + 2), 0, i);
                            File.WriteAllLines("display-fields.txt", fields.Select(f => f.Key + "=" + f.Value));
                            mode = Mode.Idle;
                            pty.Write(Ack);
                            return true;
                        }
                    }
                    return false;
                case Mode.BootPages:
                    if (awaitingStart)
                    {
                        awaitingStart = pending[0] != Ack;
                        Take(1);
                        if (!awaitingStart)
                            pty.Write(Ack, Ack);
                        return true;
                    }
                    return Unit();
                case Mode.Flash:
                    if (awaitingStart && closedSinceStart)
                    {
                        int length = FirmwareHelpers.HexToBytes(Strings.Get(298)).Length;
                        if (pending.Count < length)
                            return false;
                        Take(length);
                        pty.Write(Ack);
                    }
                    awaitingStart = false;
                    return Unit();
                case Mode.Words:
                    return Unit();
                case Mode.Frames:
                    if (pending[0] == 0x05 && unit == 262)
                    {
                        if (pending.Count < 3)
                            return false;
                        Take(3);
                        mode = Mode.Idle;
                        pty.Write(Ack);
                        return true;
                    }
                    if (pending[0] != 0x01)
                    {
                        Take(1);
                        return true;
                    }
                    return Unit();
            }
            foreach (Command command in commands)
            {
                int compared = Math.Min(pending.Count, command.Prefix.Length);
                if (!pending.Take(compared).SequenceEqual(command.Prefix.Take(compared)))
                    continue;
                if (pending.Count < command.Length)
                    return false;
                command.Handle(Take(command.Length));
                return true;
            }
            Take(1);
            return true;
        }

        private void Receive(Mode next, string name, int size, int count)
        {
            mode = next;
            target = "display-" + name + ".bin";
            unit = size;
            remaining = count;
            received = 0;
            awaitingStart = next == Mode.BootPages || next == Mode.Flash;
            closedSinceStart = false;
            File.WriteAllBytes(target, new byte[0]);
        }

        // One unit of the image: stored at its address, then acknowledged.
        private bool Unit()
        {
            if (pending.Count < unit)
                return false;
            byte[] data = Take(unit);
            if (mode == Mode.Frames && unit == 262)
                Store(data[3] << 16 | data[4] << 8 | data[5], data, 6, 256);
            else if (mode == Mode.Frames)
                Store(data[1] << 8 | data[2], data, 5, 512);
            else if (mode == Mode.Words && reversed)
            {
                // Sent from the top of a 64 KiB image downward, each byte below the one before.
                Array.Reverse(data);
                Store(0xFFFF - received * 4 - 3, data, 0, 4);
            }
            else
                Store(received * unit, data, 0, unit);
            received++;
            if (--remaining == 0)
                mode = Mode.Idle;
            pty.Write(Ack);
            return true;
        }

        private void Store(int address, byte[] data, int offset, int count)
        {
            using (FileStream file = new FileStream(target, FileMode.Open))
            {
                file.Seek(address, SeekOrigin.Begin);
                file.Write(data, offset, count);
            }
        }

        private Dictionary<string, string> Identity()
        {
            Dictionary<string, string> identity = new Dictionary<string, string> {
                { "baud", "9600" }, { "modelid", "VFD2029" }, { "type", "20x2" }, { "firmware", "V1.05" },
                { "serial", "12345" }, { "info", "V2" }, { "model", "Display " + Strings.Get(42) }, { "download", "yes" } };
            if (File.Exists("display-identity.txt"))
                foreach (string line in File.ReadAllLines("display-identity.txt").Where(l => l.Contains('=')))
                    identity[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            return identity;
        }

        private void Identify(string key)
        {
            Dictionary<string, string> identity = Identity();
            // At any other rate the display hears only noise.
            if (pty.BaudRate != int.Parse(identity["baud"]))
                return;
            string value = identity[key];
            if (value.StartsWith("0x"))
                pty.Write(Enumerable.Range(0, value.Length / 2 - 1).Select(i => Convert.ToByte(value.Substring(2 + 2 * i, 2), 16)).ToArray());
            else
                pty.Write(Encoding.ASCII.GetBytes(value));
        }

        private byte[] Take(int count)
        {
            byte[] taken = pending.Take(count).ToArray();
            pending.RemoveRange(0, taken.Length);
            return taken;
        }
    }
}
