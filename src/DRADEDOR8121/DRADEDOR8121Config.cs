/*
 * Configures a CAN/Modbus gateway through a form. On load it builds one set of tab pages and user
 * controls per channel and binds them into DevConfig, then opens the TCP link. Upload reads the
 * Modbus settings, then each channel's port, send and receive messages and their data maps, fills
 * DevConfig and pushes it to the controls. Download sends a stop command, then writes the same
 * items back in the same nested order. A timer polls each channel's status, import and export use
 * XML, and every request goes through SendCommand so both directions are logged.
 */
using PlcConfigurationTool.ConfigTemplates;
using PlcConfigurationTool.Helpers;
using PlcConfigurationTool.ModePlugins;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PlcConfigurationTool.DRADEDOR8121
{

    /// <summary>
    /// Configuration form for the DRADEDOR-GT-8121. DevConfig holds both the settings and the user
    /// controls bound to them, and all device traffic goes through the shared TcpComm instance on
    /// port 23043.
    /// </summary>
    public class DRADEDOR8121Config : DradedorConfigBase
    {
        /// <summary>
        /// Top-level pages placed in LTabPanel by InitializeComponent; InitTacControls gives each
        /// an ImageKey that matches an icon it adds to LTabPanel's ImageList.
        /// </summary>
        private TabPage tpgModbusSet;
        private TabPage tpgCanFdSet;
        private TabPage tpgSend;
        private TabPage tpgReceive;
        private TabPage tpgStatus;
        /// <summary>
        /// Nested tab controls that InitTacControls fills with one page per channel, named CAN1 up
        /// to CAN{ChannelCount}.
        /// </summary>
        private TopAlignedTabControl tacCanSet;
        private TopAlignedTabControl tacSend;
        private TopAlignedTabControl tacRec;
        private TopAlignedTabControl tacStatus;
        /// <summary>
        /// InitTacControls replaces this with a fresh instance during Load, so anything assigned to
        /// it before Load is discarded.
        /// </summary>
        public DeviceConfiguration DevConfig { get; set; } = new DeviceConfiguration();
        /// <summary>
        /// InitializeComponent never assigns this, so the null check in Dispose finds it null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// InitializeComponent must create the four tab controls before InitTopAlignedTabControl
        /// styles them. Only handlers are attached here, so the connection and the per-channel
        /// controls come into being on Load rather than at construction.
        /// </summary>
        public DRADEDOR8121Config()
        {
            // 创建自定义页签控件
            InitializeComponent();
            InitTopAlignedTabControl(tacCanSet);
            InitTopAlignedTabControl(tacSend);
            InitTopAlignedTabControl(tacRec);
            InitTopAlignedTabControl(tacStatus);
            this.Load += DRADEDOR8121Config_Load;
            this.FormClosing += DRADEDOR8121Config_FormClosing;
            // Each tick of the base class's SysTime timer runs SysTime_Tick, which polls the
            // status of every channel.
            this.SysTime.Tick += SysTime_Tick;
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DRADEDOR8121Config_Load(object sender, EventArgs e)
        {
            // The device name is kept as is, and only the suffix is passed through GetTranslation.
            this.Text = "DRADEDOR-GT-8121" + UIHelper.GetTranslation("配置界面");
            // This must run before the connection opens and before any upload, because it creates
            // DevConfig's channels and the controls that SyncSettingsToUI writes to.
            InitTacControls();
            UIHelper.SetFormColor(this);
            // Called after InitTacControls, so the per-channel pages already belong to the form
            // when it is passed in.
            UIHelper.TranslateControlToEnglish(this, false, true);

            // The address and port are set before Start; Reconnect repeats the same pair.
            TcpComm.Instance().Configure(DevIP, 23043);
            TcpComm.Instance().Start();
        }
        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DRADEDOR8121Config_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The link stays stopped until Configure and Start run again, as on the next Load or
            // in Reconnect.
            TcpComm.Instance().Stop();
        }
        /// <summary>
        /// 定时器周期事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SysTime_Tick(object sender, EventArgs e)
        {
            // The method is async void so the timer can await each request in turn. Any exception,
            // such as a failed send, is swallowed and ends the poll for the remaining channels
            // until the next tick.
            try
            {
                for (int i = 0; i < DevConfig.Channels.Count; i++)
                {
                    ChannelConfiguration device = DevConfig.Channels[i];
                    byte[] CanStatus = ProtocolHelper.BuildCanStatusCommand(device.CurrentChannel);
                    byte[] CS = await SendCommand(CanStatus);
                    // The first 18 bytes of the reply are dropped and the rest is parsed as
                    // status; a 30-byte reply yields 12 bytes, and a reply of 18 bytes or fewer
                    // yields an empty array.
                    device.ChannelStatus.SetValue(CS.Skip(18).ToArray());
                    // Only this channel's status control is refreshed; RefreshUi does not touch
                    // status controls.
                    device.Channel.SyncSettingsToUI();
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 重连
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> Reconnect()
        {
            try
            {
                // The bar is sized for ten steps. Both branches take exactly ten (six before the
                // Start check, then four), so it ends full whether or not the connection opens.
                RefreshPbr(10);
                Pbr.PerformStep();
                await Task.Delay(100);
                // The old link is stopped before Configure runs with the current DevIP, so the
                // restart uses the address as it is now.
                TcpComm.Instance().Stop();
                Pbr.PerformStep();
                await Task.Delay(100);
                Pbr.PerformStep();
                await Task.Delay(100);
                Pbr.PerformStep();
                await Task.Delay(100);
                Pbr.PerformStep();
                await Task.Delay(100);
                TcpComm.Instance().Configure(DevIP, 23043);
                Pbr.PerformStep();
                await Task.Delay(100);
                // Start's result alone decides the return value; the 100 ms delays only pace the
                // progress bar.
                if (TcpComm.Instance().Start())
                {
                    Pbr.PerformStep();
                    await Task.Delay(100);
                    Pbr.PerformStep();
                    await Task.Delay(100);
                    Pbr.PerformStep();
                    await Task.Delay(100);
                    Pbr.PerformStep();
                    await Task.Delay(100);
                    return true;
                }
                else
                {
                    // The remaining four steps are taken at once, without delays, so the bar still
                    // reaches ten on failure.
                    Pbr.PerformStep();
                    Pbr.PerformStep();
                    Pbr.PerformStep();
                    Pbr.PerformStep();
                    return false;
                }
            }
            catch { return false; }
        }
        /// <summary>
        /// 上传配置
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> UploadConfig()
        {
            // The bar has one step per channel plus a final one. There is no try/catch here, so a
            // failed send or an empty reply reaches the caller as an exception.
            RefreshPbr(ChannelCount + 1);
            // The Modbus settings are read first, in the order TCP slave, RTU slave, address map.
            // Each reply has its first 19 bytes dropped before parsing.
            byte[] TcpSlave = ProtocolHelper.BuildModbusTcpCommand(OperationType.Read);
            byte[] TS = await SendCommand(TcpSlave);
            DevConfig.ModbusConfig.TcpSlaveConfig.SetValue(TS.Skip(19).ToArray());
            byte[] RtuSlave = ProtocolHelper.BuildModbusRtuCommand(OperationType.Read);
            byte[] RS = await SendCommand(RtuSlave);
            DevConfig.ModbusConfig.RtuSlaveConfig.SetValue(RS.Skip(19).ToArray());
            byte[] Address = ProtocolHelper.BuildModbusAddressCommand(OperationType.Read);
            byte[] AR = await SendCommand(Address);
            DevConfig.ModbusConfig.AddressConfig.SetValue(AR.Skip(19).ToArray());
            // Each channel is read with its own number, CurrentChannel, rather than the loop
            // index.
            for (int i = 0; i < DevConfig.Channels.Count; i++)
            {
                ChannelConfiguration device = DevConfig.Channels[i];
                int channel = device.CurrentChannel;
                byte[] CanPort = ProtocolHelper.BuildCanPortCommand(OperationType.Read, channel);
                byte[] CP = await SendCommand(CanPort);
                // The port reply drops 18 bytes. The totals PortConfig holds after this parse set
                // how many send and receive messages the loops below request.
                device.PortConfig.SetValue(CP.Skip(18).ToArray());
                // The list is cleared so it mirrors the device instead of adding to the previous
                // upload.
                device.SendMsg.Clear();
                for (ushort j = 0; j < device.PortConfig.ModbusCanSendMsgTotal; j++)
                {
                    CanSendMsgConfig Msg = new CanSendMsgConfig();
                    // The message index is cast to byte, so only indices 0 to 255 can be
                    // addressed. null is passed because a read carries no message content.
                    byte[] SendMsg = ProtocolHelper.BuildCanSendMsgCommand(OperationType.Read, channel, null, (byte)j);
                    byte[] SM = await SendCommand(SendMsg);
                    Msg.SetValue(SM.Skip(19).ToArray());
                    // The parsed DataIndex sets how many data-map entries are fetched; for
                    // DataIndex 3, requests go out for k = 0, 1 and 2 under message j.
                    for (ushort k = 0; k < Msg.DataIndex; k++)
                    {
                        CanDataMapConfig Data = new CanDataMapConfig();
                        byte[] SendDataMap = ProtocolHelper.BuildCanSendMsgDataMapCommand(OperationType.Read, channel, null, (byte)j, (byte)k);
                        byte[] SD = await SendCommand(SendDataMap);
                        // Data-map replies drop 20 bytes, one more than the message replies.
                        Data.SetValue(SD.Skip(20).ToArray());
                        Msg.Data.Add(Data);
                    }
                    device.SendMsg.Add(Msg);
                }
                // Receive messages follow the same clear, read-message, then read-data-map pattern
                // as the send side.
                device.RecvMsg.Clear();
                for (int j = 0; j < device.PortConfig.ModbusCanRecvMsgTotal; j++)
                {
                    CanRecvMsgConfig Msg = new CanRecvMsgConfig();
                    byte[] RecvMsg = ProtocolHelper.BuildCanRecvMsgCommand(OperationType.Read, channel, null, (byte)j);
                    byte[] RM = await SendCommand(RecvMsg);
                    Msg.SetValue(RM.Skip(19).ToArray());
                    for (ushort k = 0; k < Msg.DataIndex; k++)
                    {
                        CanDataMapConfig Data = new CanDataMapConfig();
                        byte[] RecvDataMap = ProtocolHelper.BuildCanRecvMsgDataMapCommand(OperationType.Read, channel, null, (byte)j, (byte)k);
                        byte[] RD = await SendCommand(RecvDataMap);
                        Data.SetValue(RD.Skip(20).ToArray());
                        Msg.Data.Add(Data);
                    }
                    device.RecvMsg.Add(Msg);
                }
                Pbr.PerformStep();
            }
            // The uploaded settings are pushed into the Modbus, port, send and receive controls;
            // status is left to the timer.
            RefreshUi();
            Pbr.PerformStep();
            return true;
        }
        /// <summary>
        /// 下载配置
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> DownloadConfig()
        {
            // The stop command goes first. If the last byte of its reply is not Success, nothing
            // is written and false is returned; an empty reply makes Last() throw to the caller.
            RefreshPbr(ChannelCount + 3);
            byte[] data = ProtocolHelper.BuildStopRunningCommand();
            byte[] rec = await SendCommand(data);
            if (rec.Last() != (byte)CommandStatus.Success) return false;
            else
            {
                Pbr.PerformStep();
            }
            // Replies to the Modbus and per-channel writes are not checked; only the stop
            // command's status gates the download.
            byte[] TcpSlave = ProtocolHelper.BuildModbusTcpCommand(OperationType.Write, DevConfig.ModbusConfig.TcpSlaveConfig);
            await SendCommand(TcpSlave);
            byte[] RtuSlave = ProtocolHelper.BuildModbusRtuCommand(OperationType.Write, DevConfig.ModbusConfig.RtuSlaveConfig);
            await SendCommand(RtuSlave);
            byte[] Address = ProtocolHelper.BuildModbusAddressCommand(OperationType.Write, DevConfig.ModbusConfig.AddressConfig);
            await SendCommand(Address);
            for (int i = 0; i < DevConfig.Channels.Count; i++)
            {
                ChannelConfiguration device = DevConfig.Channels[i];
                int channel = device.CurrentChannel;

                // The totals are recomputed from the list sizes before the port write, so the
                // device learns how many messages follow. With 4 send messages the total becomes 4
                // and the loop writes indices 0 to 3.
                device.PortConfig.ModbusCanSendMsgTotal = (ushort)device.SendMsg.Count;
                device.PortConfig.ModbusCanRecvMsgTotal = (ushort)device.RecvMsg.Count;
                byte[] CanPort = ProtocolHelper.BuildCanPortCommand(OperationType.Write, channel, device.PortConfig);
                await SendCommand(CanPort);

                for (ushort j = 0; j < device.PortConfig.ModbusCanSendMsgTotal; j++)
                {
                    CanSendMsgConfig Msg = device.SendMsg[j];
                    // DataIndex is set from Data.Count before the message is written, so the count
                    // sent matches the number of data-map writes that follow it.
                    Msg.DataIndex = (ushort)device.SendMsg[j].Data.Count;
                    byte[] SendMsg = ProtocolHelper.BuildCanSendMsgCommand(OperationType.Write, channel, Msg, (byte)j);
                    await SendCommand(SendMsg);
                    for (ushort k = 0; k < Msg.DataIndex; k++)
                    {
                        byte[] SendDataMap = ProtocolHelper.BuildCanSendMsgDataMapCommand(OperationType.Write, channel, Msg.Data[k], (byte)j, (byte)k);
                        await SendCommand(SendDataMap);
                    }
                }
                for (int j = 0; j < device.PortConfig.ModbusCanRecvMsgTotal; j++)
                {
                    CanRecvMsgConfig Msg = device.RecvMsg[j];
                    // The count goes through a byte cast here, so 300 entries would become 44, and
                    // the inner loop would then write only 44 of them.
                    Msg.DataIndex = (byte)device.RecvMsg[j].Data.Count;
                    byte[] RecvMsg = ProtocolHelper.BuildCanRecvMsgCommand(OperationType.Write, channel, Msg, (byte)j);
                    await SendCommand(RecvMsg);
                    for (ushort k = 0; k < Msg.DataIndex; k++)
                    {
                        byte[] RecvDataMap = ProtocolHelper.BuildCanRecvMsgDataMapCommand(OperationType.Write, channel, Msg.Data[k], (byte)j, (byte)k);
                        await SendCommand(RecvDataMap);
                    }
                }
                Pbr.PerformStep();
            }
            // The controls are refreshed after the write, since DevConfig's totals and counts were
            // changed above.
            RefreshUi();
            Pbr.PerformStep();
            return true;
        }
        /// <summary>
        /// 保存配置
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> SaveConfig()
        {
            // Success means the last byte of the reply equals CommandStatus.Success; an empty
            // reply throws inside the try and gives false. RefreshPbr is not called, so the single
            // step adds to whatever range the bar already has.
            try
            {
                byte[] data = ProtocolHelper.BuildSaveCommand();
                byte[] rec = await SendCommand(data);
                if (rec.Last() == (byte)CommandStatus.Success)
                {
                    Pbr.PerformStep();
                    Console.WriteLine("保存配置成功");
                    return true;
                }
                else
                {
                    Console.WriteLine("保存配置失败");
                    return false;
                }
            }
            catch { return false; }
        }
        /// <summary>
        /// 恢复默认配置
        /// </summary>
        /// <returns></returns>
        protected override async Task<bool> RestoreDefault()
        {
            try
            {
                // The bar has three steps; the third is taken only when the device reports
                // success. DevConfig and the controls keep their old values until the next upload.
                RefreshPbr(3);
                byte[] data = ProtocolHelper.BuildRestoreDefaultCommand();
                Pbr.PerformStep();
                byte[] rec = await SendCommand(data);
                Pbr.PerformStep();
                if (rec.Last() == (byte)CommandStatus.Success)
                {
                    Pbr.PerformStep();
                    Console.WriteLine("恢复默认配置成功");
                    return true;
                }
                else
                {
                    Console.WriteLine("恢复默认配置失败");
                    return false;
                }
            }
            catch { return false; }
        }
        /// <summary>
        /// 导入配置
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <returns></returns>
        protected override bool ImportConfig(string xmlFilePath)
        {
            try
            {
                // A whole DeviceConfiguration is loaded from XML under the root
                // DeviceConfiguration. Its settings are then copied onto DevConfig's existing
                // channels, so the controls already bound to them stay in place.
                DeviceConfiguration config = FileHandle.LoadFromXml<DeviceConfiguration>(xmlFilePath, "DeviceConfiguration");
                // The Modbus settings are replaced as a whole, while DevConfig.Modbus, the
                // control, is kept.
                DevConfig.ModbusConfig = config.ModbusConfig;
                foreach (var chCfg in config.Channels)
                {
                    // Channels are matched by number. A number not in DevConfig is added with
                    // AddChannel and filled the same way.
                    var ch = DevConfig.GetChannelByNumber(chCfg.CurrentChannel);
                    if (ch != null)
                    {
                        ch.PortConfig = chCfg.PortConfig;
                        // Null lists from the file become empty lists, so the Count reads and
                        // loops in DownloadConfig don't meet null.
                        ch.SendMsg = chCfg.SendMsg ?? new List<CanSendMsgConfig>();
                        ch.RecvMsg = chCfg.RecvMsg ?? new List<CanRecvMsgConfig>();
                        ch.ChannelStatus = chCfg.ChannelStatus;
                    }
                    else
                    {
                        ChannelConfiguration channel = DevConfig.AddChannel(chCfg.CurrentChannel);
                        channel.PortConfig = chCfg.PortConfig;
                        channel.SendMsg = chCfg.SendMsg ?? new List<CanSendMsgConfig>();
                        channel.RecvMsg = chCfg.RecvMsg ?? new List<CanRecvMsgConfig>();
                        channel.ChannelStatus = chCfg.ChannelStatus;
                    }
                }
                // RefreshUi swallows its own errors, so an import still returns true when a
                // control fails to sync.
                RefreshUi();
                return true;
            }
            catch (Exception ex) { Console.WriteLine("导入配置失败: " + ex.Message); return false; }
        }
        /// <summary>
        /// 导出配置
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <returns></returns>
        protected override bool ExportConfig(string xmlFilePath)
        {
            try
            {
                // The root name matches the one ImportConfig reads; any exception becomes false.
                FileHandle.SaveToXml(xmlFilePath, DevConfig, "DeviceConfiguration");
                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// 发送命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private async Task<byte[]> SendCommand(byte[] command)
        {
            // The request is logged before sending and the reply after. If the send throws, no Rx
            // entry is written and the exception passes to the caller.
            AddTxLog(command);
            byte[] bt = await TcpComm.Instance().SendCommand(command);
            AddRxLog(bt);
            return bt;
        }
        //初始化分页页签
        private void InitTopAlignedTabControl(TopAlignedTabControl topAligned)
        {
            // Applied to each of the four nested tab controls from the constructor.
            topAligned.RoundedTabs = true;
            topAligned.TabSpacing = 10;
            topAligned.CornerRadius = 10;
        }
        //初始化选项卡
        private void InitTacControls()
        {
            // Icons are rendered from inline SVG at 32×32 in the UIHelper.高亮字 colour; the
            // ImageList then scales them to its 25×25 size.
            var imageList = new ImageList()
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = new System.Drawing.Size(25, 25)
            };
            imageList.Images.Add("tpgModbusSet", SvgRenderer.RenderSvg(@"<svg t=""1773715008370"" class=""icon"" viewBox=""0 0 1024 1024"" version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" p-id=""3485"" width=""256"" height=""256""><path d=""M810.666667 138.666667c41.216 0 74.666667 33.450667 74.666666 74.666666v597.333334A74.666667 74.666667 0 0 1 810.666667 885.333333H213.333333A74.666667 74.666667 0 0 1 138.666667 810.666667V213.333333c0-41.216 33.450667-74.666667 74.666666-74.666666h597.333334zM213.333333 202.666667a10.666667 10.666667 0 0 0-10.666666 10.666666v597.333334c0 5.888 4.778667 10.666667 10.666666 10.666666h597.333334a10.666667 10.666667 0 0 0 10.666666-10.666666V213.333333a10.666667 10.666667 0 0 0-10.666666-10.666666H213.333333z m170.666667 416a21.333333 21.333333 0 0 1 21.333333 21.333333v106.666667a21.333333 21.333333 0 0 1-21.333333 21.333333H277.333333a21.333333 21.333333 0 0 1-21.333333-21.333333V640a21.333333 21.333333 0 0 1 21.333333-21.333333H384zM341.333333 256a85.333333 85.333333 0 0 1 78.506667 118.613333l229.504 229.461334a85.333333 85.333333 0 1 1-45.226667 45.226666L374.613333 419.925333A85.333333 85.333333 0 1 1 341.333333 256z m405.333334 0a21.333333 21.333333 0 0 1 21.333333 21.333333V384a21.333333 21.333333 0 0 1-21.333333 21.333333H640a21.333333 21.333333 0 0 1-21.333333-21.333333V277.333333A21.333333 21.333333 0 0 1 640 256h106.666667z"" fill=""#2c2c2c"" p-id=""3486""></path>
</svg>", 32, 32, UIHelper.高亮字));
            imageList.Images.Add("tpgCanFdSet", SvgRenderer.RenderSvg(@"<svg t=""1773715962994"" class=""icon"" viewBox=""0 0 1024 1024"" version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" p-id=""8574"" width=""256"" height=""256""><path d=""M577.44 482.24H427.2a35.36 35.36 0 1 0 0 70.72h150.24a35.36 35.36 0 1 0 0-70.72z"" p-id=""8575"" fill=""#2c2c2c""></path><path d=""M741.44 288H263.84a81.44 81.44 0 0 0-78.56 83.68v290.4a81.44 81.44 0 0 0 78.56 83.68H740.8a81.44 81.44 0 0 0 78.56-83.68V371.68A80 80 0 0 0 741.44 288z m7.84 374.88c0 7.84-4.96 12.8-7.84 12.8H263.84c-2.72 0-7.680-4.96-7.68-12.8V372.32c0-7.84 4.96-12.8 7.68-12.8H740.8c2.88 0 7.84 4.96 7.84 12.8v290.56z"" p-id=""8576"" fill=""#2c2c2c""></path><path d=""M912.96 192a33.92 33.92 0 0 1 33.76 33.76v584.32a33.76 33.76 0 0 1-33.76 33.76H107.84a33.76 33.76 0 0 1-33.92-33.76V225.44A33.92 33.92 0 0 1 107.84 192h805.12m0-67.68H107.84A101.44 101.44 0 0 0 6.4 225.44v584.64A101.44 101.44 0 0 0 107.84 912h805.12a101.44 101.44 0 0 0 101.44-101.44V225.44a101.44 101.44 0 0 0-101.44-101.44z"" p-id=""8577"" fill=""#2c2c2c""></path>
</svg>", 32, 32, UIHelper.高亮字));
            imageList.Images.Add("tpgSend", SvgRenderer.RenderSvg(@"<svg t=""1773716110741"" class=""icon"" viewBox=""0 0 1024 1024"" version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" p-id=""5356"" width=""256"" height=""256""><path d=""M880.128 426.666667L512 684.373333 143.872 426.666667H128v469.333333h768V426.666667h-15.872zM810.666667 371.157333V128H213.333333v243.157333l298.666667 209.066667 298.666667-209.066667zM896 298.666667h85.333333v682.666666H42.666667V298.666667h85.333333V42.666667h768v256z"" fill=""#2c2c2c"" p-id=""5357""></path><path d=""M554.666667 341.333333v128h-85.333334V341.333333H384l128-128 128 128z"" fill=""#2c2c2c"" p-id=""5358""></path>
</svg>", 32, 32, UIHelper.高亮字));
            imageList.Images.Add("tpgReceive", SvgRenderer.RenderSvg(@"<svg t=""1773716092487"" class=""icon"" viewBox=""0 0 1024 1024"" version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" p-id=""4293"" width=""256"" height=""256""><path d=""M981.333333 298.666667v682.666666H42.666667V298.666667h85.333333V42.666667h768v256h85.333333z m-103.637333 128L512 682.666667l-365.696-256H128v469.333333h768V426.666667h-18.304zM810.666667 369.450667V128H213.333333v241.450667l298.666667 209.066666 298.666667-209.066666z"" fill=""#2c2c2c"" p-id=""4294""></path><path d=""M469.333333 341.333333V213.333333h85.333334v128h85.333333l-128 128-128-128z"" fill=""#2c2c2c"" p-id=""4295""></path>
</svg>", 32, 32, UIHelper.高亮字));
            imageList.Images.Add("tpgStatus", SvgRenderer.RenderSvg(@"<svg t=""1773716170493"" class=""icon"" viewBox=""0 0 1024 1024"" version=""1.1"" xmlns=""http://www.w3.org/2000/svg"" p-id=""6986"" width=""256"" height=""256""><path d=""M954.88 237.568c0-60.416-56.832-109.568-126.464-109.568H195.584c-70.144 0-126.464 49.152-126.464 109.568v548.352c0 60.416 56.832 109.568 126.464 109.568h632.832c70.144 0 126.464-49.152 126.464-109.568V237.568z m-803.84-28.16c11.776-10.24 28.16-16.384 45.056-15.872h632.832c34.816 0 63.488 14.336 63.488 44.544v246.784h-50.176l-54.272-47.104c-12.288-10.752-32.256-10.752-44.544 0-3.584 3.072-6.144 6.656-7.68 10.752l-38.912 101.888L604.16 390.144c-7.68-13.312-26.624-18.944-42.496-12.288-7.168 3.072-12.288 8.192-15.36 14.336l-92.16 199.68-101.376-307.2c-4.608-14.336-22.528-23.04-38.912-18.944-8.704 2.048-15.872 7.168-19.456 14.336l-117.76 204.288H133.12V247.808c-1.024-14.336 6.144-28.16 17.92-38.4z m725.504 611.84c-7.68 7.68-31.232 9.728-48.128 9.728H195.584c-16.896 0-32.768-5.632-45.056-15.872s-18.432-24.064-18.432-38.912v-236.544h63.488c11.776 0 23.04-5.632 28.16-15.36l90.112-156.16 104.448 316.416c3.584 11.264 15.36 19.456 28.672 19.968h1.536c12.8 0 24.576-6.656 29.184-17.408L578.56 468.992l95.232 164.864c7.68 13.312 26.624 18.944 42.496 12.288 7.68-3.072 13.312-8.704 15.872-15.872l47.104-122.368 27.136 23.552c6.144 5.12 13.824 8.192 22.528 8.192h62.976v236.544c0 14.336-9.728 40.448-14.336 44.544l-1.024 0.512z"" p-id=""6987"" fill=""#2c2c2c""></path>
</svg>", 32, 32, UIHelper.高亮字));
            // Each ImageKey below must match a name used in Images.Add above, or that page shows
            // no icon.
            LTabPanel.ImageList = imageList;
            tpgModbusSet.ImageKey = "tpgModbusSet";
            tpgCanFdSet.ImageKey = "tpgCanFdSet";
            tpgSend.ImageKey = "tpgSend";
            tpgReceive.ImageKey = "tpgReceive";
            tpgStatus.ImageKey = "tpgStatus";
            // A new configuration is created before any channel is added, so the channels below
            // are the only ones it holds.
            DevConfig = new DeviceConfiguration();
            UserControlModbusSet u_modbus = new UserControlModbusSet
            {
                Dock = DockStyle.Fill
            };
            // The Modbus control is bound to DevConfig, so RefreshUi and the upload can reach it
            // through DevConfig.Modbus.
            DevConfig.Modbus = u_modbus;
            tpgModbusSet.Controls.Add(u_modbus);
            // Channels are numbered from 1. For a ChannelCount of 2, channels 1 and 2 each get
            // four pages, titled CAN1… and CAN2….
            for (int i = 0; i < ChannelCount; i++)
            {
                int can = i + 1;
                ChannelConfiguration channel = DevConfig.AddChannel(can);
                UserControlCanPortSet u_canset = new UserControlCanPortSet
                {
                    ClockSpeed = ClockSpeed,
                    Dock = DockStyle.Fill
                };
                // The page title carries the channel number; the per-channel port control is bound
                // to the channel as Port.
                TabPage tpg_canset = Tools.GetTabPage($"CAN{can}参数");
                tpg_canset.Controls.Add(u_canset);
                channel.Port = u_canset;

                UserControlSendMessage u_SendMsg = new UserControlSendMessage
                {
                    Dock = DockStyle.Fill
                };
                TabPage tpg_SendMsg = Tools.GetTabPage($"CAN{can}发送");
                tpg_SendMsg.Controls.Add(u_SendMsg);
                channel.Send = u_SendMsg;

                UserControlReceiveMessage receive = new UserControlReceiveMessage
                {
                    Dock = DockStyle.Fill
                };
                TabPage tpg_receiveMsg = Tools.GetTabPage($"CAN{can}接收");
                tpg_receiveMsg.Controls.Add(receive);
                channel.Receive = receive;

                UserCanChannelStatus status = new UserCanChannelStatus
                {
                    Dock = DockStyle.Fill
                };
                TabPage tpg_status = Tools.GetTabPage($"CAN{can}状态");
                tpg_status.Controls.Add(status);
                channel.Channel = status;
                // Changing the CAN type on a port page switches that same channel's receive
                // control. The lambda captures this iteration's receive instance.
                u_canset.OnCanTypeChanged += (type) =>
                {
                    receive.SwitchCanType(type);
                };
                // Pages go into the four nested tab controls in channel order, so tab n of each
                // refers to the same channel.
                tacCanSet.Controls.Add(tpg_canset);
                tacSend.Controls.Add(tpg_SendMsg);
                tacRec.Controls.Add(tpg_receiveMsg);
                tacStatus.Controls.Add(tpg_status);
            }
            // Initial sync of the new controls from the fresh configuration.
            RefreshUi();
        }
        //刷新界面
        private void RefreshUi()
        {
            try
            {
                // Status controls are not synced here. An exception on any channel silently stops
                // the sync for the channels after it.
                DevConfig.Modbus.SyncSettingsToUI();
                foreach (ChannelConfiguration device in DevConfig.Channels)
                {
                    device.Port.SyncSettingsToUI();
                    device.Send.SyncSettingsToUI();
                    device.Receive.SyncSettingsToUI();
                }
            }
            catch
            { }
        }
        //插入报文开头
        public byte[] InsertLengthBytes(byte[] data)
        {
            // The result is one byte longer, with its total length in front. For 5 bytes of data,
            // the packet is 6 bytes, byte 0 is 6 and bytes 1 to 5 are the data. The cast keeps
            // only the low 8 bits, so 300 bytes of data give a length of 301, stored as 45.
            int newLength = data.Length + 1;
            byte[] newPacket = new byte[newLength];
            newPacket[0] = (byte)newLength;
            Array.Copy(data, 0, newPacket, 1, data.Length);
            return newPacket;
        }
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; the controls are released through
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. Setting each page to child index 0, from last to first, leaves
        /// LTabPanel in the order Modbus, CANFD, send, receive, status. Every page except Modbus
        /// hosts a nested tab control styled alike, and InitTacControls fills the Modbus page with
        /// its user control at runtime.
        /// </summary>
        private void InitializeComponent()
        {
            this.tpgModbusSet = new System.Windows.Forms.TabPage();
            this.tpgCanFdSet = new System.Windows.Forms.TabPage();
            this.tacCanSet = new PlcConfigurationTool.ModePlugins.TopAlignedTabControl();
            this.tpgSend = new System.Windows.Forms.TabPage();
            this.tacSend = new PlcConfigurationTool.ModePlugins.TopAlignedTabControl();
            this.tpgReceive = new System.Windows.Forms.TabPage();
            this.tacRec = new PlcConfigurationTool.ModePlugins.TopAlignedTabControl();
            this.tpgStatus = new System.Windows.Forms.TabPage();
            this.tacStatus = new PlcConfigurationTool.ModePlugins.TopAlignedTabControl();
            this.LTabPanel.SuspendLayout();
            this.tpgCanFdSet.SuspendLayout();
            this.tpgSend.SuspendLayout();
            this.tpgReceive.SuspendLayout();
            this.tpgStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // LTabPanel
            // 
            this.LTabPanel.Controls.Add(this.tpgModbusSet);
            this.LTabPanel.Controls.Add(this.tpgCanFdSet);
            this.LTabPanel.Controls.Add(this.tpgSend);
            this.LTabPanel.Controls.Add(this.tpgReceive);
            this.LTabPanel.Controls.Add(this.tpgStatus);
            this.LTabPanel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.LTabPanel.Size = new System.Drawing.Size(1048, 609);
            this.LTabPanel.Controls.SetChildIndex(this.tpgStatus, 0);
            this.LTabPanel.Controls.SetChildIndex(this.tpgReceive, 0);
            this.LTabPanel.Controls.SetChildIndex(this.tpgSend, 0);
            this.LTabPanel.Controls.SetChildIndex(this.tpgCanFdSet, 0);
            this.LTabPanel.Controls.SetChildIndex(this.tpgModbusSet, 0);
            // 
            // tpgModbusSet
            // 
            this.tpgModbusSet.Location = new System.Drawing.Point(304, 4);
            this.tpgModbusSet.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpgModbusSet.Name = "tpgModbusSet";
            this.tpgModbusSet.Size = new System.Drawing.Size(740, 601);
            this.tpgModbusSet.TabIndex = 10;
            this.tpgModbusSet.Text = "Modbus设置";
            this.tpgModbusSet.UseVisualStyleBackColor = true;
            // 
            // tpgCanFdSet
            // 
            this.tpgCanFdSet.Controls.Add(this.tacCanSet);
            this.tpgCanFdSet.Location = new System.Drawing.Point(304, 4);
            this.tpgCanFdSet.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpgCanFdSet.Name = "tpgCanFdSet";
            this.tpgCanFdSet.Size = new System.Drawing.Size(740, 601);
            this.tpgCanFdSet.TabIndex = 11;
            this.tpgCanFdSet.Text = "CANFD参数";
            this.tpgCanFdSet.UseVisualStyleBackColor = true;
            // 
            // tacCanSet
            // 
            this.tacCanSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tacCanSet.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tacCanSet.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(250)))), ((int)(((byte)(255)))));
            this.tacCanSet.ItemSize = new System.Drawing.Size(120, 40);
            this.tacCanSet.Location = new System.Drawing.Point(0, 0);
            this.tacCanSet.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tacCanSet.Name = "tacCanSet";
            this.tacCanSet.Padding = new System.Drawing.Point(0, 0);
            this.tacCanSet.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));
            this.tacCanSet.SelectedIndex = 0;
            this.tacCanSet.Size = new System.Drawing.Size(740, 601);
            this.tacCanSet.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tacCanSet.TabBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.tacCanSet.TabIndex = 0;
            // 
            // tpgSend
            // 
            this.tpgSend.Controls.Add(this.tacSend);
            this.tpgSend.Location = new System.Drawing.Point(304, 4);
            this.tpgSend.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpgSend.Name = "tpgSend";
            this.tpgSend.Size = new System.Drawing.Size(740, 601);
            this.tpgSend.TabIndex = 12;
            this.tpgSend.Text = "发送报文";
            this.tpgSend.UseVisualStyleBackColor = true;
            // 
            // tacSend
            // 
            this.tacSend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tacSend.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tacSend.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(250)))), ((int)(((byte)(255)))));
            this.tacSend.ItemSize = new System.Drawing.Size(120, 40);
            this.tacSend.Location = new System.Drawing.Point(0, 0);
            this.tacSend.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tacSend.Name = "tacSend";
            this.tacSend.Padding = new System.Drawing.Point(0, 0);
            this.tacSend.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));
            this.tacSend.SelectedIndex = 0;
            this.tacSend.Size = new System.Drawing.Size(740, 601);
            this.tacSend.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tacSend.TabBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.tacSend.TabIndex = 0;
            // 
            // tpgReceive
            // 
            this.tpgReceive.Controls.Add(this.tacRec);
            this.tpgReceive.Location = new System.Drawing.Point(604, 4);
            this.tpgReceive.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpgReceive.Name = "tpgReceive";
            this.tpgReceive.Size = new System.Drawing.Size(279, 417);
            this.tpgReceive.TabIndex = 13;
            this.tpgReceive.Text = "接收报文";
            this.tpgReceive.UseVisualStyleBackColor = true;
            // 
            // tacRec
            // 
            this.tacRec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tacRec.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tacRec.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(250)))), ((int)(((byte)(255)))));
            this.tacRec.ItemSize = new System.Drawing.Size(120, 40);
            this.tacRec.Location = new System.Drawing.Point(0, 0);
            this.tacRec.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tacRec.Name = "tacRec";
            this.tacRec.Padding = new System.Drawing.Point(0, 0);
            this.tacRec.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));
            this.tacRec.SelectedIndex = 0;
            this.tacRec.Size = new System.Drawing.Size(279, 417);
            this.tacRec.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tacRec.TabBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.tacRec.TabIndex = 0;
            // 
            // tpgStatus
            // 
            this.tpgStatus.Controls.Add(this.tacStatus);
            this.tpgStatus.Location = new System.Drawing.Point(604, 4);
            this.tpgStatus.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpgStatus.Name = "tpgStatus";
            this.tpgStatus.Size = new System.Drawing.Size(279, 417);
            this.tpgStatus.TabIndex = 14;
            this.tpgStatus.Text = "设备状态";
            this.tpgStatus.UseVisualStyleBackColor = true;
            // 
            // tacStatus
            // 
            this.tacStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tacStatus.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tacStatus.HoverColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(250)))), ((int)(((byte)(255)))));
            this.tacStatus.ItemSize = new System.Drawing.Size(120, 40);
            this.tacStatus.Location = new System.Drawing.Point(0, 0);
            this.tacStatus.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tacStatus.Name = "tacStatus";
            this.tacStatus.Padding = new System.Drawing.Point(0, 0);
            this.tacStatus.SelectedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(240)))), ((int)(((byte)(255)))));
            this.tacStatus.SelectedIndex = 0;
            this.tacStatus.Size = new System.Drawing.Size(279, 417);
            this.tacStatus.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tacStatus.TabBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.tacStatus.TabIndex = 0;
            // 
            // DRADEDOR8121Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(1065, 682);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MinimumSize = new System.Drawing.Size(689, 368);
            this.Name = "DRADEDOR8121Config";
            this.Text = "DRADEDOR_8121";
            this.LTabPanel.ResumeLayout(false);
            this.tpgCanFdSet.ResumeLayout(false);
            this.tpgSend.ResumeLayout(false);
            this.tpgReceive.ResumeLayout(false);
            this.tpgStatus.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
