/*
 * Holds a CAN channel's counter and status snapshot, converts it to and from its fixed byte image,
 * and turns the status word into text. SetValue fills the public fields from device bytes and
 * ToBytes writes them back in the same field order, so the two must change together.
 * GetBusStatusDescription lists every decoded flag and both error codes, while
 * GetBriefStatusDescription names only abnormal conditions. Both read BusStatus and share
 * LecErrorMap for the 4-bit error codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PlcConfigurationTool.DRADEDOR8121
{
    /// <summary>
    /// Channel counters and status as read from the device, plus readable text for the status word.
    /// The wire image is 28 bytes, all fields little-endian.
    /// </summary>
    public class CanStatusConfig
    {

        /// <summary>
        /// CAN状态解析
        /// </summary>
        public string GetBusStatusDescription()
        {
            var status = BusStatus;

            string binStr = Convert.ToString(BusStatus, 2);
            // Base-2 conversion drops leading zeros, so padding restores a fixed 32-digit width.
            // Splitting into eight 4-digit groups then lines the digits up with hex nibbles, so
            // 0x00090103 shows as 0000 0000 0000 1001 0000 0001 0000 0011.
            binStr = binStr.PadLeft(32, '0');
            binStr = string.Join(" ", Enumerable.Range(0, 8).Select(i => binStr.Substring(i * 4, 4)));

            List<string> descriptions = new List<string>();

            // 解析关键状态位
            bool isPxeError = ((status >> 19) & 0x01) == 1; // 第19位:PXE
            // Each flag is one bit, shifted to position 0 and masked with 0x01. For 0x00090103,
            // bits 19 and 16 are set, so PXE reports an exception and CCC reports the clock on,
            // while STA and LBCK stay clear.
            descriptions.Add("协议异常事件(PXE):  " + (isPxeError ? "检测到协议异常" : "无异常"));

            bool isSleep = ((status >> 18) & 0x01) == 1;    // 第18位:STA
            descriptions.Add("睡眠状态(STA):  " + (isSleep ? "睡眠模式" : "唤醒"));

            bool isLbck = ((status >> 17) & 0x01) == 1;     // 第17位:LBCK
            descriptions.Add("环回模式状态(LBCK):  " + (isLbck ? "环回模式激活" : "关闭"));

            bool isCcc = ((status >> 16) & 0x01) == 1;      // 第16位:CCC
            descriptions.Add("CAN时钟控制状态(CCC):  " + (isCcc ? "时钟开启" : "时钟关闭"));

            // 解析DLEC错误码
            uint dlec = (status >> 8) & 0x0F;
            // DLEC sits in bits 8 to 11. For 0x00090103 it is (0x0103 >> 8) & 0x0F = 1, the
            // stuff-error entry; the 4-bit mask keeps the key in 0..15.
            string dlecDesc = LecErrorMap.ContainsKey(dlec) ? LecErrorMap[dlec] : $"未知错误代码({dlec})";
            descriptions.Add($"数据阶段错误代码(DLEC):  {dlecDesc}");

            // 解析LEC错误码
            uint lec = (status >> 0) & 0x0F;
            // LEC occupies the low nibble, so 0x00090103 gives 3, the acknowledge-error entry.
            string lecDesc = LecErrorMap.ContainsKey(lec) ? LecErrorMap[lec] : $"未知错误代码({lec})";
            descriptions.Add($"仲裁阶段错误代码(LEC):  {lecDesc}");

            // The result is a header line with the grouped binary value, followed by one bulleted
            // line per decoded item, joined with newline characters only.
            return $"通道状态(原始值:{binStr})\n" +
                   string.Join("\n", descriptions.Select(d => "  • " + d));
        }

        /// <summary>
        /// 简化状态描述（仅显示异常）
        /// </summary>
        public string GetBriefStatusDescription()
        {
            // Unlike the full description, this checks the error codes first and reports only
            // departures from the normal state; loopback (bit 17) is not examined here.
            var status = BusStatus;

            List<string> issues = new List<string>();

            // 检查LEC错误
            uint lec = status & 0x0F;
            // Direct indexing cannot miss, because LecErrorMap has keys for all sixteen values a
            // 4-bit code can take. Code 0 means no error and is skipped.
            if (lec != 0) issues.Add($"LEC错误: {LecErrorMap[lec]}");

            // 检查DLEC错误
            uint dlec = (status >> 8) & 0x0F;
            if (dlec != 0) issues.Add($"DLEC错误: {LecErrorMap[dlec]}");

            // 检查其他异常状态
            bool isPxeError = ((status >> 19) & 0x01) == 1;
            if (isPxeError) issues.Add("协议异常");  

            bool isSleep = ((status >> 18) & 0x01) == 1;
            if (isSleep) issues.Add("睡眠模式");

            bool isCcc = ((status >> 16) & 0x01) == 1;
            // The clock bit is read the other way round from the others: a cleared CCC bit is the
            // abnormal case that gets reported.
            if (!isCcc) issues.Add("时钟关闭");

            // For 0x00090103 this yields the LEC acknowledge error, the DLEC stuff error and the
            // protocol exception, in that order and joined by commas; a word with no issues yields
            // the normal-status text.
            return issues.Count == 0 ? "状态正常" : $"异常状态: {string.Join(", ", issues)}";
        }

        /// <summary>
        /// 协议错误码映射表
        /// </summary>
        private static readonly Dictionary<uint, string> LecErrorMap = new Dictionary<uint, string>
            {
                {0, "无错误"},
                {1, "填充错误（位填充违反）"},
                {2, "格式错误（帧格式非法）"},
                {3, "应答错误"},
                {4, "位错误（显性/隐性冲突）"},
                {5, "填充错误确认"},
                {6, "CRC错误"},
                {7, "无同步错误（无变化）"},
                {8, "保留"},
                {9, "保留"},
                {10, "保留"},
                {11, "保留"},
                {12, "保留"},
                {13, "保留"},
                {14, "保留"},
                {15, "保留"}
            };

        // 数据区域
        public uint ReceiveCounter = 0; // CAN接收计数器
        /// <summary>
        /// The declaration order of these fields mirrors the serialized order in ToBytes and
        /// SetValue; BusRate and FaultFramRate are the only 16-bit fields.
        /// </summary>
        public uint TransmitCounter = 0; // CAN发送计数器
        public uint BusStatus = 0; // 总线状态
        public uint ErrorCounters = 0; // 错误计数器
        public ushort BusRate = 0; // 总线利用率
        public ushort FaultFramRate = 0; // 错误帧占比
        public uint BusOffCounter = 0; // 总线关闭计数器
        public uint TransmitFaultCounter = 0; // 发送错误计数器

        /// <summary>
        /// The write order is the device layout: four uint, two ushort, then two uint. 4*4 + 2*2 +
        /// 2*4 = 28 bytes.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] data = new byte[28];
            // Each Tools write advances index through ref, so the calls must stay in this order.
            // The writes start at offsets 0, 4, 8, 12, 16, 18, 20 and 24, and index ends at 28.
            int index = 0;

            Tools.WriteUInt32(ReceiveCounter, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(TransmitCounter, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(BusStatus, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(ErrorCounters, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(BusRate, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(FaultFramRate, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(BusOffCounter, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(TransmitFaultCounter, data, ref index, EnumByteOrder.LitEndian);

            return data;
        }

        /// <summary>
        /// This returns false if data is too short for the 28-byte layout. Fields read before the
        /// failure keep their new values, so the object can be partly updated.
        /// </summary>
        public bool SetValue(byte[] data)
        {
            // Bytes past offset 28 are ignored, since reading stops after the eighth field.
            try
            {
                int index = 0;

                ReceiveCounter = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                TransmitCounter = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                BusStatus = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                ErrorCounters = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                BusRate = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                FaultFramRate = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                BusOffCounter = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                TransmitFaultCounter = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);

                return true;
            }
            catch
            {
                // The catch has no exception filter, so any exception thrown by the reads, not
                // only a length problem, becomes false.
                return false;
            }
        }
    }
}
