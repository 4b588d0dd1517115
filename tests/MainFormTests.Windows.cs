using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace CysaFen.Tests
{
    public partial class MainFormTests
    {
        const string Titulo = "Zennovel OT Admin";
        const string Run = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        const string Wer = @"SOFTWARE\Microsoft\Windows\Windows Error Reporting";

        /// <summary>
        /// CreateSubKey opens or creates the key, so a missing key gives null and does not throw.
        /// </summary>
        static object Value(string key, string name)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key)) return k.GetValue(name);
        }

        /// <summary>
        /// Null deletes the value, which lets the finally blocks restore a value that did not exist
        /// before. Deleting a missing value does not throw.
        /// </summary>
        static void Put(string key, string name, object value)
        {
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
                if (value == null) k.DeleteValue(name, false); else k.SetValue(name, value);
        }

        [Fact]
        public void StartWithWindowsWritesTheRunValue()
        {
            object before = Value(Run, Titulo);
            // Removed first, so the assertion can only pass if the checkbox wrote it.
            Put(Run, Titulo, null);
            try
            {
                Get<CheckBox>(Open(), "chkIniciarComWindows").Checked = true;
                Assert.Equal(Application.ExecutablePath, Value(Run, Titulo));
                // A second form must read the checked state back from the registry.
                CheckBox next = Get<CheckBox>(Open(), "chkIniciarComWindows");
                Assert.True(next.Checked);
                next.Checked = false;
                Assert.Null(Value(Run, Titulo));
            }
            finally { Put(Run, Titulo, before); }
        }

        [Fact]
        public void DisableErrorReportingSetsBothValues()
        {
            object disabled = Value(Wer, "Disabled"), dontShowUI = Value(Wer, "DontShowUI");
            try
            {
                // Both start at 0, so the check sees each one flipped to 1 by the checkbox.
                Put(Wer, "Disabled", 0);
                Put(Wer, "DontShowUI", 0);
                Get<CheckBox>(Open(), "chkDesabilitaErrorWindows").Checked = true;
                Assert.Equal(new object[] { 1, 1 }, new[] { Value(Wer, "Disabled"), Value(Wer, "DontShowUI") });
                CheckBox next = Get<CheckBox>(Open(), "chkDesabilitaErrorWindows");
                Assert.True(next.Checked);
                next.Checked = false;
                Assert.Equal(new object[] { 0, 0 }, new[] { Value(Wer, "Disabled"), Value(Wer, "DontShowUI") });
            }
            finally
            {
                Put(Wer, "Disabled", disabled);
                Put(Wer, "DontShowUI", dontShowUI);
            }
        }

        [Fact]
        public void AboutTextOpensTheForumThroughExplorer()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string args = Path.Combine(dir, "args");
            Directory.CreateDirectory(dir);
            // A fake explorer placed first on PATH records its arguments to a file in place of
            // opening a browser.
            File.WriteAllText(Path.Combine(dir, "explorer.exe"), "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/args\"\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, "explorer.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
            try
            {
                Get<ToolStripStatusLabel>(Open(), "lblSobre").PerformClick();
                // The launch does not wait for the process, so this polls until the script has
                // written its arguments.
                Assert.True(Until(() => File.Exists(args) && File.ReadAllText(args).Length > 0));
                // The trailing newline comes from echo.
                Assert.Equal("http://www.forum.example/user/profile\n", File.ReadAllText(args));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }
    }
}
