/*
 * Configures a device through the shared TcpComm connection on port 23043. On load it opens the
 * connection to DevIP, and on closing it stops it. While the form is open, a timer polls each
 * channel's bus status into the per-channel views in CConfig. The CAN overrides send the same
 * command kinds in the same order as DRADEDOR246Config, but each command is framed once and reply
 * payloads start at head length + 5. The class also reads the device's network settings and sets
 * new ones; setting them resets the device and reconnects to the new address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PlcConfigurationTool.Helpers;

namespace PlcConfigurationTool.ConfigTemplates
{
    public partial class DRADEDOR418Config : DradedorConfigBase
    {
        /// <summary>
        /// The closing handler detaches the timer handler attached here.
        /// </summary>
        public DRADEDOR418Config()
        {
            InitializeComponent();

            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DRADEDOR418Config_FormClosing);
            this.Load += new System.EventHandler(DRADEDOR418Config_Load);
            this.SysTime.Tick += new System.EventHandler(this.SysTime_Tick);

        }



        /// <summary>
        /// Connects to DevIP on port 23043. In gateway work mode it then reads the network settings
        /// into NetWorkInfo; the true or false that ReadIP returns is not used here.
        /// </summary>
        private async void DRADEDOR418Config_Load(object sender, System.EventArgs e)
        {
            TcpComm.Instance().Configure(this.DevIP, 23043);
            TcpComm.Instance().Start();
            if (this.DevWorkMode == EnumDeviceWorkMode.GatewayMode) await this.ReadIP();
        }

        private void DRADEDOR418Config_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Stops the shared TCP connection and detaches the poller, so later ticks no longer
            // poll.
            TcpComm.Instance().Stop();
            this.SysTime.Tick -= new System.EventHandler(this.SysTime_Tick);
        }


        /// <summary>
        /// Polls CANSTATUS per channel and stores each reply's payload, taken from index
        /// StatusHead.Length + 5, as that channel's BusStatusInfo. Any exception ends the pass
        /// silently until the next tick.
        /// </summary>
        private async void SysTime_Tick(object sender, System.EventArgs e)
        {
            try
            {
                //基础数据
                for (byte i = 0; i < ChannelCount; i++)
                {

                    byte[] StatusHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSTATUS, OperationType.Read, i);
                    // Framed once here, whereas DRADEDOR246Config frames each command twice.
                    byte[] Status = CanCommandGenerator.InsertLengthBytes(StatusHead, true, true);

                    byte[] statusReply = await this.SendCommand(Status);
                    BusStatusInfo busStatus = new BusStatusInfo();
                    busStatus.SetValue(statusReply.Skip(StatusHead.Length + 5).ToArray());
                    CConfig[i].CanInfo.BusStatusInfo = busStatus;
                    CConfig[i].RefreshUiWithCanStatus();
                }
            }
            catch { }
        }





        /// <summary>
        /// Writes new network settings and restarts the device. The IPAD command is sent first; on
        /// success RESET follows, the method waits 15 s and then reconnects to obj.IPAddress. The
        /// bar is sized to 3 and stepped after the IPAD reply, after RESET and after reconnecting.
        /// </summary>
        protected override async Task<bool> SetIP(NetworkInfo obj)
        {
            try
            {
                this.RefreshPbr(3);

                byte[] IPADHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.IPAD, OperationType.Null, 0x01, 0x02);
                // ToString on the enum yields its name, so the four ASCII bytes of "IPAD" follow
                // the settings bytes.
                IEnumerable<byte> ipad = obj.ToBytes().Concat(System.Text.Encoding.ASCII.GetBytes(CanCommandType.IPAD.ToString()));
                byte[] IPAD = CanCommandGenerator.InsertLengthBytes(IPADHead.Concat(ipad).ToArray(), true, true);
                byte[] Re = await this.SendCommand(IPAD);
                this.Pbr.PerformStep();
                // A non-success final byte returns here, before RESET is sent, so the device is
                // not restarted.
                if (Re.Last() != (byte)CommandStatus.Success) { return false; }
                //复位
                byte[] RESETHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.RESET, OperationType.Null);
                byte[] RESET = CanCommandGenerator.InsertLengthBytes(RESETHead, true, true);
                // RESET goes through SendCommandWR rather than SendCommand, so it is logged by
                // hand here and no reply is added to the log.
                this.AddTxLog(RESET);
                await TcpComm.Instance().SendCommandWR(RESET);
                LogWarning("设备重启中...");
                this.Pbr.PerformStep();
                // The wait is awaited, so the form stays responsive during the 15 s before
                // reconnecting.
                await Task.Delay(15000);
                LogWarning("设备重连中...");
                TcpComm.Instance().Stop();
                // The new address comes from obj.IPAddress read as little-endian, and the port
                // stays 23043. DevIP is not changed by this method, so a later Reconnect still
                // targets DevIP.
                TcpComm.Instance().Configure(Tools.UintToIPAddress(obj.IPAddress, EnumByteOrder.LitEndian), 23043);
                TcpComm.Instance().Start();

                this.Pbr.PerformStep();
                // Returns true once Start has been called; the result of Start is not checked
                // here, unlike in Reconnect.
                return true;
            }
            catch { return false; }
        }


        /// <summary>
        /// Reads the device's network settings. A fixed six-byte command goes first and its reply
        /// is discarded, then IPADR is sent. Success is judged by a final reply byte of 0xaa rather
        /// than CommandStatus.Success, and the settings are parsed from index IPADHead.Length + 1,
        /// not the + 5 used for CAN replies.
        /// </summary>
        protected override async Task<bool> ReadIP()
        {
            try
            {
                byte[] start = new byte[] { 0x06, 0x03, 0x44, 0x44, 0x01, 0x55 };
                //IP读取前的动作
                await this.SendCommand(start);

                byte[] IPADHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.IPADR, OperationType.Null);
                byte[] IPADR = CanCommandGenerator.InsertLengthBytes(IPADHead, true, true);
                byte[] Re = await this.SendCommand(IPADR);
                if (Re.Last() != 0xaa) { Console.WriteLine("IP读取失败"); return false; }

                NetworkInfo info = new NetworkInfo();
                info.SetValue(Re.Skip(IPADHead.Length + 1).ToArray());
                // The parsed settings go straight to the NetWorkInfo display.
                this.NetWorkInfo.RefreshNetworkInfo(info);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Drops and re-opens the TCP connection to DevIP. The bar is sized to 10 and stepped ten
        /// times with 100 ms pauses, about one second in all, so it ends full on success. If Start
        /// returns false, the method returns false with six of ten steps done.
        /// </summary>
        protected override async Task<bool> Reconnect()
        {
            try
            {
                this.RefreshPbr(10);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                TcpComm.Instance().Stop();
                this.Pbr.PerformStep();
                await Task.Delay(100);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                TcpComm.Instance().Configure(this.DevIP, 23043);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                if (!TcpComm.Instance().Start()) return false;
                this.Pbr.PerformStep();
                await Task.Delay(100);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                return true;
            }
            catch
            { return false; }
        }



        /// <summary>
        /// Reads the router table and each channel's parameters, filters and remaps. info is the
        /// object returned by CConfig[i].CanInfo, not a clone or a backup, so changes land as each
        /// reply arrives. An exception midway therefore leaves channels already visited changed.
        /// Replies here are not compared with CommandStatus; payloads are taken from head length +
        /// 5.
        /// </summary>
        protected override async Task<bool> UploadConfig()
        {
            try
            {
                byte[] forwarding;
                int offset = 0;
                this.RefreshPbr(ChannelCount + 1);

                //操作Router模块
                byte[] RouterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANROUTER, OperationType.Read);
                byte[] Router = CanCommandGenerator.InsertLengthBytes(RouterHead, true, true);
                byte[] routerReply = await this.SendCommand(Router);
                // Two forwarding bytes per channel; with 4 channels 8 bytes are taken, read below
                // as one little-endian UInt16 per channel.
                forwarding = routerReply.Skip(RouterHead.Length + 5).Take(2 * ChannelCount).ToArray();
                this.Pbr.PerformStep();

                //操作每通道
                for (byte i = 0; i < ChannelCount; i++)
                {
                    //操作Param模块
                    CANGenericInfoClass info = CConfig[i].CanInfo;

                    byte[] ParamHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANPARAM, OperationType.Read, i);
                    byte[] Param = CanCommandGenerator.InsertLengthBytes(ParamHead, true, true);
                    byte[] paramReply = await this.SendCommand(Param);
                    // Sets CanFilterNum and CanMapNum, which bound the filter and map reads that
                    // follow.
                    info.CanConfig.SetValue(paramReply.Skip(ParamHead.Length + 5).ToArray());
                    //清空[i]第一级数据
                    info.IdFilters.Clear();
                    //同步界面,选择框的状态应该与实际数量相符
                    CConfig[i].CbxFilterCheck = info.CanConfig.CanFilterNum > 0;
                    // The checkboxes must agree with the counts because DownloadConfig writes a
                    // zero count for an unchecked box.
                    CConfig[i].CbxRemapCheck = info.CanConfig.CanMapNum > 0;

                    //操作Filter模块
                    for (byte j = 0; j < info.CanConfig.CanFilterNum; j++)
                    {
                        byte[] FilterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANFILTER, OperationType.Read, i, j);
                        byte[] Filter = CanCommandGenerator.InsertLengthBytes(FilterHead, true, true);
                        byte[] filterReply = await this.SendCommand(Filter);

                        IdFilter filter = new IdFilter();
                        // Filters are appended in device index order, so DownloadConfig writes
                        // IdFilters[j] back as filter j.
                        filter.SetValue(filterReply.Skip(FilterHead.Length + 5).ToArray()); //5个调头长
                        info.IdFilters.Add(filter);
                    }

                    // info is the live object here, so without this clear a repeated upload would
                    // append to the remaps already held.
                    info.IdRemaps.Clear();
                    //操作Map模块
                    for (byte j = 0; j < info.CanConfig.CanMapNum; j++)
                    {
                        byte[] MapHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANMAP, OperationType.Read, i, j);
                        byte[] Map = CanCommandGenerator.InsertLengthBytes(MapHead, true, true);
                        byte[] mapReply = await this.SendCommand(Map);

                        IdRemap remap = new IdRemap();
                        remap.SetValue(mapReply.Skip(MapHead.Length + 5).ToArray()); //5个调头长
                        info.IdRemaps.Add(remap);
                    }

                    // offset advances by ref through forwarding, so channel i takes bytes 2i and
                    // 2i+1.
                    CConfig[i].CanInfo.DataForwarding = Tools.ReadUInt16(forwarding, ref offset, EnumByteOrder.LitEndian);

                    this.Pbr.PerformStep();
                }

                foreach (var it in CConfig)
                {
                    // Every channel view redraws only after all channels have been read.
                    it.RefreshUiWithCanInfo();
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Clones each channel's CanInfo and zeroes the counts of unchecked boxes. It then writes
        /// parameters, filters and remaps, checking each reply's final byte against
        /// CommandStatus.Success. The router table with all forwarding values goes last. Any failed
        /// reply returns false with the earlier writes already sent.
        /// </summary>
        protected override async Task<bool> DownloadConfig()
        {
            try
            {
                byte[] forwarding = new byte[2 * ChannelCount];
                int offset = 0;
                this.RefreshPbr(ChannelCount + 1);

                for (byte i = 0; i < ChannelCount; i++)
                {
                    //操作Param模块
                    CANGenericInfoClass info = CConfig[i].CanInfo.Clone();

                    //根据选择框实际状态，确定过滤器 映射 的启用
                    if (!CConfig[i].CbxFilterCheck) info.CanConfig.CanFilterNum = 0;
                    // Zeroing acts on the clone, so the channel keeps its own counts and lists for
                    // the UI.
                    if (!CConfig[i].CbxRemapCheck) info.CanConfig.CanMapNum = 0;

                    byte[] ParamHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANPARAM, OperationType.Write, i);
                    byte[] Param = CanCommandGenerator.InsertLengthBytes(ParamHead.Concat(info.CanConfig.ToBytes()).ToArray(), true, true);
                    byte[] paramReply = await this.SendCommand(Param);
                    if (paramReply.Last() != (byte)CommandStatus.Success) return false;
                    //操作Filter模块
                    for (byte j = 0; j < info.CanConfig.CanFilterNum; j++)
                    {
                        byte[] FilterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANFILTER, OperationType.Write, i, j);
                        // IdFilters[j] must exist for each j below CanFilterNum; a shorter list
                        // throws, and the catch returns false.
                        byte[] Filter = CanCommandGenerator.InsertLengthBytes(FilterHead.Concat(info.IdFilters[j].ToBytes()).ToArray(), true, true);
                        byte[] filterReply = await this.SendCommand(Filter);
                        if (filterReply.Last() != (byte)CommandStatus.Success) return false;
                    }
                    //操作Map模块
                    for (byte j = 0; j < info.CanConfig.CanMapNum; j++)
                    {
                        byte[] MapHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANMAP, OperationType.Write, i, j);
                        byte[] Map = CanCommandGenerator.InsertLengthBytes(MapHead.Concat(info.IdRemaps[j].ToBytes()).ToArray(), true, true);
                        byte[] mapReply = await this.SendCommand(Map);
                        if (mapReply.Last() != (byte)CommandStatus.Success) return false;
                    }

                    // Collects forwarding two bytes per channel in channel order for the single
                    // router write below.
                    Tools.WriteUInt16(info.DataForwarding, forwarding, ref offset, EnumByteOrder.LitEndian);

                    this.Pbr.PerformStep();
                }


                //操作Router模块
                byte[] RouterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANROUTER, OperationType.Write);
                byte[] Router = CanCommandGenerator.InsertLengthBytes(RouterHead.Concat(forwarding).ToArray(), true, true);
                byte[] routerReply = await this.SendCommand(Router);

                // The router reply alone decides the final bar step; the console line is the only
                // report of this result.
                if (routerReply.Last() == (byte)CommandStatus.Success) Console.WriteLine("成功");
                else { Console.WriteLine("失败"); return false; }

                this.Pbr.PerformStep();
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Saves with set arguments 0x01, 0x01. The status is the last of the first Set.Length + 7
        /// reply bytes; with a 10-byte Set that is index 16. The bar is stepped once on success
        /// without being resized here.
        /// </summary>
        protected override async Task<bool> SaveConfig()
        {
            try
            {

                //保存所有配置
                byte[] SetHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSET, OperationType.Null, 0x01, 0x01); //保存后重启动
                byte[] Set = CanCommandGenerator.InsertLengthBytes(SetHead, true, true);
                byte[] setReply = await this.SendCommand(Set);

                byte[] replyHead = setReply.Take(Set.Length + 3 + 4).ToArray();
                if (replyHead.Last() == (byte)CommandStatus.Success) { this.Pbr.PerformStep(); Console.WriteLine("保存配置成功"); return true; }
                Console.WriteLine("保存配置失败");
                return false;
            }
            catch { return false; }
        }




        /// <summary>
        /// Restores defaults with set arguments 0x01, 0x02; unlike SaveConfig, the status is simply
        /// the reply's last byte. The bar is sized to 3: one step before sending, one after the
        /// reply and one on success.
        /// </summary>
        protected override async Task<bool> RestoreDefault()
        {
            try
            {
                this.RefreshPbr(3);

                byte[] SetHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSET, OperationType.Null, 0x01, 0x02); //恢复后重启动
                byte[] Set = CanCommandGenerator.InsertLengthBytes(SetHead, true, true);

                this.Pbr.PerformStep();
                byte[] setReply = await this.SendCommand(Set);
                this.Pbr.PerformStep();

                if (setReply.Last() == (byte)CommandStatus.Success) { this.Pbr.PerformStep(); Console.WriteLine("恢复默认配置成功"); return true; }
                Console.WriteLine("恢复默认配置失败");
                return false;
            }
            catch { return false; }
        }


        /// <summary>
        /// Logs every command and its reply around the TcpComm exchange; RESET in SetIP is the one
        /// send that bypasses this method.
        /// </summary>
        private async Task<byte[]> SendCommand(byte[] command)
        {
            AddTxLog(command);
            byte[] bt = await TcpComm.Instance().SendCommand(command);
            AddRxLog(bt);
            return bt;
        }

    }
}
