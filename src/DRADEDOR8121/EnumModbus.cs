/*
 * Groups nested enums for CAN and CAN FD bit rates, frame format and type, serial port settings,
 * Modbus register types and work modes, trigger modes, data sources, byte order, bus status and
 * unit type. Each member pairs a fixed numeric code with a Description attribute text, which
 * reflection can read to get a label for the code. The outer class has no fields or methods, so
 * other code reaches the enums as EnumModbus.EnumBaudRate and so on, with no shared state or call
 * order.
 */
using System;
using System.ComponentModel;

namespace PlcConfigurationTool.DRADEDOR8121
{
    /// <summary>
    /// Holds no members of its own. BaudRate_1000 exists in both EnumBaudRate, where it is code
    /// 0x00, and EnumDataBaudRate, where it is code 0x03, so the enum type has to be named to tell
    /// them apart.
    /// </summary>
    public class EnumModbus
    {
        /// <summary>
        /// CAN波特率
        /// </summary>
        public enum EnumBaudRate : byte
        {
            /// <summary>
            /// The member value is a code, not the rate: BaudRate_1000 casts to byte 0, and the
            /// rate appears only as text in the Description.
            /// </summary>
            [Description("1000")]
            BaudRate_1000 = 0x00,
            [Description("840")]
            BaudRate_840 = 0x01,
            [Description("700")]
            BaudRate_700 = 0x02,
            [Description("500")]
            BaudRate_500 = 0x03,
            [Description("400")]
            BaudRate_400 = 0x04,
            [Description("250")]
            BaudRate_250 = 0x05,
            [Description("200")]
            BaudRate_200 = 0x06,
            [Description("125")]
            BaudRate_125 = 0x07,
            [Description("100")]
            BaudRate_100 = 0x08,
            [Description("80")]
            BaudRate_80 = 0x09,
            /// <summary>
            /// Codes are written in hex, so after 0x09 this member is 0x10, which is decimal 16,
            /// and the codes 10 through 15 match no member of this enum.
            /// </summary>
            [Description("50")]
            BaudRate_50 = 0x10,
            [Description("40")]
            BaudRate_40 = 0x11,
            [Description("20")]
            BaudRate_20 = 0x12,
            [Description("10")]
            BaudRate_10 = 0x13,
            /// <summary>
            /// Custom is 0x14, decimal 20, and its Description is the Chinese word for custom
            /// rather than a number, so its Description text cannot be parsed as a rate.
            /// </summary>
            [Description("自定义")]
            Custom = 0x14
        }
        /// <summary>
        /// CANFD数据域波特率
        /// </summary>
        public enum EnumDataBaudRate : byte
        {
            [Description("5000")]
            BaudRate_5000 = 0x00,
            [Description("4000")]
            BaudRate_4000 = 0x01,
            [Description("2000")]
            BaudRate_2000 = 0x02,
            [Description("1000")]
            BaudRate_1000 = 0x03,
            /// <summary>
            /// Custom is 0x04 here, and its Description is likewise not a number.
            /// </summary>
            [Description("自定义")]
            Custom = 0x04
        }
        /// <summary>
        /// 帧格式
        /// </summary>
        public enum EnumFrameFormat : byte
        {
            [Description("标准帧")]
            Standard = 0x00,
            [Description("扩展帧")]
            Extend = 0x01
        }
        /// <summary>
        /// 帧类型
        /// </summary>
        public enum EnumFrameType : byte
        {
            [Description("数据帧")]
            Data = 0x00,
            [Description("远程帧")]
            Remote = 0x01
        }
        /// <summary>
        /// 串口停止位
        /// </summary>
        public enum EnumStopBit : byte
        {
            /// <summary>
            /// The code is not the count: one stop bit is 0x00 and two are 0x01, with the count
            /// held only in the Description.
            /// </summary>
            [Description("1")]
            OneStopBit = 0x00,
            [Description("2")]
            TwoStopBits = 0x01,
        }
        /// <summary>
        /// 串口数据位
        /// </summary>
        public enum EnumDataBit : byte
        {
            /// <summary>
            /// Unlike EnumStopBit, each code equals the number of data bits, so Five is 5 and Eight
            /// is 8; default(EnumDataBit) is 0 and names no member.
            /// </summary>
            [Description("5")]
            Five = 0x05,
            [Description("6")]
            Six = 0x06,
            [Description("7")]
            Seven = 0x07,
            [Description("8")]
            Eight = 0x08
        }
        /// <summary>
        /// 串口校验位
        /// </summary>
        public enum EnumParityBit : byte
        {
            [Description("无校验")]
            None = 0x00,
            [Description("奇校验")]
            Odd = 0x01,
            [Description("偶校验")]
            Even = 0x02,
        }

