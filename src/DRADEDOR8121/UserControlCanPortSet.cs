using PlcConfigurationTool.Helpers;
using PlcConfigurationTool.ModePlugins;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static PlcConfigurationTool.DRADEDOR8121.EnumModbus;

namespace PlcConfigurationTool.DRADEDOR8121
{
    /// <summary>
    /// CAN端口设置页面：编辑通道的CanPortConfig。
    /// 波特率按bps保存，选“自定义”时保存CanBaudRateCalculator打包的参数字。
    /// </summary>
    public class UserControlCanPortSet : UserControl
    {
        private TableLayoutPanel TabCanPort;
        private ComboBox CbxEnable;
        private ComboBox CbxCanType;
        private ComboBox CbxStandard;
        private ComboBox CbxBaudRate;
        private ComboBox CbxDataBaudRate;
        private CanBaudRateCalculator CalcBaudRate;
        private CanBaudRateCalculator CalcDataBaudRate;
        private CanPortConfig _portConfig = new CanPortConfig();
        private bool _updating = false;

        /// <summary>
        /// CAN类型改变（CAN/CANFD/CANFD.brs）
        /// </summary>
        public event Action<EnumCanType> OnCanTypeChanged;

        public CanPortConfig PortConfig
        {
            get => _portConfig;
            set
            {
                _portConfig = value;
                SyncSettingsToUI();
            }
        }

        /// <summary>
        /// 时钟频率(MHz)，自定义波特率计算器显示
        /// </summary>
        public uint ClockSpeed
        {
            get => CalcBaudRate.ClockSpeed;
            set
            {
                CalcBaudRate.ClockSpeed = value;
                CalcDataBaudRate.ClockSpeed = value;
            }
        }

        public UserControlCanPortSet()
        {
            InitializeComponent();
            Tools.ComboBoxItems<EnumBool>(CbxEnable, false);
            Tools.ComboBoxItems<EnumCanType>(CbxCanType, false);
            Tools.ComboBoxItems<EnumCanFDStandard>(CbxStandard, false);
            Tools.ComboBoxItems<EnumModbus.EnumBaudRate>(CbxBaudRate, false);
            Tools.ComboBoxItems<EnumModbus.EnumDataBaudRate>(CbxDataBaudRate, false);
            SyncSettingsToUI();

            CbxEnable.SelectedIndexChanged += (s, e) => { if (!_updating) _portConfig.Enable = (ushort)CbxEnable.SelectedIndex; };
            CbxStandard.SelectedIndexChanged += (s, e) => { if (!_updating) _portConfig.Noniso = (ushort)CbxStandard.SelectedIndex; };
            CbxCanType.SelectedIndexChanged += CbxCanType_SelectedIndexChanged;
            CbxBaudRate.SelectedIndexChanged += (s, e) => { if (!_updating) _portConfig.CanBaute = GetBaudRate(CbxBaudRate, CalcBaudRate); };
            CbxDataBaudRate.SelectedIndexChanged += (s, e) => { if (!_updating) _portConfig.CanDataBaute = GetBaudRate(CbxDataBaudRate, CalcDataBaudRate); };
            CalcBaudRate.BaudRateCalculated += (s, value) => _portConfig.CanBaute = value;
            CalcDataBaudRate.BaudRateCalculated += (s, value) => _portConfig.CanDataBaute = value;
        }

        /// <summary>
        /// 将PortConfig显示到界面
        /// </summary>
        public void SyncSettingsToUI()
        {
            _updating = true;
            CbxEnable.SelectedIndex = _portConfig.Enable != 0 ? 1 : 0;
            EnumCanType type = _portConfig.Fd == 0 ? EnumCanType.CAN : (_portConfig.Brs != 0 ? EnumCanType.CANFDBRS : EnumCanType.CANFD);
            CbxCanType.SelectedIndex = Array.IndexOf(Enum.GetValues(typeof(EnumCanType)), type);
            CbxStandard.SelectedIndex = _portConfig.Noniso != 0 ? 1 : 0;
            SetBaudRate<EnumModbus.EnumBaudRate>(CbxBaudRate, CalcBaudRate, _portConfig.CanBaute);
            SetBaudRate<EnumModbus.EnumDataBaudRate>(CbxDataBaudRate, CalcDataBaudRate, _portConfig.CanDataBaute);
            UpdateLayoutByType(type);
            _updating = false;
            OnCanTypeChanged?.Invoke(type);
        }

