/*
 * Drives the configuration window synchronously from tests: the constructor starts the device
 * double and sets connection fields before showing the form, and each async operation wrapper
 * blocks on Wait, which pumps window messages until the task finishes.
 */
using DeviceStub;
using PlcConfigurationTool.DRADEDOR8121;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlcConfigurationTool.Tests
{
    /// <summary>
    /// DRADEDOR-GT-8121窗体（按启动程序的型号参数创建并显示），连接本机端口23043上的设备替身；
    /// 受保护的任务在窗体线程上运行到结束
    /// </summary>
    public sealed class Window8121 : DRADEDOR8121Config
    {
        public Device Device { get; } = new Device();

        public Window8121()
        {
            Device.Start(23043);
            DevIP = "127.0.0.1";
            ChannelCount = 2;
            ClockSpeed = 40;
            DevWorkMode = EnumDeviceWorkMode.Dradedor_8121;
            Show();
        }

        /// <summary>
        /// Pumps the message loop with Application.DoEvents so continuations posted to the form
        /// thread can run, polling for up to 30 seconds.
        /// </summary>
        public static T Wait<T>(Task<T> task)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!task.IsCompleted && DateTime.Now < end) Application.DoEvents();
            // A faulted task rethrows here wrapped in AggregateException.
            return task.Result;
        }

        public bool Upload() => Wait(UploadConfig());
        public bool Download() => Wait(DownloadConfig());
        public bool Save() => Wait(SaveConfig());
        public bool Restore() => Wait(RestoreDefault());
        public bool Connect() => Wait(Reconnect());
        public bool Import(string path) => ImportConfig(path);
        public bool Export(string path) => ExportConfig(path);

        /// <summary>
        /// Searches child controls recursively; First throws when no control has that name, and the
        /// cast throws on a type mismatch.
        /// </summary>
        public T Find<T>(string name) where T : Control => (T)Controls.Find(name, true).First();

        protected override void Dispose(bool disposing)
        {
            Device.Stop();
            base.Dispose(disposing);
        }
    }
}
