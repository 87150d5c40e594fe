/*
 * Edits Modbus communication settings held in a ModbusSet and, when a ModbusConfig is assigned,
 * mirrors them into it. Assigning either property calls SyncSettingsToUI, which first overwrites
 * the ModbusSet from the config (if any) and then fills the controls while _updating is set, so
 * the change handlers stay silent. Each handler copies one control into the ModbusSet; most also
 * call WriteToModbusConfig, and the mode handler also changes which grid rows are passed to the
 * layout helper.
 */
using System;
using PlcConfigurationTool.DRADEDOR8121;
using System.Windows.Forms;
using static PlcConfigurationTool.DRADEDOR8121.EnumModbus;

namespace PlcConfigurationTool.ModePlugins
{
    public partial class UserControlModbusSet : UserControl
    {
        /// <summary>
        /// Working copy behind the controls; the setter replaces it, and the handlers change its
        /// fields in place.
        /// </summary>
        private ModbusSet _modbusSetting;
        /// <summary>
        /// True only while SyncSettingsToUI writes to the controls; every handler returns at once
        /// when it is set, so values loaded by code are not written back.
        /// </summary>
        private bool _updating = false;
        /// <summary>
        /// Null until assigned; while null, SyncSettingsToUI skips reading and WriteToModbusConfig
        /// does nothing.
        /// </summary>
        private ModbusConfig _modbusConfig;

        /// <summary>
        /// If a ModbusConfig is already assigned, the new value's mode, serial, ID, port and IP
        /// fields are overwritten from that config during the sync.
        /// </summary>
        public ModbusSet ModbusSetting
        {
            get => _modbusSetting;
            set
            {
                _modbusSetting = value;
                SyncSettingsToUI();
            }
        }

        /// <summary>
        /// DRADEDOR8121的Modbus配置：赋值后页面显示它，页面修改写回它
        /// </summary>
        public ModbusConfig ModbusConfig
        {
            get => _modbusConfig;
            set
            {
                // Stored before syncing so that ReadFromModbusConfig reads the new config.
                _modbusConfig = value;
                SyncSettingsToUI();
            }
        }

        public UserControlModbusSet()
        {
            InitializeComponent();

            // 初始化默认设置
            _modbusSetting = new ModbusSet(
                EnumModbusMode.ModbusRTUMaster,
                0,
                EnumStopBit.OneStopBit,
                EnumParityBit.None,
                1,
                0,
                "192.168.1.100",
                255,
                1
            );

            // 初始化下拉选项
            Tools.ComboBoxItems<EnumModbusMode>(CbxModbusMode, false);
            // Items must exist before SyncSettingsToUI sets SelectedIndex, and events are attached
            // only after that first sync.
            Tools.ComboBoxItems<EnumSerialBaudRate>(CbxSerialBaudRate, false);
            Tools.ComboBoxItems<EnumStopBit>(CbxStopBit, false);
            Tools.ComboBoxItems<EnumParityBit>(CbxCheckBit, false);
            Tools.ComboBoxItems<EnumBool>(CbxModbusTer, false);

            // 同步默认设置到界面
            SyncSettingsToUI();

            // 绑定所有控件事件
            AttachEvents();
        }