        private void CbxCanType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            EnumCanType type = (EnumCanType)Enum.GetValues(typeof(EnumCanType)).GetValue(CbxCanType.SelectedIndex);
            // CAN为0，CANFD与CANFD.brs的模式和FD均为1，仅CANFD.brs开启BRS
            _portConfig.CanMode = _portConfig.Fd = (ushort)(type == EnumCanType.CAN ? 0 : 1);
            _portConfig.Brs = (ushort)(type == EnumCanType.CANFDBRS ? 1 : 0);
            UpdateLayoutByType(type);
            OnCanTypeChanged?.Invoke(type);
        }

        // 列出的速率按“描述×1000”bps保存；自定义时计算器清零，由计算器事件写入参数字
        private uint GetBaudRate(ComboBox comboBox, CanBaudRateCalculator calculator)
        {
            string text = UIHelper.TranslateToChinese(comboBox.Text);
            bool custom = !uint.TryParse(text, out uint kbps);
            calculator.Visible = custom;
            if (custom) calculator.SetBaudRateParameters(0);
            return kbps * 1000;
        }

        // 与列出的速率相同时选中该项，否则为自定义参数字
        private void SetBaudRate<T>(ComboBox comboBox, CanBaudRateCalculator calculator, uint value) where T : Enum
        {
            string[] descriptions = Tools.GetAllDescriptions<T>();
            int index = Array.FindIndex(descriptions, d => uint.TryParse(d, out uint kbps) && kbps * 1000 == value);
            bool custom = index < 0;
            comboBox.SelectedIndex = custom ? descriptions.Length - 1 : index;
            calculator.Visible = custom;
            if (custom) calculator.SetBaudRateParameters(value);
        }

        // CANFD标准和数据域波特率只在CANFD下显示
        private void UpdateLayoutByType(EnumCanType type)
        {
            bool isFD = type != EnumCanType.CAN;
            foreach (int row in new[] { 2, 5, 6 })
            {
                foreach (Control control in new[] { TabCanPort.GetControlFromPosition(0, row), TabCanPort.GetControlFromPosition(1, row) })
                {
                    if (control != null && control != CalcDataBaudRate) control.Visible = isFD;
                }
            }
            CalcDataBaudRate.Visible = isFD && CbxDataBaudRate.SelectedIndex == CbxDataBaudRate.Items.Count - 1;
        }

        #region 界面设计
        private void InitializeComponent()
        {
            TabCanPort = new TableLayoutPanel();
            CbxEnable = new ComboBox();
            CbxCanType = new ComboBox();
            CbxStandard = new ComboBox();
            CbxBaudRate = new ComboBox();
            CbxDataBaudRate = new ComboBox();
            CalcBaudRate = new CanBaudRateCalculator();
            CalcDataBaudRate = new CanBaudRateCalculator();
            SuspendLayout();
            // 
            // TabCanPort
            // 
            TabCanPort.ColumnCount = 2;
            TabCanPort.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            TabCanPort.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            TabCanPort.Dock = DockStyle.Fill;
            TabCanPort.Name = "TabCanPort";
            TabCanPort.Padding = new Padding(20, 10, 0, 0);
            TabCanPort.RowCount = 8;
            string[] captions = { "使能", "CAN类型", "CANFD标准", "仲裁域波特率(K)", "", "数据域波特率(K)", "" };
            Control[] controls = { CbxEnable, CbxCanType, CbxStandard, CbxBaudRate, CalcBaudRate, CbxDataBaudRate, CalcDataBaudRate };
            for (int row = 0; row < controls.Length; row++)
            {
                TabCanPort.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                if (captions[row] != "")
                    TabCanPort.Controls.Add(new Label { Text = captions[row], AutoSize = true, Margin = new Padding(0, 12, 0, 0) }, 0, row);
                controls[row].Margin = new Padding(5);
                if (controls[row] is ComboBox comboBox) comboBox.Width = 300;
                TabCanPort.Controls.Add(controls[row], 1, row);
            }
            TabCanPort.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            CbxEnable.Name = "CbxEnable";
            CbxCanType.Name = "CbxCanType";
            CbxStandard.Name = "CbxStandard";
            CbxBaudRate.Name = "CbxBaudRate";
            CbxDataBaudRate.Name = "CbxDataBaudRate";
            CalcBaudRate.Name = "CalcBaudRate";
            CalcDataBaudRate.Name = "CalcDataBaudRate";
            // 
            // UserControlCanPortSet
            // 
            Controls.Add(TabCanPort);
            Font = new Font("宋体", 11F);
            Name = "UserControlCanPortSet";
            Size = new Size(740, 520);
            ResumeLayout(false);
        }
        #endregion
    }
}
