using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CysaFen.Tests
{
    public partial class MainFormTests
    {
        /// <summary>
        /// Resolves a /proc symlink with the readlink tool, so this helper only works on Linux.
        /// </summary>
        static string ReadLink(string path)
        {
            Process readlink = Process.Start(new ProcessStartInfo("readlink", path) { UseShellExecute = false, RedirectStandardOutput = true });
            return readlink.StandardOutput.ReadToEnd().Trim();
        }

        /// <summary>
        /// Launches the stub server without the form, so tests can check that the form notices a
        /// process it did not start.
        /// </summary>
        static void StartOutside()
        {
            Process.Start(new ProcessStartInfo(Servidor) { UseShellExecute = false, RedirectStandardOutput = true });
        }

        // The status bar and the buttons show the server as running (green, Parar enabled) or stopped.
        static bool Shows(MainForm form, bool running)
        {
            ToolStripStatusLabel status = Get<ToolStripStatusLabel>(form, "lblStatusServidor");
            return status.Text == (running ? "Servidor iniciado" : "Servidor parado") && status.ForeColor == (running ? Color.Green : Color.Red)
                && Get<Button>(form, "btnIniciar").Enabled != running && Get<Button>(form, "btnParar").Enabled == running;
        }

        [Fact]
        public void PickServerShowsAndLogsThePath()
        {
            MainForm form = Open();
            Answering(Get<Button>(form, "btnSelecionaServidor").PerformClick, Servidor);
            Assert.Equal(Servidor, Get<TextBox>(form, "txtCaminhoServidor").Text);
            Assert.Contains("Adicionado servidor: " + Servidor, Log(form));
        }

        [Fact]
        public void CancelledPickChangesNothing()
        {
            MainForm form = Open();
            string log = Log(form);
            Answering(Get<Button>(form, "btnSelecionaServidor").PerformClick);
            Assert.Equal("", Get<TextBox>(form, "txtCaminhoServidor").Text);
            Assert.Equal(log, Log(form));
        }

        [Fact]
        public void StartRunsThePickedServerInItsFolder()
        {
            MainForm form = Open();
            Answering(Get<Button>(form, "btnSelecionaServidor").PerformClick, Servidor);
            Get<Button>(form, "btnIniciar").PerformClick();
            Assert.True(Until(() => Servers().Length == 1));
            // The cwd link has no trailing separator, while Pasta ends with one.
            Assert.Equal(Pasta, ReadLink("/proc/" + Servers()[0].Id + "/cwd") + Path.DirectorySeparatorChar);
            Assert.True(Shows(form, true));
            Assert.EndsWith(" - Servidor iniciado." + Environment.NewLine, Log(form));
        }

        [Fact]
        public void StartWithoutServerShowsMessageAndStartsNothing()
        {
            MainForm form = Open();
            List<string> messages = Answering(Get<Button>(form, "btnIniciar").PerformClick);
            Assert.Equal(new[] { "Selecione o servidor antes de rodar !!!" }, messages);
            Assert.Empty(Servers());
        }

        [Fact]
        public void StopEndsTheServer()
        {
            SavedServer(false);
            MainForm form = Open();
            Get<Button>(form, "btnIniciar").PerformClick();
            Assert.True(Until(() => Servers().Length == 1));
            Get<Button>(form, "btnParar").PerformClick();
            Assert.Empty(Servers());
            Assert.True(Shows(form, false));
            Assert.EndsWith(" - Servidor parado." + Environment.NewLine, Log(form));
        }

        [Fact]
        public void TimerShowsAServerStartedAndEndedOutside()
        {
            SavedServer(false);
            MainForm form = Open();
            StartOutside();
            // The form holds no handle to this process, so only its periodic check can pick up the
            // change.
            Assert.True(Until(() => Shows(form, true)));
            EndServers();
            Assert.True(Until(() => Shows(form, false)));
        }

        [Fact]
        public void ServerRunningAtStartIsShownStarted()
        {
            SavedServer(false);
            StartOutside();
            Assert.True(Until(() => Servers().Length == 1));
            // Not Open(): the state must already be shown after the constructor, before Show or
            // any timer tick. It is still added to forms so Dispose cleans it up.
            MainForm form = new MainForm();
            forms.Add(form);
            Assert.True(Shows(form, true));
        }

        [Fact]
        public void AutoRestartStartsADeadServerAgain()
        {
            SavedServer(true);
            MainForm form = Open();
            Assert.True(Until(() => Servers().Length == 1));
            int first = Servers()[0].Id;
            EndServers();
            Assert.True(Until(() => Servers().Any(p => p.Id != first)));
            Assert.Contains(" - Re-iniciando o servidor!" + Environment.NewLine, Log(form));
            Get<Button>(form, "btnParar").PerformClick();
            // A plain pumped wait: it gives a pending restart tick time to fire before the test
            // checks that Stop left nothing running.
            Until(() => false, 1500);
            Assert.Empty(Servers());
            Assert.True(Shows(form, false));
            Get<Button>(form, "btnIniciar").PerformClick();
            // After a manual Start, a killed server must come back, so auto-restart is armed
            // again.
            EndServers();
            Assert.True(Until(() => Servers().Length == 1));
        }

        [Fact]
        public void AutoRestartOfAMissingServerLogsTheErrorOnce()
        {
            SavedServer(true);
            Settings["_Servidor"] = Pasta + "missing.exe";
            Settings.Save();
            MainForm form = Open();
            Until(() => false, 1500);
            string[] lines = Log(form).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // The count stays at three only if the failed start is logged once and not on every
            // timer tick.
            Assert.Equal(3, lines.Length);
            Assert.DoesNotContain("Re-iniciando", Log(form));
            Assert.True(Shows(form, false));
        }
    }
}
