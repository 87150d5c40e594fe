/*
 * Sets up and fills the WinForms grids used to edit CAN send frames, receive frames and their data
 * mappings, and turns rows back into config objects. Numbers are shown as decimal text or
 * 0x-prefixed hex, and enum fields as translated descriptions. The Get...FromRow methods reverse
 * these conversions, so display and parse formats must change together. Each frame row keeps its
 * mapping list in Row.Tag, and the row readers attach that same list to the rebuilt object. Column
 * names are the link between the Initialize, Add and Get methods.
 */
using PlcConfigurationTool.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static PlcConfigurationTool.DRADEDOR8121.DgvCellUpdateRuleHandler;

namespace PlcConfigurationTool.DRADEDOR8121
{
    internal class ToolHelper
    {
        /// <summary>
        /// 初始化发送帧表格
        /// </summary>
        /// <param name="DgvTxFrame"></param>
        public static void InitializeDgvTxFrame(System.Windows.Forms.DataGridView DgvTxFrame)
        {
            // Clearing first lets the method run again on the same grid without duplicating
            // columns.
            DgvTxFrame.Columns.Clear();
            // 建议在初始化列之前先禁用自动添加行
            DgvTxFrame.AllowUserToAddRows = false;
            // 禁用自动生成列
            DgvTxFrame.AutoGenerateColumns = false;
            DgvTxFrame.AllowUserToOrderColumns = false;
            // The column names here are the keys that AddTxFrameToDgv and GetTxFrameFromRow use,
            // and renaming one breaks those cell lookups. The data length choices come from
            // DgvCellUpdateRuleHandler.CANFDdataLen.
            DataGridViewColumn[] columns = new DataGridViewColumn[]
            {
                 Tools.CreateIndexColumn(),
                 Tools.CreateTextBoxColumn("colFrameID","帧ID",50,false),
                 Tools.CreateComboColumn("colOriginalType","帧格式",80,Tools.GetAllDescriptions<EnumModbus.EnumFrameFormat>()),
                 Tools.CreateComboColumn("colRemoteFrame","帧类型",80,Tools.GetAllDescriptions<EnumModbus.EnumFrameType>()),
                 Tools.CreateComboColumn("colCANType","CAN类型",70,Tools.GetAllDescriptions<EnumModbus.EnumCanType>()),
                 Tools.CreateComboColumn("colDataLength","数据长度",60,DgvCellUpdateRuleHandler.CANFDdataLen),
                 Tools.CreateTextBoxColumn("colTriggerID","触发帧ID",70,false),
                 Tools.CreateComboColumn("colTriggerMode","触发模式",70,Tools.GetAllDescriptions<EnumModbus.EnumTriggerMode>()),
                 Tools.CreateComboColumn("colTriggerType","触发帧格式",80,Tools.GetAllDescriptions<EnumModbus.EnumFrameFormat>()),
                 Tools.CreateTextBoxColumn("colCycleTime","周期时间(ms)",60,false),
                 Tools.CreateTextBoxColumn("colInhibitTime","禁止时间(ms)",60,false),
                 Tools.CreateButtonColumn("colAddData","","添加数据",80),
                 Tools.CreateButtonColumn("colDelete","","删除",60)
            };
            DgvTxFrame.Columns.AddRange(columns);
            //设置表格头部样式
            Tools.SetGridHeaderStyle(DgvTxFrame);
        }
        /// <summary>
        /// Appends one row for a send frame. The index cell is set here because
        /// InitializeDgvTxFrame does not attach the renumbering handler from
        /// SetupGridCommonSettings.
        /// </summary>
        public static void AddTxFrameToDgv(System.Windows.Forms.DataGridView dataGrid, CanSendMsgConfig frame)
        {
            // 添加新行并检查结果
            int rowIndex = dataGrid.Rows.Add();
            var row = dataGrid.Rows[rowIndex];

            // 设置索引
            row.Cells["colIndex"].Value = (rowIndex + 1).ToString();
            // 设置各个单元格的值
            row.Cells["colFrameID"].Value = "0x" + frame.CanID.ToString("X");
            //设置帧格式
            // The translated text must be one of the combo column's items, or the grid raises a
            // DataError for the cell.
            row.Cells["colOriginalType"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumFrameFormat)frame.IDE));
            //设置远程帧类型
            row.Cells["colRemoteFrame"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumFrameType)frame.RTR));
            //设置CAN类型
            row.Cells["colCANType"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumCanType)frame.FD));
            //设置数据长度
            row.Cells["colDataLength"].Value = frame.CanLen.ToString();
            //设置触发帧ID
            row.Cells["colTriggerID"].Value = "0x" + frame.TrigerCanID.ToString("X");
            //设置触发模式
            row.Cells["colTriggerMode"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumTriggerMode)frame.TrigerMode));
            row.Cells["colTriggerType"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumFrameFormat)frame.TrigerCanType));
            //设置周期时间
            row.Cells["colCycleTime"].Value = frame.CycleTimes.ToString();
            //设置禁止时间
            row.Cells["colInhibitTime"].Value = frame.InhibitTimes.ToString();
            //设置数据列
            row.Tag = frame.Data;
            //应用所有规则
            DgvCellUpdateRuleHandler.ApplyAllRulesToRow(row, false);
        }

        /// <summary>
        /// Returns null for a null row or on any parse failure, so the caller never gets a partly
        /// filled object.
        /// </summary>
        public static CanSendMsgConfig GetTxFrameFromRow(DataGridViewRow row)
        {
            if (row == null) return null;
            CanSendMsgConfig canSendMsg = null;
            try
            {
                canSendMsg = new CanSendMsgConfig();
                // Replace removes the 0x prefix written by AddTxFrameToDgv, and the rest is parsed
                // as hex. Text such as 1G throws, and the catch returns null.
                canSendMsg.CanID = Convert.ToUInt32(row.Cells["colFrameID"].Value?.ToString().Replace("0x", ""), 16);
                // The combo text is translated back to the Chinese description before the enum
                // lookup, reversing the TranslateToEnglish step in AddTxFrameToDgv.
                canSendMsg.IDE = (byte)Tools.GetValueFromDescription<EnumModbus.EnumFrameFormat>(UIHelper.TranslateToChinese(row.Cells["colOriginalType"].Value?.ToString()));
                canSendMsg.RTR = (byte)Tools.GetValueFromDescription<EnumModbus.EnumFrameType>(UIHelper.TranslateToChinese(row.Cells["colRemoteFrame"].Value?.ToString()));
                canSendMsg.FD =  (byte)Tools.GetValueFromDescription<EnumModbus.EnumCanType>(UIHelper.TranslateToChinese(row.Cells["colCANType"].Value?.ToString()));
                // Convert.ToByte fails above 255, and the row then gives null.
                canSendMsg.CanLen = Convert.ToByte(row.Cells["colDataLength"].Value);
                canSendMsg.TrigerCanID = Convert.ToUInt32(row.Cells["colTriggerID"].Value?.ToString().Replace("0x", ""), 16);
                canSendMsg.TrigerMode = (byte)Tools.GetValueFromDescription<EnumModbus.EnumTriggerMode>(UIHelper.TranslateToChinese(row.Cells["colTriggerMode"].Value?.ToString()));
                canSendMsg.TrigerCanType = (byte)Tools.GetValueFromDescription<EnumModbus.EnumFrameFormat>(UIHelper.TranslateToChinese(row.Cells["colTriggerType"].Value?.ToString()));
                // Cycle and inhibit times are parsed as decimal into 16 bits, so a value above
                // 65535 makes the whole row give null.
                canSendMsg.CycleTimes = Convert.ToUInt16(row.Cells["colCycleTime"].Value?.ToString());
                canSendMsg.InhibitTimes = Convert.ToUInt16(row.Cells["colInhibitTime"].Value?.ToString());
                // When Tag is not a mapping list, DataIndex stays 0 and Data stays the new empty
                // list.
                var data = row.Tag as List<CanDataMapConfig>;
                if (data != null)
                {
                    // The count is taken from the list size here; for example, three mappings give
                    // 3.
                    canSendMsg.DataIndex = (ushort)data.Count;
                    canSendMsg.Data = data;
                }
            }
            catch { return null; }
            return canSendMsg;
        }

        /// <summary>
        /// Unlike the send grid, this grid gets full-row selection plus the shared renumbering and
        /// selection styling from SetupGridCommonSettings.
        /// </summary>
        public static void InitializeDgvRxFrame(System.Windows.Forms.DataGridView DgvRxFrame)
        {
            // 清除现有列
            DgvRxFrame.Columns.Clear();

            // 禁用自动生成列
            DgvRxFrame.AutoGenerateColumns = false;
            // 禁用自动生成行
            DgvRxFrame.AllowUserToAddRows = false;
            // 设置为行选择模式
            DgvRxFrame.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 添加所需的列
            DataGridViewColumn[] columns = new DataGridViewColumn[]
            {
                Tools.CreateIndexColumn(),
                Tools.CreateTextBoxColumn("colFrameID","帧ID",50,false),
                Tools.CreateComboColumn("colOriginalType","帧类型",80,new string[]{"标准帧","扩展帧" }),
                Tools.CreateButtonColumn("colAddData","","添加数据",90),
                Tools.CreateButtonColumn("colDelete","","删除",60)
            };
            DgvRxFrame.Columns.AddRange(columns);
            //设置表格头部样式
            Tools.SetGridHeaderStyle(DgvRxFrame);
            SetupGridCommonSettings(DgvRxFrame);
        }

        /// <summary>
        /// Same pattern as AddTxFrameToDgv. The mapping list is again shared by reference through
        /// Row.Tag, and the index cell is written directly as well as by the grid's RowsAdded
        /// handler.
        /// </summary>
        public static void AddRxFrameToDgv(DataGridView dataGrid, CanRecvMsgConfig frame)
        {
            // 添加新行并检查结果
            int rowIndex = dataGrid.Rows.Add();
            var row = dataGrid.Rows[rowIndex];

            // 设置索引
            row.Cells["colIndex"].Value = (rowIndex + 1).ToString();
            //设置帧ID
            row.Cells["colFrameID"].Value = "0x" + frame.CanID.ToString("X");
            //设置帧格式
            row.Cells["colOriginalType"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumFrameFormat)frame.CanType));
            // Edits made through this tag alter frame.Data itself.
            row.Tag = frame.Data;
            //应用所有规则
            DgvCellUpdateRuleHandler.ApplyAllRulesToRow(row, false);
        }

        /// <summary>
        /// Like the send version: null for a null row or a parse failure.
        /// </summary>
        public static CanRecvMsgConfig GetRxFrameFromRow(DataGridViewRow row)
        {
            if (row == null) return null;
            CanRecvMsgConfig canRecvMsg = null;
            try
            {
                canRecvMsg = new CanRecvMsgConfig();
                // Parsed the same way as the send frame ID, so the 0x prefix is optional.
                canRecvMsg.CanID = Convert.ToUInt32(row.Cells["colFrameID"].Value?.ToString().Replace("0x", ""), 16);
                canRecvMsg.CanType = (byte)Tools.GetValueFromDescription<EnumModbus.EnumFrameFormat>(UIHelper.TranslateToChinese(row.Cells["colOriginalType"].Value?.ToString()));
                var data = row.Tag as List<CanDataMapConfig>;
                if (data != null)
                {
                    // The count is cast to byte to fit the one-byte DataIndex of CanRecvMsgConfig.
                    canRecvMsg.DataIndex = (byte)data.Count;
                    canRecvMsg.Data = data;
                }
            }
            catch { return null; }
            return canRecvMsg;
        }

        /// <summary>
        /// isSend inserts the data source and data value columns between the operation unit and the
        /// register type. AddDgvRow and GetBasicDataTypeFromRow must be given the same flag,
        /// because they look up those cells by name and a missing column makes the lookup throw.
        /// </summary>
        public static void InitializeFrameData(System.Windows.Forms.DataGridView DgvFrameData, bool isSend = true)
        {
            DgvFrameData.Columns.Clear();
            // 建议在初始化列之前先禁用自动添加行
            DgvFrameData.AllowUserToAddRows = false;
            // 禁用自动生成列
            DgvFrameData.AutoGenerateColumns = false;
            DgvFrameData.AllowUserToOrderColumns = false;
            var columns = new List<DataGridViewColumn>
            {
                Tools.CreateIndexColumn(),
                Tools.CreateTextBoxColumn("colOpLength","CAN数据\n操作长度",60,false),
                Tools.CreateTextBoxColumn("colOffset","CAN数据\n偏移量",80,false),
                Tools.CreateComboColumn("colOpUnit","操作单元",70,Tools.GetAllDescriptions<EnumModbus.EnumUnitType>())
            };
            if (isSend)
            {
                // Only send mappings choose between a fixed value and a Modbus register as the
                // source.
                columns.Add(Tools.CreateComboColumn("colDataSource", "数据源", 60, Tools.GetAllDescriptions<EnumModbus.EnumDataSource>()));
                columns.Add(Tools.CreateTextBoxColumn("colDataValue", "数据值", 60, false));
            }
            columns.AddRange(new List<DataGridViewColumn>() { 
                Tools.CreateComboColumn("colRegType","寄存器类型",110,Tools.GetAllDescriptions<EnumModbus.EnumRegisterType>()),
                Tools.CreateComboColumn("colByteOrder","Modbus字节序",100,Tools.GetAllDescriptions<EnumModbus.EnumByteOrder>()),
                Tools.CreateTextBoxColumn("colModbusAddr", "Modbus地址", 100, false),
                Tools.CreateButtonColumn("colDelete","","删除",60)
            });
            DgvFrameData.Columns.AddRange(columns.ToArray());
            //设置表格头部样式
            Tools.SetGridHeaderStyle(DgvFrameData);
            // Also attaches the row renumbering, so mapping rows keep one-based indexes as rows
            // are added.
            SetupGridCommonSettings(DgvFrameData);
        }

        /// <summary>
        /// Builds one mapping from a row; on a parse error null is returned.
        /// </summary>
        public static CanDataMapConfig GetBasicDataTypeFromRow(DataGridViewRow row, bool isSend = true)
        {
            if (row == null) return null;
            CanDataMapConfig basicDataType = null;
            try
            {
                basicDataType = new CanDataMapConfig();
                // Length and offset are parsed as bytes, so values above 255 throw and give null,
                // even though the fields are 16-bit.
                basicDataType.CanLen = Convert.ToByte(row.Cells["colOpLength"].Value?.ToString());
                basicDataType.CanOffSet = Convert.ToByte(row.Cells["colOffset"].Value?.ToString());
                // The unit combo is mapped back through the Chinese description, like the frame
                // combos.
                basicDataType.Mode = (byte)Tools.GetValueFromDescription<EnumModbus.EnumUnitType>(UIHelper.TranslateToChinese(row.Cells["colOpUnit"].Value?.ToString()));
                // On the receive side, ValueSrc and Value keep their defaults of 0.
                if (isSend)
                {
                    basicDataType.ValueSrc = (byte)Tools.GetValueFromDescription<EnumModbus.EnumDataSource>(UIHelper.TranslateToChinese(row.Cells["colDataSource"].Value?.ToString()));
                    // The value is read as hex after removing the 0x prefix that AddDgvRow writes.
                    basicDataType.Value = Convert.ToUInt32(row.Cells["colDataValue"].Value?.ToString().Replace("0x", ""), 16);
                }
                basicDataType.RegType = (byte)Tools.GetValueFromDescription<EnumModbus.EnumRegisterType>(UIHelper.TranslateToChinese(row.Cells["colRegType"].Value?.ToString()));
                basicDataType.BigMode = (byte)Tools.GetValueFromDescription<EnumModbus.EnumByteOrder>(UIHelper.TranslateToChinese(row.Cells["colByteOrder"].Value?.ToString()));
                // The address is parsed as decimal, 0-65535. ModbusSlaveID and Res are not in the
                // grid and keep their defaults of 1 and 0.
                basicDataType.ModbusAddr = Convert.ToUInt16(row.Cells["colModbusAddr"].Value?.ToString());
            }
            catch { return null; }
            return basicDataType;
        }


        /// <summary>
        /// Appends one mapping row. isSend must match the flag the grid was initialized with, and
        /// isFD is passed to the rule handler after every cell is filled.
        /// </summary>
        public static void AddDgvRow(System.Windows.Forms.DataGridView Dgv, CanDataMapConfig data, bool isSend = true, bool isFD = false)
        {
            // 添加新行并检查结果
            int rowIndex = Dgv.Rows.Add();
            var row = Dgv.Rows[rowIndex];

            // 设置索引
            row.Cells["colIndex"].Value = (rowIndex + 1).ToString();
            // 设置各个单元格的值
            row.Cells["colOpLength"].Value = data.CanLen.ToString();
            row.Cells["colOffset"].Value = data.CanOffSet.ToString();
            row.Cells["colOpUnit"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumUnitType)data.Mode));
            if (isSend)
            {
                row.Cells["colDataSource"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumDataSource)data.ValueSrc));
                // Shown as uppercase hex; for example, 255 becomes 0xFF.
                row.Cells["colDataValue"].Value = "0x" + data.Value.ToString("X");
            }
            row.Cells["colRegType"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumRegisterType)data.RegType));
            row.Cells["colByteOrder"].Value = UIHelper.TranslateToEnglish(Tools.GetEnumDescription((EnumModbus.EnumByteOrder)data.BigMode));
            row.Cells["colModbusAddr"].Value = data.ModbusAddr.ToString();
            //应用所有规则
            DgvCellUpdateRuleHandler.ApplyAllRulesToRow(row, isFD);
        }

        /// <summary>
        /// Each call adds another RowsAdded handler, so a grid set up twice renumbers twice per
        /// addition. The handler rewrites every index cell, one-based, on each addition, which
        /// costs time proportional to the row count.
        /// </summary>
        public static void SetupGridCommonSettings(DataGridView grid)
        {
            // 添加行添加后的事件处理
            grid.RowsAdded += (sender, e) =>
            {
                // 更新所有行的索引
                for (int i = 0; i < grid.Rows.Count; i++)
                {
                    grid.Rows[i].Cells["colIndex"].Value = (i + 1).ToString();
                }
            };
            // 选中行样式（浅蓝色背景，黑色文字）
            grid.DefaultCellStyle.SelectionBackColor = Color.SkyBlue;
            grid.DefaultCellStyle.SelectionForeColor = Color.Black;
            // Applies only to rows created after this point, since RowTemplate is copied when new
            // rows are made.
            grid.RowTemplate.Height = 24;
        }

        /// <summary>
        /// 删除单元格行数据
        /// </summary>
        /// <param name="Dgv"></param>
        /// <param name="rowIndex"></param>
        public static bool DeleteDgvRow(System.Windows.Forms.DataGridView Dgv, int rowIndex)
        {
            // Nothing is removed unless the user confirms, and the return value tells the caller
            // whether the row is gone. An out-of-range rowIndex makes RemoveAt throw.
            if (MessageBox.Show("是否确定删除这条数据？", "确认删除", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                Dgv.Rows.RemoveAt(rowIndex);
                // RowsAdded does not fire on removal, so the remaining rows are renumbered here.
                // For example, deleting the second of three rows turns index 3 into 2.
                for (int cnt = 0; cnt < Dgv.Rows.Count; cnt++)
                {
                    Dgv.Rows[cnt].Cells["colIndex"].Value = (cnt + 1).ToString();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 下拉事件
        /// </summary>
        /// <param name="e"></param>
        public static void HandleComboBoxDropDown(DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses one editing control across edits, so removing the handler before
            // adding it keeps a single subscription.
            if (e.Control is DataGridViewComboBoxEditingControl comboBox)
            {
                // 移除之前可能存在的事件（防止重复绑定）
                comboBox.DropDown -= ComboBox_DropDown;
                // 添加DropDown事件处理
                comboBox.DropDown += ComboBox_DropDown;
            }
        }
        private static void ComboBox_DropDown(object sender, EventArgs e)
        {
            // Focuses the combo box whose list is opening; other sender types are ignored.
            if (sender is System.Windows.Forms.ComboBox comboBox)
            {
                // 给下拉框一个获取焦点的机会
                comboBox.Focus();
            }
        }
    }
}
