/*
 * Defines the Modbus slave settings: a TCP slave, an RTU slave and a register address map, grouped
 * by ModbusConfig. Each leaf class converts itself to a fixed-size byte image with ToBytes and
 * reads that same image back with SetValue. Both methods use one running index, so field order
 * fixes the layout. The TCP class stores IPv4 addresses as uint values and offers string
 * properties that convert through Tools with big-endian order, while numeric fields go out
 * little-endian.
 */
namespace PlcConfigurationTool.DRADEDOR8121
{
    /// <summary>
    /// Groups the three sections. Each property starts with a default instance, so it is non-null
    /// unless a caller assigns null. It has no serialization of its own, so callers use each
    /// section's ToBytes and SetValue.
    /// </summary>
    public class ModbusConfig
    {
        // Modbus配置
        public ModbusTcpSlaveConfig TcpSlaveConfig { get; set; } = new ModbusTcpSlaveConfig();
        public ModbusRtuSlaveConfig RtuSlaveConfig { get; set; } = new ModbusRtuSlaveConfig();

        public ModbusAddressConfig AddressConfig { get; set; } = new ModbusAddressConfig();
    }

    /// <summary>
    /// The layout is 20 bytes: Enable, IP, Mask and Gateway as four 4-byte values, then Port and
    /// WatchDogTime as 2-byte values.
    /// </summary>
    public class ModbusTcpSlaveConfig
    {
        public uint Enable = 0; // 使能， 0禁用 1使能 
        /// <summary>
        /// The defaults are converted with the same BigEndian setting that the string properties,
        /// ToBytes and SetValue use, so a stored value maps back to the same dotted text. Changing
        /// the order in one place but not the others would change the bytes the device receives.
        /// </summary>
        public uint IP = Tools.IPAddressToUint("192.168.1.30", EnumByteOrder.BigEndian);
        public uint Mask = Tools.IPAddressToUint("255.255.255.0", EnumByteOrder.BigEndian);
        public uint Gateway = Tools.IPAddressToUint("192.168.1.1", EnumByteOrder.BigEndian);
        public ushort Port = 502; // 端口
        public ushort WatchDogTime = 2; // 看门狗时间

        public string IPString
        {
            get => Tools.UintToIPAddress(IP, EnumByteOrder.BigEndian);
            set
            {
                // Text that fails IsValidIPv4 is dropped without notice, and the previous IP value
                // stays.
                if (Tools.IsValidIPv4(value))
                {
                    IP = Tools.IPAddressToUint(value, EnumByteOrder.BigEndian);
                }
            }
        }
        public string MaskString
        {
            get => Tools.UintToIPAddress(Mask, EnumByteOrder.BigEndian);
            set
            {
                // As with IPString, invalid text leaves Mask unchanged.
                if (Tools.IsValidIPv4(value))
                {
                    Mask = Tools.IPAddressToUint(value, EnumByteOrder.BigEndian);
                }
            }
        }

        public string GatewayString
        {
            get => Tools.UintToIPAddress(Gateway, EnumByteOrder.BigEndian);
            set
            {
                // As with IPString, invalid text leaves Gateway unchanged.
                if (Tools.IsValidIPv4(value))
                {
                    Gateway = Tools.IPAddressToUint(value, EnumByteOrder.BigEndian);
                }
            }
        }

