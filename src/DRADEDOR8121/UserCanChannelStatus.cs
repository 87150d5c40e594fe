using PlcConfigurationTool.Helpers;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PlcConfigurationTool.DRADEDOR8121
{
    /// <summary>
    /// 通道状态页面：显示通道的CanStatusConfig（计数器、总线利用率、错误帧占比和状态解析）
    /// </summary>
    public class UserCanChannelStatus : UserControl
    {
        private TableLayoutPanel TabStatus;
        private Label[] LabValues;
        private Label LabDescription;

        public CanStatusConfig Status { get; set; } = new CanStatusConfig();

        public UserCanChannelStatus()
        {
            InitializeComponent();
            SyncSettingsToUI();
        }

        /// <summary>
        /// 将Status显示到界面
        /// </summary>
        public void SyncSettingsToUI()
        {
            object[] values = { Status.ReceiveCounter, Status.TransmitCounter, "0x" + Status.BusStatus.ToString("X8"), Status.ErrorCounters,
                Status.BusRate, Status.FaultFramRate, Status.BusOffCounter, Status.TransmitFaultCounter, UIHelper.TranslateToEnglish(Status.GetBriefStatusDescription()) };
            for (int i = 0; i < values.Length; i++)
            {
                LabValues[i].Text = values[i].ToString();
            }
            LabDescription.Text = string.Join("\n", Status.GetBusStatusDescription().Split('\n').Select(UIHelper.TranslateToEnglish));
        }

        #region 界面设计
        private void InitializeComponent()
        {
            string[] captions = { "CAN接收计数", "CAN发送计数", "总线状态", "错误计数", "总线利用率", "错误帧占比", "总线关闭计数", "发送错误计数", "状态" };
            TabStatus = new TableLayoutPanel();
            LabValues = new Label[captions.Length];
            LabDescription = new Label();
            SuspendLayout();
            // 
            // TabStatus
            // 
            TabStatus.ColumnCount = 2;
            TabStatus.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            TabStatus.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            TabStatus.Dock = DockStyle.Fill;
            TabStatus.Name = "TabStatus";
            TabStatus.Padding = new Padding(20, 10, 0, 0);
            TabStatus.RowCount = captions.Length + 2;
            for (int row = 0; row < captions.Length; row++)
            {
                LabValues[row] = new Label { Name = "LabValue" + row, AutoSize = true, Margin = new Padding(0, 8, 0, 0) };
                TabStatus.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
                TabStatus.Controls.Add(new Label { Text = captions[row], AutoSize = true, Margin = new Padding(0, 8, 0, 0) }, 0, row);
                TabStatus.Controls.Add(LabValues[row], 1, row);
            }
            TabStatus.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            TabStatus.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            // 
            // LabDescription
            // 
            LabDescription.AutoSize = true;
            LabDescription.Margin = new Padding(0, 10, 0, 0);
            LabDescription.Name = "LabDescription";
            TabStatus.Controls.Add(LabDescription, 0, captions.Length);
            TabStatus.SetColumnSpan(LabDescription, 2);
            // 
            // UserCanChannelStatus
            // 
            Controls.Add(TabStatus);
            Font = new Font("宋体", 11F);
            Name = "UserCanChannelStatus";
            Size = new Size(740, 520);
            ResumeLayout(false);
        }
        #endregion
    }
}
