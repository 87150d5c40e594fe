/*
 * Keeps related cells of a configuration DataGridView consistent: when a trigger column changes, a
 * matching rule rewrites or restricts sibling cells in the same row. These cells hold CAN/Modbus
 * mapping settings. Cell text is stored in English display form. Each rule converts it with
 * UIHelper.TranslateToChinese before looking up the enum by description, and writes values back
 * through TranslateToEnglish. HandleCellValueUpdate dispatches a single edited cell to its rule,
 * ApplyAllRulesToRow runs every rule on one row, and UpdateAllSlaveIDValidationRules reapplies the
 * Modbus address minimums to all rows. Those minimums are static state shared by every grid and
 * exposed through properties that raise RegisterLimitsChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PlcConfigurationTool.Helpers;

namespace PlcConfigurationTool.DRADEDOR8121;

public static class DgvCellUpdateRuleHandler
{
    /// <summary>
    /// Choices for colDataLength when the CAN type is classic CAN: every byte count from 0 to 8.
    /// </summary>
    public static string[] CANdataLen = new string[9] { "0", "1", "2", "3", "4", "5", "6", "7", "8" };

    /// <summary>
    /// Choices for colDataLength on CAN FD: 0 to 8, then the larger payload sizes CAN FD defines,
    /// up to 64 bytes. Its 16 entries against CANdataLen's 9 are what UpdateDataLengthByCanType
    /// compares to decide whether to rebuild the list.
    /// </summary>
    public static string[] CANFDdataLen = new string[16]
    {
        "0", "1", "2", "3", "4", "5", "6", "7", "8", "12",
        "16", "20", "24", "32", "48", "64"
    };

    /// <summary>
    /// Lowest allowed Modbus address for DO registers; read directly by the address rules,
    /// bypassing the property.
    /// </summary>
    private static ushort _do = 1;

    /// <summary>
    /// Lowest allowed Modbus address for DI registers.
    /// </summary>
    private static ushort _di = 1;

    /// <summary>
    /// Lowest allowed Modbus address for holding registers.
    /// </summary>
    private static ushort _holdingRegister = 1;

    /// <summary>
    /// Lowest allowed Modbus address for input registers.
    /// </summary>
    private static ushort _inputRegister = 1;

    /// <summary>
    /// Raised after any of the four minimum-address properties actually changes value. The new
    /// limit reaches existing rows only when a handler reapplies it, for example through
    /// UpdateAllSlaveIDValidationRules.
    /// </summary>
    public static event EventRegisterLimitsChanged? RegisterLimitsChanged;

    public static ushort DO
    {
        get
        {
            return _do;
        }
        set
        {
            // Assigning the current value is a no-op, so subscribers are notified only on real
            // changes.
            if (_do != value)
            {
                _do = value;
                DgvCellUpdateRuleHandler.RegisterLimitsChanged?.Invoke();
            }
        }
    }

    public static ushort DI
    {
        get
        {
            return _di;
        }
        set
        {
            if (_di != value)
            {
                _di = value;
                DgvCellUpdateRuleHandler.RegisterLimitsChanged?.Invoke();
            }
        }
    }

    public static ushort HoldingRegister
    {
        get
        {
            return _holdingRegister;
        }
        set
        {
            if (_holdingRegister != value)
            {
                _holdingRegister = value;
                DgvCellUpdateRuleHandler.RegisterLimitsChanged?.Invoke();
            }
        }
    }

    public static ushort InputRegister
    {
        get
        {
            return _inputRegister;
        }
        set
        {
            if (_inputRegister != value)
            {
                _inputRegister = value;
                DgvCellUpdateRuleHandler.RegisterLimitsChanged?.Invoke();
            }
        }
    }

    /// <summary>
    /// Meant to be wired to a grid cell event. It routes the edited cell to the rule for its column
    /// by column name; unknown columns are ignored. isFD selects the CAN FD limits used by the
    /// operation-unit rule. Any exception is written to the console and swallowed, so a rule
    /// failure never reaches the grid.
    /// </summary>
    public static void HandleCellValueUpdate(
        object sender,
        DataGridViewCellEventArgs e,
        bool isFD = false)
    {
        try
        {
            DataGridView dgv = (DataGridView)sender;
            // Negative indices come from header cells, which have no row data to check.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            DataGridViewCell cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            string? name = dgv.Columns[e.ColumnIndex]?.Name;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            switch (name)
            {
                case "colCANType":
                    UpdateDataLengthByCanType(dgv, e.RowIndex, cell);
                    break;
                case "colRegType":
                    UpdateSlaveIdByRegType(dgv, e.RowIndex, cell);
                    break;
                // colOpLength and colByteOrder share one rule; that method tells them apart by the
                // trigger cell's own column name.
                case "colOpLength":
                    UpdateByteOrderBasedOnOpLength(dgv, e.RowIndex, cell);
                    break;
                case "colByteOrder":
                    UpdateByteOrderBasedOnOpLength(dgv, e.RowIndex, cell);
                    break;
                case "colTriggerMode":
                    UpdateTriggerModeDependentEditStates(dgv, e.RowIndex, cell);
                    break;
                case "colRemoteFrame":
                    UpdateColRemoteFrameRule(dgv, e.RowIndex, cell);
                    break;
                case "colOriginalType":
                    UpdateFrameIDByFrameType(dgv, e.RowIndex, cell);
                    break;
                case "colOpUnit":
                    UpdateCanLenCanOffSetByUnit(dgv, e.RowIndex, cell, isFD);
                    break;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Brings a whole row in line with all rules, for example after loading data. isFD has the same
    /// meaning as in HandleCellValueUpdate.
    /// </summary>
    public static void ApplyAllRulesToRow(DataGridViewRow row, bool isFD = false)
    {
        try
        {
            if (row == null || row.DataGridView == null)
            {
                Console.WriteLine("DataGridView行为空或没有关联的DataGridView");
                return;
            }

            DataGridView dgv = row.DataGridView;
            int rowIndex = row.Index;
            Console.WriteLine($"开始应用规则到第{rowIndex + 1}行");
            // The list order matters: the CAN type rule runs before the remote frame rule and may
            // already have forced the frame type to Data. colByteOrder has no entry of its own
            // because the op-length rule reads both cells.
            List<Action> rules = new List<Action>
            {
                delegate { ApplyRule(dgv, rowIndex, "colCANType", "CAN类型规则", delegate(DataGridViewCell cell)
                {
                    UpdateDataLengthByCanType(dgv, rowIndex, cell);
                }); },
                delegate { ApplyRule(dgv, rowIndex, "colRegType", "寄存器类型规则", delegate(DataGridViewCell cell)
                {
                    UpdateSlaveIdByRegType(dgv, rowIndex, cell);
                }); },
                delegate { ApplyRule(dgv, rowIndex, "colOpLength", "字节顺序规则", delegate(DataGridViewCell cell)
                {
                    UpdateByteOrderBasedOnOpLength(dgv, rowIndex, cell);
                }); },
                delegate { ApplyRule(dgv, rowIndex, "colTriggerMode", "触发模式规则", delegate(DataGridViewCell cell)
                {
                    UpdateTriggerModeDependentEditStates(dgv, rowIndex, cell);
                }); },
                delegate { ApplyRule(dgv, rowIndex, "colRemoteFrame", "数据格式规则", delegate(DataGridViewCell cell)
                {
                    UpdateColRemoteFrameRule(dgv, rowIndex, cell);
                }); },
                delegate { ApplyRule(dgv, rowIndex, "colOriginalType", "帧格式规则", delegate(DataGridViewCell cell)
                {
                    UpdateFrameIDByFrameType(dgv, rowIndex, cell);
                }); },
                delegate { ApplyRule(dgv, rowIndex, "colOpUnit", "操作单元规则", delegate(DataGridViewCell cell)
                {
                    UpdateCanLenCanOffSetByUnit(dgv, rowIndex, cell, isFD);
                }); }
            };
            // Each rule runs in its own try block, so one failing rule, such as one whose column
            // is missing, is logged and the remaining rules still run.
            foreach (Action rule in rules)
            {
                try
                {
                    rule();
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"应用规则到第{rowIndex + 1}行时发生错误: {ex.Message}");
                }
            }

            Console.WriteLine($"已成功应用规则到第{rowIndex + 1}行");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"应用所有规则到DataGridView行时发生异常: {ex}");
        }
    }

    /// <summary>
    /// Looks up the named column's cell in the row and hands it to ruleAction. The new-row
    /// placeholder is skipped. A missing column makes the Cells indexer throw, which is logged with
    /// ruleName and then rethrown to the per-rule catch in ApplyAllRulesToRow.
    /// </summary>
    private static void ApplyRule(
        DataGridView dgv,
        int rowIndex,
        string columnName,
        string ruleName,
        Action<DataGridViewCell> ruleAction)
    {
        try
        {
            if (!dgv.Rows[rowIndex].IsNewRow && dgv.Rows[rowIndex].Cells[columnName] is DataGridViewCell cell)
            {
                ruleAction(cell);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"应用{ruleName}到第{rowIndex + 1}行时发生错误: {ex.Message}");
            throw;
        }
    }

    /// <summary>
    /// Fills colDataLength's drop-down to match the CAN type in canTypeCell. Any type that does not
    /// resolve to CAN is treated as CAN FD. For CAN FD it also forces colRemoteFrame to Data.
    /// </summary>
    private static void UpdateDataLengthByCanType(
        DataGridView dgv,
        int rowIndex,
        DataGridViewCell canTypeCell)
    {
        try
        {
            string? canType = canTypeCell.Value?.ToString();
            bool isCanFd = false;
            string[] items;
            // A grid without a combo-box data length column has nothing to update.
            if (!(dgv.Rows[rowIndex].Cells["colDataLength"] is DataGridViewComboBoxCell dataLengthCell))
            {
                return;
            }

            if (Tools.GetValueFromDescription<EnumModbus.EnumCanType>(UIHelper.TranslateToChinese(canType)) == EnumModbus.EnumCanType.CAN)
            {
                items = CANdataLen;
                isCanFd = false;
            }
            else
            {
                items = CANFDdataLen;
                isCanFd = true;
            }

            // The list is rebuilt only when its size differs from the target list (9 versus 16
            // entries), so repeated calls with the same CAN type leave the items alone.
            if (items.Length != dataLengthCell.Items.Count)
            {
                object value = dataLengthCell.Value;
                // The value is cleared before the items are cleared so the combo cell never holds
                // a value missing from its list. It is restored afterwards if still offered;
                // otherwise the first item is used. Example: "12" under CAN FD becomes "0" after
                // switching to CAN.
                dataLengthCell.Value = null;
                dataLengthCell.Items.Clear();
                foreach (string item in items)
                {
                    dataLengthCell.Items.Add(item);
                }

                if (!dataLengthCell.Items.Contains(value) && dataLengthCell.Items.Count > 0)
                {
                    value = dataLengthCell.Items[0];
                }

                dataLengthCell.Value = value;
            }

            // Classic CAN rows, or rows without a colRemoteFrame cell, need no frame-type
            // correction.
            if (!isCanFd || !(dgv.Rows[rowIndex].Cells["colRemoteFrame"] is DataGridViewCell remoteFrameCell))
            {
                return;
            }

            string? frameType = remoteFrameCell.Value?.ToString();
            // CAN FD has no remote frames, so any frame type other than Data is replaced with
            // Data's English description.
            if (Tools.GetValueFromDescription<EnumModbus.EnumFrameType>(UIHelper.TranslateToChinese(frameType)) != EnumModbus.EnumFrameType.Data)
            {
                remoteFrameCell.Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription(EnumModbus.EnumFrameType.Data));
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("UpdateCANTypeDependentStates错误: " + ex.Message);
        }
    }

    /// <summary>
    /// Sets colModbusAddr's validation rule from the register type in triggerCell and resets the
    /// address when it falls outside the new range. An empty register type clears the address
    /// instead.
    /// </summary>
    private static void UpdateSlaveIdByRegType(
        DataGridView dgv,
        int rowIndex,
        DataGridViewCell triggerCell)
    {
        try
        {
            if (!(dgv.Rows[rowIndex].Cells["colModbusAddr"] is DataGridViewCell modbusAddrCell))
            {
                return;
            }

            string? regType = triggerCell.Value?.ToString();
            if (string.IsNullOrEmpty(regType))
            {
                modbusAddrCell.Value = "";
                return;
            }

            EnumModbus.EnumRegisterType registerType = Tools.GetValueFromDescription<EnumModbus.EnumRegisterType>(UIHelper.TranslateToChinese(regType));
            // If parsing fails, including for text above 65535, currentAddress stays 0. That is
            // below any nonzero minimum, so such an address is reset.
            ushort.TryParse(modbusAddrCell.Value?.ToString() ?? "0", out ushort currentAddress);
            // Register types outside the four handled cases keep a minimum of 1.
            ushort minAddress = 1;
            switch (registerType)
            {
                case EnumModbus.EnumRegisterType.DO:
                    minAddress = _do;
                    break;
                case EnumModbus.EnumRegisterType.DI:
                    minAddress = _di;
                    break;
                case EnumModbus.EnumRegisterType.HoldingRegister:
                    minAddress = _holdingRegister;
                    break;
                case EnumModbus.EnumRegisterType.InputRegister:
                    minAddress = _inputRegister;
                    break;
            }

            // The Tag carries the range rule for whatever validates the cell later.
            modbusAddrCell.Tag = Tools.RangeRule(minAddress, 65535L, Tools.NumberFormatter);
            // Since minAddress is a ushort, this always gives lowerBound = minAddress and
            // upperBound = 65535. Example: with HoldingRegister at 100, an address of 40 is
            // replaced by 100.
            uint lowerBound = Math.Min(minAddress, (ushort)65535);
            uint upperBound = Math.Max(minAddress, (ushort)65535);
            if (currentAddress < lowerBound || currentAddress > upperBound)
            {
                modbusAddrCell.Value = minAddress;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Keeps colByteOrder compatible with colOpLength: a length of 1 forces BigEndian, and a length
    /// of 2 turns LitEndian32 into LitEndian16. Editing colOpLength also sets colDataValue's hex
    /// range for that width and masks an existing value that exceeds it.
    /// </summary>
    private static void UpdateByteOrderBasedOnOpLength(
        DataGridView dgv,
        int rowIndex,
        DataGridViewCell triggerCell)
    {
        try
        {
            DataGridViewCell opLengthCell = null;
            DataGridViewCell byteOrderCell = null;

            // triggerCell is either of the two columns; the other one is fetched from the same
            // row.
            if (triggerCell.OwningColumn.Name == "colOpLength")
            {
                opLengthCell = triggerCell;
                byteOrderCell = dgv.Rows[rowIndex].Cells["colByteOrder"];
            }
            else if (triggerCell.OwningColumn.Name == "colByteOrder")
            {
                opLengthCell = dgv.Rows[rowIndex].Cells["colOpLength"];
                byteOrderCell = triggerCell;
            }

            if (opLengthCell == null || byteOrderCell == null)
            {
                Console.WriteLine("找不到colOpLength或colByteOrder列");
                return;
            }

            DataGridViewCell dataValueCell = dgv.Rows[rowIndex].Cells["colDataValue"];
            if (dataValueCell == null)
            {
                Console.WriteLine("找不到colDataValue列");
                return;
            }

            // A missing or non-numeric op length stops the rule before any cell changes.
            if (opLengthCell.Value == null || !int.TryParse(opLengthCell.Value.ToString(), out var opLength))
            {
                return;
            }

            EnumModbus.EnumByteOrder byteOrder = Tools.GetValueFromDescription<EnumModbus.EnumByteOrder>(UIHelper.TranslateToChinese(byteOrderCell.Value?.ToString()));
            if (opLength == 1)
            {
                if (byteOrder != EnumModbus.EnumByteOrder.BigEndian)
                {
                    byteOrderCell.Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription(EnumModbus.EnumByteOrder.BigEndian));
                }
            }
            else if (opLength == 2 && byteOrder == EnumModbus.EnumByteOrder.LitEndian32)
            {
                byteOrderCell.Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription(EnumModbus.EnumByteOrder.LitEndian16));
            }

            // The data-value range is updated only when the length itself changed, not when only
            // the byte order was edited.
            if (triggerCell.OwningColumn.Name == "colOpLength")
            {
                uint maxValue = 0u;
                // Only lengths 1, 2 and 4 have a width; any other length leaves maxValue at 0, so
                // the range and value are left untouched.
                switch (opLength)
                {
                    case 1:
                        maxValue = 255u;
                        break;
                    case 2:
                        maxValue = 65535u;
                        break;
                    case 4:
                        maxValue = uint.MaxValue;
                        break;
                }

                if (maxValue != 0)
                {
                    dataValueCell.Tag = Tools.RangeHexRule(0L, maxValue, Tools.FrameIdFormatter);
                    if (dataValueCell.Value != null)
                    {
                        string text = dataValueCell.Value.ToString();
                        if (!string.IsNullOrEmpty(text))
                        {
                            try
                            {
                                ulong parsedValue;
                                // Text counts as hex if it starts with "0x" in either case, or
                                // with a leading x or X and more characters. All such markers are
                                // stripped before parsing base 16; anything else is parsed as
                                // decimal.
                                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || (text.Length > 1 && char.ToUpper(text[0]) == 'X'))
                                {
                                    string hexText = text.Replace("0x", "").Replace("x", "").Replace("X", "");
                                    parsedValue = Convert.ToUInt64(hexText, 16);
                                }
                                else
                                {
                                    parsedValue = Convert.ToUInt64(text);
                                }

                                // Too-large values keep only their low bytes. Example: "0x1FF" at
                                // length 1 parses to 511 and becomes 511 & 0xFF = 0xFF. Decimal
                                // "300" becomes 300 & 0xFF = 44.
                                if (parsedValue > maxValue)
                                {
                                    ulong truncated = parsedValue;
                                    switch (opLength)
                                    {
                                        case 1:
                                            truncated = parsedValue & 0xFF;
                                            break;
                                        case 2:
                                            truncated = parsedValue & 0xFFFF;
                                            break;
                                        case 4:
                                            truncated = parsedValue & 0xFFFFFFFFL;
                                            break;
                                    }

                                    // Tools.FrameIdFormatter is used when set; otherwise the
                                    // result falls back to a plain "0x" hex string.
                                    if (Tools.FrameIdFormatter != null)
                                    {
                                        dataValueCell.Value = Tools.FrameIdFormatter(truncated);
                                    }
                                    else
                                    {
                                        dataValueCell.Value = $"0x{truncated:X}";
                                    }

                                    Console.WriteLine($"已截取colDataValue值: 原值={text}, 截取值={dataValueCell.Value}");
                                }
                            }
                            catch (FormatException)
                            {
                                Console.WriteLine("colDataValue值格式错误: " + text);
                                // Text that is not a valid number is replaced with "0x0".
                                dataValueCell.Value = "0x0";
                            }
                            catch (OverflowException)
                            {
                                Console.WriteLine("colDataValue值溢出: " + text);
                                if (Tools.FrameIdFormatter != null)
                                {
                                    dataValueCell.Value = Tools.FrameIdFormatter(maxValue);
                                }
                                else
                                {
                                    dataValueCell.Value = $"0x{maxValue:X}";
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("UpdateByteOrderBasedOnOpLength错误: " + ex.Message);
        }
    }

    /// <summary>
    /// Enables or greys out the trigger ID and inhibit time cells according to the trigger mode in
    /// triggerCell. Read-only cells get gray colours, and editable ones go back to the grid's
    /// default colours.
    /// </summary>
    private static void UpdateTriggerModeDependentEditStates(
        DataGridView dgv,
        int rowIndex,
        DataGridViewCell triggerCell)
    {
        try
        {
            DataGridViewCell triggerIdCell = dgv.Rows[rowIndex].Cells["colTriggerID"];
            DataGridViewCell inhibitTimeCell = dgv.Rows[rowIndex].Cells["colInhibitTime"];
            string? mode = triggerCell.Value?.ToString();
            EnumModbus.EnumTriggerMode triggerMode = Tools.GetValueFromDescription<EnumModbus.EnumTriggerMode>(UIHelper.TranslateToChinese(mode));
            if (triggerIdCell != null)
            {
                // The trigger ID can be edited only in IDTrigger mode.
                triggerIdCell.ReadOnly = triggerMode != EnumModbus.EnumTriggerMode.IDTrigger;
                if (triggerIdCell.ReadOnly)
                {
                    triggerIdCell.Style.BackColor = Color.LightGray;
                    triggerIdCell.Style.ForeColor = Color.DarkGray;
                }
                else
                {
                    triggerIdCell.Style.BackColor = dgv.DefaultCellStyle.BackColor;
                    triggerIdCell.Style.ForeColor = dgv.DefaultCellStyle.ForeColor;
                }
            }
            else
            {
                Console.WriteLine("找不到colTriggerID列");
            }

            if (inhibitTimeCell != null)
            {
                // Inhibit time is locked only in PeriodicSend mode; every other mode leaves it
                // editable.
                inhibitTimeCell.ReadOnly = triggerMode == EnumModbus.EnumTriggerMode.PeriodicSend;
                if (inhibitTimeCell.ReadOnly)
                {
                    inhibitTimeCell.Style.BackColor = Color.LightGray;
                    inhibitTimeCell.Style.ForeColor = Color.DarkGray;
                }
                else
                {
                    inhibitTimeCell.Style.BackColor = dgv.DefaultCellStyle.BackColor;
                    inhibitTimeCell.Style.ForeColor = dgv.DefaultCellStyle.ForeColor;
                }
            }
            else
            {
                Console.WriteLine("找不到colInhibitTime列");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("UpdateTriggerModeDependentEditStates错误: " + ex.Message);
        }
    }

    /// <summary>
    /// Forces the frame type in triggerCell to Data when the row's CAN type is CAN FD. The CAN type
    /// is compared as raw text against "CANFD", ignoring case, rather than through the enum lookup
    /// that UpdateDataLengthByCanType uses.
    /// </summary>
    private static void UpdateColRemoteFrameRule(
        DataGridView dgv,
        int rowIndex,
        DataGridViewCell triggerCell)
    {
        try
        {
            DataGridViewCell canTypeCell = dgv.Rows[rowIndex].Cells["colCANType"];
            if (canTypeCell == null)
            {
                Console.WriteLine("colCANType");
                return;
            }

            if (string.Equals(canTypeCell.Value?.ToString(), "CANFD", StringComparison.OrdinalIgnoreCase) && triggerCell != null)
            {
                string? frameType = triggerCell.Value?.ToString();
                if (Tools.GetValueFromDescription<EnumModbus.EnumFrameType>(UIHelper.TranslateToChinese(frameType)) != EnumModbus.EnumFrameType.Data)
                {
                    triggerCell.Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription(EnumModbus.EnumFrameType.Data));
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("UpdateCANTypeDependentEditStates错误: " + ex.Message);
        }
    }

    /// <summary>
    /// Sets colFrameID's hex range from the frame format in colOriginalType. Standard frames allow
    /// up to 2047 (0x7FF, an 11-bit identifier); Extend allows up to 536870911 (0x1FFFFFFF, a
    /// 29-bit identifier). Existing frame IDs are not changed here.
    /// </summary>
    private static void UpdateFrameIDByFrameType(
        DataGridView dgv,
        int rowIndex,
        DataGridViewCell triggerCell)
    {
        try
        {
            DataGridViewCell frameFormatCell = null;
            // Only a colOriginalType cell is accepted as the trigger; any other cell just logs and
            // returns.
            if (triggerCell.OwningColumn.Name == "colOriginalType")
            {
                frameFormatCell = triggerCell;
            }
            else
            {
                Console.WriteLine("只有colOriginalType列变化时才更新最大长度");
                return;
            }

            // An empty frame format leaves the existing colFrameID rule in place.
            if (frameFormatCell.Value != null)
            {
                string? format = frameFormatCell.Value?.ToString();
                EnumModbus.EnumFrameFormat frameFormat = Tools.GetValueFromDescription<EnumModbus.EnumFrameFormat>(UIHelper.TranslateToChinese(format));
                uint maxFrameId = 2047u;
                if (frameFormat == EnumModbus.EnumFrameFormat.Extend)
                {
                    maxFrameId = 536870911u;
                }

                dgv.Rows[rowIndex].Cells["colFrameID"].Tag = Tools.RangeHexRule(0L, maxFrameId, Tools.FrameIdFormatter);
                Console.WriteLine($"已更新验证规则: 最大长度={maxFrameId:X}");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("UpdateMaxLengthBasedOnOpLengthAndFrameType错误: " + ex.Message);
        }
    }

    /// <summary>
    /// Sets the validation rules on colOpLength and colOffset from the operation unit in
    /// triggerCell. Classic CAN limits apply unless isFD is true. Only the Tags change; current
    /// cell values are not checked here.
    /// </summary>
    private static void UpdateCanLenCanOffSetByUnit(
        DataGridView dgv,
        int rowIndex,
        DataGridViewCell triggerCell,
        bool isFD = false)
    {
        try
        {
            DataGridViewCell unitCell = null;
            DataGridViewCell opLengthCell = dgv.Rows[rowIndex].Cells["colOpLength"];
            DataGridViewCell offsetCell = dgv.Rows[rowIndex].Cells["colOffset"];
            if (triggerCell.OwningColumn.Name == "colOpUnit")
            {
                unitCell = triggerCell;
            }
            else
            {
                Console.WriteLine("只有colOpUnit列变化时才更新最大长度");
                return;
            }

            if (unitCell.Value != null)
            {
                string? unit = unitCell.Value?.ToString();
                EnumModbus.EnumUnitType unitType = Tools.GetValueFromDescription<EnumModbus.EnumUnitType>(UIHelper.TranslateToChinese(unit));
                ValidationRule lengthRule = null;
                ValidationRule offsetRule = null;
                // In Byte units the length must be exactly 1, 2 or 4. The offset spans a full
                // payload: 0 to 7 for 8-byte CAN, or 0 to 63 for 64-byte CAN FD.
                if (unitType == EnumModbus.EnumUnitType.Byte)
                {
                    lengthRule = Tools.SpecificValuesRule(new long[] { 1, 2, 4 }, Tools.NumberFormatter);
                    offsetRule = ((!isFD) ? Tools.RangeRule(0L, 7L, Tools.NumberFormatter) : Tools.RangeRule(0L, 63L, Tools.NumberFormatter));
                }
                else if (unitType == EnumModbus.EnumUnitType.Bit)
                {
                    if (isFD)
                    {
                        lengthRule = Tools.RangeRule(1L, 512L, Tools.NumberFormatter);
                        offsetRule = Tools.RangeRule(0L, 511L, Tools.NumberFormatter);
                    }
                    else
                    {
                        lengthRule = Tools.RangeRule(1L, 64L, Tools.NumberFormatter);
                        offsetRule = Tools.RangeRule(0L, 63L, Tools.NumberFormatter);
                    }
                }

                // A unit that is neither Byte nor Bit assigns null to both Tags, removing any
                // earlier rule.
                opLengthCell.Tag = lengthRule;
                offsetCell.Tag = offsetRule;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("UpdateCanLenCanOffSetByUnit错误: " + ex.Message);
        }
    }

    /// <summary>
    /// Reapplies the register-type minimum addresses to every data row. This is the path for
    /// spreading new DO, DI, HoldingRegister or InputRegister limits to rows that already exist.
    /// </summary>
    public static void UpdateAllSlaveIDValidationRules(DataGridView dgv)
    {
        try
        {
            if (dgv == null || dgv.Columns["colRegType"] == null || dgv.Columns["colModbusAddr"] == null)
            {
                Console.WriteLine("DataGridView或所需列不存在");
                return;
            }

            // Committing any in-progress edit first means the loop reads the values the user sees.
            dgv.EndEdit();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }

                DataGridViewCell regTypeCell = row.Cells["colRegType"];
                DataGridViewCell modbusAddrCell = row.Cells["colModbusAddr"];
                // Rows with no register type value are skipped and keep whatever rule they had; an
                // empty string instead clears the rule.
                if (regTypeCell == null || modbusAddrCell == null || regTypeCell.Value == null)
                {
                    continue;
                }

                string regType = regTypeCell.Value.ToString();
                if (string.IsNullOrEmpty(regType))
                {
                    modbusAddrCell.Tag = null;
                    continue;
                }

                try
                {
                    EnumModbus.EnumRegisterType registerType = Tools.GetValueFromDescription<EnumModbus.EnumRegisterType>(UIHelper.TranslateToChinese(regType));
                    long minValue = 1L;
                    switch (registerType)
                    {
                        case EnumModbus.EnumRegisterType.DO:
                            minValue = _do;
                            break;
                        case EnumModbus.EnumRegisterType.DI:
                            minValue = _di;
                            break;
                        case EnumModbus.EnumRegisterType.HoldingRegister:
                            minValue = _holdingRegister;
                            break;
                        case EnumModbus.EnumRegisterType.InputRegister:
                            minValue = _inputRegister;
                            break;
                    }

                    modbusAddrCell.Tag = Tools.RangeRule(minValue, 65535L, Tools.NumberFormatter);
                    // Only an address that parses and lies outside minValue to 65535 is reset,
                    // written back as text. Empty or non-numeric addresses are left as they are,
                    // unlike UpdateSlaveIdByRegType, which resets unparsable ones.
                    if (modbusAddrCell.Value != null && modbusAddrCell.Value.ToString() != string.Empty && long.TryParse(modbusAddrCell.Value.ToString(), out var address) && (address < minValue || address > 65535))
                    {
                        modbusAddrCell.Value = minValue.ToString();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"处理行 {row.Index} 时发生错误: {ex.Message}");
                }
            }

            Console.WriteLine($"已成功更新 {dgv.Rows.Count - 1} 行的从站号验证规则");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"更新所有行验证规则时发生异常: {ex}");
        }
    }
}
