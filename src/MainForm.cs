/*
 * Windows Forms window that starts, stops and watches one external server executable, keeps a
 * timestamped on-screen log, and stores its choices in application settings and the current user's
 * registry. The constructor builds the controls and then loads settings, which applies the saved
 * language and detects a server that is already running. Picking an executable fills three shared
 * path fields. Start and stop go through ControlaServidor. A 500 ms timer compares the UI with the
 * process list by image name and relaunches the server when auto-restart is on and _NaoReiniciar
 * is false. Minimizing hides the window to the tray, and closing saves settings and exits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;

namespace CysaFen
{
    /// <summary>
    /// Main and only window; designer setup, process control, registry toggles and language
    /// switching all live in this class and share the fields below.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {

        /// <summary>
        /// Fires every 500 ms and drives the watchdog in tmrGeral_Tick; enabled from construction,
        /// so it runs even before a server is chosen.
        /// </summary>
        private System.Windows.Forms.Timer tmrGeral;
        private System.Windows.Forms.Button btnSalvarConfigs;
        private System.Windows.Forms.Button btnIniciar;
        private System.Windows.Forms.Button btnParar;
        private System.Windows.Forms.CheckBox chkIniciarComWindows;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkAutoRestart;
        private System.Windows.Forms.ToolStripStatusLabel lblStatusServidor;
        private System.Windows.Forms.Label lblCaminhoServidor;
        private System.Windows.Forms.TextBox txtCaminhoServidor;
        private System.Windows.Forms.Button btnSelecionaServidor;
        private System.Windows.Forms.TextBox txtLogs;
        private System.Windows.Forms.Button btnSalvarLog;
        private System.Windows.Forms.TabPage tpLogs;
        private System.Windows.Forms.TabPage tpConfig;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// Uses the default Timer interval of 100 ms and only keeps the log box scrolled to its
        /// end.
        /// </summary>
        private System.Windows.Forms.Timer tmrTxtLogs;
    
       /// <summary>
       /// Tray icon used while the window is hidden on minimize; it is disposed explicitly on close
       /// so it does not stay in the notification area.
       /// </summary>
       private System.Windows.Forms.NotifyIcon trayIcon;
        private System.Windows.Forms.ToolStripStatusLabel lblSobre;
        private System.Windows.Forms.CheckBox chkDesabilitaErrorWindows;
        private System.Windows.Forms.RadioButton rbUsa;
        private System.Windows.Forms.RadioButton rbPt;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container, which owns both timers and the tray icon, then lets the
        /// base form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout. btnParar starts disabled and rbPt starts checked, and
        /// CarregaConfiguracoes later corrects both. Only rbPt has a CheckedChanged handler and
        /// chkAutoRestart has none, because the timer reads its state on every tick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.lblStatusServidor = new System.Windows.Forms.ToolStripStatusLabel();
            this.lblSobre = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpConfig = new System.Windows.Forms.TabPage();
            this.rbUsa = new System.Windows.Forms.RadioButton();
            this.rbPt = new System.Windows.Forms.RadioButton();
            this.btnSalvarConfigs = new System.Windows.Forms.Button();
            this.btnParar = new System.Windows.Forms.Button();
            this.btnIniciar = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkDesabilitaErrorWindows = new System.Windows.Forms.CheckBox();
            this.chkIniciarComWindows = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblCaminhoServidor = new System.Windows.Forms.Label();
            this.chkAutoRestart = new System.Windows.Forms.CheckBox();
            this.txtCaminhoServidor = new System.Windows.Forms.TextBox();
            this.btnSelecionaServidor = new System.Windows.Forms.Button();
            this.tpLogs = new System.Windows.Forms.TabPage();
            this.btnSalvarLog = new System.Windows.Forms.Button();
            this.txtLogs = new System.Windows.Forms.TextBox();
            this.tmrGeral = new System.Windows.Forms.Timer(this.components);
            this.tmrTxtLogs = new System.Windows.Forms.Timer(this.components);
            this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.statusStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpConfig.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tpLogs.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.lblStatusServidor,
                this.lblSobre});
            this.statusStrip1.Location = new System.Drawing.Point(0, 249);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(557, 22);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // lblStatusServidor
            // 
            this.lblStatusServidor.AutoSize = false;
            this.lblStatusServidor.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.lblStatusServidor.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.lblStatusServidor.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblStatusServidor.ForeColor = System.Drawing.Color.Red;
            this.lblStatusServidor.Name = "lblStatusServidor";
            this.lblStatusServidor.Size = new System.Drawing.Size(200, 17);
            this.lblStatusServidor.Text = "Servidor parado";
            this.lblStatusServidor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSobre
            // 
            this.lblSobre.IsLink = true;
            this.lblSobre.Name = "lblSobre";
            this.lblSobre.Size = new System.Drawing.Size(299, 17);
            this.lblSobre.Text = "Aplicativo desenvolvido por Zennovel para o fórum do TK!";
            this.lblSobre.Click += new System.EventHandler(this.lblSobre_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpConfig);
            this.tabControl1.Controls.Add(this.tpLogs);
            this.tabControl1.Location = new System.Drawing.Point(3, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(554, 242);
            this.tabControl1.TabIndex = 1;
            // 
            // tpConfig
            // 
            this.tpConfig.Controls.Add(this.rbUsa);
            this.tpConfig.Controls.Add(this.rbPt);
            this.tpConfig.Controls.Add(this.btnSalvarConfigs);
            this.tpConfig.Controls.Add(this.btnParar);
            this.tpConfig.Controls.Add(this.btnIniciar);
            this.tpConfig.Controls.Add(this.groupBox2);
            this.tpConfig.Controls.Add(this.groupBox1);
            this.tpConfig.Location = new System.Drawing.Point(4, 22);
            this.tpConfig.Name = "tpConfig";
            this.tpConfig.Padding = new System.Windows.Forms.Padding(3);
            this.tpConfig.Size = new System.Drawing.Size(546, 216);
            this.tpConfig.TabIndex = 0;
            this.tpConfig.Text = "Configurações";
            this.tpConfig.UseVisualStyleBackColor = true;
            // 
            // rbUsa
            // 
            this.rbUsa.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbUsa.Image = Resource.us;
            this.rbUsa.Location = new System.Drawing.Point(16, 186);
            this.rbUsa.Name = "rbUsa";
            this.rbUsa.Size = new System.Drawing.Size(41, 21);
            this.rbUsa.TabIndex = 10;
            this.rbUsa.UseVisualStyleBackColor = true;
            // 
            // rbPt
            // 
            this.rbPt.Checked = true;
            this.rbPt.Cursor = System.Windows.Forms.Cursors.Hand;
            this.rbPt.Image = Resource.br;
            this.rbPt.Location = new System.Drawing.Point(16, 163);
            this.rbPt.Name = "rbPt";
            this.rbPt.Size = new System.Drawing.Size(41, 21);
            this.rbPt.TabIndex = 9;
            this.rbPt.TabStop = true;
            this.rbPt.UseVisualStyleBackColor = true;
            this.rbPt.CheckedChanged += new System.EventHandler(this.rbPt_CheckedChanged);
            // 
            // btnSalvarConfigs
            // 
            this.btnSalvarConfigs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSalvarConfigs.Image = Resource.save;
            this.btnSalvarConfigs.Location = new System.Drawing.Point(176, 174);
            this.btnSalvarConfigs.Name = "btnSalvarConfigs";
            this.btnSalvarConfigs.Size = new System.Drawing.Size(134, 30);
            this.btnSalvarConfigs.TabIndex = 6;
            this.btnSalvarConfigs.Text = "&Salvar configurações";
            this.btnSalvarConfigs.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSalvarConfigs.UseVisualStyleBackColor = true;
            this.btnSalvarConfigs.Click += new System.EventHandler(this.BtnSalvarConfigsClick);
            // 
            // btnParar
            // 
            this.btnParar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnParar.Enabled = false;
            this.btnParar.Image = Resource.stop;
            this.btnParar.Location = new System.Drawing.Point(316, 174);
            this.btnParar.Name = "btnParar";
            this.btnParar.Size = new System.Drawing.Size(103, 30);
            this.btnParar.TabIndex = 8;
            this.btnParar.Text = "&Parar servidor";
            this.btnParar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnParar.UseVisualStyleBackColor = true;
            this.btnParar.Click += new System.EventHandler(this.BtnPararClick);
            // 
            // btnIniciar
            // 
            this.btnIniciar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnIniciar.Image = Resource.start;
            this.btnIniciar.Location = new System.Drawing.Point(425, 174);
            this.btnIniciar.Name = "btnIniciar";
            this.btnIniciar.Size = new System.Drawing.Size(103, 30);
            this.btnIniciar.TabIndex = 7;
            this.btnIniciar.Text = "&Iniciar servidor";
            this.btnIniciar.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnIniciar.UseVisualStyleBackColor = true;
            this.btnIniciar.Click += new System.EventHandler(this.BtnIniciarClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkDesabilitaErrorWindows);
            this.groupBox2.Controls.Add(this.chkIniciarComWindows);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(16, 112);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(512, 48);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Windows:";
            // 
            // chkDesabilitaErrorWindows
            // 
            this.chkDesabilitaErrorWindows.AutoSize = true;
            this.chkDesabilitaErrorWindows.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkDesabilitaErrorWindows.Location = new System.Drawing.Point(333, 19);
            this.chkDesabilitaErrorWindows.Name = "chkDesabilitaErrorWindows";
            this.chkDesabilitaErrorWindows.Size = new System.Drawing.Size(162, 17);
            this.chkDesabilitaErrorWindows.TabIndex = 5;
            this.chkDesabilitaErrorWindows.Text = "Desabilitar relatório de erros?";
            this.chkDesabilitaErrorWindows.UseVisualStyleBackColor = true;
            this.chkDesabilitaErrorWindows.CheckedChanged += new System.EventHandler(this.chkDesabilitaErrorWindows_CheckedChanged);
            // 
            // chkIniciarComWindows
            // 
            this.chkIniciarComWindows.AutoSize = true;
            this.chkIniciarComWindows.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkIniciarComWindows.Location = new System.Drawing.Point(22, 20);
            this.chkIniciarComWindows.Name = "chkIniciarComWindows";
            this.chkIniciarComWindows.Size = new System.Drawing.Size(218, 17);
            this.chkIniciarComWindows.TabIndex = 4;
            this.chkIniciarComWindows.Text = "Iniciar o programa junto com o windows?";
            this.chkIniciarComWindows.UseVisualStyleBackColor = true;
            this.chkIniciarComWindows.CheckedChanged += new System.EventHandler(this.ChkIniciarComWindowsCheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblCaminhoServidor);
            this.groupBox1.Controls.Add(this.chkAutoRestart);
            this.groupBox1.Controls.Add(this.txtCaminhoServidor);
            this.groupBox1.Controls.Add(this.btnSelecionaServidor);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(16, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(512, 94);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Servidor:";
            // 
            // lblCaminhoServidor
            // 
            this.lblCaminhoServidor.AutoSize = true;
            this.lblCaminhoServidor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaminhoServidor.Location = new System.Drawing.Point(22, 24);
            this.lblCaminhoServidor.Name = "lblCaminhoServidor";
            this.lblCaminhoServidor.Size = new System.Drawing.Size(106, 13);
            this.lblCaminhoServidor.TabIndex = 0;
            this.lblCaminhoServidor.Text = "Caminho do servidor:";
            // 
            // chkAutoRestart
            // 
            this.chkAutoRestart.AutoSize = true;
            this.chkAutoRestart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAutoRestart.Location = new System.Drawing.Point(25, 64);
            this.chkAutoRestart.Name = "chkAutoRestart";
            this.chkAutoRestart.Size = new System.Drawing.Size(157, 17);
            this.chkAutoRestart.TabIndex = 3;
            this.chkAutoRestart.Text = "Reiniciar automaticamente?";
            this.chkAutoRestart.UseVisualStyleBackColor = true;
            // 
            // txtCaminhoServidor
            // 
            this.txtCaminhoServidor.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtCaminhoServidor.Location = new System.Drawing.Point(25, 40);
            this.txtCaminhoServidor.Name = "txtCaminhoServidor";
            this.txtCaminhoServidor.ReadOnly = true;
            this.txtCaminhoServidor.Size = new System.Drawing.Size(439, 18);
            this.txtCaminhoServidor.TabIndex = 1;
            // 
            // btnSelecionaServidor
            // 
            this.btnSelecionaServidor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSelecionaServidor.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSelecionaServidor.Location = new System.Drawing.Point(470, 38);
            this.btnSelecionaServidor.Name = "btnSelecionaServidor";
            this.btnSelecionaServidor.Size = new System.Drawing.Size(25, 23);
            this.btnSelecionaServidor.TabIndex = 2;
            this.btnSelecionaServidor.Text = "...";
            this.btnSelecionaServidor.UseVisualStyleBackColor = true;
            this.btnSelecionaServidor.Click += new System.EventHandler(this.BtnSelecionaServidorClick);
            // 
            // tpLogs
            // 
            this.tpLogs.Controls.Add(this.btnSalvarLog);
            this.tpLogs.Controls.Add(this.txtLogs);
            this.tpLogs.Location = new System.Drawing.Point(4, 22);
            this.tpLogs.Name = "tpLogs";
            this.tpLogs.Padding = new System.Windows.Forms.Padding(3);
            this.tpLogs.Size = new System.Drawing.Size(546, 216);
            this.tpLogs.TabIndex = 1;
            this.tpLogs.Text = "Logs";
            this.tpLogs.UseVisualStyleBackColor = true;
            // 
            // btnSalvarLog
            // 
            this.btnSalvarLog.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSalvarLog.Image = Resource.save;
            this.btnSalvarLog.Location = new System.Drawing.Point(447, 180);
            this.btnSalvarLog.Name = "btnSalvarLog";
            this.btnSalvarLog.Size = new System.Drawing.Size(90, 30);
            this.btnSalvarLog.TabIndex = 1;
            this.btnSalvarLog.Text = "&Salvar log";
            this.btnSalvarLog.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSalvarLog.UseVisualStyleBackColor = true;
            this.btnSalvarLog.Click += new System.EventHandler(this.btnSalvarLog_Click);
            // 
            // txtLogs
            // 
            this.txtLogs.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.txtLogs.Location = new System.Drawing.Point(6, 6);
            this.txtLogs.Multiline = true;
            this.txtLogs.Name = "txtLogs";
            this.txtLogs.ReadOnly = true;
            this.txtLogs.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLogs.Size = new System.Drawing.Size(532, 168);
            this.txtLogs.TabIndex = 0;
            // 
            // tmrGeral
            // 
            this.tmrGeral.Enabled = true;
            this.tmrGeral.Interval = 500;
            this.tmrGeral.Tick += new System.EventHandler(this.tmrGeral_Tick);
            // 
            // tmrTxtLogs
            // 
            this.tmrTxtLogs.Enabled = true;
            this.tmrTxtLogs.Tick += new System.EventHandler(this.tmrTxtLogs_Tick);
            // 
            // trayIcon
            // 
            this.trayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.trayIcon.BalloonTipText = "O aplicativo Zennovel OT Admin foi colocado no tray.";
            this.trayIcon.BalloonTipTitle = "Zennovel OT Admin";
            this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
            this.trayIcon.Text = "Zennovel OT Admin";
            this.trayIcon.Visible = true;
            this.trayIcon.DoubleClick += new System.EventHandler(this.trayIcon_DoubleClick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(557, 271);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = Resource.browser;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Zennovel OT Admin";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tpConfig.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tpLogs.ResumeLayout(false);
            this.tpLogs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Variaveis

        /// <summary>
        /// Full path of the chosen executable, e.g. "C:\ot\server.exe"; BtnIniciarClick tests the
        /// text box, which mirrors this value, before a start.
        /// </summary>
        private string _Servidor = String.Empty;
        /// <summary>
        /// File name only, e.g. "server.exe"; stripped of ".exe" to look processes up by name when
        /// checking and stopping.
        /// </summary>
        private string _ExecutavelServidor = String.Empty;
        /// <summary>
        /// Directory with a trailing separator, e.g. "C:\ot\"; used as the working directory when
        /// the server is launched.
        /// </summary>
        private string _PastaServidor = String.Empty;
        /// <summary>
        /// Loaded from settings only to set chkAutoRestart; the timer reads the checkbox, not this
        /// field.
        /// </summary>
        private bool _ReinicioAutomatico = false;
        /// <summary>
        /// Process object from the most recent start; stopping does not go through it but kills by
        /// image name.
        /// </summary>
        private Process _ProcessoServer = null;
        private int _IDProcessoServer = -1;
        private bool _ServerRodando = false;
        /// <summary>
        /// Blocks the auto-restart branch of the timer. It is set by a manual stop or a failed
        /// start and cleared only by a successful start, so a stopped server is not relaunched
        /// behind the user's back.
        /// </summary>
        private bool _NaoReiniciar = false;

        /// <summary>
        /// The status and message strings below start in Portuguese and are overwritten by Idioma;
        /// all code reads these fields instead of literals, so a language switch reaches later
        /// messages.
        /// </summary>
        private string StatusServerParado = "Servidor parado";
        private string StatusServerIniciado = "Servidor iniciado";
        private string msgSelecioneServidor = "Selecione o servidor antes de rodar !!!";
        private string msgSalvoConfiguracoes = "Configurações salvas com sucesso!";
        private string logAdicionadoServidor = "Adicionado servidor: ";
        private string logSalvoConfiguracoes = "Salvo as configurações do sistema.";
        private string logServidorIniciado = "Servidor iniciado.";
        private string logServidorParado = "Servidor parado.";
        private string logConfiguracoesCarregadas = "Configurações carregadas.";
        private string logSistemaIniciado = "Sistema iniciado!";
        private string logServidorReiniciado = "Re-iniciando o servidor!";
        private string logLogsSalvos = "Logs salvos com sucesso!";
        /// <summary>
        /// Text for the status-strip link label; it is copied onto the label on each tmrGeral tick,
        /// not by Idioma directly.
        /// </summary>
        private string txtLblSobre = "Aplicativo desenvolvido por Zennovel para o fórum do TK!";
        #endregion


        #region Metodos e  Funções

        /// <summary>
        /// Order matters: controls must exist before CarregaConfiguracoes writes into them, and
        /// loading settings also sets the checkboxes whose handlers touch the registry.
        /// </summary>
        public MainForm()
       {
            InitializeComponent();
            CarregaConfiguracoes();
            ChecaSeIniciaJuntoWindows();
            txtCaminhoServidor.Focus();

        }

        /// <summary>
        /// Lets the user choose an .exe and splits the choice into the three path fields; on Cancel
        /// nothing changes. The selection is not saved until settings are saved or the form closes.
        /// </summary>
        private void BtnSelecionaServidorClick(object sender, System.EventArgs e)
        {
            OpenFileDialog Select = new OpenFileDialog();

            try
            { 
                Select.Title = "Selecione o servidor";
                Select.Filter = "Servidor *.exe|*.exe";
                if (Select.ShowDialog() == DialogResult.OK)
                {
                    _Servidor = Select.FileName; 
                    _ExecutavelServidor = Path.GetFileName(Select.FileName);
                    // GetDirectoryName drops the trailing separator, so one is appended:
                    // "C:\ot\server.exe" gives "C:\ot" + "\".
                    _PastaServidor = Path.GetDirectoryName(Select.FileName) + Path.DirectorySeparatorChar;
                    txtCaminhoServidor.Text = _Servidor;
                    Logs(logAdicionadoServidor + _Servidor);
                }
            }
            finally
            {
                // Disposes the dialog whether or not ShowDialog returned OK.
                if (Select != null) Select.Dispose();
            }
        }
        /// <summary>
        /// Checked adds the Run entry and unchecked removes it. Because CarregaConfiguracoes sets
        /// this box from the registry, loading fires this handler whenever the entry exists, which
        /// writes the same entry again.
        /// </summary>
        private void ChkIniciarComWindowsCheckedChanged(object sender, System.EventArgs e)
        {
            if (chkIniciarComWindows.Checked)
            {
                IniciarJuntoWindows(0);
            }
            else
            {
                IniciarJuntoWindows(1);
            }
        }

        /// <summary>
        /// Requires more than five characters in the path box, so an empty path (no server chosen
        /// yet) shows a message instead of trying to launch.
        /// </summary>
        void BtnIniciarClick(object sender, System.EventArgs e)
        {
            if (txtCaminhoServidor.Text.Length > 5)
            {
                ControlaServidor(0);
            }
            else
            {
                MessageBox.Show(msgSelecioneServidor, this.Text);
                txtCaminhoServidor.Focus();
            }
        }
        void BtnPararClick(object sender, System.EventArgs e)
        {
            ControlaServidor(1);
        }

        void BtnSalvarConfigsClick(object sender, System.EventArgs e)
        {
            if (SalvaConfiguracoes()) { Logs(logSalvoConfiguracoes); }
        }

        /// <summary>
        /// Action 0 starts the server and action 1 stops it; any other value does nothing. Both
        /// paths update the buttons, the status label and the running flags together so the UI and
        /// the timer logic stay consistent.
        /// </summary>
        void ControlaServidor(int acao)
        {
            switch (acao)
            {
                case 0: 
                    _ProcessoServer = new Process();
                    _ProcessoServer.StartInfo.WorkingDirectory = _PastaServidor;
                    _ProcessoServer.StartInfo.FileName = _Servidor;
                    _ProcessoServer.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    try
                    {
                        // A launch failure such as a missing file or an access denial raises
                        // Win32Exception. The handler logs it and sets _NaoReiniciar so the timer
                        // does not retry on every tick.
                        _ProcessoServer.Start();
                    }
                    catch (System.ComponentModel.Win32Exception ex)
                    {
                        Logs(ex.Message);
                        _NaoReiniciar = true;
                        return;
                    }
                    // Stored only after Start succeeds, since Id is unavailable on a process that
                    // never started.
                    _IDProcessoServer = _ProcessoServer.Id;
                    btnIniciar.Enabled = false;
                    btnParar.Enabled = true;
                    lblStatusServidor.ForeColor = Color.Green;
                    lblStatusServidor.Text = StatusServerIniciado;
                    _ServerRodando = true;
                    _NaoReiniciar = false;
                    Logs(logServidorIniciado);
                    break;

                // Stop finds processes by image name, e.g. "server.exe" becomes "server". Every
                // process with that name is matched, including copies not launched here.
                case 1: 
                    Process[] procs = Process.GetProcessesByName(_ExecutavelServidor.Replace(".exe", "")); 
                    foreach (Process proc in procs) 
                    { 
                        // Gives each process up to one second to exit on its own before killing
                        // it; Kill runs either way.
                        proc.WaitForExit(1000);
                        proc.Kill(); 
                    }
                    btnIniciar.Enabled = true;
                    btnParar.Enabled = false;
                    lblStatusServidor.ForeColor = Color.Red;
                    lblStatusServidor.Text = StatusServerParado;
                    _ServerRodando = false;
                    // Setting this keeps the timer's auto-restart branch from relaunching the
                    // server that was just stopped.
                    _NaoReiniciar = true;
                    Logs(logServidorParado);
                    break;
            }
        }

        /// <summary>
        /// True when at least one process with the given image name exists. GetProcessesByName
        /// expects the name without ".exe", so the extension is removed first.
        /// </summary>
        bool ChecaProcesso(string pNome)
        {
            Process[] procs = Process.GetProcessesByName(pNome.Replace(".exe", ""));
            if(procs.Length > 0) 
                return true;
            else 
                return false;
            
        }

        /// <summary>
        /// Writes the paths, the auto-restart checkbox and the language to the user settings and
        /// persists them. It always returns true, so the caller always logs success.
        /// </summary>
        bool SalvaConfiguracoes()
        {
            Properties.Settings.Default._ExecutavelServidor = _ExecutavelServidor;
            Properties.Settings.Default._PastaServidor = _PastaServidor;
            Properties.Settings.Default._Servidor = _Servidor;
            Properties.Settings.Default._ReinicioAutomatico = chkAutoRestart.Checked;
            // The language is stored as "BR" or "USA"; CarregaConfiguracoes treats any value other
            // than "BR" as English.
            if (rbPt.Checked)
            {
                Properties.Settings.Default._Idioma = "BR";
            }
            else
            {
                Properties.Settings.Default._Idioma = "USA";
            }
            Properties.Settings.Default.Save();
            return true;
        }

        /// <summary>
        /// Restores the fields and controls from settings, then reads the two registry states into
        /// their checkboxes, which fires their handlers when the value changes. If a process with
        /// the saved name is already running, the buttons and status show it as running, e.g. after
        /// this window is reopened while the server keeps going.
        /// </summary>
        void CarregaConfiguracoes()
        {
            _ExecutavelServidor = Properties.Settings.Default._ExecutavelServidor;
            _PastaServidor = Properties.Settings.Default._PastaServidor;
            _Servidor = Properties.Settings.Default._Servidor;
            _ReinicioAutomatico = Properties.Settings.Default._ReinicioAutomatico;
            // Idioma is called explicitly because rbUsa has no handler, and unchecking rbPt while
            // rbUsa is still unchecked makes rbPt_CheckedChanged match neither branch.
            if (Properties.Settings.Default._Idioma == "BR")
            {
                rbPt.Checked = true;
                rbUsa.Checked = false; 
                Idioma("br");
            }
            else
            {
                rbPt.Checked = false;
                rbUsa.Checked = true;
                Idioma("usa");
            }
           
            
            txtCaminhoServidor.Text = _Servidor;
            chkAutoRestart.Checked = _ReinicioAutomatico;
            chkIniciarComWindows.Checked = ChecaSeIniciaJuntoWindows();
            chkDesabilitaErrorWindows.Checked = ChecaErrorWindows(); 
            Logs(logConfiguracoesCarregadas);
            if (ChecaProcesso(_ExecutavelServidor))
            {
                _ServerRodando = true;
                btnIniciar.Enabled = false;
                btnParar.Enabled = true;
                lblStatusServidor.ForeColor = Color.Green;
                lblStatusServidor.Text = StatusServerIniciado;
                
            }

        }

        /// <summary>
        /// Prefixes each entry with the culture's short date and long time and appends a newline.
        /// Reassigning Text rebuilds the whole string, so the cost grows with the log's length.
        /// </summary>
        void Logs(string txt)
        {
            string DataNow = DateTime.Now.ToShortDateString();
            string TimeNow = DateTime.Now.ToLongTimeString();
            string DataTime = DataNow + " " + TimeNow + " - ";
            txtLogs.Text += DataTime + txt + Environment.NewLine;
        }

        /// <summary>
        /// Action 0 registers Application.ExecutablePath under the current user's Run key and any
        /// other value deletes it. The value name is the window title, which Idioma never changes,
        /// so the same name is used in both languages.
        /// </summary>
        void IniciarJuntoWindows(int acao)
        {
            RegistryKey ChaveInicializacao = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            if (acao == 0)
            {
                ChaveInicializacao.SetValue(this.Text, Application.ExecutablePath);
                ChaveInicializacao.Close();
            }
            else
            {
                ChaveInicializacao.DeleteValue(this.Text);
                ChaveInicializacao.Close();
            }
        }

        /// <summary>
        /// Reports whether the Run entry exists with a value longer than four characters. A missing
        /// value makes GetValue return null, and the resulting exception is caught and reported as
        /// false.
        /// </summary>
        bool ChecaSeIniciaJuntoWindows()
        {
            RegistryKey ChaveInicializacao = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", false);
            try
            {
                if (ChaveInicializacao.GetValue(this.Text).ToString().Length > 4) return true; else return false;
            }
            catch
            {
                return false; 
            }
        }
 
        /// <summary>
        /// Sets both Error Reporting values to 1 under the current user's key. If the key cannot be
        /// opened or written, the error is swallowed and the checkbox keeps its new state anyway.
        /// </summary>
        void DesabilitarErrorWindows()
        {
            try
            {
                RegistryKey ChaveHabilitaError = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                ChaveHabilitaError.SetValue("Disabled", 1);
                ChaveHabilitaError.SetValue("DontShowUI", 1);
                ChaveHabilitaError.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirror of DesabilitarErrorWindows that writes 0 to both values, with the same silent
        /// handling of errors.
        /// </summary>
        void HabilitarErrorWindows()
        {
            try
            {
                RegistryKey ChaveHabilitaError = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                ChaveHabilitaError.SetValue("Disabled", 0);
                ChaveHabilitaError.SetValue("DontShowUI", 0);
                ChaveHabilitaError.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// True only when both "Disabled" and "DontShowUI" read as "1". A missing key or value
        /// throws inside the try and yields false, which leaves the checkbox unchecked on load.
        /// </summary>
        bool ChecaErrorWindows()
        {
            try
            {
                RegistryKey ChaveHabilitaError = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                if (ChaveHabilitaError.GetValue("Disabled").ToString() == "1" && ChaveHabilitaError.GetValue("DontShowUI").ToString() == "1")
                    return true;
                else
                    return false ;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Relabels the controls and swaps every message field for "br" or "usa"; any other
        /// argument changes nothing. The window title is left as is, which keeps the Run value name
        /// stable.
        /// </summary>
        void Idioma(string idioma) {

            if (idioma == "br")
            {
                tpConfig.Text = "Configurações";
                tpLogs.Text = "Logs";
                groupBox1.Text = "Servidor:";
                lblCaminhoServidor.Text = "Caminho do servidor:";
                chkAutoRestart.Text = "Reiniciar automaticamente?";
                groupBox2.Text = "Windows:";
                chkIniciarComWindows.Text = "Iniciar o programa junto com o windows?";
                chkDesabilitaErrorWindows.Text = "Desabilitar relatório de erros?";
                btnSalvarConfigs.Text = "Salvar configurações";
                btnParar.Text = "Parar servidor";
                btnIniciar.Text = "Iniciar servidor";
                btnSalvarLog.Text = "Salvar log";
                StatusServerIniciado = "Servidor iniciado";
                StatusServerParado = "Servidor parado";
                msgSelecioneServidor = "Selecione o servidor antes de rodar !!!";
                msgSalvoConfiguracoes = "Configurações salvas com sucesso!";
                logAdicionadoServidor = "Adicionado servidor: ";
                logSalvoConfiguracoes = "Salvo as configurações do sistema.";
                logServidorIniciado = "Servidor iniciado.";
                logServidorParado = "Servidor parado.";
                logConfiguracoesCarregadas = "Configurações carregadas.";
                logSistemaIniciado = "Sistema iniciado!";
                logServidorReiniciado = "Re-iniciando o servidor!";
                logLogsSalvos = "Logs salvos com sucesso!";
                txtLblSobre = "Aplicativo desenvolvido por Zennovel para o fórum do TK!";
            }
          
            if (idioma == "usa")
            {
                tpConfig.Text = "Configuration";
                tpLogs.Text = "Logs";
                groupBox1.Text = "Server:";
                lblCaminhoServidor.Text = "Server path:";
                chkAutoRestart.Text = "Auto restart?";
                groupBox2.Text = "Windows:";
                chkIniciarComWindows.Text = "Start the program with the windows?";
                chkDesabilitaErrorWindows.Text = "Disable error reporting?";
                btnSalvarConfigs.Text = "Save configurations";
                btnParar.Text = "Stop server";
                btnIniciar.Text = "Start server";
                btnSalvarLog.Text = "Save log";
                StatusServerIniciado = "Server started";
                StatusServerParado = "Server stoped";
                msgSelecioneServidor = "Select the server before starting !!!";
                msgSalvoConfiguracoes = "Settings saved successfully!";
                logAdicionadoServidor = "Added server: ";
                logSalvoConfiguracoes = "Systems settings have been saved.";
                logServidorIniciado = "Server started.";
                logServidorParado = "Server stoped.";
                logConfiguracoesCarregadas = "Configuration loaded.";
                logSistemaIniciado = "System started!";
                logServidorReiniciado = "Server restarted!";
                logLogsSalvos = "Logs successfully saved!";
                txtLblSobre = "Application developed by Zennovel for TK Forum!";
            }
        }
        #endregion
        /// <summary>
        /// Logged on Load, after the constructor has already logged loading the configuration, so
        /// that entry comes first.
        /// </summary>
        void MainForm_Load(object sender, System.EventArgs e)
        {
            Logs(logSistemaIniciado);
        }

        /// <summary>
        /// Watchdog tick. With auto-restart on, a path set and _NaoReiniciar false, it either shows
        /// a running server or starts a missing one. Otherwise it only mirrors the process state
        /// into the UI. Both blocks can run in one tick: a failed start sets _NaoReiniciar, so the
        /// second block immediately shows the server as stopped.
        /// </summary>
        void tmrGeral_Tick(object sender, System.EventArgs e)
        {
            lblSobre.Text = txtLblSobre;
            if (chkAutoRestart.Checked && txtCaminhoServidor.Text.Length > 0 && !_NaoReiniciar)
            {
                if (ChecaProcesso(_ExecutavelServidor))
                {
                    _ServerRodando = true;
                    btnIniciar.Enabled = false;
                    btnParar.Enabled = true;
                    lblStatusServidor.ForeColor = Color.Green;
                    lblStatusServidor.Text = StatusServerIniciado;
                }
                else
                {
                    _ServerRodando = false;
                    // _ServerRodando is reset first so the check after ControlaServidor(0) shows
                    // whether this start actually succeeded; only then is the restart logged.
                    ControlaServidor(0);
                    if (_ServerRodando) Logs(logServidorReiniciado);
                }
            }
            if (!chkAutoRestart.Checked || _NaoReiniciar)
            {
                if (ChecaProcesso(_ExecutavelServidor))
                {
                    _ServerRodando = true;
                    btnIniciar.Enabled = false;
                    btnParar.Enabled = true;
                    lblStatusServidor.ForeColor = Color.Green;
                    lblStatusServidor.Text = StatusServerIniciado;
                }
                else
                {
                    _ServerRodando = false;
                    btnIniciar.Enabled = true;
                    btnParar.Enabled = false;
                    lblStatusServidor.ForeColor = Color.Red;
                    lblStatusServidor.Text = StatusServerParado;
                }
            }
        }

       

        /// <summary>
        /// Moves the caret to the end and scrolls there, so new entries stay visible even though
        /// the log box is read-only.
        /// </summary>
        void tmrTxtLogs_Tick(object sender, System.EventArgs e)
        {   
            txtLogs.SelectionStart = txtLogs.Text.Length;
            txtLogs.ScrollToCaret();	
        }

        /// <summary>
        /// Minimizing shows the tray balloon and hides the window; it comes back only through a
        /// double-click on the tray icon.
        /// </summary>
        void MainForm_Resize(object sender, System.EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                trayIcon.ShowBalloonTip(1);
                this.Hide();
            }
        }


        void trayIcon_DoubleClick(object sender, System.EventArgs e)
        {
            // The Resize handler is detached while the window is shown and restored, so those
            // state changes do not run it, and it is attached again afterwards.
            this.Resize -= new System.EventHandler(this.MainForm_Resize);
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Resize += new System.EventHandler(this.MainForm_Resize);
        }

        /// <summary>
        /// Saves settings on every close and disposes the tray icon. The handler unsubscribes
        /// itself before Application.Exit, because Exit raises FormClosing again and would
        /// otherwise run this handler a second time.
        /// </summary>
        void MainForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            SalvaConfiguracoes();
            trayIcon.Dispose();
            this.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            Application.Exit();
        }

        /// <summary>
        /// Writes the whole log text to the chosen file, replacing any existing file, and confirms
        /// with a message box; on Cancel nothing is written.
        /// </summary>
        void btnSalvarLog_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog SaveLog = new SaveFileDialog();
            try
            {
                SaveLog.Title = "Salvar os logs...";
                SaveLog.FileName = "Zennovel OT Admin - LOG";
                SaveLog.Filter = "Arquivos de log (*.log)|*.log|Arquivos de texto (*.txt)|*.txt|Todo os tipos (*.*)|*.*";
                if (SaveLog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(SaveLog.FileName, this.txtLogs.Text);
                    MessageBox.Show(logLogsSalvos, this.Text);
                }
            }
            finally
            {
                if (SaveLog != null) SaveLog.Dispose();
            }

        }

        /// <summary>
        /// Opens the fixed address through explorer.exe, which passes it to the system's default
        /// handler.
        /// </summary>
        void lblSobre_Click(object sender, System.EventArgs e)
        {
            Process.Start("explorer.exe", "http://www.forum.example/user/profile");
        }

        /// <summary>
        /// The checkbox state maps directly to disabling or enabling Error Reporting; it is also
        /// set during load, which rewrites the values already there.
        /// </summary>
        void chkDesabilitaErrorWindows_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkDesabilitaErrorWindows.Checked)
            {
                DesabilitarErrorWindows();
            }
            else
            {
                HabilitarErrorWindows();
            }
        }

        /// <summary>
        /// Only rbPt has this handler. Checking either button changes rbPt's state, so this one
        /// handler covers both directions, acting only when exactly one of the two buttons is
        /// checked.
        /// </summary>
        void rbPt_CheckedChanged(object sender, System.EventArgs e)
        {
          
            if (rbPt.Checked && !rbUsa.Checked)
            {
                Idioma("br");
            }
            else if (!rbPt.Checked && rbUsa.Checked)
            {
                Idioma("usa");
            }
        }

    }

}