        public byte[] ToBytes()
        {
            byte[] data = new byte[20];
            int index = 0;

            Tools.WriteUInt32(Enable, data, ref index, EnumByteOrder.LitEndian);
            // Only the three addresses use big-endian order; Enable, Port and WatchDogTime use
            // little-endian, and SetValue must mirror each choice field by field.
            Tools.WriteUInt32(IP, data, ref index, EnumByteOrder.BigEndian);
            Tools.WriteUInt32(Mask, data, ref index, EnumByteOrder.BigEndian);
            Tools.WriteUInt32(Gateway, data, ref index, EnumByteOrder.BigEndian);
            Tools.WriteUInt16(Port, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(WatchDogTime, data, ref index, EnumByteOrder.LitEndian);

            return data;
        }

        public bool SetValue(byte[] data)
        {
            try
            {
                int index = 0;
                // The reads mirror the ToBytes offsets 0, 4, 8, 12, 16 and 18. Any exception from
                // a read yields false, with the earlier fields already assigned.
                Enable = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                IP = Tools.ReadUInt32(data, ref index, EnumByteOrder.BigEndian);
                Mask = Tools.ReadUInt32(data, ref index, EnumByteOrder.BigEndian);
                Gateway = Tools.ReadUInt32(data, ref index, EnumByteOrder.BigEndian);
                Port = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                WatchDogTime = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }


    /// <summary>
    /// The layout is 12 bytes: Enable and Baudrate as little-endian 4-byte values, then Parity,
    /// DataBit, StopBit and ModbusId as single bytes at offsets 8 to 11.
    /// </summary>
    public class ModbusRtuSlaveConfig
    {
        public uint Enable = 0;
        public uint Baudrate = 115200; // 波特率
        public byte Parity = 0; // 校验，0无校验，1奇校验，2偶校验
        public byte DataBit = 8; // 数据位，
        public byte StopBit = 1; // 停止位，1,1.5，2
        public byte ModbusId = 1; // 从站ID

        public byte[] ToBytes()
        {
            byte[] data = new byte[12];
            int index = 0;

            Tools.WriteUInt32(Enable, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(Baudrate, data, ref index, EnumByteOrder.LitEndian);
            data[index++] = Parity;
            data[index++] = DataBit;
            data[index++] = StopBit;
            // The last byte is written without advancing index, since offset 11 is the end of the
            // 12-byte buffer.
            data[index] = ModbusId;

            return data;
        }

        public bool SetValue(byte[] data)
        {
            try
            {
                int index = 0;
                Enable = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                Baudrate = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
                Parity = data[index++];
                DataBit = data[index++];
                StopBit = data[index++];
                // Single bytes are read straight from the array, so a null array or one shorter
                // than 12 bytes throws here, and the catch turns that into false.
                ModbusId = data[index];

                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The layout is 16 bytes of little-endian ushort values: the four area sizes first, then the
    /// four start addresses in the same holding, input, coils, discrete order.
    /// </summary>
    public class ModbusAddressConfig
    {
        public ushort HoldingRegSize = 100; // 保持寄存器数量
        public ushort InputRegSize = 100; // 输入寄存器数量
        public ushort CoilsSize = 100; // 线圈数量
        public ushort DiscreteSize = 100; // 离散量输入数量
        public ushort StartAddr_HoldingRegister = 0; // 保持寄存器起始地址
        public ushort StartAddr_InputRegister = 0; // 输入寄存器起始地址
        public ushort StartAddr_Coils = 0; // 线圈起始地址
        public ushort StartAddr_DiscreteInputs = 0; // 离散输入寄存器起始地址

        public byte[] ToBytes()
        {
            byte[] data = new byte[16];
            int index = 0;

            Tools.WriteUInt16(HoldingRegSize, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(InputRegSize, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(CoilsSize, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(DiscreteSize, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(StartAddr_HoldingRegister, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(StartAddr_InputRegister, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(StartAddr_Coils, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt16(StartAddr_DiscreteInputs, data, ref index, EnumByteOrder.LitEndian);

            return data;
        }

        public bool SetValue(byte[] data)
        {
            try
            {
                int index = 0;
                // The read order must match ToBytes exactly, because each value's position is
                // fixed only by its place in the sequence.
                HoldingRegSize = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                InputRegSize = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                CoilsSize = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                DiscreteSize = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                StartAddr_HoldingRegister = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                StartAddr_InputRegister = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                StartAddr_Coils = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);
                StartAddr_DiscreteInputs = Tools.ReadUInt16(data, ref index, EnumByteOrder.LitEndian);

                return true;
            }
            catch
            {
                // As in the other sections, failure shows only in the return value, and fields
                // assigned before the exception keep their new values.
                return false;
            }
        }
    }
}
