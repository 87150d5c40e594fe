/*
 * Provides the shared device configuration window that each model's form derives from. The
 * constructor routes the reconnect, upload, download, save and restore buttons, and the network
 * panel's read and set IP events, through RunJob, which awaits an overridable task and reports its
 * outcome. Import and export ask for an XML file and call their overridable methods directly.
 * Every overridable returns false by default, so a button whose task a derived form leaves alone
 * reports failure. OnLoad builds channel pages only when none exist, adds the header page, selects
 * the first real page and starts the timer.
 */
using PlcConfigurationTool.Controls;
using PlcConfigurationTool.Helpers;
using PlcConfigurationTool.ModePlugins;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PlcConfigurationTool.ConfigTemplates
{
    /// <summary>
    /// 设备配置窗体基类：左侧页签、工具栏（重新连接/上传/下载/保存/恢复默认/导入/导出）、
    /// 状态栏进度条、通信日志和1秒周期定时器。各型号窗体重写工具栏对应的任务。
    /// </summary>
    public class DradedorConfigBase : Form
    {
        protected LeftAlignedTabControl LTabPanel;
        protected ToolStripProgressBar Pbr;
        protected Timer SysTime;

        /// <summary>
        /// 通道页面（未添加自己页面的型号窗体由基类按通道生成）
        /// </summary>
        protected List<UserControlCanChannel> CConfig = new List<UserControlCanChannel>();

        /// <summary>
        /// 网络信息面板（网关模式的通道页面旁）
        /// </summary>
        protected UserControlNetworkInfo NetWorkInfo = new UserControlNetworkInfo { Dock = DockStyle.Fill };
        private ToolStrip TspMain;
        private ToolStripButton TsbReconnect;
        private ToolStripButton TsbUpload;
        private ToolStripButton TsbDownload;
        private ToolStripButton TsbSave;
        private ToolStripButton TsbRestore;
        private ToolStripButton TsbImport;
        private ToolStripButton TsbExport;
        private StatusStrip SspMain;
        private ToolStripStatusLabel TslStatus;
        private RichTextBox RtbLog;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 设备IP
        /// </summary>
        public string DevIP { get; set; }

        /// <summary>
        /// 设备串口
        /// </summary>
        public string DevSerialPort { get; set; }

        /// <summary>
        /// 设备工作模式
        /// </summary>
        public EnumDeviceWorkMode DevWorkMode { get; set; }

        /// <summary>
        /// 通道数量
        /// </summary>
        public int ChannelCount { get; set; } = 1;

        /// <summary>
        /// 时钟速度(MHz) 0为无效
        /// </summary>
        public uint ClockSpeed { get; set; }

        /// <summary>
        /// Handlers are attached once here; derived forms change behaviour by overriding the tasks,
        /// not by rewiring buttons. The set-IP handler passes SetIP the NetworkInfo that the panel
        /// built from its validated text.
        /// </summary>
        public DradedorConfigBase()
        {
            InitializeComponent();
            UIHelper.SetToolStripColor(TspMain);
            UIHelper.SetStatusStripColor(SspMain);
            TsbReconnect.Click += (s, e) => RunJob("重新连接", Reconnect);
            TsbUpload.Click += (s, e) => RunJob("上传配置", UploadConfig);
            TsbDownload.Click += (s, e) => RunJob("下载配置", DownloadConfig);
            TsbSave.Click += (s, e) => RunJob("保存配置", SaveConfig);
            TsbRestore.Click += (s, e) => RunJob("恢复默认", RestoreDefault);
            TsbImport.Click += TsbImport_Click;
            TsbExport.Click += TsbExport_Click;
            NetWorkInfo.ReadIPClicked += () => RunJob("读取IP", ReadIP);
            NetWorkInfo.SetIPClicked += info => RunJob("设置IP", () => SetIP(info));
        }

        protected override void OnLoad(EventArgs e)
        {
            // The check runs before base.OnLoad, so a derived form's own pages must exist by then.
            // ChannelCount and DevWorkMode must likewise be set before the form is shown.
            if (LTabPanel.TabCount == 0) AddChannelPages();
            // 标题页签（不可选）放在最前，型号窗体的页签从第1页开始
            LTabPanel.TabPages.Insert(LTabPanel.HeaderPosition, new TabPage());
            // 型号窗体加载时（如打开串口）抛出的异常记入日志
            try
            {
                // Form.OnLoad raises the Load event, so an exception from a derived form's Load
                // handler is logged and the remaining setup still runs.
                base.OnLoad(e);
            }
            catch (Exception ex)
            {
                LogWarning(ex.Message);
            }
            UIHelper.SetFormColor(this);
            UIHelper.TranslateControlToEnglish(this, false, true);
            if (LTabPanel.TabCount > 1) LTabPanel.SelectedIndex = 1;
            SysTime.Start();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            SysTime.Stop();
            base.OnFormClosing(e);
        }

        // 每通道一个页面（CAN1…），网关模式再加网络信息页面
        private void AddChannelPages()
        {
            // Channel i gets index i and a tab titled CAN(i+1); for example, ChannelCount 2 gives
            // CAN1 and CAN2. Each control is kept in CConfig in the same order.
            for (int i = 0; i < ChannelCount; i++)
            {
                var channel = new UserControlCanChannel(i, ChannelCount) { Dock = DockStyle.Fill };
                TabPage page = Tools.GetTabPage($"CAN{i + 1}");
                page.Controls.Add(channel);
                LTabPanel.TabPages.Add(page);
                CConfig.Add(channel);
            }
            // Only gateway mode gets the network page, though NetWorkInfo exists and has its
            // events wired in every mode.
            if (DevWorkMode != EnumDeviceWorkMode.GatewayMode) return;
            TabPage network = Tools.GetTabPage("网络信息");
            network.Controls.Add(NetWorkInfo);
            LTabPanel.TabPages.Add(network);
        }

        #region 可重写的任务
        protected virtual Task<bool> Reconnect() => Task.FromResult(false);
        protected virtual Task<bool> UploadConfig() => Task.FromResult(false);
        protected virtual Task<bool> DownloadConfig() => Task.FromResult(false);
        protected virtual Task<bool> SaveConfig() => Task.FromResult(false);
        protected virtual Task<bool> RestoreDefault() => Task.FromResult(false);
        protected virtual Task<bool> SetIP(NetworkInfo info) => Task.FromResult(false);
        protected virtual Task<bool> ReadIP() => Task.FromResult(false);
        protected virtual bool ImportConfig(string xmlFilePath) => false;
        protected virtual bool ExportConfig(string xmlFilePath) => false;
        #endregion

        #region 工具栏
        /// <summary>
        /// 运行任务并提示结果，任务抛出异常视为失败
        /// </summary>
        private async void RunJob(string name, Func<Task<bool>> job)
        {
            // Being async void lets the click handler return at once; the await resumes on the UI
            // thread's context, so ShowResult can touch controls directly. A throw from the job,
            // before or after its first await, is caught and counted as failure.
            bool success;
            try
            {
                success = await job();
            }
            catch (Exception ex)
            {
                LogWarning(ex.Message);
                success = false;
            }
            ShowResult(name, success);
        }

        private void ShowResult(string name, bool success)
        {
            // The text is the task name plus the Chinese success or failure word, for example 上传配置
            // with 成功, translated as one string. It feeds the status label, a green or red log
            // line and a modal message box.
            string text = UIHelper.TranslateToEnglish(name + (success ? "成功" : "失败"));
            TslStatus.Text = text;
            AppendLog($"{DateTime.Now:HH:mm:ss.fff} {text}", success ? Color.Green : Color.Red);
            MessageBox.Show(this, text, UIHelper.GetTranslation("提示"), MessageBoxButtons.OK,
                success ? MessageBoxIcon.Information : MessageBoxIcon.Error);
        }

        private void TsbImport_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog calls nothing and shows no result; ImportConfig runs
            // synchronously on the UI thread, unlike the toolbar tasks.
            using (var dialog = new OpenFileDialog { Filter = "XML|*.xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ShowResult("导入配置", ImportConfig(dialog.FileName));
            }
        }

        private void TsbExport_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = "XML|*.xml", DefaultExt = "xml" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    ShowResult("导出配置", ExportConfig(dialog.FileName));
            }
        }
        #endregion

        #region 进度条与日志
        /// <summary>
        /// 进度条清零，共n步
        /// </summary>
        protected void RefreshPbr(int n)
        {
            // Math.Max keeps the maximum at least 1, so n of 0 gives a one-step bar; with Step 1,
            // each PerformStep advances one of n steps.
            Pbr.Maximum = Math.Max(n, 1);
            Pbr.Step = 1;
            Pbr.Value = 0;
        }

        protected void AddTxLog(byte[] data) => AppendLog($"{DateTime.Now:HH:mm:ss.fff} Tx: {ToHex(data)}", Color.Blue);

        protected void AddRxLog(byte[] data) => AppendLog($"{DateTime.Now:HH:mm:ss.fff} Rx: {ToHex(data)}", Color.DarkGreen);

        protected void LogWarning(string message) => AppendLog($"{DateTime.Now:HH:mm:ss.fff} {UIHelper.GetTranslation("警告")}: {UIHelper.TranslateToEnglish(message)}", Color.OrangeRed);

        /// <summary>
        /// BitConverter writes bytes as 01-A2-FF and the dashes become spaces, giving 01 A2 FF;
        /// null gives an empty string.
        /// </summary>
        private static string ToHex(byte[] data) => data == null ? "" : BitConverter.ToString(data).Replace("-", " ");

        private void AppendLog(string text, Color color)
        {
            // Calls from worker threads repost themselves with BeginInvoke and return without
            // waiting; the posts run on the UI thread in the order they were made.
            if (RtbLog.InvokeRequired)
            {
                RtbLog.BeginInvoke(new Action<string, Color>(AppendLog), text, color);
                return;
            }
            // Moving the selection to the end before setting the colour makes the colour apply
            // only to the appended text.
            RtbLog.SelectionStart = RtbLog.TextLength;
            RtbLog.SelectionColor = color;
            RtbLog.AppendText(text + Environment.NewLine);
            RtbLog.ScrollToCaret();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// LTabPanel is added first and fills; the toolbar, log and status strip added after it sit
        /// lower in the z-order and are docked first, so the tab panel takes the space left between
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LTabPanel = new PlcConfigurationTool.ModePlugins.LeftAlignedTabControl();
            this.TspMain = new System.Windows.Forms.ToolStrip();
            this.TsbReconnect = new System.Windows.Forms.ToolStripButton();
            this.TsbUpload = new System.Windows.Forms.ToolStripButton();
            this.TsbDownload = new System.Windows.Forms.ToolStripButton();
            this.TsbSave = new System.Windows.Forms.ToolStripButton();
            this.TsbRestore = new System.Windows.Forms.ToolStripButton();
            this.TsbImport = new System.Windows.Forms.ToolStripButton();
            this.TsbExport = new System.Windows.Forms.ToolStripButton();
            this.SspMain = new System.Windows.Forms.StatusStrip();
            this.TslStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.Pbr = new System.Windows.Forms.ToolStripProgressBar();
            this.RtbLog = new System.Windows.Forms.RichTextBox();
            this.SysTime = new System.Windows.Forms.Timer(this.components);
            this.TspMain.SuspendLayout();
            this.SspMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // LTabPanel
            // 
            this.LTabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LTabPanel.ItemSize = new System.Drawing.Size(50, 300);
            this.LTabPanel.Location = new System.Drawing.Point(0, 25);
            this.LTabPanel.Name = "LTabPanel";
            this.LTabPanel.SelectedIndex = 0;
            this.LTabPanel.Size = new System.Drawing.Size(1065, 505);
            this.LTabPanel.TabIndex = 0;
            // 
            // TspMain
            // 
            this.TspMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.TspMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TsbReconnect,
            this.TsbUpload,
            this.TsbDownload,
            this.TsbSave,
            this.TsbRestore,
            this.TsbImport,
            this.TsbExport});
            this.TspMain.Location = new System.Drawing.Point(0, 0);
            this.TspMain.Name = "TspMain";
            this.TspMain.Size = new System.Drawing.Size(1065, 25);
            this.TspMain.TabIndex = 1;
            // 
            // TsbReconnect
            // 
            this.TsbReconnect.Name = "TsbReconnect";
            this.TsbReconnect.Text = "重新连接";
            // 
            // TsbUpload
            // 
            this.TsbUpload.Name = "TsbUpload";
            this.TsbUpload.Text = "上传配置";
            // 
            // TsbDownload
            // 
            this.TsbDownload.Name = "TsbDownload";
            this.TsbDownload.Text = "下载配置";
            // 
            // TsbSave
            // 
            this.TsbSave.Name = "TsbSave";
            this.TsbSave.Text = "保存配置";
            // 
            // TsbRestore
            // 
            this.TsbRestore.Name = "TsbRestore";
            this.TsbRestore.Text = "恢复默认";
            // 
            // TsbImport
            // 
            this.TsbImport.Name = "TsbImport";
            this.TsbImport.Text = "导入配置";
            // 
            // TsbExport
            // 
            this.TsbExport.Name = "TsbExport";
            this.TsbExport.Text = "导出配置";
            // 
            // SspMain
            // 
            this.SspMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TslStatus,
            this.Pbr});
            this.SspMain.Location = new System.Drawing.Point(0, 660);
            this.SspMain.Name = "SspMain";
            this.SspMain.Size = new System.Drawing.Size(1065, 22);
            this.SspMain.TabIndex = 2;
            // 
            // TslStatus
            // 
            this.TslStatus.Name = "TslStatus";
            this.TslStatus.Size = new System.Drawing.Size(200, 17);
            // 
            // Pbr
            // 
            this.Pbr.Name = "Pbr";
            this.Pbr.Size = new System.Drawing.Size(200, 16);
            // 
            // RtbLog
            // 
            this.RtbLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.RtbLog.Location = new System.Drawing.Point(0, 530);
            this.RtbLog.Name = "RtbLog";
            this.RtbLog.ReadOnly = true;
            this.RtbLog.Size = new System.Drawing.Size(1065, 130);
            this.RtbLog.TabIndex = 3;
            this.RtbLog.Text = "";
            // 
            // SysTime
            // 
            this.SysTime.Interval = 1000;
            // 
            // DradedorConfigBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1065, 682);
            this.Controls.Add(this.LTabPanel);
            this.Controls.Add(this.RtbLog);
            this.Controls.Add(this.SspMain);
            this.Controls.Add(this.TspMain);
            this.Name = "DradedorConfigBase";
            this.Text = "DradedorConfigBase";
            this.TspMain.ResumeLayout(false);
            this.TspMain.PerformLayout();
            this.SspMain.ResumeLayout(false);
            this.SspMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