        // 将设置同步显示到界面
        public void SyncSettingsToUI()
        {
            // Set before reading the config and assigning SelectedIndex or Value, because each of
            // those can raise a change event.
            _updating = true; // 加锁：阻止事件误触发
            if (_modbusConfig != null) ReadFromModbusConfig();

            // 下拉框赋值
            CbxModbusMode.SelectedIndex = (int)_modbusSetting.ModbusMode;
            // Called here because the mode handler is suppressed during the sync.
            UpdateLayoutByMode((int)_modbusSetting.ModbusMode);
            // Finds the item equal to the rate's decimal text, such as "9600" for 9600; with no
            // match IndexOf gives -1, which clears the selection.
            CbxSerialBaudRate.SelectedIndex = CbxSerialBaudRate.Items.IndexOf(_modbusSetting.BaudRate.ToString());
            CbxStopBit.SelectedIndex = (int)_modbusSetting.StopBit;
            CbxCheckBit.SelectedIndex = (int)_modbusSetting.ParityBit;
            // The designer gives this box the single item "8".
            CbxDataBit.SelectedIndex = 0; // 固定8位

            // 其他控件赋值
            CbxModbusTer.SelectedIndex = _modbusSetting.TerminationResistor;
            TbxSlaveIP.Text = _modbusSetting.SlaveIP;
            NudSlaveID.Value = _modbusSetting.SlaveID;
            NudSlavePort.Value = _modbusSetting.PortNumber;
            NudSlaveNo.Value = _modbusSetting.SlaveNumber;
            // The TCP-master and TCP-slave rows both show the same PortNumber and SlaveNumber
            // fields.
            NudPort.Value = _modbusSetting.PortNumber;
            NudNo.Value = _modbusSetting.SlaveNumber;

            _updating = false; // 解锁
        }

        // ====================== 事件绑定 ======================
        private void AttachEvents()
        {
            TbxSlaveIP.TextChanged += TbxSlaveIP_TextChanged;
            NudSlaveID.ValueChanged += NudSlaveID_ValueChanged;
            NudSlavePort.ValueChanged += NudSlavePort_ValueChanged;
            NudSlaveNo.ValueChanged += NudSlaveNo_ValueChanged;
            // The second pair shares the first pair's handlers, so editing either control writes
            // the same field.
            NudPort.ValueChanged += NudSlavePort_ValueChanged;
            NudNo.ValueChanged += NudSlaveNo_ValueChanged;

            CbxModbusMode.SelectedIndexChanged += CbxWorkMode_SelectedIndexChanged;
            CbxSerialBaudRate.SelectedIndexChanged += CbxSerialBaudRate_SelectedIndexChanged;
            CbxStopBit.SelectedIndexChanged += CbxStopBit_SelectedIndexChanged;
            CbxCheckBit.SelectedIndexChanged += CbxCheckBit_SelectedIndexChanged;
            CbxModbusTer.SelectedIndexChanged += CbxModbusTer_SelectedIndexChanged;
        }

        // ====================== 事件 ======================
        private void TbxSlaveIP_TextChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            _modbusSetting.SlaveIP = ((TextBox)sender).Text;
            WriteToModbusConfig();
        }

