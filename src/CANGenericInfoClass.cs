/*
 * Holds one CAN channel's settings and bus status, and turns each part into a fixed byte block and
 * back: CanParam is 4 bytes, each IdFilter and IdRemap is 9 bytes, and BusStatusInfo is 5 bytes.
 * Each of these four parts pairs ToBytes with a SetValue that reads the same layout.
 * CANGenericInfoClass.Clone uses that pairing to deep-copy a channel, writing each part out and
 * reading it into fresh objects. SetValue reports a short or unreadable block by returning false.
 */
using System.Collections.Generic;
using System.Linq;

namespace PlcConfigurationTool
{
    /// <summary>
    /// 一个CAN通道的配置（DRADEDOR232/246/418）：CAN参数、ID过滤、ID映射、转发和总线状态
    /// </summary>
    public class CANGenericInfoClass
    {
        /// <summary>
        /// The filter and remap counts in CanConfig are separate bytes; nothing in this class keeps
        /// them equal to IdFilters.Count or IdRemaps.Count.
        /// </summary>
        public CanParam CanConfig { get; set; } = new CanParam();
        public List<IdFilter> IdFilters { get; set; } = new List<IdFilter>();
        public List<IdRemap> IdRemaps { get; set; } = new List<IdRemap>();

        /// <summary>
        /// 转发到的通道，每通道一位（位0为CAN1）
        /// </summary>
        public ushort DataForwarding = 0;

        public BusStatusInfo BusStatusInfo { get; set; } = new BusStatusInfo();

        /// <summary>
        /// Each part is copied through a ToBytes/SetValue round trip, so the clone shares no list
        /// or element with the original. DataForwarding is a plain value and is copied directly. A
        /// field added later is copied only if a step for it is added here.
        /// </summary>
        public CANGenericInfoClass Clone()
        {
            var clone = new CANGenericInfoClass { DataForwarding = DataForwarding };
            clone.CanConfig.SetValue(CanConfig.ToBytes());
            clone.IdFilters = IdFilters.Select(f => { var c = new IdFilter(); c.SetValue(f.ToBytes()); return c; }).ToList();
            clone.IdRemaps = IdRemaps.Select(r => { var c = new IdRemap(); c.SetValue(r.ToBytes()); return c; }).ToList();
            clone.BusStatusInfo.SetValue(BusStatusInfo.ToBytes());
            return clone;
        }
    }

    /// <summary>
    /// CAN参数
    /// </summary>
    public class CanParam
    {
        /// <summary>
        /// 4 bytes: baud rate (EnumBaudRate), data baud rate (EnumDataBaudRate), filter count, remap count.
        /// </summary>
        public EnumBaudRate BaudRate = EnumBaudRate.BaudRate_1000;
        public EnumDataBaudRate DataBaudRate = EnumDataBaudRate.BaudRate_5000;
        public byte CanFilterNum = 0;//ID过滤条数
        public byte CanMapNum = 0;//ID映射条数

        public byte[] ToBytes()
        {
            // Enum values are cast to a single byte, so only their low 8 bits are stored; the two
            // counts follow as bytes 2 and 3.
            return new byte[] { (byte)BaudRate, (byte)DataBaudRate, CanFilterNum, CanMapNum };
        }

        public bool SetValue(byte[] data)
        {
            // A null or short array leaves every field unchanged and returns false; bytes past the
            // fourth are ignored.
            if (data == null || data.Length < 4) return false;
            BaudRate = (EnumBaudRate)data[0];
            DataBaudRate = (EnumDataBaudRate)data[1];
            CanFilterNum = data[2];
            CanMapNum = data[3];
            return true;
        }
    }

    /// <summary>
    /// CAN ID过滤
    /// </summary>
    public class IdFilter
    {
        /// <summary>
        /// 9 bytes little-endian: frame format (0 standard, 1 extended), ID(4), mask(4).
        /// </summary>
        public byte FrameFormat = 0;
        public uint CanId = 0;
        public uint Mask = 0x1FFFFFFF;

        public byte[] ToBytes()
        {
            byte[] data = new byte[9];
            // Layout is byte 0 for the frame format, bytes 1-4 for CanId and bytes 5-8 for Mask,
            // each written low byte first; the shared index moves on by 4 per value.
            int index = 0;
            data[index++] = FrameFormat;
            Tools.WriteUInt32(CanId, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(Mask, data, ref index, EnumByteOrder.LitEndian);
            return data;
        }

        public bool SetValue(byte[] data)
        {
            // Null or empty data throws at the first index, and any exception from the reads is
            // caught and returned as false. Fields assigned before the throw keep their new
            // values.
            try
            {
                int index = 0;
                FrameFormat = data[index++];
                CanId = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                Mask = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// CAN ID映射
    /// </summary>
    public class IdRemap
    {
        /// <summary>
        /// 9 bytes little-endian: frame format (0 standard, 1 extended), source ID(4), target ID(4).
        /// </summary>
        public byte FrameFormat = 0;
        public uint SourceId = 0;
        public uint TargetId = 0;

        public byte[] ToBytes()
        {
            // Same 9-byte layout as IdFilter, with SourceId in bytes 1-4 and TargetId in bytes
            // 5-8.
            byte[] data = new byte[9];
            int index = 0;
            data[index++] = FrameFormat;
            Tools.WriteUInt32(SourceId, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(TargetId, data, ref index, EnumByteOrder.LitEndian);
            return data;
        }

        public bool SetValue(byte[] data)
        {
            // Fails like IdFilter.SetValue: any exception becomes false, and fields read before it
            // stay changed.
            try
            {
                int index = 0;
                FrameFormat = data[index++];
                SourceId = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                TargetId = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// CAN总线状态
    /// </summary>
    public class BusStatusInfo
    {
        /// <summary>
        /// 5 bytes: bus status, activity, last error code, transmit error counter, receive error counter.
        /// </summary>
        public EnumBusStatus BusStatus = EnumBusStatus.Unknown;
        public EnumACTStatus ACTStatus = EnumACTStatus.Synchronizing;
        public EnumErrorCode ErrorCode = EnumErrorCode.NoError;
        public byte TransmitErrorCounter = 0;
        public byte ReceiveErrorCounter = 0;

        public byte[] ToBytes()
        {
            return new byte[] { (byte)BusStatus, (byte)ACTStatus, (byte)ErrorCode, TransmitErrorCounter, ReceiveErrorCounter };
        }

        public bool SetValue(byte[] data)
        {
            // Fewer than 5 bytes changes nothing and returns false; extra bytes are ignored.
            if (data == null || data.Length < 5) return false;
            BusStatus = (EnumBusStatus)data[0];
            ACTStatus = (EnumACTStatus)data[1];
            ErrorCode = (EnumErrorCode)data[2];
            TransmitErrorCounter = data[3];
            ReceiveErrorCounter = data[4];
            return true;
        }
    }
}
