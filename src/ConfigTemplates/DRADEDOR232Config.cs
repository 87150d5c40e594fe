/*
 * A Windows Forms configuration screen that talks to a multi-channel CAN device over the shared
 * TcpComm singleton. Each request is built with CanCommandGenerator and sent through SendCommand,
 * which logs the request and the reply. On load the form connects and reads the device's network
 * settings, and a timer keeps polling each channel's bus status into the CConfig entries. Upload
 * reads forwarding, parameters, filters and remaps into fresh objects before assigning them, while
 * download writes them back and sends forwarding last. Each Task<bool> device operation turns an
 * exception into false and advances the progress bar sized by RefreshPbr.
 */
using PlcConfigurationTool.Controls;
using PlcConfigurationTool.Helpers;
using PlcConfigurationTool.ModePlugins;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
//dradedor232
namespace PlcConfigurationTool.ConfigTemplates
{
    public class DRADEDOR232Config : DradedorConfigBase
    {
        /// <summary>
        /// Designer container; Dispose releases it only when it was created.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first because it enables SysTime, and the handlers are attached
        /// afterwards. The Tick handler is removed again in FormClosing.
        /// </summary>
        public DRADEDOR232Config()
        {
            InitializeComponent();
            this.FormClosing += DRADEDOR232Config_FormClosing;
            this.Load += DRADEDOR232Config_Load;
            SysTime.Tick += SysTime_Tick;
        }
        /// <summary>
        /// Opens the connection to DevIP on port 23043 and then reads the IP settings so the
        /// network panel is filled. It is async void because it is an event handler.
        /// </summary>
        private async void DRADEDOR232Config_Load(object sender, EventArgs e)
        {
            TcpComm.Instance().Configure(DevIP, 23043);
            TcpComm.Instance().Start();
            await ReadIP();
        }

        private void DRADEDOR232Config_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping the shared connection and unhooking the timer keeps SysTime_Tick from
            // sending polls after the form starts closing.
            TcpComm.Instance().Stop();
            SysTime.Tick -= SysTime_Tick;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sends one status read per channel on each tick. A single try wraps the whole loop, so
        /// one failed read skips the remaining channels until the next tick and stops nothing else.
        /// </summary>
        private async void SysTime_Tick(object sender, EventArgs e)
        {
            try
            {
                for (byte i = 0; i < ChannelCount; i++)
                {
                    byte[] StatusHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSTATUS, OperationType.Read, i);
                    byte[] Status = CanCommandGenerator.InsertLengthBytes(StatusHead, true, true);
                    byte[] statusReply = await SendCommand(Status);
                    BusStatusInfo busStatus = new BusStatusInfo();
                    // The status payload starts StatusHead.Length + 5 bytes into the reply.
                    busStatus.SetValue(statusReply.Skip(StatusHead.Length + 5).ToArray());
                    CConfig[i].CanInfo.BusStatusInfo = busStatus;
                    CConfig[i].RefreshUiWithCanStatus();

                }
            }
            catch { }
        }

        /// <summary>
        /// Sets up three progress steps: one after the address is written, one after the reset is
        /// sent and one after the reconnect. If the device does not confirm the write, the method
        /// returns false before any reset.
        /// </summary>
        protected override async Task<bool> SetIP(NetworkInfo obj)
        {
            try
            {
                RefreshPbr(3);
                //设置
                byte[] IPADHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.IPAD, OperationType.Null);
                byte[] IPAD = CanCommandGenerator.InsertLengthBytes(IPADHead.Concat(obj.ToBytes()).ToArray(), true, true);

                Console.WriteLine("Tx  " + BitConverter.ToString(IPAD).Replace("-", " "));
                byte[] Re = await SendCommand(IPAD);
                Console.WriteLine("Rx  " + BitConverter.ToString(Re).Replace("-", " "));
                Pbr.PerformStep();
                // A final reply byte of 0xAA counts as acceptance here, not CommandStatus.Success
                // as in the CAN commands.
                if (Re.Last() != 0xAA)
                {
                    return false;
                }
                //重启
                byte[] RESETHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.RESET, OperationType.Null);
                byte[] RESET = CanCommandGenerator.InsertLengthBytes(RESETHead, true, true);
                AddTxLog(RESET);
                Console.WriteLine("Tx  " + BitConverter.ToString(RESET).Replace("-", " "));
                // The reset goes out through SendCommandWR instead of SendCommand, so no reply is
                // logged, and its result is not checked.
                await TcpComm.Instance().SendCommandWR(RESET);
                LogWarning("设备重启中...");
                Pbr.PerformStep();
                // The five-second wait gives the device time to restart before the connection is
                // rebuilt.
                await Task.Delay(5000);
                LogWarning("设备重连中...");
                //重新连接
                TcpComm.Instance().Stop();
                // The connection is reconfigured with the address just written, converted from its
                // little-endian uint form. Later commands therefore go to the new IP, not DevIP.
                NetWorkInfo.RefreshNetworkInfo(obj);
                TcpComm.Instance().Configure(Tools.UintToIPAddress(obj.IPAddress, EnumByteOrder.LitEndian), 23043);
                TcpComm.Instance().Start();