        private void NudSlaveID_ValueChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            // The control's range of 1 to 255 keeps the value within a byte for the later cast.
            _modbusSetting.SlaveID = (uint)(((NumericUpDown)sender).Value);
            WriteToModbusConfig();
        }

        private void NudSlavePort_ValueChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            _modbusSetting.PortNumber = (uint)(((NumericUpDown)sender).Value);
            WriteToModbusConfig();
        }

        private void NudSlaveNo_ValueChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            // Updates only the ModbusSet and does not call WriteToModbusConfig.
            _modbusSetting.SlaveNumber = (uint)(((NumericUpDown)sender).Value);
        }

        // 工作模式修改 + 自动切换界面
        private void CbxWorkMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            int modeIndex = ((ComboBox)sender).SelectedIndex;
            // The config is written first, then the layout follows the new index.
            _modbusSetting.ModbusMode = (EnumModbusMode)modeIndex;
            WriteToModbusConfig();
            UpdateLayoutByMode(modeIndex);
        }

        private void CbxSerialBaudRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            // Parses the selected item's text, so the baud-rate items must be plain unsigned
            // integers.
            _modbusSetting.BaudRate = uint.Parse(((ComboBox)sender).Text);
            WriteToModbusConfig();
        }

        private void CbxStopBit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            _modbusSetting.StopBit = (EnumStopBit)((ComboBox)sender).SelectedIndex;
            WriteToModbusConfig();
        }

        private void CbxCheckBit_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            _modbusSetting.ParityBit = (EnumParityBit)((ComboBox)sender).SelectedIndex;
            WriteToModbusConfig();
        }

        private void CbxModbusTer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updating) return;
            // Like the slave-number handler, this does not call WriteToModbusConfig.
            _modbusSetting.TerminationResistor = (byte)((ComboBox)sender).SelectedIndex;
        }

        // Modbus配置 → 页面：TCP从站使能时为TCP从站模式，否则为RTU从站模式
        private void ReadFromModbusConfig()
        {
            // The config yields only the two slave modes: a nonzero TCP enable gives TCP slave,
            // and any other value gives RTU slave.
            _modbusSetting.ModbusMode = _modbusConfig.TcpSlaveConfig.Enable != 0 ? EnumModbusMode.ModbusTCPSlave : EnumModbusMode.ModbusRTUSlave;
            _modbusSetting.BaudRate = _modbusConfig.RtuSlaveConfig.Baudrate;
            _modbusSetting.ParityBit = (EnumParityBit)_modbusConfig.RtuSlaveConfig.Parity;
            // Only a stored 2 gives two stop bits; 1, 0 or any other value gives one.
            _modbusSetting.StopBit = _modbusConfig.RtuSlaveConfig.StopBit == 2 ? EnumStopBit.TwoStopBits : EnumStopBit.OneStopBit;
            _modbusSetting.SlaveID = _modbusConfig.RtuSlaveConfig.ModbusId;
            _modbusSetting.PortNumber = _modbusConfig.TcpSlaveConfig.Port;
            _modbusSetting.SlaveIP = _modbusConfig.TcpSlaveConfig.IPString;
        }

        // 页面 → Modbus配置：只使能所选模式的参数块
        private void WriteToModbusConfig()
        {
            if (_modbusConfig == null) return;
            // With a slave mode chosen, exactly one enable is 1; with either master mode, both are
            // 0.
            _modbusConfig.TcpSlaveConfig.Enable = _modbusSetting.ModbusMode == EnumModbusMode.ModbusTCPSlave ? 1u : 0u;
            _modbusConfig.RtuSlaveConfig.Enable = _modbusSetting.ModbusMode == EnumModbusMode.ModbusRTUSlave ? 1u : 0u;
            _modbusConfig.RtuSlaveConfig.Baudrate = _modbusSetting.BaudRate;
            _modbusConfig.RtuSlaveConfig.Parity = (byte)_modbusSetting.ParityBit;
            // Inverse of the read mapping: TwoStopBits is stored as 2, every other choice as 1.
            _modbusConfig.RtuSlaveConfig.StopBit = (byte)(_modbusSetting.StopBit == EnumStopBit.TwoStopBits ? 2 : 1);
            _modbusConfig.RtuSlaveConfig.ModbusId = (byte)_modbusSetting.SlaveID;
            // The port controls allow at most 65535, so the ushort cast keeps the value.
            _modbusConfig.TcpSlaveConfig.Port = (ushort)_modbusSetting.PortNumber;
            _modbusConfig.TcpSlaveConfig.IPString = _modbusSetting.SlaveIP;
        }

        // 界面自适应隐藏/显示
        private void UpdateLayoutByMode(int modeIndex)
        {
            // Row numbers are the designer grid rows, where row n holds labeln and its editor. For
            // example, RTU master passes rows 1–5 and 7, leaving out the slave ID in row 6. A mode
            // index with no matching case leaves the layout unchanged.
            switch (modeIndex)
            {
                case (int)EnumModbusMode.ModbusRTUMaster:
                    Tools.SetRowVisibility(TabModbus, new int[] { 1, 2, 3, 4, 5, 7 }, 50);
                    break;
                case (int)EnumModbusMode.ModbusRTUSlave:
                    Tools.SetRowVisibility(TabModbus, new int[] { 1, 2, 3, 4, 5, 6, 7 }, 50);
                    break;
                case (int)EnumModbusMode.ModbusTCPMaster:
                    Tools.SetRowVisibility(TabModbus, new int[] { 1, 8, 9, 10 }, 50);
                    break;
                case (int)EnumModbusMode.ModbusTCPSlave:
                    Tools.SetRowVisibility(TabModbus, new int[] { 1, 11, 12 }, 50);
                    break;
            }
        }
    }
}
