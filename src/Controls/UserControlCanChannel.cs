/*
 * Edits one channel's CANGenericInfoClass through a page of controls. RefreshUiWithCanInfo copies
 * the model into the combo boxes, grids and forwarding check boxes while _updating is set, so the
 * handlers it triggers do not write back. Afterwards, each combo box or check box change writes
 * its own field. Any grid edit, add or delete re-parses both grids into new filter and remap lists
 * with matching counts. A caller that replaces CanInfo must call both refresh methods to show it.
 */
using PlcConfigurationTool.DRADEDOR8121;
using PlcConfigurationTool.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PlcConfigurationTool.Controls
{
    /// <summary>
    /// 通道页面（DRADEDOR232/246/418）：CAN参数、ID过滤与ID映射列表、转发通道和总线状态，编辑CanInfo
    /// </summary>
    public class UserControlCanChannel : UserControl
    {
        private ComboBox CbxBaudRate;
        private ComboBox CbxDataBaudRate;
        private CheckBox ChkFilter;
        private CheckBox ChkRemap;
        private DataGridView DgvFilter;
        private DataGridView DgvRemap;
        private CheckBox[] ChkForward;
        private Label[] LabStatus;
        private readonly int _channel;
        private bool _updating = false;

        public CANGenericInfoClass CanInfo { get; set; } = new CANGenericInfoClass();

        /// <summary>
        /// 过滤是否启用；未勾选时下载的过滤条数为0
        /// </summary>
        public bool CbxFilterCheck
        {
            get => ChkFilter.Checked;
            set => ChkFilter.Checked = value;
        }

        /// <summary>
        /// 映射是否启用；未勾选时下载的映射条数为0
        /// </summary>
        public bool CbxRemapCheck
        {
            get => ChkRemap.Checked;
            set => ChkRemap.Checked = value;
        }

        /// <param name="channel">本通道序号（0为CAN1）</param>
        /// <param name="channelCount">通道数量</param>
        public UserControlCanChannel(int channel, int channelCount)
        {
            _channel = channel;
            InitializeComponent(channelCount);
            Tools.ComboBoxItems<EnumBaudRate>(CbxBaudRate, false);
            Tools.ComboBoxItems<EnumDataBaudRate>(CbxDataBaudRate, false);
            // The selected index is cast straight to the enum, so ComboBoxItems must list items in
            // the enum's numeric order starting at 0.
            CbxBaudRate.SelectedIndexChanged += (s, e) => { if (!_updating) CanInfo.CanConfig.BaudRate = (EnumBaudRate)CbxBaudRate.SelectedIndex; };
            CbxDataBaudRate.SelectedIndexChanged += (s, e) => { if (!_updating) CanInfo.CanConfig.DataBaudRate = (EnumDataBaudRate)CbxDataBaudRate.SelectedIndex; };
            foreach (CheckBox check in ChkForward)
            {
                // Forwarding is rebuilt from all boxes, with each checked box adding 1 << its
                // channel index. For example, on CAN1 of four channels, checking CAN2 and CAN4
                // gives 2 + 8 = 10. This page's own channel has no box, so its bit is cleared
                // whenever a box changes.
                check.CheckedChanged += (s, e) => { if (!_updating) CanInfo.DataForwarding = (ushort)ChkForward.Where(c => c.Checked).Sum(c => 1 << (int)c.Tag); };
            }
            foreach (DataGridView dgv in new[] { DgvFilter, DgvRemap })
            {
                dgv.CellValidating += Grid_CellValidating;
                dgv.CellValueChanged += (s, e) => ReadGrids();
                dgv.CellContentClick += Grid_CellContentClick;
            }
            RefreshUiWithCanInfo();
            RefreshUiWithCanStatus();
        }

        /// <summary>
        /// 显示CanInfo
        /// </summary>
        public void RefreshUiWithCanInfo()
        {
            _updating = true;
            CbxBaudRate.SelectedIndex = (int)CanInfo.CanConfig.BaudRate;
            CbxDataBaudRate.SelectedIndex = (int)CanInfo.CanConfig.DataBaudRate;
            DgvFilter.Rows.Clear();
            foreach (IdFilter filter in CanInfo.IdFilters)
                AddRow(DgvFilter, filter.FrameFormat, filter.CanId, filter.Mask);
            DgvRemap.Rows.Clear();
            foreach (IdRemap remap in CanInfo.IdRemaps)
                AddRow(DgvRemap, remap.FrameFormat, remap.SourceId, remap.TargetId);
            // A box is checked when its channel's bit is set; a bit set for this channel itself
            // has no box and is not shown.
            foreach (CheckBox check in ChkForward)
                check.Checked = (CanInfo.DataForwarding & (1 << (int)check.Tag)) != 0;
            _updating = false;
        }

        /// <summary>
        /// 显示总线状态
        /// </summary>
        public void RefreshUiWithCanStatus()
        {
            BusStatusInfo status = CanInfo.BusStatusInfo;
            object[] values = { UIHelper.TranslateToEnglish(Tools.GetEnumDescription(status.BusStatus)), UIHelper.TranslateToEnglish(Tools.GetEnumDescription(status.ACTStatus)),
                UIHelper.TranslateToEnglish(Tools.GetEnumDescription(status.ErrorCode)), status.TransmitErrorCounter, status.ReceiveErrorCounter };
            for (int i = 0; i < values.Length; i++)
            {
                LabStatus[i].Text = values[i].ToString();
            }
        }

        private void AddRow(DataGridView dgv, byte frameFormat, uint first, uint second)
        {
            int row = dgv.Rows.Add();
            // Column 0 shows a 1-based row number, column 1 the translated frame-format
            // description, and columns 2 and 3 the IDs as 0x plus uppercase hex; for example, 291
            // shows as 0x123.
            dgv.Rows[row].Cells[0].Value = (row + 1).ToString();
            dgv.Rows[row].Cells[1].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumFrameFormat)frameFormat));
            dgv.Rows[row].Cells[2].Value = "0x" + first.ToString("X");
            dgv.Rows[row].Cells[3].Value = "0x" + second.ToString("X");
        }

        // 表格 → CanInfo：条数跟随行数
        private void ReadGrids()
        {
            // Returning while _updating is set keeps half-filled rows from being parsed during
            // RefreshUiWithCanInfo and BtnAdd_Click.
            if (_updating) return;
            // Parsing reverses AddRow: the description is translated back to Chinese and mapped to
            // its enum value, and 0x is stripped before base-16 conversion. This relies on
            // TranslateToChinese undoing TranslateToEnglish and on CellValidating keeping the ID
            // cells valid hex.
            var rows = new Func<DataGridView, IEnumerable<Tuple<byte, uint, uint>>>(dgv => dgv.Rows.Cast<DataGridViewRow>().Select(r => Tuple.Create(
                (byte)Tools.GetValueFromDescription<EnumModbus.EnumFrameFormat>(UIHelper.TranslateToChinese(r.Cells[1].Value?.ToString())),
                Convert.ToUInt32(r.Cells[2].Value.ToString().Replace("0x", ""), 16), Convert.ToUInt32(r.Cells[3].Value.ToString().Replace("0x", ""), 16))));
            CanInfo.IdFilters = rows(DgvFilter).Select(t => new IdFilter { FrameFormat = t.Item1, CanId = t.Item2, Mask = t.Item3 }).ToList();
            CanInfo.IdRemaps = rows(DgvRemap).Select(t => new IdRemap { FrameFormat = t.Item1, SourceId = t.Item2, TargetId = t.Item3 }).ToList();
            // Counts follow the row counts; the byte cast keeps only the low 8 bits, so 256 rows
            // would record 0.
            CanInfo.CanConfig.CanFilterNum = (byte)CanInfo.IdFilters.Count;
            CanInfo.CanConfig.CanMapNum = (byte)CanInfo.IdRemaps.Count;
        }

        // ID列为十六进制0-0x1FFFFFFF
        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only the two ID columns are checked; the same range of 0 to 0x1FFFFFFF (all 29 low
            // bits set) applies to masks and target IDs too.
            if (e.ColumnIndex < 2 || e.ColumnIndex > 3) return;
            ValidationRule rule = Tools.RangeHexRule(0, 0x1FFFFFFF, Tools.FrameIdFormatter);
            DataGridViewRow row = ((DataGridView)sender).Rows[e.RowIndex];
            row.ErrorText = rule.Validator(e.FormattedValue) ? "" : rule.ErrorMessage;
            e.Cancel = row.ErrorText != "";
        }

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var dgv = (DataGridView)sender;
            if (e.RowIndex < 0 || dgv.Columns[e.ColumnIndex].Name != "colDelete") return;
            dgv.Rows.RemoveAt(e.RowIndex);
            // Removing a row changes no cell value, so CellValueChanged does not fire, and the
            // model is refreshed here instead.
            ReadGrids();
        }

        private void BtnAdd_Click(DataGridView dgv)
        {
            // AddRow sets four cells one by one; without the flag, each set would trigger
            // ReadGrids on a row whose ID cells are still empty.
            _updating = true;
            // A new filter row starts with mask 0x1FFFFFFF, like a new IdFilter; a remap row
            // starts with both IDs at 0.
            AddRow(dgv, 0, 0, dgv == DgvFilter ? 0x1FFFFFFFu : 0);
            _updating = false;
            ReadGrids();
        }

        #region 界面设计
        /// <summary>
        /// Forward boxes cover every channel except this one, each tagged with its index for the
        /// bitmask; LabStatus gets one value label per status caption.
        /// </summary>
        private void InitializeComponent(int channelCount)
        {
            CbxBaudRate = new ComboBox { Name = "CbxBaudRate", Width = 200 };
            CbxDataBaudRate = new ComboBox { Name = "CbxDataBaudRate", Width = 200 };
            ChkFilter = new CheckBox { Name = "ChkFilter", Text = "过滤", AutoSize = true };
            ChkRemap = new CheckBox { Name = "ChkRemap", Text = "映射", AutoSize = true };
            DgvFilter = CreateGrid("DgvFilter", "ID", "屏蔽码");
            DgvRemap = CreateGrid("DgvRemap", "源ID", "目标ID");
            ChkForward = Enumerable.Range(0, channelCount).Where(i => i != _channel)
                .Select(i => new CheckBox { Name = "ChkForward" + i, Text = $"CAN{i + 1}", Tag = i, AutoSize = true }).ToArray();
            string[] statusCaptions = { "总线状态", "活动状态", "错误代码", "发送错误计数", "接收错误计数" };
            LabStatus = statusCaptions.Select((c, i) => new Label { Name = "LabStatus" + i, AutoSize = true }).ToArray();
            SuspendLayout();

            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(10) };
            flow.Controls.Add(CreateGroup("CAN参数", new Control[] { new Label { Text = "波特率(K)", AutoSize = true }, CbxBaudRate, new Label { Text = "数据域波特率(K)", AutoSize = true }, CbxDataBaudRate }, 70));
            flow.Controls.Add(CreateListGroup("ID过滤", ChkFilter, DgvFilter));
            flow.Controls.Add(CreateListGroup("ID映射", ChkRemap, DgvRemap));
            flow.Controls.Add(CreateGroup("转发到", ChkForward, 60));
            flow.Controls.Add(CreateGroup("总线状态", statusCaptions.SelectMany((c, i) => new Control[] { new Label { Text = c, AutoSize = true }, LabStatus[i] }).ToArray(), 90));
            // 
            // UserControlCanChannel
            // 
            Controls.Add(flow);
            Font = new Font("宋体", 11F);
            Name = "UserControlCanChannel";
            Size = new Size(740, 600);
            ResumeLayout(false);
        }

        private static GroupBox CreateGroup(string text, Control[] controls, int height)
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = true };
            foreach (Control control in controls)
            {
                control.Margin = new Padding(5, 8, 15, 0);
                panel.Controls.Add(control);
            }
            var group = new GroupBox { Text = text, Width = 700, Height = height };
            group.Controls.Add(panel);
            return group;
        }

        private GroupBox CreateListGroup(string text, CheckBox check, DataGridView dgv)
        {
            var add = new Button { Text = "添加", Width = 100, Height = 28 };
            add.Click += (s, e) => BtnAdd_Click(dgv);
            GroupBox group = CreateGroup(text, new Control[] { check, add, dgv }, 200);
            dgv.Margin = new Padding(5);
            return group;
        }

        private static DataGridView CreateGrid(string name, string first, string second)
        {
            // AllowUserToAddRows is false, so rows come only from the add button, and no empty
            // placeholder row reaches ReadGrids.
            var dgv = new DataGridView
            {
                Name = name, Width = 660, Height = 130, AllowUserToAddRows = false, RowHeadersVisible = false,
                BackgroundColor = SystemColors.Window, BorderStyle = BorderStyle.None, SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            // AddRow and ReadGrids index cells by these positions, 0 to 4, and the delete handler
            // finds its column by the name colDelete.
            dgv.Columns.AddRange(
                Tools.CreateIndexColumn(),
                Tools.CreateComboColumn("colFrameFormat", "帧格式", 120, Tools.GetAllDescriptions<EnumModbus.EnumFrameFormat>()),
                Tools.CreateTextBoxColumn("colFirst", first, 180, false),
                Tools.CreateTextBoxColumn("colSecond", second, 180, false),
                Tools.CreateButtonColumn("colDelete", "", "删除", 80));
            Tools.SetGridHeaderStyle(dgv);
            return dgv;
        }
        #endregion
    }
}
