/*
 * Edits a list of CAN send frames through two linked grids. The upper grid has one row per
 * CanSendMsgConfig in _SendMsg, in the same order, and the lower grid shows the data-map entries
 * kept in the Tag of the selected upper row. Assigning SendMsg and then calling SyncSettingsToUI
 * rebuilds the upper grid, and each selection change refills the lower grid and recomputes IsFD
 * from the CAN type column. CellValidating checks an edit against a rule and sets IsVerify, then
 * CellValidated formats the value and, when IsVerify is set, copies the row back into _SendMsg.
 * Code that changes rows itself clears allowCellValueChanged so that validation skips those
 * changes.
 */
using PlcConfigurationTool.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace PlcConfigurationTool.DRADEDOR8121
{
    public partial class UserControlSendMessage : UserControl
    {
        /// <summary>
        /// Setting this only swaps the list reference and does not touch the grids, so
        /// SyncSettingsToUI has to be called afterwards to show the new frames.
        /// </summary>
        public List<CanSendMsgConfig> SendMsg
        {
            set { _SendMsg = value; }
            get { return _SendMsg; }
        }
        /// <summary>
        /// Rules keyed first by the grid's Name ("DgvTxFrame" or "DgvTxFrameData") and then by
        /// column index. Cells in columns not listed here fall back to a ValidationRule stored in
        /// their Tag.
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, ValidationRule>> ValidationRules = new Dictionary<string, Dictionary<int, ValidationRule>>();

        /// <summary>
        /// 是否允许修改：
        /// ① 在初始化阶段防止事件触发时连带更新下方数据。
        /// ② 在初始化数据阶段不允许更新。
        /// </summary>
        private Boolean allowCellValueChanged = true;

        /// <summary>
        ///  暂时存储选中行
        /// </summary>
        private Int32 TxSelectIndex = -1;

        /// <summary>
        /// Set in CellValidating and read in CellValidated for the same cell, then reset, so only a
        /// cell that passed a rule or sits in a combo box column is written back to _SendMsg.
        /// </summary>
        private Boolean IsVerify = false;
        /// <summary>
        /// Element i matches row i of DgvTxFrame, and the add, delete and refresh code relies on
        /// that index alignment.
        /// </summary>
        private List<CanSendMsgConfig> _SendMsg = new List<CanSendMsgConfig>();
        /// <summary>
        /// Back and fore colours a cell had before editing began, kept so they can be restored when
        /// the edit ends. It is null when nothing is pending.
        /// </summary>
        private Tuple<Color, Color> CellColor = null;
        //------------------------判断是否为CAN FD----------------------
        // 标志位用于判断是否为CAN FD
        private bool IsFD = false;

        /// <summary>
        /// The grids' columns are built by ToolHelper before BuildEvent attaches the shared cell
        /// handlers, and the static RegisterLimitsChanged subscription is removed again in Dispose.
        /// </summary>
        public UserControlSendMessage()
        {
            InitializeComponent();
            BtnAddTx.Click += BtnAddTx_Click;
            DgvTxFrame.SelectionChanged += DgvTxFrame_SelectionChanged;
            InitDgvValidationRule();
            ToolHelper.InitializeDgvTxFrame(DgvTxFrame);
            ToolHelper.InitializeFrameData(DgvTxFrameData, true);
            DgvCellUpdateRuleHandler.RegisterLimitsChanged += DgvCellUpdateRuleHandler_RegisterLimitsChanged;
            BuildEvent(DgvTxFrame);
            BuildEvent(DgvTxFrameData);
        }

        /// <summary>
        /// 字节限制改变时更新子从机ID验证规则
        /// </summary>
        private void DgvCellUpdateRuleHandler_RegisterLimitsChanged()
        {
            // The static event fires for every subscribed control, so each instance re-applies the
            // slave ID rules to its own data grid and repaints it.
            DgvCellUpdateRuleHandler.UpdateAllSlaveIDValidationRules(DgvTxFrameData);
            DgvTxFrameData.Refresh();
        }

        /// <summary>
        /// Rebuilds the upper grid from _SendMsg while validation is suppressed, then selects the
        /// first row so the lower grid is filled for it.
        /// </summary>
        public void SyncSettingsToUI()
        {
            // The caller's flag value is saved because the SelectionChanged handler sets the flag
            // back to true partway through. The finally block then restores what the caller had.
            Boolean initialAllowCellChange = allowCellValueChanged;

            try
            {
                allowCellValueChanged = false;

                // 结束当前单元格编辑（如果有）
                if (DgvTxFrame.IsCurrentCellDirty || DgvTxFrame.IsCurrentRowDirty)
                {
                    // A pending edit is committed before Rows.Clear, so the grid does not try to
                    // validate a cell in a row that no longer exists.
                    DgvTxFrame.EndEdit();
                }
                DgvTxFrame.Rows.Clear();

                foreach (CanSendMsgConfig _SendMsgConfig in _SendMsg)
                {
                    ToolHelper.AddTxFrameToDgv(DgvTxFrame, _SendMsgConfig);
                }

                if (DgvTxFrame.Rows.Count > 0)
                {
                    // The row is deselected and then reselected so SelectionChanged fires even if
                    // row 0 was already selected, which fills DgvTxFrameData for it.
                    DgvTxFrame.Rows[0].Selected = false;
                    DgvTxFrame.Rows[0].Selected = true;
                }
            }
            finally
            {
                // 始终恢复存储原始状态，保证初始化为false，跳出过程允许数据修改
                allowCellValueChanged = initialAllowCellChange;
            }
        }
        /// <summary>
        /// Both grids share one set of handlers, and each handler tells the grids apart by the
        /// sender's Name.
        /// </summary>
        private void BuildEvent(DataGridView dgv)
        {
            dgv.CellContentClick += new DataGridViewCellEventHandler(Grid_CellContentClick);
            dgv.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(Grid_EditingControlShowing);
            dgv.CellValidating += new DataGridViewCellValidatingEventHandler(Grid_CellValidating);
            dgv.CellValidated += new DataGridViewCellEventHandler(Grid_CellValidated);
            dgv.MouseDown += Grid_MouseDown;
        }

        #region 发送报文
        /// <summary>
        /// The grid row and the list entry are appended together, so the new row's index equals the
        /// new list index. The flag is off so the validation events raised while the row is
        /// inserted are ignored.
        /// </summary>
        private void BtnAddTx_Click(object sender, EventArgs e)
        {
            allowCellValueChanged = false;

            CanSendMsgConfig canSendMsgConfig = new CanSendMsgConfig();
            ToolHelper.AddTxFrameToDgv(DgvTxFrame, canSendMsgConfig);
            _SendMsg.Add(canSendMsgConfig);
            allowCellValueChanged = true;
        }

        /// <summary>
        /// The lower grid is cleared first, so it stays empty when no row is selected. Any
        /// exception is swallowed, which leaves the grid partly filled.
        /// </summary>
        private void DgvTxFrame_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                DgvTxFrameData.Rows.Clear();
                if (DgvTxFrame.SelectedRows.Count > 0)
                {
                    DataGridViewRow selectedRow = DgvTxFrame.SelectedRows[0];
                    // Remembered for RefreshData, which writes edits of either grid into _SendMsg
                    // at this index.
                    TxSelectIndex = selectedRow.Index;

                    allowCellValueChanged = false;
                    DataGridViewCell cell = DgvTxFrame.Rows[TxSelectIndex].Cells["colCANType"];
                    string selectCanType = cell.Value?.ToString();
                    EnumModbus.EnumCanType Type = Tools.GetValueFromDescription<EnumModbus.EnumCanType>(PlcConfigurationTool.Helpers.UIHelper.TranslateToChinese(selectCanType));
                    // Every CAN type other than plain CAN counts as FD, and the lower grid's rows
                    // are added with that flag.
                    IsFD = Type != EnumModbus.EnumCanType.CAN;
                    if (selectedRow.Tag is List<CanDataMapConfig> _DataMapConfig)
                    {
                        foreach (CanDataMapConfig _Data in _DataMapConfig)
                        {
                            ToolHelper.AddDgvRow(DgvTxFrameData, _Data, true, IsFD);
                        }
                    }

                    allowCellValueChanged = true;
                }
            }
            catch { }
        }

        #endregion

        #region  DataGridView初始化
        /// <summary>
        /// Columns 1 and 6 of the frame grid accept 0x00000000 to 0x1FFFFFFF, the 29-bit extended
        /// CAN identifier range. Columns 9 and 10 accept 1 to 65535. The data grid has no table
        /// entries, so its rules come only from cell Tags.
        /// </summary>
        private void InitDgvValidationRule()
        {
            ValidationRules["DgvTxFrame"] = new Dictionary<int, ValidationRule>
    {
        { 1, Tools.RangeHexRule(0x00000000, 0x1FFFFFFF ,Tools.FrameIdFormatter) },
        { 6, Tools.RangeHexRule(0x00000000, 0x1FFFFFFF, Tools.FrameIdFormatter) },
        { 9, Tools.RangeRule(1, 65535, Tools.NumberFormatter) },
        { 10, Tools.RangeRule(1, 65535, Tools.NumberFormatter) }
    };

            ValidationRules["DgvTxFrameData"] = new Dictionary<int, ValidationRule>
            {
            };
        }
        #endregion

        #region  DgvTxFrame单元格事件处理
        /// <summary>
        /// Swaps the cell to the grid's selection colours while it is edited and saves the old
        /// colours in CellColor for Grid_CellEndEdit.
        /// </summary>
        private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridView Grid = (DataGridView)sender;
            DataGridViewCell Cell = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            CellColor = new Tuple<Color, Color>(Cell.Style.BackColor, Cell.Style.ForeColor);
            Cell.Style.BackColor = Grid.DefaultCellStyle.SelectionBackColor;
            Cell.Style.ForeColor = Grid.DefaultCellStyle.SelectionForeColor;
        }
        private void Grid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView Grid = (DataGridView)sender;
            DataGridViewCell Cell = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Mono在写入单元格值之前触发CellValidated：先写入编辑后的值
            if (Cell.IsInEditMode) Cell.Value = Cell.EditedFormattedValue;
            ValidationRule rule = null;
            // The branch is empty because TryGetValue has already put the table rule into rule. A
            // table rule always takes precedence over a Tag rule.
            if (ValidationRules.TryGetValue(Grid.Name, out var rules) && rules.TryGetValue(e.ColumnIndex, out rule))
            {
            }
            else if (Cell.Tag is ValidationRule tagRule)
            {
                rule = tagRule;
            }
            if (rule != null)
            {
                // 格式化输出
                if (rule.Formatter != null)
                {
                    object oldValue = Cell.Value;
                    object formatted = rule.Formatter(oldValue);

                    // The value is assigned only when formatting changed it, which avoids a
                    // redundant write and the events that follow it.
                    if (formatted != null && !formatted.Equals(oldValue))
                    {
                        Cell.Value = formatted;
                    }
                }
            }
            // 调用更新委托类处理
            DgvCellUpdateRuleHandler.HandleCellValueUpdate(sender, e, this.IsFD);

            // The result is written back only if the cell has no error text and CellValidating set
            // IsVerify for this cell. Otherwise the change is only logged.
            if (!String.IsNullOrEmpty(Cell.ErrorText))
            {
                Console.WriteLine($"{Grid.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 存在错误 无法更新数据");
            }
            else if (!IsVerify)
            {
                Console.WriteLine($"{Grid.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 不需要更新数据");
            }
            else if (RefreshData(Grid.Name, e.RowIndex))
            {
                Console.WriteLine($"{Grid.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 更新数据");
            }
            else
            {
                Console.WriteLine($"{Grid.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 更新数据失败");
            }
            // Reset here so the next cell is not written back unless its own validation sets the
            // flag again.
            IsVerify = false;

        }


        /// <summary>
        /// 响应变化，返回是否已写入
        /// </summary>
        /// <param name="RowIndex"></param>
        private bool RefreshData(String DgvName, int RowIndex)
        {
            // Returns false when the row cannot be converted into a config object, and also on any
            // exception, for example an index outside _SendMsg or its Data list. Both cases leave
            // the list unchanged.
            try
            {
                switch (DgvName)
                {
                    case "DgvTxFrame":
                        // The frame entry is replaced at TxSelectIndex by a new object built from
                        // the row, not at RowIndex.
                        if (ToolHelper.GetTxFrameFromRow(DgvTxFrame.Rows[RowIndex]) is CanSendMsgConfig _SendMsgConfig)
                            _SendMsg[TxSelectIndex] = _SendMsgConfig;
                        else return false;
                        break;
                    case "DgvTxFrameData":
                        // A data-row edit replaces entry RowIndex in the Data list of the frame at
                        // TxSelectIndex. For example, editing data row 2 while frame 0 is selected
                        // replaces _SendMsg[0].Data[2].
                        if (ToolHelper.GetBasicDataTypeFromRow(DgvTxFrameData.Rows[RowIndex], true) is CanDataMapConfig _DataMap)
                            _SendMsg[TxSelectIndex].Data[RowIndex] = _DataMap;
                        else return false;
                        break;
                    default:
                        break;
                }
                return true;
            }
            catch { return false; }
        }
        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Column 0 and header cells are skipped, as are all events while rows are being filled
            // by code.
            if (!allowCellValueChanged || e.ColumnIndex < 1 || e.RowIndex < 0) return;

            var dgv = sender as DataGridView;
            if (dgv == null) return;

            var column = dgv.Columns[e.ColumnIndex];
            if (column is DataGridViewButtonColumn) return; // 跳过按钮列
            // A value picked in a combo box column is always marked for write-back, even when
            // there is no rule to check it.
            if (column is DataGridViewComboBoxColumn) { IsVerify = true; }

            var cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            ValidationRule rule = null;
            // 规则查找优先级：规则表 → Cell.Tag
            if (ValidationRules.TryGetValue(dgv.Name, out var rules) && rules.TryGetValue(e.ColumnIndex, out rule))
            {
            }
            else if (cell.Tag is ValidationRule tagRule)
            {
                rule = tagRule;
            }
            if (rule != null)
            {
                if (!rule.Validator(e.FormattedValue))
                {
                    cell.ErrorText = rule.ErrorMessage;
                    // Cancelling keeps the editor open with the invalid text, so the user must
                    // correct it or cancel. IsVerify stays unchanged in that case.
                    e.Cancel = true;
                }
                else
                {
                    cell.ErrorText = string.Empty;
                    IsVerify = true;
                }
            }
            // IsFD is updated from the new CAN type before CellValidated runs, so the update
            // handler and any data rows added next use the new setting.
            if (column.Name == "colCANType")
            {

                try
                {
                    string newValue = e.FormattedValue?.ToString();
                    if (!string.IsNullOrEmpty(newValue))
                    {
                        EnumModbus.EnumCanType Type = Tools.GetValueFromDescription<EnumModbus.EnumCanType>(PlcConfigurationTool.Helpers.UIHelper.TranslateToChinese(newValue));
                        IsFD = Type != EnumModbus.EnumCanType.CAN;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("更新CAN类型时发生错误: " + ex.Message);
                }
            }
        }

        private void Grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ToolHelper.HandleComboBoxDropDown(e);
        }

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;

            DataGridView Grid = (DataGridView)sender;

            try
            {
                // The new data entry goes into the list held in the clicked frame row's Tag and is
                // shown as a new last row of the data grid.
                if (Grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn && Grid.Columns[e.ColumnIndex].Name == "colAddData")
                {
                    allowCellValueChanged = false;
                    CanDataMapConfig _DataConfig = new CanDataMapConfig();
                    if (Grid.Rows[e.RowIndex].Tag is List<CanDataMapConfig> _Data)
                    {
                        _Data.Add(_DataConfig);
                    }
                    ToolHelper.AddDgvRow(DgvTxFrameData, _DataConfig, true, IsFD);
                    allowCellValueChanged = true;
                }
                else if (Grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn && Grid.Columns[e.ColumnIndex].Name == "colDelete")
                {
                    // Nothing is removed from _SendMsg when DeleteDgvRow returns false, so grid
                    // and list stay in step.
                    if (!ToolHelper.DeleteDgvRow(Grid, e.RowIndex)) return;
                    switch (Grid.Name)
                    {
                        case "DgvTxFrame":
                            _SendMsg.RemoveAt(e.RowIndex);
                            break;
                        case "DgvTxFrameData":
                            // A data row is removed from the Data list of the frame selected in
                            // the upper grid, at the same index as the deleted grid row.
                            _SendMsg[DgvTxFrame.SelectedRows[0].Index].Data.RemoveAt(e.RowIndex);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // 表格与发送报文列表不一致时按列表重建表格
                Console.WriteLine($"添加/删除数据错误: {ex.Message}");
                SyncSettingsToUI();
            }
        }
        /// <summary>
        /// Puts back the colours saved by Grid_CellBeginEdit and clears CellColor so they are
        /// restored only once.
        /// </summary>
        private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView Grid = (DataGridView)sender;
            DataGridViewCell Cell = Grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (CellColor != null)
            {
                Cell.Style.BackColor = CellColor.Item1;
                Cell.Style.ForeColor = CellColor.Item2;
                CellColor = null;
            }
        }

        /// <summary>
        /// A click on empty grid space commits any pending edit, clears the selection and moves
        /// focus to the next control. On DgvTxFrame, clearing the selection raises
        /// SelectionChanged, which empties the data grid.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            var dgv = sender as DataGridView;
            if (dgv == null) return;

            var hitInfo = dgv.HitTest(e.X, e.Y);
            if (hitInfo.Type == DataGridViewHitTestType.None)
            {
                // 用户点击了空白区域，取消当前单元格编辑状态
                if (dgv.IsCurrentCellDirty)
                {
                    dgv.EndEdit();
                }

                // 强制清除焦点，清除所有选择状态
                dgv.ClearSelection();

                // 如果需要，也可以强制跳出表格控件焦点（按实际情况选择）
                if (dgv.ContainsFocus)
                {
                    this.SelectNextControl(dgv, true, true, true, true);
                }
            }
        }

        #endregion
    }

}
