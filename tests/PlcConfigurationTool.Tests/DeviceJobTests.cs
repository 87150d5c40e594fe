/*
 * Runs Window8121 end to end against the object it exposes as Device, which answers request bytes
 * through Handle and can be stopped, restarted or told to refuse control commands. Tests either
 * preset device state by passing ProtocolHelper-built requests straight to Handle, or let the
 * window's Download, Upload, Save, Restore and Connect talk to it. Each then compares the window's
 * configuration objects, its controls and its log with what the device should hold. Every test
 * disposes its window, so the device state never carries over from one test to the next.
 */
using PlcConfigurationTool.DRADEDOR8121;
using PlcConfigurationTool.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    public class DeviceJobTests
    {
        /// <summary>
        /// Builds a send message with two data maps, 2 bytes at offset 1 and 4 bytes at offset 4,
        /// so round trips cover a message with more than one map.
        /// </summary>
        private static CanSendMsgConfig Message(uint id) => new CanSendMsgConfig
        {
            CanID = id, IDE = 1, CanLen = 6, TrigerMode = 2, CycleTimes = 250,
            Data = new List<CanDataMapConfig> { new CanDataMapConfig { CanLen = 2, CanOffSet = 1, ModbusAddr = 10 }, new CanDataMapConfig { CanLen = 4, CanOffSet = 4, RegType = 4, ModbusAddr = 20 } }
        };

        [Fact]
        public void UploadShowsWhatTheDeviceHolds()
        {
            using (var window = new Window8121())
            {
                var port = new CanPortConfig { Enable = 1, CanBaute = 250000, ModbusCanSendMsgTotal = 1 };
                // Handle is called directly, without the connection, to put state on the device
                // before Upload; using channel 2 checks that Upload files the data under channel 2
                // and not channel 1.
                window.Device.Handle(ProtocolHelper.BuildCanPortCommand(OperationType.Write, 2, port));
                window.Device.Handle(ProtocolHelper.BuildCanSendMsgCommand(OperationType.Write, 2, new CanSendMsgConfig { CanID = 0x321, DataIndex = 1 }, 0));
                window.Device.Handle(ProtocolHelper.BuildCanSendMsgDataMapCommand(OperationType.Write, 2, new CanDataMapConfig { ModbusAddr = 77 }, 0, 0));
                window.Device.Handle(ProtocolHelper.BuildModbusRtuCommand(OperationType.Write, new ModbusRtuSlaveConfig { Enable = 1, Baudrate = 9600, ModbusId = 5 }));

                // Upload must fill both DevConfig and the controls: the grid shows the ID as
                // "0x321", the CAN baud box shows 250 for 250000, and the serial baud box shows
                // 9600.
                Assert.True(window.Upload());

                ChannelConfiguration can2 = window.DevConfig.GetChannelByNumber(2);
                Assert.Equal(port.ToBytes(), can2.PortConfig.ToBytes());
                Assert.Equal(0x321u, can2.SendMsg.Single().CanID);
                Assert.Equal(77, can2.SendMsg[0].Data.Single().ModbusAddr);
                Assert.Equal(9600u, window.DevConfig.ModbusConfig.RtuSlaveConfig.Baudrate);
                Assert.Equal("0x321", ((DataGridView)can2.Send.Controls.Find("DgvTxFrame", true)[0]).Rows[0].Cells["colFrameID"].Value);
                Assert.Equal("250", can2.Port.Controls.Find("CbxBaudRate", true)[0].Text);
                Assert.Equal("9600", window.Find<ComboBox>("CbxSerialBaudRate").Text);
            }
        }

        [Fact]
        public void DownloadThenUploadRoundTripsMessagesWithTheirMaps()
        {
            using (var window = new Window8121())
            {
                ChannelConfiguration can1 = window.DevConfig.GetChannelByNumber(1);
                can1.SendMsg.Add(Message(0x18FF0001));
                can1.SendMsg.Add(Message(0x18FF0002));
                can1.RecvMsg.Add(new CanRecvMsgConfig { CanID = 0x100, Data = { new CanDataMapConfig { CanOffSet = 3 } } });

                Assert.True(window.Download());
                // Captured after Download, each message's bytes are followed by those of its maps,
                // so the later comparison checks the order of messages and maps as well as their
                // content.
                byte[][] sent = can1.SendMsg.SelectMany(m => new[] { m.ToBytes() }.Concat(m.Data.Select(d => d.ToBytes()))).ToArray();
                // The local lists are emptied before Upload, so anything compared afterwards can
                // only have come from the device.
                can1.SendMsg.Clear();
                can1.RecvMsg.Clear();
                Assert.True(window.Upload());

                // The channel is fetched again so the assertions read whatever object DevConfig
                // holds after Upload.
                can1 = window.DevConfig.GetChannelByNumber(1);
                Assert.Equal(sent, can1.SendMsg.SelectMany(m => new[] { m.ToBytes() }.Concat(m.Data.Select(d => d.ToBytes()))).ToArray());
                Assert.Equal(3, can1.RecvMsg.Single().Data.Single().CanOffSet);
            }
        }

        [Fact]
        public void RefusedStopWritesNothing()
        {
            using (var window = new Window8121())
            {
                // Code 3 makes the device refuse the stop command; Download must then report
                // failure, and the later Upload must find no send message, so nothing is written
                // after the refused stop.
                window.Device.RefusedControl = 3;
                window.DevConfig.GetChannelByNumber(1).SendMsg.Add(Message(0x55));
                Assert.False(window.Download());
                Assert.True(window.Upload());
                Assert.Empty(window.DevConfig.GetChannelByNumber(1).SendMsg);
            }
        }

        [Fact]
        public void SaveAndRestoreFollowTheReplyByte()
        {
            using (var window = new Window8121())
            {
                window.DevConfig.ModbusConfig.TcpSlaveConfig.Port = 1502;
                window.DevConfig.GetChannelByNumber(2).SendMsg.Add(Message(0x66));
                Assert.True(window.Download());
                Assert.True(window.Save());
                // Restore returns the device to its defaults, so the next Upload gives port 502
                // and no channel-2 messages even though the changes were downloaded and saved.
                Assert.True(window.Restore());
                Assert.True(window.Upload());
                Assert.Equal(502, window.DevConfig.ModbusConfig.TcpSlaveConfig.Port);
                Assert.Empty(window.DevConfig.GetChannelByNumber(2).SendMsg);

                // Each refusal code fails only its own command: 1 fails Save and 2 fails Restore,
                // and the window must return the failure.
                window.Device.RefusedControl = 1;
                Assert.False(window.Save());
                window.Device.RefusedControl = 2;
                Assert.False(window.Restore());
            }
        }

        [Fact]
        public void ReconnectFollowsTheDevice()
        {
            using (var window = new Window8121())
            {
                window.Device.Stop();
                var watch = Stopwatch.StartNew();
                // With the device stopped, Connect must give up within five seconds rather than
                // wait on the connection.
                Assert.False(window.Connect());
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(5));

                // The device restarts on the same port 23043, so Connect must reach it again at
                // the same endpoint.
                window.Device.Start(23043);
                Assert.True(window.Connect());
                Assert.True(window.Upload());
            }
        }

        [Fact]
        public void StatusPollUpdatesTheStatusPagesAndEveryExchangeIsLogged()
        {
            using (var window = new Window8121())
            {
                DateTime end = DateTime.Now.AddSeconds(3);
                while (DateTime.Now < end) Application.DoEvents();
                CanStatusConfig status = window.DevConfig.GetChannelByNumber(2).ChannelStatus;
                Assert.True(status.ReceiveCounter >= 20);
                Label counter = (Label)window.DevConfig.GetChannelByNumber(2).Channel.Controls.Find("LabValue0", true)[0];
                Assert.Equal(status.ReceiveCounter.ToString(), counter.Text);
                string log = window.Find<RichTextBox>("RtbLog").Text;
                // The status query is 15 bytes (0x0F): the length byte, name length 9, the nine
                // name bytes, then command 7, operation 1, channel 2 and one sub-function byte 0.
                Assert.Contains("Tx: 0F 09 4D 4F 44 42 55 53 43 41 4E 07 01 02 00", log);
                // The reply is 46 bytes (0x2E): a 14-byte head without the sub-function, the
                // 4-byte read header and the 28-byte status block.
                Assert.Contains("Rx: 2E 09", log);
            }
        }
    }
}
