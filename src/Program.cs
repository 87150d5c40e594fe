using PlcConfigurationTool.ConfigTemplates;
using PlcConfigurationTool.DRADEDOR8121;
using PlcConfigurationTool.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PlcConfigurationTool
{
    internal static class Program
    {
        /// <summary>
        /// 支持的型号
        /// </summary>
        private static readonly List<PlcModelInfo> Models = new List<PlcModelInfo>
        {
            new PlcModelInfo("DRADEDOR-GT-8121", typeof(DRADEDOR8121Config), 2, 40, EnumDeviceWorkMode.Dradedor_8121),
            new PlcModelInfo("DRADEDOR232", typeof(DRADEDOR232Config), 2, 0, EnumDeviceWorkMode.GatewayMode),
            new PlcModelInfo("DRADEDOR418", typeof(DRADEDOR418Config), 4, 0, EnumDeviceWorkMode.GatewayMode),
            new PlcModelInfo("DRADEDOR246", typeof(DRADEDOR246Config), 2, 0, EnumDeviceWorkMode.RoutingMode),
        };

        /// <summary>
        /// 用法：PlcConfigurationTool 型号 设备地址（IP或串口）
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            UIHelper.LoadTranslationFromResource();
            PlcModelInfo model = args.Length == 2 ? Models.Find(m => m.Model == args[0]) : null;
            if (model == null)
            {
                string usage = "用法: PlcConfigurationTool <型号> <设备地址>\n型号: " + string.Join(", ", Models.Select(m => m.Model));
                Console.Error.WriteLine(usage);
                MessageBox.Show(usage, "PlcConfigurationTool", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
            var form = (DradedorConfigBase)Activator.CreateInstance(model.FormType);
            form.DevIP = args[1];
            form.DevSerialPort = args[1];
            form.ChannelCount = (int)model.ChannelCount;
            form.ClockSpeed = model.ClockSpeed;
            form.DevWorkMode = model.DevWorkMode;
            Application.Run(form);
            return 0;
        }
    }
}