        /// <summary>
        /// 串口波特率
        /// </summary>
        public enum EnumSerialBaudRate : byte
        {
            [Description("115200")]
            BaudRate_115200 = 0x00,
            [Description("57600")]
            BaudRate_57600 = 0x01,
            [Description("38400")]
            BaudRate_38400 = 0x02,
            [Description("19200")]
            BaudRate_19200 = 0x03,
            [Description("14400")]
            BaudRate_14400 = 0x04,
            [Description("12800")]
            BaudRate_12800 = 0x05,
            [Description("9600")]
            BaudRate_9600 = 0x06,
            [Description("4800")]
            BaudRate_4800 = 0x07,
            [Description("2400")]
            BaudRate_2400 = 0x08
        }
        /// <summary>
        /// CAN类型
        /// </summary>
        public enum EnumCanType : byte
        {
            [Description("CAN")]
            CAN = 0x00,
            [Description("CANFD")]
            CANFD = 0x01,
            /// <summary>
            /// CANFDBRS is 0x03, not 0x02, so no member of this enum has the value 2.
            /// </summary>
            [Description("CANFD.brs")]
            CANFDBRS = 0x03
        }
        /// <summary>
        /// CANFD协议
        /// </summary>
        public enum EnumCanFDStandard : byte
        {
            [Description("CANFD-ISO")]
            CANFD_ISO = 0X00,
            [Description("Non-ISO")]
            Non_ISO = 0X01
        }
        /// <summary>
        /// 寄存器类型
        /// </summary>
        public enum EnumRegisterType : byte
        {
            [Description("线圈输出")]
            DO = 0x00,
            [Description("离散输入")]
            DI = 0x01,
            [Description("保持寄存器")]
            HoldingRegister = 0x03,
            [Description("输入寄存器")]
            InputRegister = 0x04
        }
        /// <summary>
        /// 是否
        /// </summary>
        public enum EnumBool : byte
        {
            /// <summary>
            /// No explicit values are given, so False is 0 and True is 1.
            /// </summary>
            [Description("否")]
            False,
            [Description("是")]
            True
        }
        /// <summary>
        /// Codes start at 0x01, so default(EnumTriggerMode), which is 0, is not one of the named
        /// modes.
        /// </summary>
        public enum EnumTriggerMode : byte
        {
            [Description("周期发送")]
            PeriodicSend = 0x01,
            [Description("变化发送")]
            ChangeSend = 0x02,
            [Description("单次发送")]
            SingleSend = 0x03,
            [Description("ID触发")]
            IDTrigger = 0x04
        }

        /// <summary>
        /// 数据来源
        /// </summary>
        public enum EnumDataSource : byte
        {
            [Description("Modbus")]
            Modbus = 0x00,
            [Description("固定数据")]
            FixedData = 0x01
        }
        /// <summary>
        /// 字节序
        /// </summary>
        public enum EnumByteOrder
        {
            /// <summary>
            /// No byte base type is given, so unlike the other enums this one is backed by int, and
            /// members count up from 0, making BigEndian 0 and LitEndian32 2.
            /// </summary>
            [Description("大端序")]
            BigEndian,
            [Description("小端序16")]
            LitEndian16,
            [Description("小端序32")]
            LitEndian32
        }

        /// <summary>
        /// Modbus工作模式
        /// </summary>
        public enum EnumModbusMode : byte
        {
            /// <summary>
            /// The RTU modes take 0x00 and 0x01 and the TCP modes take 0x02 and 0x03, with the
            /// master first in each pair.
            /// </summary>
            [Description("ModbusRTU主站")]
            ModbusRTUMaster = 0x00,
            [Description("ModbusRTU从站")]
            ModbusRTUSlave = 0x01,
            [Description("ModbusTCP主站")]
            ModbusTCPMaster = 0x02,
            [Description("ModbusTCP从站")]
            ModbusTCPSlave = 0x03
        }

        /// <summary>
        /// CAN总线状态
        /// </summary>
        public enum EnumBusStatus : byte
        {
            [Description("正常")]
            Normal = 0x00,
            [Description("错误")]
            Error = 0x01,
            [Description("总线关闭")]
            BusOff = 0x02
        }
        /// <summary>
        /// Implicit values make Bit 0 and Byte 1.
        /// </summary>
        public enum EnumUnitType : byte
        {
            [Description("位")]
            Bit,
            [Description("字节")]
            Byte
        }
    }
}
