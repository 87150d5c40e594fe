/*
 * Drives a Window8121 through the controls of its pages. It checks that choices reach the
 * configuration objects, survive Download followed by Upload through the device, and survive
 * Export followed by Import through a file. Further tests check that a file with a foreign root is
 * refused and that the status poll updates the status object Import installed.
 */
using PlcConfigurationTool.DRADEDOR8121;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    public class PageEditTests
    {
        /// <summary>
        /// Searches nested controls; a missing name throws at the [0] index instead of returning
        /// null.
        /// </summary>
        private static T Find<T>(Control page, string name) where T : Control => (T)page.Controls.Find(name, true)[0];

        /// <summary>
        /// Selects by item text; a text not in the list gives IndexOf -1, which clears the
        /// selection.
        /// </summary>
        private static void Choose(ComboBox comboBox, string text) => comboBox.SelectedIndex = comboBox.Items.IndexOf(text);

        [Fact]
        public void ModbusPageChoicesReachTheDeviceAndComeBack()
        {
            using (var window = new Window8121())
            {
                Control page = window.DevConfig.Modbus;
                Choose(Find<ComboBox>(page, "CbxModbusMode"), "ModbusRTU从站");
                Choose(Find<ComboBox>(page, "CbxSerialBaudRate"), "9600");
                Choose(Find<ComboBox>(page, "CbxCheckBit"), "偶校验");
                Find<NumericUpDown>(page, "NudSlaveID").Value = 5;
                ModbusRtuSlaveConfig rtu = window.DevConfig.ModbusConfig.RtuSlaveConfig;
                // RTU slave mode enables RTU and leaves TCP disabled; 偶校验 (even parity) is stored
                // as 2.
                Assert.Equal(new uint[] { 1, 9600, 2, 5, 0 }, new[] { rtu.Enable, rtu.Baudrate, rtu.Parity, rtu.ModbusId, window.DevConfig.ModbusConfig.TcpSlaveConfig.Enable });

                Assert.True(window.Download());
                Choose(Find<ComboBox>(page, "CbxSerialBaudRate"), "115200");
                // The baud rate was changed in the UI after Download, so seeing 9600 again shows
                // that Upload refills the page from the device.
                Assert.True(window.Upload());
                Assert.Equal("9600", Find<ComboBox>(page, "CbxSerialBaudRate").Text);
                Assert.Equal("偶校验", Find<ComboBox>(page, "CbxCheckBit").Text);
                Assert.Equal(5, Find<NumericUpDown>(page, "NudSlaveID").Value);

                Choose(Find<ComboBox>(page, "CbxModbusMode"), "ModbusTCP从站");
                Find<NumericUpDown>(page, "NudPort").Value = 1502;
                // rtu was captured before the round trip; the test expects its Enable to read 0
                // once TCP slave is chosen.
                Assert.Equal(new uint[] { 1, 1502, 0 }, new uint[] { window.DevConfig.ModbusConfig.TcpSlaveConfig.Enable, window.DevConfig.ModbusConfig.TcpSlaveConfig.Port, rtu.Enable });
            }
        }

        [Fact]
        public void CanTypeAndRatesReachThePortConfigAndTheReceivePage()
        {
            using (var window = new Window8121())
            {
                ChannelConfiguration can1 = window.DevConfig.GetChannelByNumber(1), can2 = window.DevConfig.GetChannelByNumber(2);
                Choose(Find<ComboBox>(can1.Port, "CbxCanType"), "CANFD");
                Choose(Find<ComboBox>(can1.Port, "CbxDataBaudRate"), "2000");
                // The 2000 kbit/s data rate is stored as 2000000, and bit rate switching stays 0.
                Assert.Equal(new uint[] { 1, 1, 0, 2000000 }, new uint[] { can1.PortConfig.CanMode, can1.PortConfig.Fd, can1.PortConfig.Brs, can1.PortConfig.CanDataBaute });
                // A raw timing word matching no list entry must show as 自定义 (custom) after Upload,
                // unpacked into the embedded calculator with BRP 0x1FF.
                can2.PortConfig.CanBaute = 0x11030AFF;
                can1.RecvMsg.Add(new CanRecvMsgConfig { Data = { new CanDataMapConfig() } });

                Assert.True(window.Download());
                Assert.True(window.Upload());
                Assert.Equal("CANFD", Find<ComboBox>(can1.Port, "CbxCanType").Text);
                Assert.Equal("2000", Find<ComboBox>(can1.Port, "CbxDataBaudRate").Text);
                Assert.Equal("自定义", Find<ComboBox>(can2.Port, "CbxBaudRate").Text);
                Assert.Equal("0x1FF", Find<TextBox>(Find<Control>(can2.Port, "CalcBaudRate"), "BRP").Text);
                var offset = (ValidationRule)Find<DataGridView>(can1.Receive, "DgvRxFrameData").Rows[0].Cells["colOffset"].Tag;
                // Channel 1's receive grid must apply the CAN FD offset limit of 63 after the
                // round trip, so the port's CAN type reaches that page.
                Assert.True(offset.Validator("63"));
            }
        }

        [Fact]
        public void ExportThenImportRestoresBothChannels()
        {
            string path = Path.GetTempFileName();
            using (var window = new Window8121())
            {
                foreach (ChannelConfiguration channel in window.DevConfig.Channels)
                {
                    // Contents are keyed by channel number, so the later checks on channel 2
                    // reveal swapped or merged channels.
                    channel.SendMsg.Add(new CanSendMsgConfig { CanID = (uint)channel.CurrentChannel, Data = { new CanDataMapConfig { ModbusAddr = 7 }, new CanDataMapConfig { ModbusAddr = 8 } } });
                    channel.RecvMsg.Add(new CanRecvMsgConfig { CanID = 0x100u + (uint)channel.CurrentChannel, Data = { new CanDataMapConfig { CanOffSet = 3 } } });
                    channel.PortConfig.CanBaute = 125000;
                }
                window.DevConfig.ModbusConfig.RtuSlaveConfig.Baudrate = 19200;
                Assert.True(window.Export(path));

                // Everything is cleared or changed after Export, so the values checked below can
                // only come from the file.
                foreach (ChannelConfiguration channel in window.DevConfig.Channels)
                {
                    channel.SendMsg.Clear();
                    channel.RecvMsg.Clear();
                    channel.PortConfig.CanBaute = 0;
                }
                window.DevConfig.ModbusConfig.RtuSlaveConfig.Baudrate = 9600;
                Assert.True(window.Import(path));

                ChannelConfiguration can2 = window.DevConfig.GetChannelByNumber(2);
                Assert.Equal(new ushort[] { 7, 8 }, can2.SendMsg.Single().Data.Select(d => d.ModbusAddr));
                Assert.Equal(0x102u, can2.RecvMsg.Single().CanID);
                // CanBaute 125000 shows as 125 in the baud rate list, and the send grid is
                // refilled too, with frame ID 2 shown as 0x2.
                Assert.Equal("125", Find<ComboBox>(can2.Port, "CbxBaudRate").Text);
                Assert.Equal("0x2", Find<DataGridView>(can2.Send, "DgvTxFrame").Rows[0].Cells["colFrameID"].Value);
                Assert.Equal("19200", Find<ComboBox>(window.DevConfig.Modbus, "CbxSerialBaudRate").Text);
            }
            File.Delete(path);
        }

        [Fact]
        public void FileThatIsNotTheWindowsXmlIsRefused()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<Other><Channels/></Other>");
            using (var window = new Window8121())
            {
                window.DevConfig.GetChannelByNumber(1).SendMsg.Add(new CanSendMsgConfig());
                // Import must fail on a root other than the window's own and leave the one
                // existing send message in place.
                Assert.False(window.Import(path));
                Assert.Single(window.DevConfig.GetChannelByNumber(1).SendMsg);
            }
            File.Delete(path);
        }

        [Fact]
        public void StatusPollUpdatesAnImportedStatus()
        {
            string path = Path.GetTempFileName();
            using (var window = new Window8121())
            {
                Assert.True(window.Export(path));
                Assert.True(window.Import(path));
                CanStatusConfig imported = window.DevConfig.GetChannelByNumber(1).ChannelStatus;
                // Pumps the message loop for 2.5 s so the window's status poll can complete on
                // this thread.
                var end = System.DateTime.Now.AddSeconds(2.5);
                while (System.DateTime.Now < end) Application.DoEvents();
                // The instance captured right after Import must itself have been updated, and
                // LabValue0 must show its receive counter.
                Assert.True(imported.ReceiveCounter > 0);
                Assert.Equal(imported.ReceiveCounter.ToString(), Find<Label>(window.DevConfig.GetChannelByNumber(1).Channel, "LabValue0").Text);
            }
            File.Delete(path);
        }
    }
}
