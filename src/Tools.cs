using PlcConfigurationTool.Helpers;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace PlcConfigurationTool
{
    /// <summary>
    /// 单元格/文本框验证规则：验证委托、错误信息（“输入值”+错误类型+（范围））、格式化委托
    /// </summary>
    public class ValidationRule
    {
        public Func<object, bool> Validator { get; set; }
        public string ErrorMessage { get; set; }
        public Func<object, object> Formatter { get; set; }
    }

    /// <summary>
    /// 通用工具：字节序读写、IP转换、枚举描述、验证规则、表格列与界面辅助
    /// </summary>
    public static class Tools
    {
        #region 字节读写
        public static ushort ReadUInt16(byte[] data, ref int index, EnumByteOrder order)
        {
            return (ushort)ReadValue(data, ref index, 2, order);
        }

        public static uint ReadUInt32(byte[] data, ref int index, EnumByteOrder order)
        {
            return (uint)ReadValue(data, ref index, 4, order);
        }

        public static void WriteUInt16(ushort value, byte[] data, ref int index, EnumByteOrder order)
        {
            WriteValue(value, data, ref index, 2, order);
        }

        public static void WriteUInt32(uint value, byte[] data, ref int index, EnumByteOrder order)
        {
            WriteValue(value, data, ref index, 4, order);
        }

        // 数据不足时抛出异常，由调用者的SetValue返回false
        private static ulong ReadValue(byte[] data, ref int index, int size, EnumByteOrder order)
        {
            if (data == null || index < 0 || index + size > data.Length)
                throw new ArgumentOutOfRangeException(nameof(data), "数据长度不足");
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                int shift = order == EnumByteOrder.LitEndian ? i * 8 : (size - 1 - i) * 8;
                value |= (ulong)data[index + i] << shift;
            }
            index += size;
            return value;
        }

        private static void WriteValue(ulong value, byte[] data, ref int index, int size, EnumByteOrder order)
        {
            if (data == null || index < 0 || index + size > data.Length)
                throw new ArgumentOutOfRangeException(nameof(data), "缓冲区长度不足");
            for (int i = 0; i < size; i++)
            {
                int shift = order == EnumByteOrder.LitEndian ? i * 8 : (size - 1 - i) * 8;
                data[index + i] = (byte)(value >> shift);
            }
            index += size;
        }
        #endregion

        #region IP地址
        /// <summary>
        /// 大端序时第一段为最高字节（192.168.1.30 → 0xC0A8011E），小端序时第一段为最低字节
        /// </summary>
        public static uint IPAddressToUint(string ip, EnumByteOrder order)
        {
            int index = 0;
            return ReadUInt32(IPAddress.Parse(ip).GetAddressBytes(), ref index, order);
        }

        public static string UintToIPAddress(uint ip, EnumByteOrder order)
        {
            byte[] bytes = new byte[4];
            int index = 0;
            WriteUInt32(ip, bytes, ref index, order);
            return string.Join(".", bytes);
        }

        public static bool IsValidIPv4(string ip)
        {
            string[] parts = ip?.Split('.');
            return parts != null && parts.Length == 4
                && parts.All(p => p.Length > 0 && p.Length <= 3 && p.All(char.IsDigit) && int.Parse(p) <= 255);
        }
        #endregion

        #region 枚举描述（由ToolHelper实现）
        public static string GetEnumDescription(Enum value) => ToolHelper.GetDescription(value);

        public static T GetValueFromDescription<T>(string description) where T : Enum => ToolHelper.GetValueFromDescription<T>(description);

        public static string[] GetAllDescriptions<T>() where T : Enum => ToolHelper.GetAllDescriptions<T>();
        #endregion

        #region 验证规则
        /// <summary>
        /// 十进制格式化，非数字原样返回
        /// </summary>
        public static readonly Func<object, object> NumberFormatter = value =>
            long.TryParse(value?.ToString().Trim(), out long number) ? number.ToString() : value;

        /// <summary>
        /// 十六进制格式化（0x前缀、大写），非数字原样返回
        /// </summary>
        public static readonly Func<object, object> FrameIdFormatter = value =>
        {
            if (value is ulong || value is uint || value is long || value is int)
                return "0x" + Convert.ToUInt64(value).ToString("X");
            return TryParseHex(value, out long number) ? "0x" + number.ToString("X") : value;
        };

        public static ValidationRule RangeRule(long min, long max, Func<object, object> formatter)
        {
            return new ValidationRule
            {
                Validator = value => long.TryParse(value?.ToString().Trim(), out long number) && number >= min && number <= max,
                ErrorMessage = $"输入值超出范围（{min}-{max}）",
                Formatter = formatter
            };
        }

        public static ValidationRule RangeHexRule(long min, long max, Func<object, object> formatter)
        {
            return new ValidationRule
            {
                Validator = value => TryParseHex(value, out long number) && number >= min && number <= max,
                ErrorMessage = $"输入值超出范围（0x{min:X}-0x{max:X}）",
                Formatter = formatter
            };
        }

        public static ValidationRule SpecificValuesRule(long[] values, Func<object, object> formatter)
        {
            return new ValidationRule
            {
                Validator = value => long.TryParse(value?.ToString().Trim(), out long number) && values.Contains(number),
                ErrorMessage = $"输入值不是可选值（{string.Join(",", values)}）",
                Formatter = formatter
            };
        }

        // 十六进制文本，可带0x前缀
        private static bool TryParseHex(object value, out long number)
        {
            string text = value?.ToString().Trim() ?? "";
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) text = text.Substring(2);
            return long.TryParse(text, NumberStyles.HexNumber, null, out number);
        }
        #endregion

        #region 表格列
        public static DataGridViewColumn CreateIndexColumn()
        {
            return new DataGridViewTextBoxColumn { Name = "colIndex", HeaderText = "序号", Width = 50, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable };
        }

        public static DataGridViewColumn CreateTextBoxColumn(string name, string headerText, int width, bool readOnly)
        {
            return new DataGridViewTextBoxColumn { Name = name, HeaderText = headerText, Width = width, ReadOnly = readOnly, SortMode = DataGridViewColumnSortMode.NotSortable };
        }

        /// <summary>
        /// 下拉项与单元格值一样使用翻译后的文本
        /// </summary>
        public static DataGridViewColumn CreateComboColumn(string name, string headerText, int width, string[] items)
        {
            var column = new DataGridViewComboBoxColumn { Name = name, HeaderText = headerText, Width = width, FlatStyle = FlatStyle.Flat };
            column.Items.AddRange(items.Select(UIHelper.TranslateToEnglish).ToArray());
            return column;
        }

        public static DataGridViewColumn CreateButtonColumn(string name, string headerText, string text, int width)
        {
            return new DataGridViewButtonColumn { Name = name, HeaderText = headerText, Text = UIHelper.TranslateToEnglish(text), UseColumnTextForButtonValue = true, Width = width };
        }

        public static void SetGridHeaderStyle(DataGridView dgv)
        {
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(dgv.Font, FontStyle.Bold);
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        }
        #endregion

        #region 界面辅助
        public static TabPage GetTabPage(string text)
        {
            return new TabPage(text) { Name = text, UseVisualStyleBackColor = true };
        }

        /// <summary>
        /// 用枚举描述（翻译后）填充下拉框；keepItems为false时先清空原有项
        /// </summary>
        public static void ComboBoxItems<T>(ComboBox comboBox, bool keepItems) where T : Enum
        {
            if (!keepItems) comboBox.Items.Clear();
            comboBox.Items.AddRange(GetAllDescriptions<T>().Select(UIHelper.TranslateToEnglish).ToArray());
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// 显示指定行（固定高度），隐藏其余固定高度的行；第0行为间隔行，保持不变
        /// </summary>
        public static void SetRowVisibility(TableLayoutPanel table, int[] rows, float height)
        {
            table.SuspendLayout();
            for (int i = 1; i < table.RowStyles.Count; i++)
            {
                if (table.RowStyles[i].SizeType != SizeType.Absolute) continue;
                bool visible = rows.Contains(i);
                table.RowStyles[i].Height = visible ? height : 0;
                for (int col = 0; col < table.ColumnCount; col++)
                {
                    Control control = table.GetControlFromPosition(col, i);
                    if (control != null) control.Visible = visible;
                }
            }
            table.ResumeLayout();
        }
        #endregion
    }
}
