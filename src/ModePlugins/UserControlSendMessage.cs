/*
 * Edits a list of CAN transmit frames in two grids. The upper DgvTxFrame holds one row per
 * TxFrame, and the lower DgvTxFrameData shows the data variables of the selected frame. Rows hold
 * display text such as Chinese labels and "0x" hex strings, and each frame row's Tag holds the
 * same list object as that frame's Data. After an edit, CellValidating checks the text against
 * ValidationRules, which are keyed by grid Name and column index, and sets IsVerify. CellValidated
 * then formats the cell and, if IsVerify is set and the cell has no error, parses the row back
 * into _txFrames through RefreshData. Row position is used as the list index throughout, so grid
 * rows and list entries must be added and removed together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PlcConfigurationTool.ModePlugins
{
    public class UserControlSendMessage : UserControl
    {
        // 发送选项卡发送数据帧配置表
        public List<TxFrame> TxFrames
        {
            // Returns the live list; edits made through the grids change it in place.
            get => _txFrames;
            // Assigning only swaps the list reference; DgvTxFrame rows are created only through
            // AddTxFrameToDgv.
            set => _txFrames = value;
        }
       
        // 验证规则字典
        private readonly Dictionary<string, Dictionary<int, ValidationRule>> ValidationRules
            = new Dictionary<string, Dictionary<int, ValidationRule>>();

        /// <summary>
        /// Stays -1 until DgvTxFrame has a selected row; RefreshData uses it as the _txFrames index
        /// for edits in either grid.
        /// </summary>
        private int TxSelectIndex = -1; // 发送选项卡的索引
        private List<TxFrame> _txFrames = new List<TxFrame>(); // 发送选项卡发送数据帧配置表
        /// <summary>
        /// Despite its text, this flag is read only by Grid_CellValidating, which returns at once
        /// while it is false; AddDgvRow and AddTxFrameToDgv clear it while they write cells in
        /// code.
        /// </summary>
        private bool allowCellValueChanged = true; // 标志位：控制 CellValueChanged 事件是否执行,主要是在dgv更新数据时，不重复触发数据更新事件
        /// <summary>
        /// Set true in Grid_CellValidating for combo columns or when a rule passes;
        /// Grid_CellValidated reads it and always resets it to false, so each write-back needs a
        /// fresh validation.
        /// </summary>
        private bool IsVerify;//用来标记是否需要验证

        private IContainer components;
        private SplitContainer SctTx;
        private TableLayoutPanel tableLayoutPanel2;
        private DataGridView DgvTxFrame;
        private Button BtnAddTx;
        private DataGridView DgvTxFrameData;



        public UserControlSendMessage()
        {
            // Must run first: the event bindings and column setup below dereference the controls
            // it creates.
            InitializeComponent();

            // 绑定事件
            BtnAddTx.Click += BtnAddTx_Click;
            DgvTxFrame.SelectionChanged += DgvTxFrame_SelectionChanged;

            // Rules are looked up by grid Name, and InitializeComponent sets those names.
            InitDgvValidationRule(); // 初始化DGV验证规则,这里可以自定义Formatter
            InitializeDgvTxFrame();
            InitializeDgvTxFrameData();
        }


        #region 发送选项卡的事件

        // 添加一条发送报文数据
        private void BtnAddTx_Click(object sender, EventArgs e)
        {
            // This empty list becomes both frame.Data and the new row's Tag, so "添加数据" clicks on
            // that row append to the frame's own list.
            var data = new List<BasicDataType>(); // 每个报文的数据变量列表

            // 创建一个示例 TxFrame
            TxFrame frame = new TxFrame(
                messageName: "发送报文数据",
                frameId: 0x4D2,
                frameType: EnumFrameFormat.Standard,
                isRemoteFrame: false,//数据帧
                canType: EnumCanType.CAN,//CAN类型
                dataLength: 1,
                triggerMode: EnumTriggerMode.PeriodicSend,
                triggerFrameId: 0x162E,
                _TriggerFrameType: EnumFrameFormat.Extend,
                periodTime: 1000,
                data
            );

            // Adding to the list before the grid keeps both in one order: with AllowUserToAddRows
            // off, Rows.Add appends at the end, so the new row index equals _txFrames.Count - 1.
            _txFrames.Add(frame);

            // 添加到 DataGridView 显示
            AddTxFrameToDgv(DgvTxFrame, frame);
        }

        // 选中发送报文，显示“发送报文数据”
        private void DgvTxFrame_SelectionChanged(object sender, EventArgs e)
        {
            // Cleared first so that the data grid stays empty when nothing is selected.
            DgvTxFrameData.Rows.Clear();
            if (DgvTxFrame.SelectedRows.Count > 0)
            {
                DataGridViewRow selectedRow = DgvTxFrame.SelectedRows[0];
                // The row index equals the frame's position in _txFrames, because both share one
                // order.
                // 时刻记录发送报文选项卡中发送数据列表的索引
                TxSelectIndex = selectedRow.Index;

                // Tag is the frame's Data list; a row without one shows no data rows.
                var DataList = selectedRow.Tag as List<BasicDataType>;
                if (DataList != null)
                {
                    foreach (var item in DataList)
                    {
                        // Data rows are added in list order, so a DgvTxFrameData row index equals
                        // the index into the selected frame's Data, which RefreshData and delete
                        // rely on.
                        AddDgvRow(DgvTxFrameData, item);
                    }
                }
            }
        }

        /// <summary>
        /// 添加一个发送数据元素
        /// </summary>
        /// <param name="Dgv"></param>
        /// <param name="data"></param>
        private void AddDgvRow(DataGridView Dgv, BasicDataType data)
        {
            // Keeps Grid_CellValidating from running rule checks while cells are filled in code.
            allowCellValueChanged = false;
            int newRowIndex = Dgv.Rows.Add();
            DataGridViewRow row = Dgv.Rows[newRowIndex];
            // One-based; the RowsAdded handler from SetupGridCommonSettings renumbers all rows as
            // well.
            row.Cells["colIndex"].Value = (newRowIndex + 1).ToString();
            row.Cells["colVarName"].Value = data.VariableName;

            // Any unit other than Byte is shown as "Bit"; these texts must match the combo items
            // exactly, and GetBasicDataTypeFromRow compares against them when reading back.
            row.Cells["colOpUnit"].Value = "Bit";
            if (data.OperationUnit == EnumUnitType.Byte)
            {
                row.Cells["colOpUnit"].Value = "Byte";
            }

            row.Cells["colOpLength"].Value = data.OperationLength.ToString();
            row.Cells["colOffset"].Value = data.Offset.ToString();

            row.Cells["colDataSource"].Value = "Modbus";
            if (data.DataSource == EnumDataSource.FixedData)
            {
                row.Cells["colDataSource"].Value = "固定数据";
            }

            // Uppercase hex without padding, for example a value of 25 shows as "0x19"; reading
            // back strips "0x" and parses base 16.
            row.Cells["colDataValue"].Value = "0x" + data.DataValue.ToString("X");

            row.Cells["colRegType"].Value = "保持寄存器";
            if (data.RegisterType == EnumRegisterType.InputRegister)
            {
                row.Cells["colRegType"].Value = "输入寄存器";
            }

            row.Cells["colByteOrder"].Value = "小端";
            if (data.Endianness == EnumByteOrder.BigEndian)
            {
                row.Cells["colByteOrder"].Value = "大端";
            }

            row.Cells["colSlaveID"].Value = data.SlaveId.ToString();
            row.Cells["colModbusAddr"].Value = data.ModbusAddress.ToString();
            // Restored only on normal return; an exception from a missing column name would leave
            // it false.
            allowCellValueChanged = true;

        }



        /// <summary>
        /// 添加一条发送报文数据
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="frame"></param>
        private void AddTxFrameToDgv(DataGridView dataGrid, TxFrame frame)
        {

            // Same guard as in AddDgvRow, so rows filled in code skip rule checks.
            allowCellValueChanged = false;
            int newRowIndex = dataGrid.Rows.Add();
            DataGridViewRow row = dataGrid.Rows[newRowIndex];
            row.Cells["colIndex"].Value = (newRowIndex + 1).ToString();
            row.Cells["colMsgName"].Value = frame.MessageName;
            // For example 0x4D2 is written as "0x4D2"; GetTxFrameFromRow strips "0x" and parses it
            // back as base 16.
            row.Cells["colFrameID"].Value = "0x" + frame.FrameId.ToString("X");

            string formatValue = "扩展帧";
            if (frame.FrameType == EnumFrameFormat.Standard)
            {
                formatValue = "标准帧";
            }
            row.Cells["colOriginalType"].Value = formatValue;


            row.Cells["colRemoteFrame"].Value = frame.IsRemoteFrame ? "远程帧" : "数据帧";
            // Starts from the enum name, so any value without a branch below is shown by its name.
            string canTypeValue = frame.CanType.ToString();
            if (frame.CanType == EnumCanType.CAN)
            {
                canTypeValue = "CAN";
            }
            else if (frame.CanType == EnumCanType.CANFD)
            {
                canTypeValue = "CANFD";
            }
            else if (frame.CanType == EnumCanType.CANFDAccelerated)
            {
                canTypeValue = "CANFD加速";
            }
            row.Cells["colCANType"].Value = canTypeValue; 

            // Written as decimal text, which must equal one of the colDataLength combo items, such
            // as "1" for the default frame.
            row.Cells["colDataLength"].Value = frame.DataLength.ToString();

            // Any mode without a case keeps its enum name.
            string triggerMode = frame.TriggerMode.ToString();
            switch (frame.TriggerMode)
            {
                case EnumTriggerMode.PeriodicSend:
                    triggerMode = "周期发送";
                    break;
                case EnumTriggerMode.ChangeSend:
                    triggerMode = "变化触发";
                    break;
                case EnumTriggerMode.SingleSend:
                    triggerMode = "单次发送";
                    break;
                case EnumTriggerMode.IDTrigger:
                    triggerMode = "帧ID触发";
                    break;
            }
            row.Cells["colTriggerMode"].Value = triggerMode;

            row.Cells["colTriggerID"].Value = "0x" + frame.TriggerFrameId.ToString("X");

            string triggerType = "扩展帧";
            if (frame.TriggerFrameType == EnumFrameFormat.Standard)
            {
                triggerType = "标准帧";
            }
            row.Cells["colTriggerType"].Value = triggerType;

            row.Cells["colCycleTime"].Value = frame.PeriodTime.ToString();

            // Shares the frame's list by reference, so changes through the Tag and through
            // _txFrames are the same change.
            row.Tag = frame.Data;
            allowCellValueChanged = true;
        }



        #endregion



        #region 验证规则

        /// <summary>
        /// 初始化DGV验证规则
        /// </summary>
        private void InitDgvValidationRule()
        {
            // DGVTxFrame发送数据帧配置表格验证规则
            ValidationRules["DgvTxFrame"] = new Dictionary<int, ValidationRule>
            {
                // 名称列验证
                {  1, Tools.NameRule(null)}, // 报文名称

                //16进制编辑
                {  2, Tools.RangeHexRule(0, 0x1FFFFFFF, Tools.FrameIdFormatter)}, // 帧ID
                { 8, Tools.RangeHexRule(0, 0x1FFFFFFF, Tools.FrameIdFormatter)}, // 触发帧ID
            
                // 10进制编辑
                {  10, Tools.RangeRule(1,   65_535,   Tools.NumberFormatter)}, // 周期时间
            };

            // DGVTxFrameData发送数据配置表格的验证规则
            ValidationRules["DgvTxFrameData"] = new Dictionary<int, ValidationRule>
            {
                // 名称列验证
                {1, Tools.NameRule(null)}, // 变量名称
            
                // 数字范围验证
                {3, Tools.RangeRule(1,  8, Tools.NumberFormatter)}, // 操作长度
                {4, Tools.RangeRule(0, 63,  Tools.NumberFormatter)}, // 偏移量
                {6, Tools.RangeHexRule(0, 0xFF, Tools.FrameIdFormatter)}, // 数据值
                {9, Tools.RangeRule(1, 255, Tools.NumberFormatter)}, // 从站号
                {10, Tools.RangeRule(1, 0xFFFD, Tools.NumberFormatter)}, // Modbus地址
            };
        }

        #endregion

        


        #region 数据更新


        /// <summary>
        /// 数据更新
        /// </summary>
        /// <param name="DgvName"></param>
        /// <param name="RowIndex"></param>
        private void RefreshData(string DgvName, int RowIndex)
        {
            // The names are the control Names set in InitializeComponent; any other name writes
            // nothing.
            switch (DgvName)
            {
                case "DgvTxFrame":
                    // The frame is rebuilt from the grid row and written back at TxSelectIndex.
                    // This relies on DgvTxFrame rows and _txFrames sharing one order: adding
                    // appends to both, and deleting removes the same index from both.
                    _txFrames[TxSelectIndex] = GetTxFrameFromRow(DgvTxFrame.Rows[RowIndex]);
                    break;
                case "DgvTxFrameData":
                    // Replaces the element in the list that is also the selected frame row's Tag,
                    // at the same index as the data row.
                    _txFrames[TxSelectIndex].Data[RowIndex] = GetBasicDataTypeFromRow(DgvTxFrameData.Rows[RowIndex]);
                    break;
            }

        }
        
        private TxFrame GetTxFrameFromRow(DataGridViewRow row)
        {
            // Returns null only for a null row; a null cell Value makes the .ToString() calls
            // below throw.
            if (row == null) return null;

            // "CAN" and "CANFD" parse directly by enum name; "CANFD加速" fails TryParse and is
            // mapped by the conditional, with any other text falling to CAN.
            string canText = row.Cells["colCANType"].Value.ToString();
            string triggerText = row.Cells["colTriggerMode"].Value.ToString();

            // Data takes row.Tag, so the rebuilt frame keeps the same Data list object instead of
            // a copy.
            return new TxFrame
            {
                MessageName = row.Cells["colMsgName"].Value.ToString(),
                FrameId = Convert.ToUInt32(row.Cells["colFrameID"].Value.ToString().Replace("0x", ""), 16),
                FrameType = row.Cells["colOriginalType"].Value.ToString() == "标准帧" ? EnumFrameFormat.Standard : EnumFrameFormat.Extend,
                IsRemoteFrame = row.Cells["colRemoteFrame"].Value.ToString() == "远程帧",
                CanType = Enum.TryParse(canText, out EnumCanType can) ? can : (canText == "CANFD加速" ? EnumCanType.CANFDAccelerated : EnumCanType.CAN),
                DataLength = Convert.ToUInt32(row.Cells["colDataLength"].Value),
                TriggerMode = Enum.TryParse(triggerText, out EnumTriggerMode trigger) ? trigger : ParseTriggerMode(triggerText),
                TriggerFrameId = Convert.ToUInt32(row.Cells["colTriggerID"].Value.ToString().Replace("0x", ""), 16),
                TriggerFrameType = row.Cells["colTriggerType"].Value.ToString() == "标准帧" ? EnumFrameFormat.Standard : EnumFrameFormat.Extend,
                PeriodTime = Convert.ToUInt32(row.Cells["colCycleTime"].Value),
                Data = row.Tag as List<BasicDataType>
            };
        }

        // 将表格中显示的触发模式文本转换为枚举
        private static EnumTriggerMode ParseTriggerMode(string text)
        {
            // Grid text is Chinese, so Enum.TryParse in GetTxFrameFromRow fails and lands here;
            // "周期发送" and any unknown text both give PeriodicSend.
            switch (text)
            {
                case "变化触发":
                    return EnumTriggerMode.ChangeSend;
                case "单次发送":
                    return EnumTriggerMode.SingleSend;
                case "帧ID触发":
                    return EnumTriggerMode.IDTrigger;
                default:
                    return EnumTriggerMode.PeriodicSend;
            }
        }

        /// <summary>
        /// Each cell is read back through the same texts AddDgvRow writes. Convert.ToByte throws
        /// for values above 255; the data value is read as hex.
        /// </summary>
        private BasicDataType GetBasicDataTypeFromRow(DataGridViewRow row)
        {
            // Null only for a null row; a null cell Value throws on .ToString().
            if (row == null) return null;

            // For example "0x19" in colDataValue becomes 25 and "100" in colModbusAddr becomes
            // 100.
            return new BasicDataType
            {
                VariableName = row.Cells["colVarName"].Value.ToString(),
                OperationUnit = row.Cells["colOpUnit"].Value.ToString() == "Byte" ? EnumUnitType.Byte : EnumUnitType.Bit,
                OperationLength = Convert.ToByte(row.Cells["colOpLength"].Value),
                Offset = Convert.ToByte(row.Cells["colOffset"].Value),
                DataSource = row.Cells["colDataSource"].Value.ToString() == "固定数据" ? EnumDataSource.FixedData : EnumDataSource.Modbus,
                DataValue = Convert.ToByte(row.Cells["colDataValue"].Value.ToString().Replace("0x", ""), 16),
                RegisterType = row.Cells["colRegType"].Value.ToString() == "输入寄存器" ? EnumRegisterType.InputRegister : EnumRegisterType.HoldingRegister,
                Endianness = row.Cells["colByteOrder"].Value.ToString() == "大端" ? EnumByteOrder.BigEndian : EnumByteOrder.LittleEndian,
                SlaveId = Convert.ToByte(row.Cells["colSlaveID"].Value),
                ModbusAddress = Convert.ToUInt32(row.Cells["colModbusAddr"].Value)
            };
        }



        #endregion


        #region 预载入设置
        /// <summary>
        /// 配置发送数据帧配置表
        /// </summary>
        private void InitializeDgvTxFrame()
        {
            // Clearing first means a second call rebuilds the columns rather than adding a
            // duplicate set.
            DgvTxFrame.Columns.Clear();
            // With no placeholder new-row, the grid row count equals the number of frames, which
            // the index sharing relies on.
            DgvTxFrame.AllowUserToAddRows = false;
            DgvTxFrame.AutoGenerateColumns = false;
            DgvTxFrame.AllowUserToOrderColumns = false;

            // Data length choices; the numbers above 8 follow the CAN FD payload sizes.
            string[] values = {
                                "0", "1", "2", "3", "4", "5", "6", "7",
                                "8", "12", "16", "20", "24", "32", "48", "64"
                          };

            // Position in this array is the column index used as the key in ValidationRules and
            // seen as e.ColumnIndex, so inserting or moving a column shifts the rule keys.
            DataGridViewColumn[] columns = {
                Tools.CreateIndexColumn(),
                Tools.CreateTextBoxColumn("colMsgName","报文名",160),
                Tools.CreateTextBoxColumn("colFrameID","帧ID",100),
                Tools.CreateComboColumn("colOriginalType","帧类型",100,new string[]{"标准帧", "扩展帧" }),
                Tools.CreateComboColumn("colRemoteFrame","远程帧",100,new string[]{"数据帧", "远程帧" }),
                Tools.CreateComboColumn("colCANType","CAN类型",120,new string[]{ "CAN", "CANFD","CANFD加速" }),
                Tools.CreateComboColumn("colDataLength","数据长度",80, values),
                Tools.CreateComboColumn("colTriggerMode","触发模式",120,new string[]{"周期发送","变化触发", "单次发送", "帧ID触发" }),
                Tools.CreateTextBoxColumn("colTriggerID","触发帧ID",100),
                Tools.CreateComboColumn("colTriggerType","触发帧类型",100,new string[]{"标准帧", "扩展帧" }),
                Tools.CreateTextBoxColumn("colCycleTime","周期时间(ms)",120),
                Tools.CreateButtonColumn("colAddData","", "添加数据", 90),
                Tools.CreateButtonColumn("colDelete","", "删除", 60)
            };

            // Columns get indexes here in array order, so colIndex is 0 and the rule-checked text
            // columns are 1, 2, 8 and 10.
            DgvTxFrame.Columns.AddRange(columns);
            Tools.SetGridHeaderStyle(DgvTxFrame); // 设置表头
            // Wires the shared handlers; a second call would subscribe them twice.
            SetupGridCommonSettings(DgvTxFrame); // 绑定事件
        }

        /// <summary>
        /// 配置发送数据配置表
        /// </summary>
        private void InitializeDgvTxFrameData()
        {
            // Clearing first means a second call rebuilds the columns rather than adding a
            // duplicate set.
            DgvTxFrameData.Columns.Clear();
            DgvTxFrameData.AllowUserToAddRows = false;
            DgvTxFrameData.AutoGenerateColumns = false;
            DgvTxFrameData.AllowUserToOrderColumns = false;

            // Positions must match ValidationRules["DgvTxFrameData"]: 1, 3, 4, 6, 9 and 10 are the
            // checked text columns, and the other editable ones are combo columns.
            DataGridViewColumn[] columns = {
                 Tools.CreateIndexColumn(),
                Tools.CreateTextBoxColumn("colVarName","变量名",160),
                Tools.CreateComboColumn("colOpUnit","操作单元",100,new string[]{"Bit", "Byte" }),
                Tools.CreateTextBoxColumn("colOpLength","操作长度",80),
                Tools.CreateTextBoxColumn("colOffset","偏移量",80),
                Tools.CreateComboColumn("colDataSource","数据源",120,new string[]{"Modbus", "固定数据" }),
                Tools.CreateTextBoxColumn("colDataValue","数据值",100),
                Tools.CreateComboColumn("colRegType","寄存器类型",140,new string[]{"保持寄存器", "输入寄存器" }),
                Tools.CreateComboColumn("colByteOrder","Modbus字节序",150,new string[]{"小端", "大端" }),
                Tools.CreateTextBoxColumn("colSlaveID","从站号",80),
                Tools.CreateTextBoxColumn("colModbusAddr","Modbus地址",100),
                Tools.CreateButtonColumn("colDelete","", "删除", 60)
            };

            // After this, colIndex is column 0, which Grid_CellValidating skips.
            DgvTxFrameData.Columns.AddRange(columns);
            Tools.SetGridHeaderStyle(DgvTxFrameData); // 设置表头
            SetupGridCommonSettings(DgvTxFrameData); // 绑定事件
        }

        /// <summary>
        /// 配置dgv公共属性
        /// </summary>
        /// <param name="grid"></param>
        private void SetupGridCommonSettings(DataGridView grid)
        {
            // Renumbers every row on each add, which also covers rows rebuilt after a failed add
            // or delete.
            grid.RowsAdded += (sender, e) =>
            {
                for (int i = 0; i < grid.Rows.Count; i++)
                    grid.Rows[i].Cells["colIndex"].Value = (i + 1).ToString();
            };

            grid.DefaultCellStyle.SelectionBackColor = Color.SkyBlue;
            grid.DefaultCellStyle.SelectionForeColor = Color.Black;
            // Rows added later use 28 pixels, not the 23 set in InitializeComponent.
            grid.RowTemplate.Height = 28;

            // Both grids share these handlers, which tell them apart by the sender's Name.
            grid.CellContentClick += Grid_CellContentClick;
            grid.EditingControlShowing += Grid_EditingControlShowing;
            grid.CellValidating += Grid_CellValidating;
            grid.CellValidated += Grid_CellValidated;
            grid.CellBeginEdit += Grid_CellBeginEdit;
        }

        #endregion




        #region （dgv）单元格编辑事件
        private void Grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The colors are set on the cell's own Style, so they stay on that cell after editing
            // ends.
            DataGridView dgv = (DataGridView)sender;
            // 编辑时恢复默认选择颜色
            var cell = dgv[e.ColumnIndex, e.RowIndex];
            cell.Style.BackColor = dgv.DefaultCellStyle.SelectionBackColor;
            cell.Style.ForeColor = dgv.DefaultCellStyle.SelectionForeColor;
        }


        private void Grid_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // 获取当前 DataGridView 和单元格对象
            var dgv = (DataGridView)sender;
            // Runs for both grids; the rule lookup below is keyed by this grid's Name.
            var cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];

            // 缓存当前 DataGridView 的名称，确保在遍历规则时使用相同的名称
            string currentDgvName = dgv.Name;

            // 检查当前 DataGridView 是否定义了验证规则，并且当前单元格索引是否也有定义的验证规则
            if (ValidationRules.TryGetValue(currentDgvName, out var dgvRules) &&
                dgvRules.TryGetValue(e.ColumnIndex, out var rule))
            {
                // 应用格式化方法（如果规则中定义了 Formatter）
                if (rule.Formatter != null)
                {
                    // 缓存原始值，避免因格式化而覆盖单元格的值
                    object originalValue = cell.Value;
                    // 应用格式化方法
                    object formattedValue = rule.Formatter(originalValue);

                    // 检查格式化后的值是否与原始值不同
                    if (formattedValue != null && !formattedValue.Equals(originalValue))
                    {
                        // 更新单元格的值
                        cell.Value = formattedValue;
                    }
                }
            }

            // A failing validator sets ErrorText and cancels, so the edited value stays in the
            // cell until corrected, and a non-empty ErrorText here keeps it out of _txFrames.
            if (!string.IsNullOrEmpty(cell.ErrorText))
            {
                // Logs only; nothing is written to _txFrames for this cell.
                Console.WriteLine($"{dgv.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 存在错误 无法更新数据");
            }
            else
            {
                // Reached when the cell's column is neither a combo column nor covered by a
                // passing rule.
                if(IsVerify == false)
                {
                    Console.WriteLine($"{dgv.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 不需要更新数据");
                }
                else
                {
                    //数据更新
                    RefreshData(dgv.Name, e.RowIndex);
                    Console.WriteLine($"{dgv.Name}单元格 [{e.RowIndex}, {e.ColumnIndex}] 更新数据");
                }
            }
            // Reset in every branch so the next cell starts unverified.
            IsVerify = false;
            // 结束编辑，强制提交当前单元格的值
            dgv.EndEdit();
        }

        private void Grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // 跳过空行和标题行的验证
            if (!allowCellValueChanged || e.ColumnIndex < 1 || e.RowIndex < 0) return;

            // The sender is one of the two grids, since these handlers are wired only through
            // SetupGridCommonSettings.
            var dgv = sender as DataGridView;
            if (dgv == null) return;

            // 获取当前列对象
            var column = dgv.Columns[e.ColumnIndex];

            // 忽略按钮列的验证
            if (column is DataGridViewButtonColumn) return;



            // 检查是否是ComboBox列
            if (column is DataGridViewComboBoxColumn)
            {
                // Combo columns have no rule entries, so this is the only way their edits reach
                // RefreshData.
                IsVerify = true;
            }


            // 来自verificationRules
            // 检查当前DataGridView及列是否有验证规则
            if (ValidationRules.TryGetValue(dgv.Name, out var dgvRules) &&
                dgvRules.TryGetValue(e.ColumnIndex, out var rule))
            {
                // The rule receives e.FormattedValue, the text being committed, not the old cell
                // Value.
                var cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];

                // 执行验证逻辑
                if (!rule.Validator(e.FormattedValue))
                {
                    // 设置错误信息并取消事件
                    cell.ErrorText = rule.ErrorMessage;
                    // Cancelling keeps the current cell in place until a value passes.
                    e.Cancel = true;
                    return;
                }
                else
                {
                    // Clearing here lets Grid_CellValidated see an empty ErrorText and write the
                    // value back.
                    cell.ErrorText = string.Empty; // 清除错误信息
                    IsVerify = true;
                }
            }
        }

        /// <summary>
        /// Fires each time a cell's editing control is shown.
        /// </summary>
        private void Grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            HandleComboBoxDropDown(e);
        }

        // 处理ComboBox的DropDown事件
        private void HandleComboBoxDropDown(DataGridViewEditingControlShowingEventArgs e)
        {
            // Only combo editing controls get the DropDown handler.
            if (e.Control is DataGridViewComboBoxEditingControl combo)
            {
                // The grid reuses its editing control across cells, so removing before adding
                // keeps a single subscription.
                combo.DropDown -= ComboBox_DropDown; // 避免重复绑定
                combo.DropDown += ComboBox_DropDown;
            }
        }
        private void ComboBox_DropDown(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            // Tolerates a sender that is not a ComboBox.
            comboBox?.Focus(); // 确保获得焦点保持高亮状态
        }

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the header row are ignored.
            if (e.RowIndex < 0) return;
            var dgv = (DataGridView)sender;

            // Any exception below leads to rebuilding DgvTxFrame from _txFrames.
            try
            {
                // 添加发送数据元素
                if (dgv.Columns[e.ColumnIndex] is DataGridViewButtonColumn && dgv.Columns[e.ColumnIndex].Name == "colAddData")
                {
                    // A fixed default variable; the user edits it in the data grid afterwards.
                    BasicDataType data = new BasicDataType("var", EnumUnitType.Bit, 2, 0,
                        EnumDataSource.Modbus, 25, EnumRegisterType.HoldingRegister, EnumByteOrder.BigEndian, 1, 100);

                    // 记录选中添加的Dgv中发送数据列表
                    var OperateDataList = dgv.Rows[e.RowIndex].Tag as List<BasicDataType>;
                    // Only DgvTxFrame has colAddData, so this Tag is a frame's Data list; without
                    // one, the row is added to the grid but to no list.
                    if (OperateDataList != null)
                    {
                        OperateDataList.Add(data);
                    }

                    // 添加一个
                    AddDgvRow(DgvTxFrameData, data);
                }
                // 删除
                else if (dgv.Columns[e.ColumnIndex] is DataGridViewButtonColumn && dgv.Columns[e.ColumnIndex].Name == "colDelete")
                {
                    // On "No" nothing is removed from the grid or the lists.
                    if (!DeleteDgvRow(dgv, e.RowIndex)) return;

                    //创建一个switch处理器
                    switch (dgv.Name)
                    {
                        // e.RowIndex was read before removal and, with the shared order, is also
                        // the frame's index in _txFrames.
                        case "DgvTxFrame":
                            // 删除Dgv中选中的数据（该数据为DataGridView记录到的索引，非DataGridView中的数据）
                            _txFrames.RemoveAt(e.RowIndex);
                            break;
                        case "DgvTxFrameData":
                            // Uses the selected frame row, whose Data list the data grid rows
                            // mirror by index.
                            _txFrames[DgvTxFrame.SelectedRows[0].Index].Data.RemoveAt(e.RowIndex);
                            break;
                        default:
                            // 处理默认情况
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // 表格与发送报文列表不一致时按列表重建表格
                Console.WriteLine($"添加/删除数据错误: {ex.Message}");
                // Only the frame grid is rebuilt from _txFrames; the data grid is left as it was.
                DgvTxFrame.Rows.Clear();
                // Rows are re-added in list order, which restores the shared index order.
                _txFrames.ForEach(frame => AddTxFrameToDgv(DgvTxFrame, frame));
            }
        }

        /// <summary>
        /// 删除dgv中选中的数据
        /// </summary>
        /// <param name="Dgv"></param>
        /// <param name="rowIndex"></param>
        /// <returns>是否已删除</returns>
        private bool DeleteDgvRow(DataGridView Dgv, int rowIndex)
        {
            // Modal; deletion goes ahead only on Yes.
            var result = MessageBox.Show("是否确定删除这条数据？", "确认删除", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (result == DialogResult.Yes)
            {
                // Removes only the grid row; the caller removes the matching list entry.
                Dgv.Rows.RemoveAt(rowIndex);
                // 更新序号
                for (int i = 0; i < Dgv.Rows.Count; i++)
                    Dgv.Rows[i].Cells["colIndex"].Value = (i + 1).ToString();
                // The caller removes from _txFrames only after this returns true.
                return true;
            }
            return false;
        }
        #endregion


        #region 组件设计器生成的代码

        /// <summary>
        /// Standard designer disposal; it disposes components only when that container is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a horizontal split: the top panel holds the add button in a 32-pixel row above
        /// DgvTxFrame, and the bottom panel holds DgvTxFrameData. The Name values set here are the
        /// keys used by ValidationRules and by the name switches in RefreshData and
        /// Grid_CellContentClick, so renaming a grid breaks those lookups.
        /// </summary>
        private void InitializeComponent()
        {
            this.SctTx = new SplitContainer();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.DgvTxFrame = new DataGridView();
            this.BtnAddTx = new Button();
            this.DgvTxFrameData = new DataGridView();
            ((ISupportInitialize)(this.SctTx)).BeginInit();
            this.SctTx.Panel1.SuspendLayout();
            this.SctTx.Panel2.SuspendLayout();
            this.SctTx.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this.DgvTxFrame)).BeginInit();
            ((ISupportInitialize)(this.DgvTxFrameData)).BeginInit();
            this.SuspendLayout();
            // 
            // SctTx
            // 
            this.SctTx.BackColor = SystemColors.Control;
            this.SctTx.Dock = DockStyle.Fill;
            this.SctTx.Location = new Point(0, 0);
            this.SctTx.Margin = new Padding(4, 5, 4, 5);
            this.SctTx.Name = "SctTx";
            this.SctTx.Orientation = Orientation.Horizontal;
            // 
            // SctTx.Panel1
            // 
            this.SctTx.Panel1.AutoScroll = true;
            this.SctTx.Panel1.BackColor = Color.Transparent;
            this.SctTx.Panel1.Controls.Add(this.tableLayoutPanel2);
            // 
            // SctTx.Panel2
            // 
            this.SctTx.Panel2.AutoScroll = true;
            this.SctTx.Panel2.BackColor = Color.Transparent;
            this.SctTx.Panel2.Controls.Add(this.DgvTxFrameData);
            this.SctTx.Size = new Size(629, 388);
            this.SctTx.SplitterDistance = 183;
            this.SctTx.SplitterWidth = 7;
            this.SctTx.TabIndex = 1;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.DgvTxFrame, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.BtnAddTx, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(629, 183);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // DgvTxFrame
            // 
            this.DgvTxFrame.AllowUserToAddRows = false;
            this.DgvTxFrame.AllowUserToDeleteRows = false;
            this.DgvTxFrame.AllowUserToResizeColumns = false;
            this.DgvTxFrame.AllowUserToResizeRows = false;
            this.DgvTxFrame.BackgroundColor = SystemColors.Window;
            this.DgvTxFrame.BorderStyle = BorderStyle.None;
            this.DgvTxFrame.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvTxFrame.Dock = DockStyle.Fill;
            this.DgvTxFrame.EditMode = DataGridViewEditMode.EditOnEnter;
            this.DgvTxFrame.Location = new Point(0, 32);
            this.DgvTxFrame.Margin = new Padding(0);
            this.DgvTxFrame.MultiSelect = false;
            this.DgvTxFrame.Name = "DgvTxFrame";
            this.DgvTxFrame.RowHeadersVisible = false;
            this.DgvTxFrame.RowTemplate.Height = 23;
            this.DgvTxFrame.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DgvTxFrame.Size = new Size(629, 151);
            this.DgvTxFrame.TabIndex = 0;
            // 
            // BtnAddTx
            // 
            this.BtnAddTx.Location = new Point(0, 0);
            this.BtnAddTx.Margin = new Padding(0);
            this.BtnAddTx.Name = "BtnAddTx";
            this.BtnAddTx.Size = new Size(109, 30);
            this.BtnAddTx.TabIndex = 1;
            this.BtnAddTx.Text = "添加";
            this.BtnAddTx.UseVisualStyleBackColor = true;
            // 
            // DgvTxFrameData
            // 
            this.DgvTxFrameData.AllowUserToAddRows = false;
            this.DgvTxFrameData.AllowUserToDeleteRows = false;
            this.DgvTxFrameData.AllowUserToResizeColumns = false;
            this.DgvTxFrameData.AllowUserToResizeRows = false;
            this.DgvTxFrameData.BackgroundColor = SystemColors.Window;
            this.DgvTxFrameData.BorderStyle = BorderStyle.None;
            this.DgvTxFrameData.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvTxFrameData.Dock = DockStyle.Fill;
            this.DgvTxFrameData.EditMode = DataGridViewEditMode.EditOnEnter;
            this.DgvTxFrameData.Location = new Point(0, 0);
            this.DgvTxFrameData.Margin = new Padding(4, 5, 4, 5);
            this.DgvTxFrameData.MultiSelect = false;
            this.DgvTxFrameData.Name = "DgvTxFrameData";
            this.DgvTxFrameData.RowHeadersVisible = false;
            this.DgvTxFrameData.RowTemplate.Height = 23;
            this.DgvTxFrameData.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.DgvTxFrameData.Size = new Size(629, 198);
            this.DgvTxFrameData.TabIndex = 1;
            // 
            // UserControlSendMessage
            // 
            this.AutoScaleDimensions = new SizeF(8F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.SctTx);
            this.Font = new Font("Segoe UI", 11F);
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "UserControlSendMessage";
            this.Size = new Size(629, 388);
            this.SctTx.Panel1.ResumeLayout(false);
            this.SctTx.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.SctTx)).EndInit();
            this.SctTx.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)(this.DgvTxFrame)).EndInit();
            ((ISupportInitialize)(this.DgvTxFrameData)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion


    }
}
