/*
 * Lets the user edit a list of receive frames in two linked grids. The upper grid holds one row
 * per RxFrame, and selecting a row fills the lower grid with that frame's BasicDataType entries,
 * which the row carries as its Tag. Buttons in the grids add and delete entries in both the grid
 * and the _rxFrames list, keeping row positions equal to list positions. Edits pass first through
 * CellValidating, which checks the text against per-grid, per-column rules and sets IsVerify. They
 * then pass through CellValidated, which reformats the value and, when IsVerify is set and the
 * cell has no error, rebuilds the model entry from the row. Both grids share the same handlers,
 * which branch on the grid's Name.
 */
using PlcConfigurationTool.ModeProtocols.Vector;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PlcConfigurationTool.ModePlugins
{
    public partial class UserControlReceiveMessage : UserControl
    {
        /// <summary>
        /// 接收帧列表
        /// </summary>
        public List<RxFrame> RxFrames
        {
            // Returns the live list, so callers see the additions, deletions and row refreshes the
            // grids make.
            get { return _rxFrames; }
            // Only replaces the backing list: rows in DgvRxFrame are built by AddRxFrameToDgv,
            // which this setter does not call, and later edits and deletes act on the new list by
            // row position.
            set { _rxFrames = value; }
        }

        /// <summary>
        /// 接收帧数据合法性判定参数
        /// </summary>
        private readonly Dictionary<string, Dictionary<int, ValidationRule>> ValidationRules
                                                                           = new Dictionary<string, Dictionary<int, ValidationRule>>();

        /// <summary>
        /// 是否允许单元格验证（程序添加行时关闭）
        /// </summary>
        private bool allowCellValueChanged = true;

        /// <summary>
        /// 是否刷新Dgv
        /// </summary>
        private bool IsVerify = false;

        /// <summary>
        /// 选中帧序号
        /// </summary>
        private int RxSelectIndex = -1;

        /// <summary>
        /// 接收帧数据
        /// </summary>
        private List<RxFrame> _rxFrames = new List<RxFrame>();

        public UserControlReceiveMessage()
        {
            // Must run first: it creates the grids and button that the following lines subscribe
            // to and configure, and sets the grid Names that ValidationRules is keyed by.
            InitializeComponent();

            // These two handlers are attached once here; the handlers shared by both grids are
            // attached per grid in SetupGridCommonSettings.
            BtnAddRx.Click += BtnAddRx_Click;
            DgvRxFrame.SelectionChanged += DgvRxFrame_SelectionChanged;
            // 初始化数据
            InitDgvValidationRule();
            // 初始化表格
            InitializeDgvRxFrame();
            // Columns must exist before any row is added, since AddDgvRow and AddRxFrameToDgv look
            // cells up by column name.
            InitializeDgvRxFrameData();
        }

        #region 事件
        /// <summary>
        /// 添加接收报文表格
        /// </summary>
        private void BtnAddRx_Click(object sender, EventArgs e)
        {
            // Frames start with no data entries; entries are added later with the row's colAddData
            // button.
            List<BasicDataType> data = new List<BasicDataType>();
            // Default ID 0x4D2 is 1234, inside the 0x000 to 0x1FFFFFFF range the frame ID column
            // accepts.
            RxFrame newRxFrame = new RxFrame("接收报文数据", 0x4D2u, EnumFrameFormat.Standard, data);
            // Appended to the list just before the row is added, so the new row's index equals the
            // frame's list index as long as both were aligned before; RefreshData and the delete
            // handler rely on that.
            _rxFrames.Add(newRxFrame);

            AddRxFrameToDgv(DgvRxFrame, newRxFrame);
        }

        /// <summary>
        /// 选择行更新接收帧数据列表
        /// </summary>
        private void DgvRxFrame_SelectionChanged(object sender, EventArgs e)
        {
            // Cleared first so the data grid is left empty when no row is selected; RxSelectIndex
            // then keeps its previous value.
            DgvRxFrameData.Rows.Clear();
            if (DgvRxFrame.SelectedRows.Count > 0)
            {
                DataGridViewRow selectedRow = DgvRxFrame.SelectedRows[0];
                // RxSelectIndex is the frame index RefreshData writes to; this works because frame
                // rows sit at the same positions as their entries in _rxFrames.
                RxSelectIndex = selectedRow.Index;
                // A row whose Tag is not a List<BasicDataType> shows no data rows.
                if (selectedRow.Tag is List<BasicDataType> basicDatas)
                {
                    foreach (BasicDataType data in basicDatas)
                    {
                        // Rows are appended in list order, so data-grid row i shows Data[i];
                        // RefreshData and the delete handler depend on that.
                        AddDgvRow(DgvRxFrameData, data);
                    }
                }
            }
        }
        #endregion

        #region 函数
        /// <summary>
        /// 把对应的数据添加到表格
        /// </summary>
        /// <param name="Dgv"></param>
        /// <param name="data"></param>
        private void AddDgvRow(DataGridView Dgv, BasicDataType data)
        {
            // Set false while the row is filled so Grid_CellValidating skips its checks, and set
            // back to true at the end. Rows.Add also raises RowsAdded, which renumbers colIndex
            // for every row.
            allowCellValueChanged = false;

            int index = Dgv.Rows.Add();
            DataGridViewRow row = Dgv.Rows[index];
            row.Cells["colIndex"].Value = (index + 1).ToString();

            // 变量名
            row.Cells["colVarName"].Value = data.VariableName;
            // 操作单元
            row.Cells["colOpUnit"].Value = "Bit";
            // Combo cells must get the exact item text of their column. Any unit other than Byte
            // shows as Bit; the same default-then-override pattern is used for data source,
            // register type and byte order below.
            if (data.OperationUnit == EnumUnitType.Byte)
            {
                row.Cells["colOpUnit"].Value = "Byte";
            }
            // 操作长度
            row.Cells["colOpLength"].Value = data.OperationLength.ToString();
            // 偏移量
            row.Cells["colOffset"].Value = data.Offset.ToString();
            // 数据源
            row.Cells["colDataSource"].Value = "Modbus";
            // Any source other than FixedData shows as Modbus. The data value just below is
            // written as uppercase hex with a 0x prefix, e.g. 25 becomes 0x19, the form
            // GetBasicDataTypeFromRow parses back.
            if (data.DataSource == EnumDataSource.FixedData)
            {
                row.Cells["colDataSource"].Value = "固定数据";
            }
            // 数据值
            row.Cells["colDataValue"].Value = "0x" + data.DataValue.ToString("X");
            // 寄存器类型
            row.Cells["colRegType"].Value = "保持寄存器";
            if (data.RegisterType == EnumRegisterType.InputRegister)
            {
                row.Cells["colRegType"].Value = "输入寄存器";
            }
            // Modbus字节序
            row.Cells["colByteOrder"].Value = "小端";
            if (data.Endianness == EnumByteOrder.BigEndian)
            {
                row.Cells["colByteOrder"].Value = "大端";
            }
            // 从站号
            row.Cells["colSlaveID"].Value = data.SlaveId.ToString();
            // Modbus地址
            row.Cells["colModbusAddr"].Value = data.ModbusAddress.ToString();
            allowCellValueChanged = true;
        }

        /// <summary>
        /// 添加接收帧数据到表格
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="frame"></param>
        private void AddRxFrameToDgv(DataGridView dataGrid, RxFrame frame)
        {
            allowCellValueChanged = false;

            // The new row's index matches the frame's position in _rxFrames only when rows are
            // added in list order, as BtnAddRx_Click and the rebuild in Grid_CellContentClick do.
            int index = dataGrid.Rows.Add();
            var row = dataGrid.Rows[index];
            row.Cells["colIndex"].Value = (index + 1).ToString();
            row.Cells["colMsgName"].Value = frame.MessageName;
            // The frame ID is shown as uppercase hex, e.g. 1234 becomes 0x4D2, which
            // GetRxFrameFromRow parses back with base 16.
            row.Cells["colFrameID"].Value = "0x" + frame.FrameId.ToString("X"); ;
            string frameType = "扩展帧";
            // Only Standard maps to 标准帧; every other format shows as 扩展帧.
            if (frame.FrameType == EnumFrameFormat.Standard)
            {
                frameType = "标准帧";
            }
            row.Cells["colOriginalType"].Value = frameType;
            // 绑定数据
            row.Tag = frame.Data;

            // The Tag set above is a reference to the frame's own Data list, so adding or removing
            // entries through the row changes the frame itself, and DgvRxFrame_SelectionChanged
            // reads the entries back from it.
            allowCellValueChanged = true;
        }
        #endregion

        #region 初始化操作函数
        /// <summary>
        /// 定义各列的验证规则
        /// </summary>
        private void InitDgvValidationRule()
        {
            // DgvRxFrame
            ValidationRules["DgvRxFrame"] = new Dictionary<int, ValidationRule>
            {
                //列序号    验证规则
                { 1, Tools.NameRule(null) },     //报文名
                { 2, Tools.RangeHexRule(0x000, 0x1FFFFFFF, Tools.FrameIdFormatter) },     //帧ID 0x1FFFFFFF (11bit标准帧, 29bit扩展帧)
            };
            // DgvRxFrameData
            ValidationRules["DgvRxFrameData"] = new Dictionary<int, ValidationRule>
            {
                //列序号    验证规则
                { 1, Tools.NameRule(null) },     //变量名
                { 3, Tools.RangeRule(1, 8, Tools.NumberFormatter) },      //操作长度
                { 4, Tools.RangeRule(0, 63, Tools.NumberFormatter) },     //位偏移量
                { 6, Tools.RangeHexRule(0x00, 0xFF, Tools.FrameIdFormatter) },    //数据值
                { 9, Tools.RangeRule(1, 0xFF, Tools.NumberFormatter) },            //从站号
                { 10, Tools.RangeRule(1, 0xfffd, Tools.NumberFormatter) }            //Modbus地址
            };
        }

        /// <summary>
        /// 初始化接收帧配置表格
        /// </summary>
        private void InitializeDgvRxFrame()
        {
            // 清空原有列（防止重复添加）
            DgvRxFrame.Columns.Clear();
            // 关闭自动生成列
            DgvRxFrame.AutoGenerateColumns = false;
            // Keeps the grid's new-row placeholder out of Rows; if it were present, row indexes
            // and Rows.Count would no longer line up with _rxFrames.
            DgvRxFrame.AllowUserToAddRows = false;
            // 设置选择模式为行
            DgvRxFrame.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 添加列定义
            var columns = new DataGridViewColumn[]
            {
                //                  字段TAG         列名    宽度    只读
                Tools.CreateIndexColumn(),       //序号
                Tools.CreateTextBoxColumn("colMsgName", "报文名", 160, false),
                Tools.CreateTextBoxColumn("colFrameID", "帧ID", 100, false),
                Tools.CreateComboColumn("colOriginalType", "帧类型", 100,new string[] { "标准帧", "扩展帧" }),
                Tools.CreateButtonColumn("colAddData", "", "添加数据", 90),
                Tools.CreateButtonColumn("colDelete", "", "删除", 60)
            };

            // Column positions fix the rule keys in InitDgvValidationRule: colMsgName is 1 and
            // colFrameID is 2. Column names are what AddRxFrameToDgv, GetRxFrameFromRow and
            // Grid_CellContentClick look cells up by.
            DgvRxFrame.Columns.AddRange(columns);
            // 设置表格样式（通用方法）
            Tools.SetGridHeaderStyle(DgvRxFrame);
            // 调用通用表格设置方法
            SetupGridCommonSettings(DgvRxFrame);
        }

        /// <summary>
        /// 初始化接收帧数据配置表格
        /// </summary>
        private void InitializeDgvRxFrameData()
        {
            // 清空原有列（防止重复添加）
            DgvRxFrameData.Columns.Clear();
            // 关闭自动生成列
            DgvRxFrameData.AutoGenerateColumns = false;
            DgvRxFrameData.AllowUserToAddRows = false;
            // 设置选择模式为行
            DgvRxFrameData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            var columns = new DataGridViewColumn[]
            {
                Tools.CreateIndexColumn(),       //序号
                Tools.CreateTextBoxColumn("colVarName", "变量名", 160, false),
                Tools.CreateComboColumn("colOpUnit", "操作单元", 100,new string[] { "Bit", "Byte" }),
                Tools.CreateTextBoxColumn("colOpLength", "操作长度", 80, false),
                Tools.CreateTextBoxColumn("colOffset", "偏移量", 80, false),
                Tools.CreateComboColumn("colDataSource", "数据源", 120,new string[] { "Modbus", "固定数据" }),
                Tools.CreateTextBoxColumn("colDataValue", "数据值", 100, false),
                Tools.CreateComboColumn("colRegType", "寄存器类型", 140,new string[] { "保持寄存器", "输入寄存器" }),
                Tools.CreateComboColumn("colByteOrder", "Modbus字节序", 150,new string[] { "小端", "大端" }),
                Tools.CreateTextBoxColumn("colSlaveID", "从站号", 80, false),
                Tools.CreateTextBoxColumn("colModbusAddr", "Modbus地址", 100, false),
                Tools.CreateButtonColumn("colDelete", "", "删除", 60)
            };
            // Positions must match the DgvRxFrameData rule keys: 1 colVarName, 3 colOpLength, 4
            // colOffset, 6 colDataValue, 9 colSlaveID, 10 colModbusAddr. Inserting or reordering
            // columns moves those rules onto other columns.
            DgvRxFrameData.Columns.AddRange(columns);
            // 设置表格样式（通用方法）
            Tools.SetGridHeaderStyle(DgvRxFrameData);
            // 调用通用表格设置方法
            SetupGridCommonSettings(DgvRxFrameData);
        }

        /// <summary>
        /// 数据表格基本设置
        /// </summary>
        /// <param name="grid"></param>
        private void SetupGridCommonSettings(DataGridView grid)
        {
            // 添加行后自动刷新序号
            grid.RowsAdded += (sender, e) =>
            {
                // 更新所有行的序号（确保连续）
                for (int i = 0; i < grid.Rows.Count; i++)
                {
                    // RowsAdded fires on every Rows.Add, so each added row renumbers the whole
                    // grid. Removals do not raise it, which is why DeleteDgvRow renumbers on its
                    // own.
                    grid.Rows[i].Cells["colIndex"].Value = (i + 1).ToString();
                }
            };
            // Grid_CellBeginEdit also copies these selection colors into a cell's own style.
            grid.DefaultCellStyle.SelectionBackColor = Color.SkyBlue; // 淡蓝色
            grid.DefaultCellStyle.SelectionForeColor = Color.Black; // 黑字
            grid.RowTemplate.Height = 28;
            // 按键事件
            grid.CellContentClick += Grid_CellContentClick;
            // ComboBox下拉框架触发格式类型改变
            grid.EditingControlShowing += Grid_EditingControlShowing;
            // 单元格合法性验证事件
            grid.CellValidating += Grid_CellValidating;
            // 单元格值改变，设置验证判断内容
            grid.CellValidated += Grid_CellValidated;
            // 进入编辑模式接管背景色和字体色的显示
            grid.CellBeginEdit += Grid_CellBeginEdit;
        }
        #endregion

        #region 表格事件
        private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // Writes the selection colors into the cell's own Style, which persists after editing
            // ends, so the cell keeps them even when its row is no longer selected.
            grid[e.ColumnIndex, e.RowIndex].Style.BackColor = grid.DefaultCellStyle.SelectionBackColor;
            grid[e.ColumnIndex, e.RowIndex].Style.ForeColor = grid.DefaultCellStyle.SelectionForeColor;
        }

        /// <summary>
        /// 验证动态合法性
        /// </summary>
        private void Grid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            var grid = (DataGridView)sender;
            // Runs after Grid_CellValidating lets focus leave the cell, so the value read here is
            // the committed one. Validation runs whenever a cell loses focus, edited or not, so a
            // passing rule column refreshes the model even without a change.
            var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            string GridName = grid.Name;
            if (ValidationRules.TryGetValue(GridName, out Dictionary<int, ValidationRule> dic)
               && dic.TryGetValue(e.ColumnIndex, out ValidationRule rule)
               && rule.Formatter != null)
            {
                object currentValue = cell.Value;
                // The formatter reshapes the committed value; the cell is written only when the
                // result is non-null and differs, so an unchanged value is not reassigned.
                object formattedValue = rule.Formatter(currentValue);

                if (formattedValue != null && !formattedValue.Equals(currentValue))
                {
                    cell.Value = formattedValue;
                }
            }

            // A non-empty ErrorText, set by Grid_CellValidating on failure, blocks the model
            // update.
            if (!string.IsNullOrEmpty(cell.ErrorText))
            {
                Console.WriteLine($"{grid.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 存在错误 无法更新数据");
            }
            // 更新数据
            else if (IsVerify)
            {
                // IsVerify is true only when Grid_CellValidating passed a rule or the column is a
                // combo column.
                RefreshData(grid.Name, e.RowIndex);
                Console.WriteLine($"{grid.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 更新数据");
            }
            else
            {
                Console.WriteLine($"{grid.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 不需要更新数据");
            }
            // Reset so the next cell must pass Grid_CellValidating again before it can update the
            // model; EndEdit then commits any pending edit.
            IsVerify = false;
            grid.EndEdit();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshData(string DgvName, int RowIndex)
        {
            // Both cases index _rxFrames by RxSelectIndex, the row last selected in DgvRxFrame,
            // not by RowIndex. At its starting value of -1 the list indexer throws.
            switch (DgvName)
            {
                //刷新接收帧表格
                case "DgvRxFrame":
                    // 接收帧数据更新
                    _rxFrames[RxSelectIndex] = GetRxFrameFromRow(DgvRxFrame.Rows[RowIndex]);
                    // GetRxFrameFromRow builds a new RxFrame but takes Data from the row Tag, so
                    // the frame's data list survives the replacement.
                    break;
                //刷新接收帧数据表格
                case "DgvRxFrameData":
                    // 接收帧数据更新
                    _rxFrames[RxSelectIndex].Data[RowIndex] = GetBasicDataTypeFromRow(DgvRxFrameData.Rows[RowIndex]);
                    // Assumes data-grid row RowIndex holds Data[RowIndex] of the selected frame,
                    // which is the order DgvRxFrame_SelectionChanged fills it in.
                    break;
            }
        }

        /// <summary>
        /// 验证单元格内容的合法性
        /// </summary>
        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // 判定是否需要运行后续代码
            if (!allowCellValueChanged || e.ColumnIndex < 1 || e.RowIndex < 0) return;
            // The early return above skips rows being filled by code, the index column 0 and
            // header cells.
            DataGridView grid = sender as DataGridView;
            if (grid == null) return;
            var column = grid.Columns[e.ColumnIndex];

            // Button columns hold no editable value.
            if (column is DataGridViewButtonColumn) return;
            //ComboBox需要在后续代码使用EndEdit()函数
            if (column is DataGridViewComboBoxColumn)
            {
                // Combo columns always mark the edit for a model update, even without a rule; the
                // GetXFromRow methods read their item text back.
                IsVerify = true;
            }

            if (ValidationRules.TryGetValue(grid.Name, out Dictionary<int, ValidationRule> dic)
                && dic.TryGetValue(e.ColumnIndex, out ValidationRule rule))
            {
                // The validator sees e.FormattedValue, the pending text, before it reaches
                // cell.Value.
                var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

                // 使用规则自带的验证方法
                if (!rule.Validator(e.FormattedValue))
                {
                    // Cancels without setting IsVerify, so a failed value is not written to the
                    // model and stays in the cell until corrected.
                    cell.ErrorText = rule.ErrorMessage;
                    e.Cancel = true;
                    return;
                }
                // Passing clears any error left by an earlier failed attempt.
                cell.ErrorText = string.Empty;
                IsVerify = true;
            }
        }

        private void Grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            HandleComboBoxDropDown(e);
        }

        private void HandleComboBoxDropDown(DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses its editing control across edits, so removing the handler before
            // adding it keeps at most one DropDown subscription.
            if (e.Control is DataGridViewComboBoxEditingControl comboBox)
            {
                comboBox.DropDown -= ComboBox_DropDown;
                comboBox.DropDown += ComboBox_DropDown;
            }
        }

        /// <summary>
        /// 处理下拉菜单选择对应变化
        /// </summary>
        private void ComboBox_DropDown(object sender, EventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // Moves focus to the combo box when its list opens.
                comboBox.Focus();
            }
        }

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have a row index of -1.
            if (e.RowIndex < 0) return;
            DataGridView grid = (DataGridView)sender;
            try
            {
                // 添加数据
                if (grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn &&
                    grid.Columns[e.ColumnIndex].Name == "colAddData")
                {
                    BasicDataType data = new BasicDataType("var", EnumUnitType.Byte, 2, 0, EnumDataSource.Modbus,
                        25, EnumRegisterType.HoldingRegister, EnumByteOrder.BigEndian, 1, 100u);

                    // The entry goes into the clicked frame's Tag list, but the new row is
                    // appended to DgvRxFrameData, which shows whichever frame is selected.
                    if (grid.Rows[e.RowIndex].Tag is List<BasicDataType> basicData)
                    {
                        basicData.Add(data);
                    }

                    AddDgvRow(DgvRxFrameData, data);
                }
                // 删除数据
                else if (grid.Columns[e.ColumnIndex] is DataGridViewButtonColumn &&
                    grid.Columns[e.ColumnIndex].Name == "colDelete")
                {
                    // The grid row is removed and renumbered first; the matching list entry is
                    // then removed at the same index, so the two stay aligned.
                    if (!DeleteDgvRow(grid, e.RowIndex)) return;
                    switch (grid.Name)
                    {
                        case "DgvRxFrame":
                            _rxFrames.RemoveAt(e.RowIndex);
                            break;
                        case "DgvRxFrameData":
                            // Data rows belong to the selected frame. SelectedRows[0] throws if no
                            // frame row is selected, and the catch below handles it.
                            _rxFrames[DgvRxFrame.SelectedRows[0].Index].Data.RemoveAt(e.RowIndex);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // 表格与接收帧列表不一致时按列表重建表格
                Console.WriteLine($"添加/删除数据错误: {ex.Message}");
                // Rows are cleared first so the rebuilt rows take indexes 0 to Count-1 in list
                // order; RxSelectIndex is not changed here.
                DgvRxFrame.Rows.Clear();
                _rxFrames.ForEach(frame => AddRxFrameToDgv(DgvRxFrame, frame));
            }
        }

        #endregion

        private bool DeleteDgvRow(DataGridView Dgv, int rowIndex)
        {
            // Modal prompt: only Yes removes the row and returns true, so callers skip the model
            // update on No.
            var result = MessageBox.Show("是否确定删除这条数据？", "确认删除", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            if (result == DialogResult.Yes)
            {
                Dgv.Rows.RemoveAt(rowIndex);
                // Removal does not raise RowsAdded, so numbering is redone here.
                for (int i = 0; i < Dgv.Rows.Count; i++)
                {
                    Dgv.Rows[i].Cells["colIndex"].Value = (i + 1).ToString();
                }
                return true;
            }
            return false;
        }

        private RxFrame GetRxFrameFromRow(DataGridViewRow row)
        {
            // Every cell read below must hold a value, because a null Value makes ToString throw.
            if (row == null) return null;
            // The frame ID text has 0x stripped and is parsed as base 16, e.g. 0x4D2 gives 1234.
            // Any frame type text other than 标准帧 gives Extend.
            return new RxFrame
            {
                // 报文名
                MessageName = row.Cells["colMsgName"].Value.ToString(),
                // 帧ID
                FrameId = Convert.ToUInt32(row.Cells["colFrameID"].Value.ToString().Replace("0x", ""), 16),
                // 帧类型
                FrameType = row.Cells["colOriginalType"].Value.ToString() == "标准帧" ?
                            EnumFrameFormat.Standard : EnumFrameFormat.Extend,
                // 数据列表
                Data = row.Tag as List<BasicDataType>
            };
        }

        /// <summary>
        /// Reverses AddDgvRow by reading back each cell's display text, so the combo texts and the
        /// 0x hex form written there must match what is parsed here. The Modbus address is parsed
        /// as decimal into a uint.
        /// </summary>
        private BasicDataType GetBasicDataTypeFromRow(DataGridViewRow row)
        {
            if (row == null) return null;
            // Combo text is matched exactly; any other text falls to the else branch, e.g. any
            // unit but "Byte" becomes Bit. Convert.ToByte throws on text that is not a number from
            // 0 to 255; the data value is read as hex.
            return new BasicDataType
            {
                // 接收数据变量名
                VariableName = row.Cells["colVarName"].Value.ToString(),
                // 操作单元单位 Bit／Byte
                OperationUnit = row.Cells["colOpUnit"].Value.ToString() == "Byte" ? EnumUnitType.Byte : EnumUnitType.Bit,
                // 操作单元长度
                OperationLength = Convert.ToByte(row.Cells["colOpLength"].Value),
                // 操作长度单位的偏移量
                Offset = Convert.ToByte(row.Cells["colOffset"].Value),
                // 数据源 Modbus - 接收到数据变化后更新，仅仅用于调试 / 固定数据 - 则忽略接收到的报文该变量数据，始终赋予一个固定值
                DataSource = row.Cells["colDataSource"].Value.ToString() == "固定数据" ? EnumDataSource.FixedData : EnumDataSource.Modbus,
                // 数据值 0~255（十六进制）
                DataValue = Convert.ToByte(row.Cells["colDataValue"].Value.ToString().Replace("0x", ""), 16),
                // 寄存器类型 保持寄存器／输入寄存器
                RegisterType = row.Cells["colRegType"].Value.ToString() == "输入寄存器" ? EnumRegisterType.InputRegister : EnumRegisterType.HoldingRegister,
                // 数据类型 - Modbus字节序 大端模式、小端模式
                Endianness = row.Cells["colByteOrder"].Value.ToString() == "大端" ? EnumByteOrder.BigEndian : EnumByteOrder.LittleEndian,
                // Modbus从站号
                SlaveId = Convert.ToByte(row.Cells["colSlaveID"].Value),
                // Modbus地址
                ModbusAddress = Convert.ToUInt32(row.Cells["colModbusAddr"].Value),
            };
        }
    }
}
