/*
 * Shared enums and delegates used across the configuration tool: log callbacks, CAN and data
 * baud-rate choices, connection types, device work modes, CAN command names, reply status bytes,
 * bus and error states, byte order and read/write operations. Most enums carry a
 * DescriptionAttribute whose text is the label meant for display, and most fix their underlying
 * type (byte, uint or int), which sets the storage size when a member is cast to a number.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PlcConfigurationTool
{
    /// <summary>
    /// Besides the timestamp and message text, this log callback carries the raw bytes, so a
    /// handler can show a frame's payload with its text.
    /// </summary>
    public delegate void EventTxRxSysLog(DateTime dateTime, string message,byte[] data);

    /// <summary>
    /// Log callback that lets the raising code choose the display colour of each message.
    /// </summary>
    public delegate void EventLogGenerator(DateTime dateTime, string message, Color color);


    /// <summary>
    /// The numeric values are indices, not rates; the rate appears only in the Description text,
    /// e.g. BaudRate_2000 is stored as 2 with description "2000". Custom (4) has the description
    /// for "custom", so it implies no rate.
    /// </summary>
    public enum EnumDataBaudRate:byte
    {
        // 可以添加枚举值

        [System.ComponentModel.Description("5000")]
        BaudRate_5000=0,
        [System.ComponentModel.Description("4000")]
        BaudRate_4000=1,
        [System.ComponentModel.Description("2000")]
        BaudRate_2000=2,
        [System.ComponentModel.Description("1000")]
        BaudRate_1000=3,
        [System.ComponentModel.Description("自定义")]
        Custom =4
    }

    /// <summary>
    /// Indices run from the fastest rate to the slowest: BaudRate_1000 is 0 and BaudRate_10 is 13,
    /// and Custom is 14. The Description holds only the number, with no unit.
    /// </summary>
    public enum EnumBaudRate:byte
    {

        [System.ComponentModel.Description("1000")]
        BaudRate_1000= 0,
        [System.ComponentModel.Description("840")]
        BaudRate_840 = 1,
        [System.ComponentModel.Description("700")]
        BaudRate_700 = 2,
        [System.ComponentModel.Description("500")]
        BaudRate_500 = 3,
        [System.ComponentModel.Description("400")]
        BaudRate_400 = 4,
        [System.ComponentModel.Description("250")]
        BaudRate_250 = 5,
        [System.ComponentModel.Description("200")]
        BaudRate_200 = 6,
        [System.ComponentModel.Description("125")]
        BaudRate_125 = 7,
        [System.ComponentModel.Description("100")]
        BaudRate_100 = 8,
        [System.ComponentModel.Description("80")]
        BaudRate_80 = 9,
        [System.ComponentModel.Description("50")]
        BaudRate_50 = 10,
        [System.ComponentModel.Description("40")]
        BaudRate_40 = 11,
        [System.ComponentModel.Description("20")]
        BaudRate_20 = 12,
        [System.ComponentModel.Description("10")]
        BaudRate_10 = 13,
        [System.ComponentModel.Description("自定义")]
        Custom = 14

    }


    /// <summary>
    /// Backed by uint; the descriptions are labels for TCP, serial-port and CAN-line connections.
    /// </summary>
    public enum EnumConnectionType:uint
    {
        // 可以添加枚举值

        [System.ComponentModel.Description("TCP连接")]
        Tcp = 0,
        [System.ComponentModel.Description("串口连接")]
        Serial = 1,
        [System.ComponentModel.Description("CAN线连接")]
        CanBus = 2
    }

    /// <summary>
    /// Dradedor_8121 sits beside the general modes, so a device model is selected through the same
    /// work mode value.
    /// </summary>
    public enum EnumDeviceWorkMode : uint
    {
        // 可以添加枚举值
        [System.ComponentModel.Description("无")]
        None = 0,
        [System.ComponentModel.Description("路由模式")]
        RoutingMode = 1,
        [System.ComponentModel.Description("编程模式")]
        ProgramMode = 2,
        [System.ComponentModel.Description("网关模式")]
        GatewayMode = 3,

        [System.ComponentModel.Description("Dradedor_8121")]
        Dradedor_8121 = 4


    };


    /// <summary>
    /// No explicit values, so members number from 0 in order: CANPARAM is 0 and RESET is 10.
    /// Reordering or inserting a member shifts every later value.
    /// </summary>
    public enum CanCommandType
    {
        // 可以添加枚举值
        CANPARAM,
        CANFILTER,
        CANMAP,
        CANSTATUS,
        CANROUTER,
        MODBUSCAN,
        CANSET,
        getdata0,
        IPAD,
        IPADR,
        RESET

    };

    /// <summary>
    /// Status byte values: Success is 0x0A (10) and Failure is 0x1A (26). Any other byte cast to
    /// this type matches no named member.
    /// </summary>
    public enum CommandStatus : byte
    {
        Success = 0xA,
        Failure = 0x1A
    }



    /// <summary>
    /// Values run from Unknown at 0 up to BusOff at 4.
    /// </summary>
    public enum EnumBusStatus : byte
    {
        [System.ComponentModel.Description("未知")]
        Unknown = 0,
        [System.ComponentModel.Description("正常")]
        Normal = 1,
        [System.ComponentModel.Description("警告")]
        Warning = 2,
        [System.ComponentModel.Description("错误被动")]
        ErrorPassive = 3,
        [System.ComponentModel.Description("总线关闭")]
        BusOff = 4
    }

    public enum EnumACTStatus : byte
    {
        [System.ComponentModel.Description("同步中")]
        Synchronizing = 0, // 同步中
        [System.ComponentModel.Description("空闲")]
        Idle = 1, // 空闲
        [System.ComponentModel.Description("接收器")]
        Receiver = 2, // 接收器
        [System.ComponentModel.Description("发送器")]
        Transmitter = 3, // 发送器
    }

    /// <summary>
    /// Codes 1 to 6 name error kinds, while 7 (NoChange) is not an error.
    /// </summary>
    public enum EnumErrorCode : byte
    {
        [System.ComponentModel.Description("无错误")]
        NoError = 0, // 错误代码 0: 无错误
        [System.ComponentModel.Description("内容错误")]
        StuffError = 1, // 错误代码 1: 内容错误
        [System.ComponentModel.Description("格式错误")]
        FormError = 2, // 错误代码 2: 格式错误
        [System.ComponentModel.Description("ACK错误")]
        AckError = 3, // 错误代码 3: ACK错误
        [System.ComponentModel.Description("Bit1错误")]
        Bit1Error = 4, // 错误代码 4: Bit1错误
        [System.ComponentModel.Description("Bit0错误")]
        Bit0Error = 5, // 错误代码 5: Bit0错误
        [System.ComponentModel.Description("CRC错误")]
        CrcError = 6, // 错误代码 6: CRC错误
        [System.ComponentModel.Description("无变化")]
        NoChange=7,
    }

    /// <summary>
    /// Backed by int: 0 means big-endian and 1 means little-endian.
    /// </summary>
    public enum EnumByteOrder:int
    {
        [System.ComponentModel.Description("大端序")]
        BigEndian=0,
        [System.ComponentModel.Description("小端序")]
        LitEndian=1
    }


    /// <summary>
    /// Null (0) means no operation. Read is 1 and Write is 2.
    /// </summary>
    public enum OperationType :byte
    {
        Null = 0,
        Read =1,
        Write=2
    }
}
