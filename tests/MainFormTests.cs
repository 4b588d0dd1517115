using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CysaFen.Tests
{
    public partial class MainFormTests : IDisposable
    {
        /// <summary>
        /// Four levels up from the test output folder. The trailing separator matches what
        /// SavedServer stores in _PastaServidor.
        /// </summary>
        static readonly string Pasta = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs")) + Path.DirectorySeparatorChar;
        static readonly string Servidor = Pasta + "otserver.exe";
        /// <summary>
        /// Settings is internal, so it is reached by reflection; Default is the same shared
        /// instance the form uses.
        /// </summary>
        static readonly ApplicationSettingsBase Settings = (ApplicationSettingsBase)typeof(MainForm).Assembly
            .GetType("CysaFen.Properties.Settings").GetProperty("Default").GetValue(null, null);
        readonly List<MainForm> forms = new List<MainForm>();

        public MainFormTests()
        {
            // Each test starts from the defaults: no server, auto-restart off, language BR.
            Settings.Reset();
            EndServers();
        }

        public void Dispose()
        {
            foreach (MainForm form in forms)
            {
                Get<NotifyIcon>(form, "trayIcon").Dispose(); // as closing the window does; Mono's form does not dispose it
                form.Dispose();
            }
            EndServers();
        }

        /// <summary>
        /// Matches by name, so any process called otserver counts, not only the ones a test
        /// started.
        /// </summary>
        static Process[] Servers() { return Process.GetProcessesByName("otserver"); }

        static void EndServers()
        {
            // Waits for each exit so the next Servers() call does not still see a dying process.
            foreach (Process p in Servers()) { p.Kill(); p.WaitForExit(); }
        }

        static void SavedServer(bool autoRestart)
        {
            Settings["_Servidor"] = Servidor;
            Settings["_ExecutavelServidor"] = "otserver.exe";
            Settings["_PastaServidor"] = Pasta;
            Settings["_ReinicioAutomatico"] = autoRestart;
            Settings.Save();
        }

        /// <summary>
        /// DoEvents lets the load and show handlers run before a test inspects the form.
        /// </summary>
        MainForm Open()
        {
            MainForm form = new MainForm();
            forms.Add(form);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Controls are private fields. A wrong name makes GetField return null, and the call then
        /// throws.
        /// </summary>
        static T Get<T>(MainForm form, string name)
        {
            return (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static string Log(MainForm form) { return Get<TextBox>(form, "txtLogs").Text; }

        /// <summary>
        /// Pumps messages while it waits, so form timers keep ticking on this thread. It returns a
        /// final check, so a condition met right at the deadline still passes. With a condition
        /// that is always false, it serves as a pumped sleep.
        /// </summary>
        static bool Until(Func<bool> done, int ms = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(20); }
            return done();
        }

        // Runs the click while a timer answers each dialog that it opens: a file dialog gets fileName
        // (or Cancel when it is null), a message box is closed. Returns the messages that were shown.
        static List<string> Answering(Action click, string fileName = null)
        {
            List<string> messages = new List<string>();
            // A Forms timer keeps ticking inside the modal loop that the click blocks in, and it
            // runs on the UI thread.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm)).ToArray())
                {
                    // Only message box forms have this private field, so it tells them apart from
                    // other dialogs.
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                    {
                        messages.Add((string)text.GetValue(dialog));
                        dialog.Close();
                        continue;
                    }
                    // File dialogs are forms nested in CommonDialog. owner leads to the FileDialog
                    // whose private controls are driven below.
                    if (dialog.GetType().DeclaringType != typeof(CommonDialog)) continue;
                    object fileDialog = dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    Func<string, object> field = n => typeof(FileDialog).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fileDialog);
                    if (fileName == null) { ((Button)field("cancelButton")).PerformClick(); continue; }
                    ((ComboBox)field("fileNameComboBox")).Text = fileName;
                    ((Button)field("openSaveButton")).PerformClick();
                }
            };
            timer.Start();
            // Disposed even when the click throws, so the timer cannot answer dialogs opened by
            // later tests.
            try { click(); } finally { timer.Dispose(); }
            return messages;
        }

        [Fact]
        public void StartOpensTheWindowWithSavedSettings()
        {
            SavedServer(true);
            MainForm form = Open();
            Assert.Equal("Zennovel OT Admin", form.Text);
            TabControl tabs = Get<TabControl>(form, "tabControl1");
            Assert.Equal(new[] { "Configurações", "Logs" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            Assert.NotNull(Get<RadioButton>(form, "rbPt").Image);
            Assert.NotNull(Get<RadioButton>(form, "rbUsa").Image);
            Assert.NotNull(Get<NotifyIcon>(form, "trayIcon").Icon);
            Assert.Equal(Servidor, Get<TextBox>(form, "txtCaminhoServidor").Text);
            Assert.True(Get<CheckBox>(form, "chkAutoRestart").Checked);
            Assert.Contains(" - Configurações carregadas." + Environment.NewLine, Log(form));
            Assert.EndsWith(" - Sistema iniciado!" + Environment.NewLine, Log(form));
        }

        [Fact]
        public void SavedSettingsAreLoadedByTheNextStart()
        {
            MainForm form = Open();
            Answering(Get<Button>(form, "btnSelecionaServidor").PerformClick, Servidor);
            Get<CheckBox>(form, "chkAutoRestart").Checked = true;
            Get<Button>(form, "btnSalvarConfigs").PerformClick();
            Assert.EndsWith(" - Salvo as configurações do sistema." + Environment.NewLine, Log(form));
            Settings.Reload();
            Assert.Equal("otserver.exe", Settings["_ExecutavelServidor"]);
            Assert.Equal(Pasta, Settings["_PastaServidor"]);
            MainForm next = Open();
            Assert.Equal(Servidor, Get<TextBox>(next, "txtCaminhoServidor").Text);
            Assert.True(Get<CheckBox>(next, "chkAutoRestart").Checked);
        }

        [Fact]
        public void ClosingTheWindowSavesTheSettings()
        {
            // The form lives and closes on its own thread, and Join with a timeout fails the test
            // in place of hanging it.
            Thread user = new Thread(() =>
            {
                MainForm form = new MainForm();
                form.Show();
                Get<RadioButton>(form, "rbUsa").PerformClick();
                form.Close();
            });
            user.Start();
            Assert.True(user.Join(10000));
            // Reload reads the stored values back, so this passes only if closing saved them.
            Settings.Reload();
            Assert.Equal("USA", Settings["_Idioma"]);
        }

        [Fact]
        public void FlagsSwitchTheLanguageAndSaveIt()
        {
            MainForm form = Open();
            Get<RadioButton>(form, "rbUsa").PerformClick();
            Assert.Equal("Configuration", Get<TabPage>(form, "tpConfig").Text);
            Assert.Equal("Start server", Get<Button>(form, "btnIniciar").Text);
            // The about text changes later than the other labels, so this waits for it.
            Assert.True(Until(() => Get<ToolStripStatusLabel>(form, "lblSobre").Text == "Application developed by Zennovel for TK Forum!"));
            Get<Button>(form, "btnSalvarConfigs").PerformClick();
            Settings.Reload();
            Assert.Equal("USA", Settings["_Idioma"]);
            Get<RadioButton>(form, "rbPt").PerformClick();
            Assert.Equal("Configurações", Get<TabPage>(form, "tpConfig").Text);
            Get<Button>(form, "btnSalvarConfigs").PerformClick();
            Settings.Reload();
            Assert.Equal("BR", Settings["_Idioma"]);
        }

        [Fact]
        public void SaveLogWritesTheLogToTheChosenFile()
        {
            MainForm form = Open();
            Get<TabControl>(form, "tabControl1").SelectedTab = Get<TabPage>(form, "tpLogs");
            TextBox logs = Get<TextBox>(form, "txtLogs");
            // Waits until the form has moved the caret to the end of the log after the tab switch.
            Assert.True(Until(() => logs.SelectionStart == logs.Text.Length));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            try
            {
                List<string> messages = Answering(Get<Button>(form, "btnSalvarLog").PerformClick, file);
                Assert.Equal(new[] { "Logs salvos com sucesso!" }, messages);
                Assert.Equal(logs.Text, File.ReadAllText(file));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void MinimizingHidesBehindTheTrayIcon()
        {
            // Hiding on minimize needs a window manager; fluxbox provides one for the test
            // display.
            Process desktop = Process.Start(new ProcessStartInfo("fluxbox") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            try
            {
                MainForm form = Open();
                // Minimize is retried up to ten times, since a minimize sent too early may not
                // take effect.
                for (int i = 0; i < 10 && form.Visible; i++)
                {
                    form.WindowState = FormWindowState.Minimized;
                    Until(() => !form.Visible, 1000);
                }
                Assert.False(form.Visible);
                // OnDoubleClick is not public; invoking it stands for a double-click on the tray
                // icon.
                typeof(NotifyIcon).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Get<NotifyIcon>(form, "trayIcon"), new object[] { EventArgs.Empty });
                Assert.True(form.Visible);
            }
            finally { desktop.Kill(); }
        }
    }
}
