/*
 * A Windows Forms panel with four hex text boxes named BRP, TBS1, TBS2 and TSJW. Each box is
 * checked when it loses focus, reformatted, and then all four are packed into one 32-bit value
 * raised through BaudRateCalculated. Each box keeps its last accepted text in Tag, so a rejected
 * entry is put back and the red error label under that box is set. The packed value is raised only
 * while all four error labels are empty. SetBaudRateParameters works the other way, splitting a
 * packed value back into the boxes without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PlcConfigurationTool.ModePlugins;

namespace PlcConfigurationTool.ModePlugins
{
    internal class CanBaudRateCalculator : Panel
    {
        private TextBox BRP;
        private TextBox TBS1;
        private TextBox TBS2;
        private TextBox TSJW;
        private Label errorBRP;
        private Label errorTBS1;
        private Label errorTBS2;
        private Label errorTSJW;
        private Label LabClockSpeed;

        private uint _ClockSpeed = 0;
        /// <summary>
        /// Holds the last packed value computed just before BaudRateCalculated is raised.
        /// </summary>
        private uint BaudRate;
        /// <summary>
        /// Raised with the packed value after a validation that leaves no error label set.
        /// </summary>
        public event EventHandler<uint> BaudRateCalculated;
        public uint ClockSpeed
        {
            get => _ClockSpeed;
            // Only refreshes the caption; the packed value does not use the clock speed, and the
            // caption stays empty until this setter is first called.
            set
            {
                _ClockSpeed = value;
                LabClockSpeed.Text = $"时钟频率{_ClockSpeed}MHz";
            }
        }

        // 验证规则，用于验证输入
        private readonly Dictionary<string, ValidationRule> ValidationRules = new Dictionary<string, ValidationRule>();

        public CanBaudRateCalculator()
        {
            InitializeComponents();
            // Keys must match the text box Names given in InitializeComponents and the cases in
            // SetErrorLabel and ClearErrorLabel. A box without a rule skips validation but still
            // updates Tag and may raise the event. The upper limits give widths of 10, 4, 3 and 2
            // bits, which GetBaudRate relies on to keep the packed fields apart.
            ValidationRules["BRP"] = Tools.RangeHexRule(0, 0x3ff, Tools.FrameIdFormatter);
            ValidationRules["TBS1"] = Tools.RangeHexRule(0, 0x0f, Tools.FrameIdFormatter);
            ValidationRules["TBS2"] = Tools.RangeHexRule(0, 0x07, Tools.FrameIdFormatter);
            ValidationRules["TSJW"] = Tools.RangeHexRule(0, 0x03, Tools.FrameIdFormatter);
        }
        private void InitializeComponents()
        {
            this.Size = new Size(480, 100);
            this.BorderStyle = BorderStyle.None;
            this.Margin = new Padding(0, 0, 0, 0);
            this.Font = new Font("宋体", 11);

            // 创建并配置标签
            LabClockSpeed     = CreateLabel("", new Point(100, 4));
            var labelBRP      = CreateLabel("BRP:", new Point(  0, 34));
            var labelTBS1     = CreateLabel("TBS1:", new Point(95, 34));
            var labelTBS2     = CreateLabel("TBS2:", new Point(195, 34));
            var labelTSJW     = CreateLabel("TSJW:", new Point(293, 34));
            // These labels are read by AllErrorLabelsEmpty to decide whether the event may be
            // raised.
            errorBRP          = CreateLabel("", new Point(20, 64), new Font("黑体", 7), Color.Red);
            errorTBS1         = CreateLabel("", new Point(115, 64), new Font("黑体", 7), Color.Red);
            errorTBS2         = CreateLabel("", new Point(215, 64), new Font("黑体", 7), Color.Red);
            errorTSJW         = CreateLabel("", new Point(313, 64), new Font("黑体", 7), Color.Red);
            //尽量让文本框的高度保持30
            BRP =    CreateTextBox("BRP", new Point(40, 30), width: 50);
            TBS1 =   CreateTextBox("TBS1", new Point(140, 30), width: 50);
            TBS2 =   CreateTextBox("TBS2", new Point(240, 30), width: 50);
            TSJW =   CreateTextBox("TSJW", new Point(340, 30), width: 50);

            // 添加所有控件到窗体，包括标签和文本框
            this.Controls.AddRange(new Control[]
            {
                labelBRP,
                labelTBS1,
                labelTBS2,
                labelTSJW,
                BRP,TBS1,TBS2,TSJW,
                errorBRP,errorTBS1,errorTBS2,errorTSJW,
                LabClockSpeed
            });
        }

        private Label CreateLabel(string text, Point location, Font font = null, Color? foreColor = null)
        {
            Color labelColor = foreColor ?? Color.Black;
            // A null font falls back to the panel font, which InitializeComponents sets before any
            // label is created.
            Font labelFont = font ?? this.Font;
            return new Label
            {
                Text = text,
                Location = location,
                AutoSize = true,
                BackColor = Color.Transparent,
                ForeColor = labelColor,
                Font = labelFont
            };
        }
        /// <summary>
        /// Text and Tag both start as "0x0", so an early failed validation restores "0x0" and
        /// GetBaudRate always finds a two-character prefix to strip.
        /// </summary>
        private TextBox CreateTextBox(string name, Point location, int width)
        {
            // 创建并配置文本框
            var textBox = new TextBox
            {
                Name = name,
                Location = location,
                Width = width,
                Text = "0x0",
                Tag = "0x0",
            };
            // Validated fires when focus leaves a box that passed validation, so setting Text in
            // code, as SetBaudRateParameters does, never reaches Txt_Validated.
            textBox.Validated += Txt_Validated;

            return textBox;
        }

        private void Txt_Validated(object sender, EventArgs e)
        {
            var textBox = (TextBox)sender;
            // 只有在有相应的验证规则时才进行验证
            if (ValidationRules.TryGetValue(textBox.Name, out ValidationRule rule))
            {
                // 当验证失败时设置错误信息
                if (!rule.Validator(textBox.Text))
                {
                    // The error label stays set after the text is restored, so the event stays
                    // blocked until this box next validates successfully.
                    SetErrorLabel(textBox.Name, rule.ErrorMessage);
                    //验证失败将文本恢复到之前状态
                    if (textBox.Tag != null)
                    {
                        textBox.Text = textBox.Tag.ToString();
                    }
                    // Returning here skips the Tag update, so Tag keeps the last accepted text.
                    return;
                }
                else
                {
                    ClearErrorLabel(textBox.Name);
                    //验证成功执行格式化
                    if (rule.Formatter != null)
                    {
                        var oldValue = textBox.Text;
                        var newValue = rule.Formatter(oldValue);
                        // 如果格式化后的新值与旧值不同，则更新文本框的文本
                        if (newValue != null && !newValue.Equals(oldValue))
                        {
                            textBox.Text = newValue.ToString();
                        }
                    }
                }
            }
            //记录验证成功后的Text，以防验证失败时恢复textBox
            textBox.Tag = textBox.Text; 
            // A successful box still waits on the others: one error label left set on any box
            // suppresses the event.
            if (AllErrorLabelsEmpty())
            {
                CalculateAndRaiseEvent();
            }
        }

        // 设置错误信息标签的文本和颜色
        private void SetErrorLabel(string textBoxName, string errorMessage)
        {
            // Drops the first three characters of the rule's message and keeps the trimmed text
            // before the first full-width '（'. A message without that character makes IndexOf
            // return -1 and Substring throw.
            string errorType = errorMessage.Substring(3);
            string formattedErrorMessage = errorType.Substring(0, errorType.IndexOf('（')).Trim();
            switch (textBoxName)
            {
                case "BRP":
                    errorBRP.Text = formattedErrorMessage;
                    break;
                case "TBS1":
                    errorTBS1.Text = formattedErrorMessage;
                    break;
                case "TBS2":
                    errorTBS2.Text = formattedErrorMessage;
                    break;
                case "TSJW":
                    errorTSJW.Text = formattedErrorMessage;
                    break;
            }
        }
        // 清除指定的错误信息标签
        private void ClearErrorLabel(string textBoxName)
        {
            switch (textBoxName)
            {
                case "BRP":
                    errorBRP.Text = "";
                    break;
                case "TBS1":
                    errorTBS1.Text = "";
                    break;
                case "TBS2":
                    errorTBS2.Text = "";
                    break;
                case "TSJW":
                    errorTSJW.Text = "";
                    break;
            }
        }

        // 检查所有错误信息标签是否均为空
        private bool AllErrorLabelsEmpty()
        {
            return string.IsNullOrEmpty(errorBRP.Text) &&
                   string.IsNullOrEmpty(errorTBS1.Text) &&
                   string.IsNullOrEmpty(errorTBS2.Text) &&
                   string.IsNullOrEmpty(errorTSJW.Text);
        }

        // 根据文本框内容计算波特率
        private uint GetBaudRate()
        {
            
            #region 从文本框读参数，转成uint类型
            // Substring(2) strips the two-character prefix before parsing as base 16, so every
            // box's text must begin with such a prefix.
            uint BRP_Value  = Convert.ToUInt32(BRP.Text.Substring(2), 16);
            uint TBS1_Value = Convert.ToUInt32(TBS1.Text.Substring(2), 16);
            uint TBS2_Value = Convert.ToUInt32(TBS2.Text.Substring(2), 16);
            uint TSJW_Value = Convert.ToUInt32(TSJW.Text.Substring(2), 16);
            #endregion

            #region 合并参数
            // BRP bits 0-7 stay at bits 0-7 and BRP bits 8-11 move up 20 places to bits 28-31,
            // leaving bits 8-27 for the other fields. Example: BRP 0x1A5, TBS1 0xC, TBS2 0x3 and
            // TSJW 0x1 give 0xA5 + 0x10000000, then OR 0xC00, 0x30000 and 0x1000000 for
            // 0x11030CA5.
            uint baudRate = (BRP_Value & 0xff) + ((BRP_Value & 0xf00) << 20);
            // 添加 TBS1、TBS2 和 TSJW，确保不覆盖 BRP 的数据
            baudRate |= (TBS1_Value << 8 ) ;
            baudRate |= (TBS2_Value << 16 );
            // TSJW lands at bits 24-25, below the BRP high bits, so the fields do not overlap
            // while the validation ranges hold.
            baudRate |= (TSJW_Value << 24);

            #endregion
            return baudRate;

        }

        // 计算波特率并触发事件
        private void CalculateAndRaiseEvent()
        {
            BaudRate = GetBaudRate();
            BaudRateCalculated?.Invoke(this, BaudRate);
        }

        //根据波特率设置各个参数，argument1 = 波特率
        public void SetBaudRateParameters(uint baudRate)
        {
            
               
            // 提取并转换各个部分
            uint brp_low = (baudRate ) & 0xFF;               // 最低8位
            // Bits 24-31 also carry the BRP high nibble, so tsjw here includes it and the 0x03
            // mask below removes it. Tracing 0x11030CA5 gives brp_low 0xA5, tbs1 0x0C, tbs2 0x03,
            // tsjw 0x11 masked to 0x1 and brp_high 0x1, which rebuilds BRP as 0x1A5.
            uint tbs1 =    (baudRate >> 8 ) & 0xFF;
            uint tbs2 =    (baudRate >> 16) & 0xFF;
            uint tsjw =    (baudRate >> 24) & 0xFF;
            uint brp_high = (baudRate >> 28) & 0x0f;      // 第8-11位构成BRP的高4位

            //从设置参数中计算BRP，并写入文本框

            uint brpVal = brp_low + (brp_high << 8);
            // Written with the "0x" prefix that GetBaudRate strips. Error labels are left as they
            // are and no event is raised here.
            BRP.Text = "0x" +brpVal.ToString("X");
            // Each mask clips its field to the validation width, so extra bits in the argument are
            // dropped rather than shown.
            TBS1.Text = "0x" +(tbs1 & 0x0F).ToString("X"); 
            TBS2.Text = "0x" +(tbs2 & 0x07).ToString("X"); 
            TSJW.Text = "0x" +(tsjw & 0x03).ToString("X"); 

            //记录验证成功后的Text，以防验证失败时恢复textBox
            BRP.Tag =  BRP.Text; 
            TBS1.Tag = TBS1.Text;
            TBS2.Tag = TBS2.Text;
            TSJW.Tag = TSJW.Text;
        }

    }
}
