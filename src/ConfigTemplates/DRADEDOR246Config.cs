/*
 * Configures a device over a serial link. On load the form opens the shared SerialComm connection,
 * and on closing it stops it. While the form is open, a timer polls each channel's bus status into
 * the per-channel views in CConfig. The overrides read the router table and each channel's
 * parameters, filters and remaps into fresh objects before swapping them in. They write the same
 * data back with the router table last, and send the set command that saves or restores defaults.
 * Each command is a CanCommandGenerator head with length framing applied twice, and every exchange
 * passes through SendCommand, which logs both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PlcConfigurationTool.Helpers;

namespace PlcConfigurationTool.ConfigTemplates
{
    public partial class DRADEDOR246Config : DradedorConfigBase
    {
        /// <summary>
        /// Attaches the load, closing and timer handlers; the closing handler detaches the same
        /// timer handler again.
        /// </summary>
        public DRADEDOR246Config()
        {
            InitializeComponent();

            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DRADEDOR246Config_FormClosing);
            this.Load += new System.EventHandler(DRADEDOR246Config_Load);
            this.SysTime.Tick += new System.EventHandler(this.SysTime_Tick);
        }

        private void DRADEDOR246Config_Load(object sender, System.EventArgs e)
        {
            // Opens the shared serial connection on the port held in DevSerialPort; the poller and
            // every override send through this singleton.
            SerialComm.Instance().Configure(this.DevSerialPort);
            SerialComm.Instance().Start();
        }

        private void DRADEDOR246Config_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // A new delegate for the same method and target compares equal, so this removal
            // matches the handler added in the constructor and later ticks no longer poll.
            SerialComm.Instance().Stop();
            this.SysTime.Tick -= new System.EventHandler(this.SysTime_Tick);
        }


        /// <summary>
        /// On each tick, polls CANSTATUS for channels 0 to ChannelCount - 1 one after another. Each
        /// reply is stored in that channel's CanInfo before its status display is refreshed. Any
        /// exception, such as a missing or short reply, ends this pass silently, and the next tick
        /// starts again from channel 0.
        /// </summary>
        private async void SysTime_Tick(object sender, System.EventArgs e)
        {
            try
            {
                //基础数据
                for (byte i = 0; i < ChannelCount; i++)
                {

                    byte[] StatusHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSTATUS, OperationType.Read, i);
                    // The head is length-framed twice, as every command built in this class is.
                    byte[] Status = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(StatusHead, true, true), true, true);

                    byte[] statusReply = await this.SendCommand(Status);

                    BusStatusInfo busStatus = new BusStatusInfo();
                    // Payload starts at index StatusHead.Length + 5; with a 4-byte head that is
                    // index 9 onward.
                    busStatus.SetValue(statusReply.Skip(StatusHead.Length + 3 + 2).ToArray()); //ID 1字节 数据长度2字节
                    CConfig[i].CanInfo.BusStatusInfo = busStatus;
                    CConfig[i].RefreshUiWithCanStatus();
                }
            }
            catch { }
        }



        /// <summary>
        /// Re-opens the serial link with the current DevSerialPort. The bar is sized to 5 and
        /// stepped exactly five times (once, once, twice, once), so it ends full. Only an exception
        /// returns false; nothing returned by Start is inspected.
        /// </summary>
        protected override async Task<bool> Reconnect()
        {
            try
            {
                this.RefreshPbr(5);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                SerialComm.Instance().Configure(this.DevSerialPort);
                this.Pbr.PerformStep();
                await Task.Delay(100);
                SerialComm.Instance().Start();
                this.Pbr.PerformStep(); this.Pbr.PerformStep();
                await Task.Delay(500);
                this.Pbr.PerformStep();
                return true;
            }
            catch
            { return false; }
        }





        /// <summary>
        /// Reads the whole configuration: first the router table, then each channel's parameters,
        /// filters and remaps, all built in backupMap. CConfig[i].CanInfo is replaced only after
        /// every channel has been read. A non-success status or an exception therefore returns
        /// false and leaves the existing CanInfo objects in place, although checkbox states of
        /// channels already visited have been changed.
        /// </summary>
        protected override async Task<bool> UploadConfig()
        {
            try
            {

                Dictionary<int, CANGenericInfoClass> backupMap = new Dictionary<int, CANGenericInfoClass>();
                int offset = 0;
                // One bar step for the router read plus one per channel; with 2 channels the bar
                // has 3 steps.
                this.RefreshPbr(ChannelCount + 1);

                //操作Router模块
                byte[] RouterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANROUTER, OperationType.Read);
                byte[] Router = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(RouterHead, true, true), true, true);
                byte[] routerReply = await SendCommand(Router);
                // The status byte sits at index Router.Length + 2 of the reply and the payload
                // begins one byte later; the param, filter and map replies below use the same
                // layout.
                if (routerReply[Router.Length + 2] != (byte)CommandStatus.Success) return false; //检验通讯有效性
                // Two forwarding bytes per channel in channel order; with 2 channels that is 4
                // bytes, read back as one little-endian UInt16 per channel further down.
                byte[] forwarding = routerReply.Skip(Router.Length + 3).Take(2 * ChannelCount).ToArray(); //取出转发数据
                this.Pbr.PerformStep();


                //操作每通道
                for (byte i = 0; i < ChannelCount; i++)
                {
                    // A fresh object per channel, keyed by channel number, so the live CanInfo is
                    // not touched while reading.
                    backupMap[i] = new CANGenericInfoClass();

                    //操作Param模块
                    byte[] ParamHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANPARAM, OperationType.Read, i);
                    byte[] Param = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(ParamHead, true, true), true, true);
                    byte[] paramReply = await SendCommand(Param);
                    if (paramReply[Param.Length + 2] != (byte)CommandStatus.Success) return false;//检验通讯有效性
                    // The parameter block supplies CanFilterNum and CanMapNum, which bound the
                    // filter and map reads that follow.
                    backupMap[i].CanConfig.SetValue(paramReply.Skip(Param.Length + 3).ToArray());
                    //清空[i]第一级数据
                    backupMap[i].IdFilters.Clear();
                    //同步界面,选择框的状态应该与实际数量相符
                    CConfig[i].CbxFilterCheck = backupMap[i].CanConfig.CanFilterNum > 0;
                    // The checkboxes must agree with the counts because DownloadConfig writes a
                    // zero count whenever a box is unchecked.
                    CConfig[i].CbxRemapCheck = backupMap[i].CanConfig.CanMapNum > 0;

                    //操作Filter模块
                    for (byte j = 0; j < backupMap[i].CanConfig.CanFilterNum; j++)
                    {
                        // Filter j of channel i is requested with both indexes in the head; a
                        // CanFilterNum of zero sends no filter reads at all.
                        byte[] FilterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANFILTER, OperationType.Read, i, j);
                        byte[] Filter = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(FilterHead, true, true), true, true);
                        byte[] filterReply = await SendCommand(Filter);
                        if (filterReply[Filter.Length + 2] != (byte)CommandStatus.Success) return false;


                        IdFilter filter = new IdFilter();
                        filter.SetValue(filterReply.Skip(Filter.Length + 3).ToArray());
                        // Filters are appended in device index order, so IdFilters[j] is what
                        // DownloadConfig writes back as filter j.
                        backupMap[i].IdFilters.Add(filter);
                    }

                    backupMap[i].IdRemaps.Clear();
                    //操作Map模块
                    for (byte j = 0; j < backupMap[i].CanConfig.CanMapNum; j++)
                    {
                        byte[] MapHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANMAP, OperationType.Read, i, j);
                        byte[] Map = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(MapHead, true, true), true, true);
                        byte[] mapReply = await SendCommand(Map);
                        // One failed remap read abandons the whole upload, like a failed filter
                        // read.
                        if (mapReply[Map.Length + 2] != (byte)CommandStatus.Success) return false;

                        IdRemap remap = new IdRemap();
                        remap.SetValue(mapReply.Skip(Map.Length + 3).ToArray());
                        backupMap[i].IdRemaps.Add(remap);
                    }

                    // offset is passed by ref, so successive channels continue through forwarding:
                    // channel 0 from bytes 0–1, channel 1 from bytes 2–3.
                    backupMap[i].DataForwarding = Tools.ReadUInt16(forwarding, ref offset, EnumByteOrder.LitEndian);

                    this.Pbr.PerformStep();
                }

                foreach (var it in backupMap)
                {
                    // The swap happens only here, after every read has succeeded.
                    this.CConfig[it.Key].CanInfo = it.Value;
                }


                foreach (var it in CConfig)
                {
                    // Each channel view redraws from its new CanInfo.
                    it.RefreshUiWithCanInfo();
                }

                return true;
            }
            catch { return false; }


        }

        /// <summary>
        /// Writes the edited configuration. For each channel it sends the parameters, then the
        /// filters and remaps, and collects the forwarding value; the router table with all
        /// channels' forwarding goes last in one command. Each reply's final byte must equal
        /// CommandStatus.Success, otherwise the method returns false with the earlier writes
        /// already sent. The bar has ChannelCount + 1 steps, and the last step comes only on router
        /// success.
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
                    // An unchecked box writes a zero count, so the loops below send no entries of
                    // that kind.
                    if (!CConfig[i].CbxRemapCheck) info.CanConfig.CanMapNum = 0;




                    byte[] ParamHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANPARAM, OperationType.Write, i);
                    // The parameter payload is appended to the head before framing; its counts are
                    // the same values that bound the filter and map loops.
                    byte[] Param = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(ParamHead.Concat(info.CanConfig.ToBytes()).ToArray(), true, true), true, true);
                    byte[] paramReply = await SendCommand(Param);
                    if (paramReply.Last() != (byte)CommandStatus.Success) return false;
                    //操作Filter模块
                    for (byte j = 0; j < info.CanConfig.CanFilterNum; j++)
                    {
                        byte[] FilterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANFILTER, OperationType.Write, i, j);
                        // IdFilters must hold at least CanFilterNum entries; a shorter list
                        // throws, and the catch returns false.
                        byte[] Filter = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(FilterHead.Concat(info.IdFilters[j].ToBytes()).ToArray(), true, true), true, true);
                        byte[] filterReply = await SendCommand(Filter);
                        if (filterReply.Last() != (byte)CommandStatus.Success) return false;
                    }
                    //操作Map模块
                    for (byte j = 0; j < info.CanConfig.CanMapNum; j++)
                    {
                        byte[] MapHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANMAP, OperationType.Write, i, j);
                        byte[] Map = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(MapHead.Concat(info.IdRemaps[j].ToBytes()).ToArray(), true, true), true, true);
                        byte[] mapReply = await SendCommand(Map);
                        if (mapReply.Last() != (byte)CommandStatus.Success) return false;
                    }

                    // Fills forwarding two bytes per channel in channel order, the same layout
                    // UploadConfig reads.
                    Tools.WriteUInt16(info.DataForwarding, forwarding, ref offset, EnumByteOrder.LitEndian);

                    this.Pbr.PerformStep();
                }


                //操作Router模块
                byte[] RouterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANROUTER, OperationType.Write);
                byte[] Router = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(RouterHead.Concat(forwarding).ToArray(), true, true), true, true);
                byte[] routerReply = await SendCommand(Router);

                // The final bar step happens only when the router write succeeds.
                if (routerReply.Last() == (byte)CommandStatus.Success) { this.Pbr.PerformStep(); return true; }
                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// Sends the set command with arguments 0x01, 0x01 and no payload. The status is the last
        /// of the first Set.Length + 3 reply bytes, i.e. index Set.Length + 2, the same position
        /// the upload checks. The bar is stepped once on success without being resized, so its
        /// range comes from the preceding RefreshPbr call.
        /// </summary>
        protected override async Task<bool> SaveConfig()
        {
            try
            {

                //保存所有配置
                byte[] SetHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSET, OperationType.Null, 0x01, 0x01); //保存后重启动
                byte[] Set = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(SetHead, true, true), true, true);
                byte[] setReply = await SendCommand(Set);

                byte[] replyHead = setReply.Take(Set.Length + 3).ToArray();
                if (replyHead.Last() == (byte)CommandStatus.Success) { this.Pbr.PerformStep(); Console.WriteLine("保存配置成功"); return true; }
                Console.WriteLine("保存配置失败");
                return false;
            }
            catch { return false; }
        }


        /// <summary>
        /// Sends the same set command with arguments 0x01, 0x02 and reads the status from the same
        /// position as SaveConfig. The bar is sized to 3: one step before sending, one after the
        /// reply and one on success, so a failure leaves it at two of three.
        /// </summary>
        protected override async Task<bool> RestoreDefault()
        {
            try
            {
                this.RefreshPbr(3);
                byte[] SetHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSET, OperationType.Null, 0x01, 0x02); //恢复后重启动
                byte[] Set = CanCommandGenerator.InsertLengthBytes(CanCommandGenerator.InsertLengthBytes(SetHead, true, true), true, true);
                this.Pbr.PerformStep();
                byte[] setReply = await SendCommand(Set);
                this.Pbr.PerformStep();
                byte[] replyHead = setReply.Take(Set.Length + 3).ToArray();
                if (replyHead.Last() == (byte)CommandStatus.Success) { this.Pbr.PerformStep(); Console.WriteLine("恢复默认配置成功"); return true; }
                Console.WriteLine("恢复默认配置失败");
                return false;
            }
            catch { return false; }
        }



        /// <summary>
        /// All device traffic in this class passes here, so the log shows every command followed by
        /// its reply; the reply array is returned as received.
        /// </summary>
        private async Task<byte[]> SendCommand(byte[] command)
        {
            AddTxLog(command);
            byte[] bt = await SerialComm.Instance().SendCommand(command);
            AddRxLog(bt);
            return bt;
        }

    }
}
