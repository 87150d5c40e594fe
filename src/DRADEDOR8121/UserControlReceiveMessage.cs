/*
 * A WinForms control for editing a list of CAN receive message configurations in two linked grids.
 * The upper grid, DgvRxFrame, has one row per CanRecvMsgConfig. The lower grid, DgvRxFrameData,
 * shows the CanDataMapConfig list held in the Tag of the selected frame row. A user edit first
 * passes Grid_CellValidating, which checks a rule and sets IsVerify. Grid_CellValidated then
 * formats the value, runs DgvCellUpdateRuleHandler and, only if IsVerify is set and the cell has
 * no error, copies the row back into _recvMsg through RefreshData. The allowCellValueChanged flag
 * turns validation off while rows are filled by code.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Timers;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Schema;
using static PlcConfigurationTool.DRADEDOR8121.EnumModbus;

namespace PlcConfigurationTool.DRADEDOR8121
{
    public class UserControlReceiveMessage : UserControl
    {
        private SplitContainer SctRx;
        private TableLayoutPanel tableLayoutPanel3;
        private DataGridView DgvRxFrame;
        private Button BtnAddRx;
        private DataGridView DgvRxFrameData;
        /// <summary>
        /// Rules keyed first by grid Name, then by column index; Grid_CellValidating and
        /// Grid_CellValidated look here before falling back to a ValidationRule stored in the
        /// cell's Tag.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, ValidationRule>> ValidationRules = new Dictionary<string, Dictionary<int, ValidationRule>>();
        private bool allowCellValueChanged = true; // 是否允许数据更新
        /// <summary>
        /// Index of the last selected frame row, or -1 until a frame row has been selected;
        /// RefreshData uses it as the index into _recvMsg, and with -1 the write throws and
        /// RefreshData returns false.
        /// </summary>
        private int RxSelectIndex = -1; // 选中的行
        /// <summary>
        ///  数据是否验证通过
        /// </summary>
        private bool IsVerify = false;
        /// <summary>
        /// The setter keeps the caller's list itself, so grid edits change that list; call
        /// SyncSettingsToUI afterwards to rebuild the grids. A null value makes SyncSettingsToUI
        /// throw in its foreach.
        /// </summary>
        public List<CanRecvMsgConfig> RecvMsg
        {
            get => _recvMsg; set
            {
                _recvMsg = value;
            }
        }

        /// <summary>
        /// 接收菜单
        /// </summary>
        private List<CanRecvMsgConfig> _recvMsg = new List<CanRecvMsgConfig>();
        /// <summary>
        /// Back and fore colors a cell had before Grid_CellBeginEdit tinted it, kept so
        /// Grid_CellEndEdit can put them back.
        /// </summary>
        private Tuple<Color, Color> CellColor = null;
        /// <summary>
        /// Passed to every data row build and to DgvCellUpdateRuleHandler; set by SwitchCanType.
        /// </summary>
        private bool IsFD = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The rule table is created before the grids are set up, and the shared handlers are
        /// attached last, after both grids have their columns.
        /// </summary>
        public UserControlReceiveMessage()
        {
            InitializeComponent();
            BtnAddRx.Click += BtnAddRx_Click;
            DgvRxFrame.SelectionChanged += DgvRxFrame_SelectionChanged;

            InitDgvValidationRule();
            ToolHelper.InitializeDgvRxFrame(DgvRxFrame);
            ToolHelper.InitializeFrameData(DgvRxFrameData, false);

            DgvCellUpdateRuleHandler.RegisterLimitsChanged += DgvCellUpdateRuleHandler_RegisterLimitsChanged;
            BuildEvent(DgvRxFrame);
            BuildEvent(DgvRxFrameData);
        }
        /// <summary>
        /// Reapplies the slave ID rules to the data grid when register limits change, then redraws
        /// it so the new state is shown at once.
        /// </summary>
        private void DgvCellUpdateRuleHandler_RegisterLimitsChanged()
        {
            // 更新 DgvRxFrameData 的验证规则
            DgvCellUpdateRuleHandler.UpdateAllSlaveIDValidationRules(DgvRxFrameData);

            //强制刷新显示
            DgvRxFrameData.Refresh();
        }

        /// <summary>
        /// 同步设置到UI
        /// </summary>
        public void SyncSettingsToUI()
        {
            // The earlier value is saved and restored rather than set back to true, so a caller
            // that had already turned validation off keeps it off.
            bool previousState = allowCellValueChanged;

            try
            {
                allowCellValueChanged = false;

                // 确保结束当前 DataGridView 可能处于的编辑状态
                if (DgvRxFrame.IsCurrentCellDirty || DgvRxFrame.IsCurrentRowDirty)
                {
                    DgvRxFrame.EndEdit();
                }

                // Rows are rebuilt in list order, so row index i matches _recvMsg[i]. RefreshData
                // and the delete handling both depend on this.
                DgvRxFrame.Rows.Clear();
                foreach (var data in _recvMsg)
                {
                    ToolHelper.AddRxFrameToDgv(DgvRxFrame, data);
                }

                if (DgvRxFrame.Rows.Count > 0)
                {
                    // Setting Selected to false and then true forces SelectionChanged to fire even
                    // when row 0 was already selected, so the data grid reloads for the new list.
                    DgvRxFrame.Rows[0].Selected = false;
                    DgvRxFrame.Rows[0].Selected = true;
                }
            }
            finally
            {
                allowCellValueChanged = previousState;
            }
        }

        /// <summary>
        /// Both grids share one set of handlers, which tell them apart by the grid's Name.
        /// </summary>
        private void BuildEvent(DataGridView dgv)
        {
            dgv.CellContentClick += new DataGridViewCellEventHandler(Grid_CellContentClick);    //绑定Datagridview单元格内容点击处理方法
            dgv.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(Grid_EditingControlShowing);//绑定Datagridview表格区单元格控件生成处理事件
            dgv.CellValidating += new DataGridViewCellValidatingEventHandler(Grid_CellValidating);  //DataGrid表格单元格内容验证处理方法
            dgv.CellValidated += new DataGridViewCellEventHandler(Grid_CellValidated);  // 添加单元格验证后事件处理
            dgv.MouseDown += new MouseEventHandler(Grid_MouseDown);
        }

        private void BtnAddRx_Click(object sender, EventArgs e)
        {
            // Validation is switched off while the row is filled, so any CellValidating raised
            // during the add returns at once. The row and the list entry are appended together to
            // keep row and list indices aligned.
            allowCellValueChanged = false;
            var data = new CanRecvMsgConfig();
            ToolHelper.AddRxFrameToDgv(DgvRxFrame, data);
            _recvMsg.Add(data);
            allowCellValueChanged = true;
        }

        private void DgvRxFrame_SelectionChanged(object sender, EventArgs e)
        {
            HandleDataGridViewSelectionChanged();
        }

        /// <summary>
        /// 处理DataGridView选择变化事件
        /// </summary>
        private void HandleDataGridViewSelectionChanged()
        {
            try
            {
                // The data grid is cleared first, so with no selected frame row it stays empty.
                DgvRxFrameData.Rows.Clear();

                if (DgvRxFrame.SelectedRows.Count > 0)
                {
                    var selectedRow = DgvRxFrame.SelectedRows[0];
                    RxSelectIndex = selectedRow.Index;
                    allowCellValueChanged = false;
                    // Data rows are only built when the frame row's Tag holds a CanDataMapConfig
                    // list; any other Tag leaves the data grid empty.
                    if (selectedRow.Tag is List<CanDataMapConfig> datamapConfigs)
                    {
                        foreach (var data in datamapConfigs)
                        {
                            ToolHelper.AddDgvRow(DgvRxFrameData, data, false, IsFD);
                        }
                    }
                    allowCellValueChanged = true;
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console; the data grid may then be partly
                // filled.
                Console.WriteLine($"处理选择变化错误: {ex.Message}");
            }
        }

        /// <summary>
        /// 切换canFD设置
        /// </summary>
        /// <param name="type"></param>
        public void SwitchCanType(EnumCanType type)
        {
            // Any type other than CAN counts as FD. The data grid is reloaded so its rows are
            // rebuilt for the new setting.
            IsFD = type != EnumCanType.CAN;
            HandleDataGridViewSelectionChanged();
        }


        #region DataGridView
        /// <summary>
        /// 初始化DataGridView验证规则
        /// </summary>
        private void InitDgvValidationRule()
        {
            // Both tables start empty, so until column rules are added, only rules carried in cell
            // Tags apply.
            ValidationRules["DgvRxFrame"] = new Dictionary<int, ValidationRule>();
            ValidationRules["DgvRxFrameData"] = new Dictionary<int, ValidationRule>();
        }

        private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            DataGridViewCell curDataGridViewCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Stores the cell's own style colors before it is painted with the grid's selection
            // colors.
            CellColor = new Tuple<Color, Color>(curDataGridViewCell.Style.BackColor, curDataGridViewCell.Style.ForeColor);
            curDataGridViewCell.Style.BackColor = dataGridView.DefaultCellStyle.SelectionBackColor;
            curDataGridViewCell.Style.ForeColor = dataGridView.DefaultCellStyle.SelectionForeColor;
        }

        /// <summary>
        /// 处理单元格验证后的业务逻辑
        /// </summary>
        private void Grid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            DataGridViewCell currentCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Mono在写入单元格值之前触发CellValidated：先写入编辑后的值
            if (currentCell.IsInEditMode) currentCell.Value = currentCell.EditedFormattedValue;

            //格式化当前值
            ValidationRule rule = null;
            // 优先级1: 检查特定列的规则
            if (ValidationRules.TryGetValue(dataGridView.Name, out var columnRules) &&
                columnRules.TryGetValue(e.ColumnIndex, out rule))
            {
                // 使用DGV特定列规则
            }
            // 优先级2: 检查单元格规则
            else if (currentCell.Tag is ValidationRule cellRule)
            {
                rule = cellRule;
            }

            // The formatter's result is written back only when it is non-null and differs from the
            // current value, so an unchanged value is not assigned again.
            if (rule != null)
            {
                if (rule.Formatter != null)
                {
                    object value = currentCell.Value;
                    object newValue = rule.Formatter(value);

                    if (newValue != null && !newValue.Equals(value))
                    {
                        currentCell.Value = newValue;
                    }
                }
            }

            // 调用更新方法
            DgvCellUpdateRuleHandler.HandleCellValueUpdate(sender, e, IsFD);
            // 如果错误验证失败
            if (!string.IsNullOrEmpty(currentCell.ErrorText))
            {
                Console.WriteLine($"{dataGridView.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 存在错误 无法更新数据");
            }
            else if (!IsVerify)
            {
                Console.WriteLine($"{dataGridView.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 不需要更新数据");
            }
            else if (RefreshData(dataGridView.Name, e.RowIndex))//更新数据
            {
                Console.WriteLine($"{dataGridView.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 更新数据");
            }
            else
            {
                Console.WriteLine($"{dataGridView.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 更新数据失败");
            }
            // The flag is cleared after each validated cell, so the next cell must pass
            // Grid_CellValidating again before any data is written.
            IsVerify = false;
        }

        /// <summary>
        /// 更新数据，返回是否已写入
        /// </summary>
        private bool RefreshData(string DgvName, int RowIndex)
        {
            try
            {
                // For a frame row, the parsed frame replaces the entry at RxSelectIndex. For a
                // data row, the parsed entry replaces Data[RowIndex] of the selected frame, which
                // assumes data rows are in the same order as that Data list.
                switch (DgvName)
                {
                    case "DgvRxFrame":
                        var rxFrame = ToolHelper.GetRxFrameFromRow(DgvRxFrame.Rows[RowIndex]);
                        // A null parse result means the row could not be read; nothing is written
                        // and the caller logs a failed update.
                        if (rxFrame == null) return false;
                        _recvMsg[RxSelectIndex] = rxFrame;
                        break;
                    case "DgvRxFrameData":
                        var basicData = ToolHelper.GetBasicDataTypeFromRow(DgvRxFrameData.Rows[RowIndex], false);
                        if (basicData == null) return false;
                        _recvMsg[RxSelectIndex].Data[RowIndex] = basicData;
                        break;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 单元格值的有效性
        /// </summary>
        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            //allowCellValueChanged 用于标记是否允许更改单元格验证和更新
            //(e.ColumnIndex >= 1)，这行代码检查所验证的单元格是否在第二列（列索引大于等于1），当CellContentClick已经添加一行则下面的代码也不再执行 
            if (!allowCellValueChanged || e.ColumnIndex < 1)
                return;

            // Header cells (row index -1) and non-grid senders are ignored; button columns hold no
            // value to check.
            if (e.RowIndex < 0) return;
            if (sender is not DataGridView dataGridView) return;

            DataGridViewColumn column = dataGridView.Columns[e.ColumnIndex];
            if (column is DataGridViewButtonColumn) return;
            // A combo box value can only be picked from its list, so it is marked as updatable
            // even when no rule applies to it.
            if (column is DataGridViewComboBoxColumn)
            {
                IsVerify = true;
            }

            DataGridViewCell currentCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

            // 优先级判断
            ValidationRule rule = null;

            // 优先级1: 检查特定列的规则
            if (ValidationRules.TryGetValue(dataGridView.Name, out var columnRules) &&
                columnRules.TryGetValue(e.ColumnIndex, out rule))
            {
                // 使用DGV特定列规则
            }
            // 优先级2: 检查单元格规则
            else if (currentCell.Tag is ValidationRule cellRule)
            {
                rule = cellRule;
            }

            if (rule != null)
            {
                // On failure the edit is cancelled, so the refused value stays in the cell until
                // corrected and is not written back.
                if (!rule.Validator(e.FormattedValue))
                {
                    // 设置错误信息并取消事件
                    currentCell.ErrorText = rule.ErrorMessage;
                    // Cancelling keeps focus in the cell, and IsVerify is not set on this path, so
                    // no write-back happens for this value.
                    e.Cancel = true;
                    return;
                }
                else
                {
                    //清除该单元格的错误信息
                    currentCell.ErrorText = string.Empty;
                    // 如果验证通过则表示 可更新数据
                    IsVerify = true;
                }
            }
        }

        private void Grid_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Drop-down handling for combo box editors is left to ToolHelper.
            ToolHelper.HandleComboBoxDropDown(e);
        }

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on header cells (row index -1) are ignored.
            if (e.RowIndex < 0) return;

            DataGridView dataGridView = (DataGridView)sender;
            try
            {
                // 按钮 
                if (dataGridView.Columns[e.ColumnIndex] is DataGridViewButtonColumn
                     && dataGridView.Columns[e.ColumnIndex].Name == "colAddData")
                {
                    // The new entry is appended both to the clicked frame row's Tag list and as a
                    // new row in the data grid, with validation off while that row is filled.
                    allowCellValueChanged = false;
                    var data = new CanDataMapConfig();
                    if (dataGridView.Rows[e.RowIndex].Tag is List<CanDataMapConfig> datamaps)
                    {
                        datamaps.Add(data);
                    }

                    ToolHelper.AddDgvRow(DgvRxFrameData, data, false, IsFD);
                    allowCellValueChanged = true;
                }
                // 删除按钮
                else if (dataGridView.Columns[e.ColumnIndex] is DataGridViewButtonColumn
                    && dataGridView.Columns[e.ColumnIndex].Name == "colDelete")
                {
                    // When ToolHelper.DeleteDgvRow returns false, nothing is removed from the
                    // list. Otherwise the list entry at the same index is removed, so rows and
                    // list stay aligned.
                    if (!ToolHelper.DeleteDgvRow(dataGridView, e.RowIndex)) return;
                    switch (dataGridView.Name)
                    {
                        case "DgvRxFrame":
                            _recvMsg.RemoveAt(e.RowIndex);
                            break;
                        case "DgvRxFrameData":
                            // A data row is removed from the Data list of the frame whose row is
                            // selected in the upper grid; with no selection this throws, and the
                            // catch below rebuilds the grids.
                            _recvMsg[DgvRxFrame.SelectedRows[0].Index].Data.RemoveAt(e.RowIndex);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // 表格与接收报文列表不一致时按列表重建表格
                Console.WriteLine($"添加/删除数据错误: {ex.Message}");
                SyncSettingsToUI();
            }
        }

        private void Grid_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            DataGridViewCell curDataGridViewCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Colors are restored only if Grid_CellBeginEdit saved them. The field is then cleared
            // so a later edit cannot restore stale colors.
            if (CellColor != null)
            {
                curDataGridViewCell.Style.BackColor = CellColor.Item1;
                curDataGridViewCell.Style.ForeColor = CellColor.Item2;
                CellColor = null;
            }
        }

        /// <summary>
        /// 在DataGridView空白区域点击时失去焦点及清除单元格高亮状态
        /// </summary>
        private void Grid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DataGridView? dgv = sender as DataGridView;
            if (dgv == null) return;

            // Only clicks that hit no cell, header or scroll bar count as a blank-area click.
            DataGridView.HitTestInfo hit = dgv.HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.None) // 空白区域
            {
                // 1. 结束当前编辑状态
                if (dgv.IsCurrentCellDirty)
                {
                    // Committing a pending edit first lets the usual validation run before
                    // selection and focus are dropped.
                    dgv.EndEdit();
                }

                // 2. 清除选择和焦点状态
                dgv.ClearSelection(); // 清除所有选中单元格
                // Focus moves to the next tab-stop control inside this control, forward and
                // wrapping around, so the grid no longer shows an active cell.
                if (dgv.ContainsFocus)
                {
                    // 设置父容器的焦点到其他控件
                    SelectNextControl(dgv, true, true, true, true);
                }
            }
        }


        #endregion


        #region 界面设计
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Detaches the handler added in the constructor, so the limits event no longer calls
            // into this control once it is disposed.
            DgvCellUpdateRuleHandler.RegisterLimitsChanged -= DgvCellUpdateRuleHandler_RegisterLimitsChanged;
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            SctRx = new SplitContainer();
            tableLayoutPanel3 = new TableLayoutPanel();
            DgvRxFrame = new DataGridView();
            BtnAddRx = new Button();
            DgvRxFrameData = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)SctRx).BeginInit();
            SctRx.Panel1.SuspendLayout();
            SctRx.Panel2.SuspendLayout();
            SctRx.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DgvRxFrame).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DgvRxFrameData).BeginInit();
            SuspendLayout();
            // 
            // SctRx
            // 
            SctRx.BackColor = SystemColors.Control;
            SctRx.Dock = DockStyle.Fill;
            SctRx.Location = new Point(0, 0);
            SctRx.Margin = new Padding(4, 5, 4, 5);
            SctRx.Name = "SctRx";
            SctRx.Orientation = Orientation.Horizontal;
            // 
            // SctRx.Panel1
            // 
            SctRx.Panel1.AutoScroll = true;
            SctRx.Panel1.BackColor = Color.Transparent;
            SctRx.Panel1.Controls.Add(tableLayoutPanel3);
            SctRx.Panel1.Padding = new Padding(0, 5, 0, 0);
            // 
            // SctRx.Panel2
            // 
            SctRx.Panel2.AutoScroll = true;
            SctRx.Panel2.BackColor = Color.Transparent;
            SctRx.Panel2.Controls.Add(DgvRxFrameData);
            SctRx.Size = new Size(629, 378);
            SctRx.SplitterDistance = 178;
            SctRx.SplitterWidth = 7;
            SctRx.TabIndex = 2;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(DgvRxFrame, 0, 1);
            tableLayoutPanel3.Controls.Add(BtnAddRx, 0, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(0, 5);
            tableLayoutPanel3.Margin = new Padding(0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 2;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Size = new Size(629, 173);
            tableLayoutPanel3.TabIndex = 2;
            // 
            // DgvRxFrame
            // 
            DgvRxFrame.AllowUserToAddRows = false;
            DgvRxFrame.AllowUserToDeleteRows = false;
            DgvRxFrame.AllowUserToResizeColumns = false;
            DgvRxFrame.AllowUserToResizeRows = false;
            DgvRxFrame.BackgroundColor = SystemColors.Window;
            DgvRxFrame.BorderStyle = BorderStyle.None;
            DgvRxFrame.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvRxFrame.Dock = DockStyle.Fill;
            DgvRxFrame.EditMode = DataGridViewEditMode.EditOnEnter;
            DgvRxFrame.Location = new Point(0, 30);
            DgvRxFrame.Margin = new Padding(0);
            DgvRxFrame.MultiSelect = false;
            DgvRxFrame.Name = "DgvRxFrame";
            DgvRxFrame.RowHeadersVisible = false;
            DgvRxFrame.RowTemplate.Height = 23;
            DgvRxFrame.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvRxFrame.Size = new Size(629, 143);
            DgvRxFrame.TabIndex = 0;
            // 
            // BtnAddRx
            // 
            BtnAddRx.Location = new Point(0, 0);
            BtnAddRx.Margin = new Padding(0);
            BtnAddRx.Name = "BtnAddRx";
            BtnAddRx.Size = new Size(109, 30);
            BtnAddRx.TabIndex = 1;
            BtnAddRx.Text = "添加";
            BtnAddRx.UseVisualStyleBackColor = true;
            // 
            // DgvRxFrameData
            // 
            DgvRxFrameData.AllowUserToAddRows = false;
            DgvRxFrameData.AllowUserToDeleteRows = false;
            DgvRxFrameData.AllowUserToResizeColumns = false;
            DgvRxFrameData.AllowUserToResizeRows = false;
            DgvRxFrameData.BackgroundColor = SystemColors.Window;
            DgvRxFrameData.BorderStyle = BorderStyle.None;
            DgvRxFrameData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DgvRxFrameData.Dock = DockStyle.Fill;
            DgvRxFrameData.Location = new Point(0, 0);
            DgvRxFrameData.Margin = new Padding(4, 5, 4, 5);
            DgvRxFrameData.MultiSelect = false;
            DgvRxFrameData.Name = "DgvRxFrameData";
            DgvRxFrameData.RowHeadersVisible = false;
            DgvRxFrameData.RowTemplate.Height = 23;
            DgvRxFrameData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DgvRxFrameData.Size = new Size(629, 193);
            DgvRxFrameData.TabIndex = 1;
            // 
            // UserControlReceiveMessage
            // 
            AutoScaleDimensions = new SizeF(8F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(SctRx);
            Font = new Font("宋体", 11F);
            Margin = new Padding(4, 5, 4, 5);
            Name = "UserControlReceiveMessage";
            Padding = new Padding(0, 0, 0, 10);
            Size = new Size(629, 388);
            SctRx.Panel1.ResumeLayout(false);
            SctRx.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)SctRx).EndInit();
            SctRx.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DgvRxFrame).EndInit();
            ((System.ComponentModel.ISupportInitialize)DgvRxFrameData).EndInit();
            ResumeLayout(false);
        }
        #endregion
    }
}
