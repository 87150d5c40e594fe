/*
 * Holds the CAN settings that the tool exchanges with the device, and turns each record into a
 * fixed-size little-endian byte block and back. In every class, ToBytes and SetValue walk the same
 * field sequence with one running index, so the two methods must change together when a field is
 * added, moved or resized. The Data lists on the send and receive records are not part of their
 * blocks. Each mapping entry is encoded on its own by CanDataMapConfig.
 */
using PlcConfigurationTool.Helpers;
using System.Collections.Generic;

namespace PlcConfigurationTool.DRADEDOR8121
{
    #region ModbusCanCfg.json

    /// <summary>
    /// CAN控制器配置（向CANA或者CANB中写入的数据）
    /// </summary>
    public class CanPortConfig
    {
        public ushort Enable = 0;
        public ushort Fd = 0;//0关闭 1开启
        public ushort Brs = 0;//0关闭 1开启
        public ushort Noniso = 0;//0关闭 1开启
        public uint CanBaute = 0;//标准波特率(范围1k-1M)
        public uint CanDataBaute = 0;// 数据波特率(范围1k-10M)
        public ushort CanMode = 0;//0:CAN 1:CANFD
        public ushort ModbusCanSendMsgTotal = 0;//配置发送项个数(不带数据)
        public ushort ModbusCanRecvMsgTotal = 0;//配置接收项个数(不带数据)
        /// <summary>
        /// Produces 22 bytes: four 16-bit flags (8 bytes), the two 32-bit baud rates (8 bytes) and
        /// three 16-bit words (6 bytes), each low byte first. For example, CanBaute 500000 is
        /// written as 20 A1 07 00.
        /// </summary>
        public byte[] ToBytes()
        {
            // The size must equal the sum of the writes below; adding a field without growing this
            // buffer would overrun it.
            byte[] data = new byte[22];

            int index = 0;
            Tools.WriteUInt16(Enable, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(Fd, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(Brs, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(Noniso, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(CanBaute, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(CanDataBaute, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(CanMode, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(ModbusCanSendMsgTotal, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(ModbusCanRecvMsgTotal, data, ref index, EnumByteOrder.LitEndian);
            return data;
        }
        /// <summary>
        /// Reads the fields in the same order ToBytes writes them, and ignores any bytes past the
        /// first 22. Any exception during the reads gives false, but the fields read before the
        /// failure have already been replaced, so the object can be left half updated.
        /// </summary>
        public bool SetValue(byte[] data)
        {
            try
            {
                int index = 0;
                Enable = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                Fd = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                Brs = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                Noniso = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                CanBaute = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                CanDataBaute = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                CanMode = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                ModbusCanSendMsgTotal = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                ModbusCanRecvMsgTotal = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// CAN发送信息
    /// </summary>
    public class CanSendMsgConfig
    {
        public uint CanID = 0;//报文ID
        public byte IDE = 0;//0为标准帧，1为扩展帧
        public byte RTR = 0;//0为数据帧，1为远程帧
        public byte FD = 0;//0为CAN，1为CANFD
        public byte CanLen = 8;//实际发送数据长度，根据模式取值，CAN模式支持0-8，CANFD模式支持0-64.
        public uint TrigerCanID = 0;//触发ID
        public byte TrigerMode = 1;//CANA触发模式，0上升沿，1下降沿缓冲
        public byte TrigerCanType = 0;//CANA触发帧格式，0为标准帧，1为扩展帧
        public ushort CycleTimes = 1000;//周期发送发帧时间
        public ushort InhibitTimes = 100;//发送禁止时间（仅对触发发送报文起作用，当被触发报文在禁止时间内不响应触发消息）
        /// <summary>
        /// Carries the number of mapping entries. GetTxFrameFromRow sets it from the Data list's
        /// Count, and nothing in this class keeps the two in step.
        /// </summary>
        public ushort DataIndex = 0;// 变量值映射条数，CAN总线数据与寄存器数据之间的映射

        /// <summary>
        /// Neither written by ToBytes nor read by SetValue.
        /// </summary>
        public List<CanDataMapConfig> Data { get; set; } = new List<CanDataMapConfig>();
        public byte[] ToBytes()
        {
            // Layout of the 20 bytes: CanID at 0-3; IDE, RTR, FD and CanLen at 4-7; TrigerCanID at
            // 8-11; TrigerMode and TrigerCanType at 12-13; CycleTimes at 14-15; InhibitTimes at
            // 16-17; DataIndex at 18-19. Multi-byte values are little-endian, so the default
            // CycleTimes of 1000 is stored as E8 03.
            byte[] data = new byte[20];

            int index = 0;
            Tools.WriteUInt32(CanID, data, ref index, EnumByteOrder.LitEndian);
            data[index++] = IDE;
            data[index++] = RTR;
            data[index++] = FD;
            data[index++] = CanLen;
            Tools.WriteUInt32(TrigerCanID, data, ref index, EnumByteOrder.LitEndian);
            data[index++] = TrigerMode;
            data[index++] = TrigerCanType;
            Tools.WriteUInt16(CycleTimes, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(InhibitTimes, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(DataIndex, data, ref index, EnumByteOrder.LitEndian);
            index++;
            return data;
        }
        /// <summary>
        /// Mirrors ToBytes field for field. On an exception it returns false, with the fields read
        /// so far already overwritten.
        /// </summary>
        public bool SetValue(byte[] data)
        {
            try
            {
                int index = 0;
                CanID = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                IDE = data[index++];
                RTR = data[index++];
                FD = data[index++];
                CanLen = data[index++];
                TrigerCanID = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                TrigerMode = data[index++];
                TrigerCanType = data[index++];
                CycleTimes = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                InhibitTimes = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                DataIndex = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                index++;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Receive-side frame record. Its block holds only the ID, the frame format and the mapping
    /// count, and DataIndex is one byte wide here against 16 bits on the send side.
    /// </summary>
    public class CanRecvMsgConfig
    {
        public uint CanID = 0;//报文ID
        public byte CanType = 0;//帧格式，0为标准帧，1为扩展帧
        public byte DataIndex = 0;//变量值映射条数，CAN总线数据与寄存器数据之间的映射
        public List<CanDataMapConfig> Data { get; set; } = new List<CanDataMapConfig>();

        public byte[] ToBytes()
        {
            // Six bytes: CanID little-endian at 0-3, CanType at 4 and DataIndex at 5.
            byte[] data = new byte[6];

            int index = 0;
            Tools.WriteUInt32(CanID, data, ref index, EnumByteOrder.LitEndian);
            data[index++] = CanType;
            data[index++] = DataIndex;
            index += 2;
            return data;
        }
        /// <summary>
        /// Reads the same six positions. Any exception gives false after a partial update.
        /// </summary>
        public bool SetValue(byte[] data)
        {
            try
            {
                int index = 0;
                CanID = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                CanType = data[index++];
                DataIndex = data[index++];
                index += 2;
                return true;
            }
            catch
            {
                return false;
            }
        }

    }

    /// <summary>
    /// CAN发送,CAN接收数据映射
    /// </summary>
    public class CanDataMapConfig
    {
        public ushort CanLen = 1;//操作长度 1，2，4
        public ushort CanOffSet = 0;//CAN数据偏移量，目标数据的Byte0在CAN报文中的位置（8字节范围0-7，16字节范围0-15，64字节范围0-63）
        public uint Value = 0;//数据值，仅当数据源为数据值时起效
        public byte Mode = 1;//操作单元类型，0为位，1为字节，2为字
        public byte ValueSrc = 0; //数据源，0为数据值，1为Modbus寄存器值
        public byte RegType = 3;//数据源为Modbus寄存器值时，操作寄存器类型，0为输入线圈，1为离散输入，2为保持线圈，3为保持寄存器
        public byte BigMode = 0;//数据源为Modbus寄存器值时，数据源使用大小端模式，0为小端（12），1为大端（21）
        public ushort ModbusAddr = 0;//寄存器地址范围0-65535
        public byte ModbusSlaveID = 1;//从站地址（仅有串口时必填）
        public byte Res = 0;

        public byte[] ToBytes()
        {
            // Sixteen bytes: CanLen at 0-1, CanOffSet at 2-3, Value at 4-7, then Mode, ValueSrc,
            // RegType and BigMode at 8-11, ModbusAddr at 12-13, ModbusSlaveID at 14 and Res at 15.
            // A mapping with CanLen 2 and CanOffSet 3 therefore starts 02 00 03 00.
            byte[] data = new byte[16];

            int index = 0;
            Tools.WriteUInt16(CanLen, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(CanOffSet, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(Value, data, ref index, EnumByteOrder.LitEndian);
            data[index++] = Mode;
            data[index++] = ValueSrc;
            data[index++] = RegType;
            data[index++] = BigMode;
            Tools.WriteUInt16(ModbusAddr, data, ref index, EnumByteOrder.LitEndian);
            data[index++] = ModbusSlaveID;
            data[index++] = Res;
            return data;
        }
        /// <summary>
        /// Uses the same layout as ToBytes. It returns false on an exception, keeping any fields
        /// already read.
        /// </summary>
        public bool SetValue(byte[] data)
        {
            try
            {
                int index = 0;
                CanLen = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                CanOffSet = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                Value = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                Mode = data[index++];
                ValueSrc = data[index++];
                RegType = data[index++];
                BigMode = data[index++];
                ModbusAddr = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                ModbusSlaveID = data[index++];
                Res = data[index++];
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
    #endregion
}