                Pbr.PerformStep();
                return true;

            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// Reads the network settings and shows them in NetWorkInfo. Like SetIP, it treats a
        /// trailing 0xAA as success.
        /// </summary>
        protected override async Task<bool> ReadIP()
        {
            try
            {
                byte[] IPADHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.IPADR, OperationType.Null);
                byte[] IPADR = CanCommandGenerator.InsertLengthBytes(IPADHead, true, true);
                byte[] Re = await SendCommand(IPADR);
                if (Re.Last() != 0xAA)
                {
                    Console.WriteLine("IP读取失败");
                    return false;
                }
                NetworkInfo info = new NetworkInfo();
                // Here the payload begins only IPADHead.Length + 1 bytes in, unlike the +5 offset
                // used for the CAN replies.
                info.SetValue(Re.Skip(IPADHead.Length + 1).ToArray());
                NetWorkInfo.RefreshNetworkInfo(info);
                return true;
            }
            catch { return false; }



        }

        /// <summary>
        /// Sizes the bar to five steps, and a successful run performs all five. If Start fails, the
        /// method returns false after two steps.
        /// </summary>
        protected override async Task<bool> Reconnect()
        {
            try
            {
                RefreshPbr(5);
                Pbr.PerformStep();
                await Task.Delay(100);
                TcpComm.Instance().Configure(DevIP, 23043);
                Pbr.PerformStep();
                await Task.Delay(100);
                if (!TcpComm.Instance().Start()) return false;
                Pbr.PerformStep();
                Pbr.PerformStep();
                await Task.Delay(500);
                Pbr.PerformStep();
                return true;
            }
            catch { return false; }



        }

        protected override async Task<bool> UploadConfig()
        {
            try
            {
                // Channels are read into new objects and assigned to CConfig only after every read
                // succeeds. An early return leaves the existing CanInfo untouched, though the
                // checkboxes below may already be changed.
                Dictionary<int, CANGenericInfoClass> backupMap = new Dictionary<int, CANGenericInfoClass>();
                int offset = 0;
                // There is one step after the router read plus one per channel. For example, two
                // channels give three steps.
                RefreshPbr(ChannelCount + 1);
                byte[] RouterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANROUTER, OperationType.Read);
                byte[] Router = CanCommandGenerator.InsertLengthBytes(RouterHead, true, true);
                byte[] routerReply = await SendCommand(Router);
                // The status byte sits three bytes past the request's length in the reply.
                // Anything other than Success aborts the upload before any channel is read.
                if (routerReply[Router.Length + 3] != (byte)CommandStatus.Success) return false;
                // Takes two bytes per channel. For example, four channels give 8 bytes, later
                // consumed as four 16-bit words.
                byte[] forwarding = routerReply.Skip(RouterHead.Length + 5).Take(2 * ChannelCount).ToArray();
                Pbr.PerformStep();
                for (byte i = 0; i < ChannelCount; i++)
                {
                    backupMap[i] = new CANGenericInfoClass();
                    byte[] ParamHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANPARAM, OperationType.Read, i);
                    byte[] Param = CanCommandGenerator.InsertLengthBytes(ParamHead, true, true);
                    byte[] paramReply = await SendCommand(Param);
                    if (paramReply[Param.Length + 3] != (byte)CommandStatus.Success) return false;
                    // Parameters must be parsed before the filter and remap loops, because
                    // CanFilterNum and CanMapNum set how many entries are requested.
                    backupMap[i].CanConfig.SetValue(paramReply.Skip(ParamHead.Length + 5).ToArray());
                    backupMap[i].IdFilters.Clear();
                    // The checkboxes follow the counts read from the device.
                    CConfig[i].CbxFilterCheck = backupMap[i].CanConfig.CanFilterNum > 0;
                    CConfig[i].CbxRemapCheck = backupMap[i].CanConfig.CanMapNum > 0;
                    // Filter indices run from 0 to CanFilterNum - 1, so a count of 0 sends no
                    // filter reads.
                    for (byte j = 0; j < backupMap[i].CanConfig.CanFilterNum; j++)
                    {
                        byte[] FilterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANFILTER, OperationType.Read, i, j);
                        byte[] Filter = CanCommandGenerator.InsertLengthBytes(FilterHead, true, true);
                        byte[] filterReply = await SendCommand(Filter);
                        if (filterReply[Filter.Length + 3] != (byte)CommandStatus.Success) return false;
                        IdFilter filter = new IdFilter();
                        filter.SetValue(filterReply.Skip(FilterHead.Length + 5).ToArray());
                        backupMap[i].IdFilters.Add(filter);
                    }
                    backupMap[i].IdRemaps.Clear();
                    for (byte j = 0; j < backupMap[i].CanConfig.CanMapNum; j++)
                    {
                        byte[] MapHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANMAP, OperationType.Read, i, j);
                        byte[] Map = CanCommandGenerator.InsertLengthBytes(MapHead, true, true);
                        byte[] mapReply = await SendCommand(Map);
                        if (mapReply[Map.Length + 3] != (byte)CommandStatus.Success) return false;
                        IdRemap remap = new IdRemap();
                        remap.SetValue(mapReply.Skip(MapHead.Length + 5).ToArray());
                        backupMap[i].IdRemaps.Add(remap);
                    }
                    // Takes the next little-endian 16-bit word from forwarding, in channel order.
                    backupMap[i].DataForwarding = Tools.ReadUInt16(forwarding, ref offset, EnumByteOrder.LitEndian);
                    Pbr.PerformStep();
                }                //更新
                // Assignment happens only after every channel has read successfully, so the stored
                // data is replaced all at once.
                foreach (var it in backupMap)
                {
                    CConfig[it.Key].CanInfo = it.Value;
                }
                // The UI is refreshed from the newly assigned CanInfo for every channel.
                foreach (var it in CConfig)
                {
                    it.RefreshUiWithCanInfo();
                }


                return true;
            }
            catch { return false; }

        }

        /// <summary>
        /// Writes each channel's parameters, then its filters, then its remaps. After all channels
        /// are written it sends one router write carrying every forwarding word. Any non-Success
        /// final reply byte stops the download with false.
        /// </summary>
        protected override async Task<bool> DownloadConfig()
        {
            try
            {
                // The buffer holds two bytes per channel, and offset advances by 2 on each write.
                // For example, the third channel's word lands at bytes 4 and 5.
                byte[] forwarding = new byte[2 * ChannelCount];
                int offset = 0;
                RefreshPbr(ChannelCount + 1);
                for (byte i = 0; i < ChannelCount; i++)
                {
                    // The clone lets unchecked boxes zero the counts sent to the device without
                    // changing the CanInfo kept in CConfig.
                    CANGenericInfoClass info = CConfig[i].CanInfo.Clone();
                    // A zero count both tells the device there are no filters and skips the filter
                    // loop below. The remap check works the same way.
                    if (!CConfig[i].CbxFilterCheck) info.CanConfig.CanFilterNum = 0;
                    if (!CConfig[i].CbxRemapCheck) info.CanConfig.CanMapNum = 0;
                    byte[] ParamHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANPARAM, OperationType.Write, i);
                    byte[] Param = CanCommandGenerator.InsertLengthBytes(ParamHead.Concat(info.CanConfig.ToBytes()).ToArray(), true, true);
                    byte[] paramReply = await SendCommand(Param);
                    if (paramReply.Last() != (byte)CommandStatus.Success) return false;
                    for (byte j = 0; j < info.CanConfig.CanFilterNum; j++)
                    {
                        byte[] FilterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANFILTER, OperationType.Write, i, j);
                        // Indexing IdFilters by j relies on the list holding at least CanFilterNum
                        // entries. The same holds for IdRemaps in the next loop.
                        byte[] Filter = CanCommandGenerator.InsertLengthBytes(FilterHead.Concat(info.IdFilters[j].ToBytes()).ToArray(), true, true);
                        byte[] filterReply = await SendCommand(Filter);
                        if (filterReply.Last() != (byte)CommandStatus.Success) return false;
                    }
                    for (byte j = 0; j < info.CanConfig.CanMapNum; j++)
                    {
                        byte[] MapHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANMAP, OperationType.Write, i, j);
                        byte[] Map = CanCommandGenerator.InsertLengthBytes(MapHead.Concat(info.IdRemaps[j].ToBytes()).ToArray(), true, true);
                        byte[] mapReply = await SendCommand(Map);
                        if (mapReply.Last() != (byte)CommandStatus.Success) return false;
                    }
                    // The forwarding words are collected and sent once, after all channels
                    // are written.
                    Tools.WriteUInt16(info.DataForwarding, forwarding, ref offset, EnumByteOrder.LitEndian);
                    Pbr.PerformStep();
                }
                {
                    byte[] RouterHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANROUTER, OperationType.Write);
                    byte[] Router = CanCommandGenerator.InsertLengthBytes(RouterHead.Concat(forwarding).ToArray(), true, true);
                    byte[] routerReply = await SendCommand(Router);
                    // The final progress step comes only after the router write succeeds, giving
                    // ChannelCount + 1 steps in total.
                    if (routerReply.Last() == (byte)CommandStatus.Success) { Pbr.PerformStep(); return true; }
                    else return false;
                }
            }
            catch { return false; }


        }

        /// <summary>
        /// Sends CANSET with arguments 0x01, 0x01 and takes no RefreshPbr call of its own, so it
        /// steps whatever bar is already set.
        /// </summary>
        protected override async Task<bool> SaveConfig()
        {
            try
            {
                byte[] SetHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSET, OperationType.Null, 0x01, 0x01);
                byte[] Set = CanCommandGenerator.InsertLengthBytes(SetHead, true, true);

                byte[] setReply = await SendCommand(Set);
                // The status checked is the byte at index Set.Length + 6. If the reply is shorter
                // than that, Take returns the whole reply and its last byte is checked instead.
                byte[] replyHead = setReply.Take(Set.Length + 7).ToArray();
                if (replyHead.Last() == (byte)CommandStatus.Success) { Pbr.PerformStep(); Console.WriteLine("保存配置成功"); return true; }
                else { Console.WriteLine("保存配置失败"); return false; }
            }
            catch { return false; }


        }

        /// <summary>
        /// Sends CANSET with 0x01, 0x02, which differs from SaveConfig only in the second argument.
        /// Success is read from the reply's last byte, and all three steps complete only on
        /// success.
        /// </summary>
        protected override async Task<bool> RestoreDefault()
        {
            try
            {
                RefreshPbr(3);
                byte[] SetHead = CanCommandGenerator.SetUpCommandHead(CanCommandType.CANSET, OperationType.Null, 0x01, 0x02);
                byte[] Set = CanCommandGenerator.InsertLengthBytes(SetHead, true, true);
                Pbr.PerformStep();
                byte[] setReply = await SendCommand(Set);
                Pbr.PerformStep();
                if (setReply.Last() == (byte)CommandStatus.Success) { Pbr.PerformStep(); Console.WriteLine("恢复默认配置成功"); return true; }
                else { Console.WriteLine("恢复默认配置失败"); return false; }
            }
            catch { return false; }

        }

        /// <summary>
        /// Every request routed through here is logged as Tx before sending and as Rx after the
        /// reply arrives, so the log pairs each command with its reply.
        /// </summary>
        private async Task<byte[]> SendCommand(byte[] command)
        {
            AddTxLog(command);
            byte[] bt = await TcpComm.Instance().SendCommand(command);
            AddRxLog(bt);
            return bt;
        }

        /// <summary>
        /// Enabling SysTime here is what starts the periodic status polling once the form runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.LTabPanel.Size = new System.Drawing.Size(979, 440);
            SysTime.Enabled = true;
            // 
            // DRADEDOR232Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(998, 531);
            this.MinimumSize = new System.Drawing.Size(801, 450);
            this.Name = "DRADEDOR232Config";
            this.Text = " 配置界面";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
