using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using VFD_Setup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VfdSetup.Tests
{
    [CollectionDefinition("display")]
    public class DisplayCollection : ICollectionFixture<Harness> { }

    // Starts the display stand-in for the run, in a folder of its own where its port link and registry lie,
    // and runs every window on one thread, where a timer answers Yes to each dialog it shows.
    public sealed class Harness : IDisposable
    {
        public const int Port = 37;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "vfd-tests-" + Process.GetCurrentProcess().Id);
        public int Dialogs;
        private readonly Process display;
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        public Harness()
        {
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            // The display's registry entries, and the tests', live in the run's folder and end with it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            display = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Display.exe") + " " + Port)
                { WorkingDirectory = Folder, UseShellExecute = false, RedirectStandardOutput = true });
            display.StandardOutput.ReadLine();
            Thread ui = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        Dialogs++;
                        dialog.DialogResult = DialogResult.Yes;
                    }
                };
                timer.Start();
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
        }

        // Runs the action on the window thread and hands back what it throws.
        public void Run(Action action)
        {
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { failure = ExceptionDispatchInfo.Capture(e); }
                    done.Set();
                });
                done.Wait();
            }
            failure?.Throw();
        }

        // A new main window, shown, with the display stand-in's port chosen and its identity reset.
        public Form1 Open()
        {
            File.Delete(Path.Combine(Folder, "display-identity.txt"));
            Form1 form = null;
            Run(() =>
            {
                form = new Form1();
                form.Show();
                // Under Xvfb, Mono repaints a filling progress bar ever more slowly (some 15 ms a
                // step past a few thousand steps), which would stretch each upload to minutes.
                form.installProgress.Visible = false;
                form.portBox.SelectedItem = form.portBox.Items.Cast<string>().First(p => p.StartsWith("COM" + Port + " "));
            });
            return form;
        }

        // The identity the stand-in reports, as key=value lines; none gives its defaults.
        public void Identity(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Folder, "display-identity.txt"), lines);
        }

        // The bytes the stand-in holds at addresses from to to of the image it named so.
        public byte[] Received(string name, int from, int to)
        {
            return File.ReadAllBytes(Path.Combine(Folder, "display-" + name + ".bin")).Skip(from).Take(to - from).ToArray();
        }

        public static object Call(object target, string method, params object[] arguments)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                    .Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public void Dispose()
        {
            work.CompleteAdding();
            display.Kill();
            display.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
