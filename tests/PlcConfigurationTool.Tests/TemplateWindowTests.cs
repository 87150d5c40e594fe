/*
 * Builds a DradedorConfigBase window of a given model, connects it to a DeviceStub device over
 * local TCP or a serial link, and runs its non-public jobs by reflection. The theories run once
 * per model, DRADEDOR232 with 2 channels and DRADEDOR418 with 4. They check download and upload
 * round trips, save and restore default, reconnecting, bus status polling, and reading and setting
 * the IP address.
 */
using DeviceStub;
using PlcConfigurationTool.ConfigTemplates;
using PlcConfigurationTool.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    public class TemplateWindowTests
    {
        /// <summary>
        /// 按启动程序的型号参数创建窗体，连接本机端口23043上的设备替身；受保护的任务经反射在窗体线程上运行
        /// </summary>
        internal sealed class Window : IDisposable
        {
            /// <summary>
            /// Started in the constructor and stopped in Dispose; tests also stop and restart it to
            /// cut the link.
            /// </summary>
            public readonly Device Device = new Device();
            public readonly DradedorConfigBase Form;

            /// <param name="pty">串口型号：socat伪终端对两端所在的目录，设备替身在dev端，窗体在app端</param>
            public Window(Type type, int channels, string pty = null)
            {
                // Without pty the device listens on TCP port 23043 and the window runs in gateway
                // mode. With it the device opens the dev end and the window the app end, in
                // routing mode.
                if (pty == null) Device.Start(23043);
                else Device.StartSerial(Path.Combine(pty, "dev"));
                // CreateInstance needs a public parameterless constructor on the model type.
                Form = (DradedorConfigBase)Activator.CreateInstance(type);
                Form.DevIP = "127.0.0.1";
                Form.DevSerialPort = pty == null ? null : Path.Combine(pty, "app");
                Form.ChannelCount = channels;
                Form.DevWorkMode = pty == null ? EnumDeviceWorkMode.GatewayMode : EnumDeviceWorkMode.RoutingMode;
                Form.Show();
                // Half a second of message pumping lets the shown form handle its startup messages
                // before tests begin.
                Pump(0.5);
            }

            /// <summary>
            /// Invokes a non-public instance method by name with args and waits on its
            /// Task&lt;bool&gt; through Window8121.Wait. A wrong name makes GetMethod return null
            /// and the Invoke call throw.
            /// </summary>
            public bool Job(string name, params object[] args) =>
                Window8121.Wait((Task<bool>)Form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args));

            /// <summary>
            /// Reads the private CConfig list of channel controls afresh on each access.
            /// </summary>
            public List<UserControlCanChannel> Channels => (List<UserControlCanChannel>)typeof(DradedorConfigBase).GetField("CConfig", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

            public T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true)[0];

            /// <summary>
            /// Text of the RtbLog box, used to check which bytes were sent.
            /// </summary>
            public string Log => Find<RichTextBox>(Form, "RtbLog").Text;

            public static void Pump(double seconds)
            {
                // Busy-waits with Application.DoEvents so timers and posted work on this thread
                // keep running.
                DateTime end = DateTime.Now.AddSeconds(seconds);
                while (DateTime.Now < end) Application.DoEvents();
            }

            public void Dispose()
            {
                Form.Close();
                Device.Stop();
            }
        }

        public static IEnumerable<object[]> Models => new[] { new object[] { typeof(DRADEDOR232Config), 2 }, new object[] { typeof(DRADEDOR418Config), 4 } };

        [Theory, MemberData(nameof(Models))]
        public void DownloadThenUploadRoundTripsChannels(Type type, int channels)
        {
            using (var window = new Window(type, channels))
            {
                UserControlCanChannel can1 = window.Channels[0], can2 = window.Channels[1];
                // Relies on the combo items following EnumBaudRate order, so the enum value serves
                // as an index.
                window.Find<ComboBox>(can1, "CbxBaudRate").SelectedIndex = (int)EnumBaudRate.BaudRate_500;
                window.Find<ComboBox>(can2, "CbxBaudRate").SelectedIndex = (int)EnumBaudRate.BaudRate_125;
                can1.CanInfo.IdFilters.AddRange(new[] { new IdFilter { CanId = 0x100, Mask = 0x7F0 }, new IdFilter { FrameFormat = 1, CanId = 0x18FF0000 } });
                can1.CanInfo.IdRemaps.Add(new IdRemap { SourceId = 0x200, TargetId = 0x300 });
                can1.CanInfo.CanConfig.CanFilterNum = 2;
                can1.CanInfo.CanConfig.CanMapNum = 1;
                can1.CbxFilterCheck = can1.CbxRemapCheck = true;
                window.Find<CheckBox>(can1, "ChkForward1").Checked = true;
                // Serialised before download: channel 1 config, its second filter, its remap and
                // the channel 2 config.
                byte[][] sent = { can1.CanInfo.CanConfig.ToBytes(), can1.CanInfo.IdFilters[1].ToBytes(), can1.CanInfo.IdRemaps[0].ToBytes(), can2.CanInfo.CanConfig.ToBytes() };

                Assert.True(window.Job("DownloadConfig"));
                // Replacing and redisplaying channel 1's info empties it, so the upload must
                // refill both the objects and the controls.
                can1.CanInfo = new CANGenericInfoClass();
                can1.RefreshUiWithCanInfo();
                Assert.True(window.Job("UploadConfig"));

                can1 = window.Channels[0];
                Assert.Equal(sent, new[] { can1.CanInfo.CanConfig.ToBytes(), can1.CanInfo.IdFilters[1].ToBytes(), can1.CanInfo.IdRemaps[0].ToBytes(), window.Channels[1].CanInfo.CanConfig.ToBytes() });
                // Checking ChkForward1 is expected to give DataForwarding 2.
                Assert.Equal(2, can1.CanInfo.DataForwarding);
                Assert.Equal("500", window.Find<ComboBox>(can1, "CbxBaudRate").Text);
                Assert.Equal("0x18FF0000", window.Find<DataGridView>(can1, "DgvFilter").Rows[1].Cells[2].Value);
                Assert.True(window.Find<CheckBox>(can1, "ChkForward1").Checked);

                // With the filter check off, the uploaded filter count is 0 while the remap
                // survives.
                can1.CbxFilterCheck = false;
                Assert.True(window.Job("DownloadConfig"));
                Assert.True(window.Job("UploadConfig"));
                Assert.Equal(0, window.Channels[0].CanInfo.CanConfig.CanFilterNum);
                Assert.Single(window.Channels[0].CanInfo.IdRemaps);

                // 设备对参数或转发表写入应答失败：下载失败
                foreach (string refused in new[] { "CANPARAM", "CANROUTER" })
                {
                    // RefusedCommand makes the device reject one named command; each refusal alone
                    // must make DownloadConfig fail.
                    window.Device.RefusedCommand = refused;
                    Assert.False(window.Job("DownloadConfig"));
                }
            }
        }

        [Theory, MemberData(nameof(Models))]
        public void SaveRestoreAndReconnect(Type type, int channels)
        {
            using (var window = new Window(type, channels))
            {
                // BaudRate_50 is downloaded and saved, yet after RestoreDefault the upload reports
                // BaudRate_1000.
                window.Channels[1].CanInfo.CanConfig.BaudRate = EnumBaudRate.BaudRate_50;
                Assert.True(window.Job("DownloadConfig"));
                Assert.True(window.Job("SaveConfig"));
                Assert.True(window.Job("RestoreDefault"));
                Assert.True(window.Job("UploadConfig"));
                Assert.Equal(EnumBaudRate.BaudRate_1000, window.Channels[1].CanInfo.CanConfig.BaudRate);

                window.Device.Stop();
                // Reconnect fails while nothing listens on port 23043 and succeeds once the device
                // restarts there.
                Assert.False(window.Job("Reconnect"));
                window.Device.Start(23043);
                Assert.True(window.Job("Reconnect"));
                Assert.True(window.Job("UploadConfig"));
            }
        }

        [Theory, MemberData(nameof(Models))]
        public void StatusPollShowsEachChannelsBusStatus(Type type, int channels)
        {
            using (var window = new Window(type, channels))
            {
                Assert.True(window.Job("DownloadConfig"));
                Window.Pump(2.5);
                foreach (UserControlCanChannel channel in window.Channels)
                {
                    // After 2.5 s of polling, every channel reports Normal, shown as 正常, and its
                    // second label shows 空闲 (idle).
                    Assert.Equal(EnumBusStatus.Normal, channel.CanInfo.BusStatusInfo.BusStatus);
                    Assert.Equal("正常", window.Find<Label>(channel, "LabStatus0").Text);
                    Assert.Equal("空闲", window.Find<Label>(channel, "LabStatus1").Text);
                }
            }
        }

        [Theory, MemberData(nameof(Models))]
        public void ReadAndSetIP(Type type, int channels)
        {
            using (var window = new Window(type, channels))
            {
                // The private NetWorkInfo control holds the address boxes and the Set IP button.
                var network = (UserControlNetworkInfo)typeof(DradedorConfigBase).GetField("NetWorkInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window.Form);
                Assert.True(window.Job("ReadIP"));
                Assert.Equal("127.0.0.1", window.Find<TextBox>(network, "TbxAddress0").Text);

                // 无效地址：提示框被关闭，不发送任何命令
                window.Find<TextBox>(network, "TbxAddress1").Text = "255.255.0";
                // A Windows Forms Timer ticks on this thread inside the prompt's modal loop and
                // closes every open form except the main one, so PerformClick returns.
                var closer = new Timer { Interval = 300 };
                closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != window.Form).ToList().ForEach(f => f.Close());
                closer.Start();
                window.Find<Button>(network, "BtnSetIP").PerformClick();
                closer.Stop();
                Assert.DoesNotContain("04 49 50 41 44 00", window.Log);

                // Octets are packed with the first octet in the lowest byte, as the read-back
                // shows: mask 0x0000FFFF displays as 255.255.0.0.
                var info = new NetworkInfo { IPAddress = 0x0100007F, SubnetMask = 0x0000FFFF, DefaultGateway = 0x0100007F };
                Assert.True(window.Job("SetIP", info));
                Assert.True(window.Job("ReadIP"));
                Assert.Equal("255.255.0.0", window.Find<TextBox>(network, "TbxAddress1").Text);
            }
        }
    }
}
