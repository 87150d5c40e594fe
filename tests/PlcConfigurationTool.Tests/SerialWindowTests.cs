/*
 * Runs the template window against the DeviceStub device over a serial link. socat joins two
 * pseudo-terminals, linked as dev and app inside a fresh temporary directory. The device opens dev
 * and the window opens app in routing mode. The tests cover download and upload, status polling,
 * reconnecting to a new device on the same link, and failure on a missing port.
 */
using PlcConfigurationTool.ConfigTemplates;
using PlcConfigurationTool.Controls;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    /// <summary>
    /// DRADEDOR246经串口连接设备替身：socat建立伪终端对（测试进程需预加载stubs/ptyioctl）
    /// </summary>
    public class SerialWindowTests : IDisposable
    {
        /// <summary>
        /// Unique for each test instance, so tests never share links.
        /// </summary>
        private readonly string _pty = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
        private readonly Process _socat;

        public SerialWindowTests()
        {
            Directory.CreateDirectory(_pty);
            _socat = Process.Start(new ProcessStartInfo("socat", $"pty,link={_pty}/dev,raw,echo=0 pty,link={_pty}/app,raw,echo=0") { UseShellExecute = false });
            // Waits up to 50 × 100 ms = 5 s for socat to create the app link; on timeout the loop
            // simply ends.
            for (int i = 0; i < 50 && !File.Exists(Path.Combine(_pty, "app")); i++) Thread.Sleep(100);
        }

        public void Dispose()
        {
            // One test kills socat itself, so Kill is skipped when the process has already exited.
            if (!_socat.HasExited) _socat.Kill();
            _socat.WaitForExit();
            Directory.Delete(_pty, true);
        }

        private static TemplateWindowTests.Window Open(string pty) => new TemplateWindowTests.Window(typeof(DRADEDOR246Config), 2, pty);

        [Fact]
        public void DownloadThenUploadOverTheSerialLink()
        {
            using (var window = Open(_pty))
            {
                UserControlCanChannel can1 = window.Channels[0], can2 = window.Channels[1];
                can1.CanInfo.CanConfig.BaudRate = EnumBaudRate.BaudRate_250;
                can1.CanInfo.IdFilters.Add(new IdFilter { CanId = 0x101 });
                can1.CanInfo.IdRemaps.Add(new IdRemap { SourceId = 0x10, TargetId = 0x20 });
                // Both counts are set to 1 to match the single filter and remap added above.
                can1.CanInfo.CanConfig.CanFilterNum = can1.CanInfo.CanConfig.CanMapNum = 1;
                can1.CbxFilterCheck = can1.CbxRemapCheck = true;
                can2.CanInfo.DataForwarding = 1;
                Assert.True(window.Job("DownloadConfig"));
                // Replacing the info object means the values checked next can only come from the
                // upload.
                can1.CanInfo = new CANGenericInfoClass();
                Assert.True(window.Job("UploadConfig"));

                Assert.Equal(EnumBaudRate.BaudRate_250, window.Channels[0].CanInfo.CanConfig.BaudRate);
                Assert.Equal(0x101u, window.Channels[0].CanInfo.IdFilters[0].CanId);
                Assert.Equal(0x20u, window.Channels[0].CanInfo.IdRemaps[0].TargetId);
                Assert.Equal(1, window.Channels[1].CanInfo.DataForwarding);
                Assert.True(window.Job("SaveConfig"));
                Assert.True(window.Job("RestoreDefault"));
                Assert.True(window.Job("UploadConfig"));
                // After RestoreDefault the uploaded filter list is empty, despite the SaveConfig
                // before it.
                Assert.Empty(window.Channels[0].CanInfo.IdFilters);
            }
        }

        [Fact]
        public void StatusPollOverTheSerialLink()
        {
            using (var window = Open(_pty))
            {
                Assert.True(window.Job("DownloadConfig"));
                TemplateWindowTests.Window.Pump(2.5);
                Assert.Equal(EnumBusStatus.Normal, window.Channels[1].CanInfo.BusStatusInfo.BusStatus);
                Assert.Equal("正常", window.Find<System.Windows.Forms.Label>(window.Channels[1], "LabStatus0").Text);
            }
        }

        [Fact]
        public void ReconnectFollowsTheLinkAndAMissingPortFails()
        {
            using (var window = Open(_pty))
            {
                // The window's own device is stopped and a new one opened on the same dev end;
                // Reconnect must succeed and talk to it.
                window.Device.Stop();
                var device = new DeviceStub.Device();
                device.StartSerial(Path.Combine(_pty, "dev"));
                Assert.True(window.Job("Reconnect"));
                Assert.True(window.Job("UploadConfig"));
                device.Stop();

                // Both failures, first with the device gone and then with the pseudo-terminals
                // gone, must return within 10 s in total.
                var watch = Stopwatch.StartNew();
                Assert.False(window.Job("UploadConfig"));
                _socat.Kill();
                _socat.WaitForExit();
                Assert.False(window.Job("Reconnect"));
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10));
            }
        }

        [Fact]
        public void PortThatDoesNotExistReportsFailure()
        {
            using (var window = Open(_pty))
            {
                // A path in the temp directory that socat never created.
                window.Form.DevSerialPort = Path.Combine(_pty, "none");
                Assert.False(window.Job("Reconnect"));
                Assert.False(window.Job("UploadConfig"));
            }
        }
    }
}
