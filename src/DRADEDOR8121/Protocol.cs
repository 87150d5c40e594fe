/*
 * Builds the byte frames sent to the device to read or write CAN and Modbus settings, and to save,
 * restore defaults, stop or start. The config builders serialize their object with ToBytes, or
 * send no payload when it is null. The status and control builders pass an empty payload. All of
 * them hand off to BuildCommandPacket, which lays out the length byte, the header-length byte, the
 * ASCII header, the command bytes and the payload. CommandResponse groups the same command fields
 * with a data array.
 */
using PlcConfigurationTool.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PlcConfigurationTool.DRADEDOR8121
{
    /// <summary>
    /// 数据包格式 
    /// 数据包长度 1Byte
    /// 固定头部"MODBUSCAN" 9Byte
    /// Cmd 1Byte 
    /// AS 1Byte 为1表示读取设备上的数据，为2表示将上位机的数据写入设置 
    /// CH 1Byte
    /// SubFunction1 1Byte
    /// SubFunction2 1Byte
    /// Data：N Byte
    /// </summary>
    public static class ProtocolHelper
    {
        /// <summary>
        /// HeaderBytes must stay declared before HeaderLength, because static field initializers
        /// run in textual order and HeaderLength reads HeaderBytes.Length. FIXED_HEADER is a
        /// constant, so its later position does not matter.
        /// </summary>
        private static readonly byte[] HeaderBytes = Encoding.ASCII.GetBytes(FIXED_HEADER);
        private static readonly byte HeaderLength = (byte)HeaderBytes.Length;
        private const string FIXED_HEADER = "MODBUSCAN"; // 固定头部

        /// <summary>
        /// Result layout: total length, header length (9), the nine header bytes, cmd, operation,
        /// channel, then subFunction1 and subFunction2 when present, then configData. A null
        /// configData is treated as empty.
        /// </summary>
        public static byte[] BuildCommandPacket(
                EnumCmd cmd,
                OperationType operation,
                int channel,
                byte? subFunction1,
                byte? subFunction2,
                byte[] configData)
        {
            // 通道号验证
            if (channel < 0 || channel > 0xFF)
                throw new ArgumentException("通道号超出有效范围(0-255)");
            // Data验证
            configData = configData ?? new byte[0];

            // 计算基础长度：CMD + AS + CH
            int cmdLength = 3;
            // Each sub-function that is present adds one command byte. If subFunction2 is passed
            // without subFunction1, the buffer is still four bytes long, but position 3 stays zero
            // and subFunction2 is not written, because the check below needs a five-byte buffer.
            if (subFunction1 != null) cmdLength++;
            if (subFunction2 != null) cmdLength++;
            byte[] cmdBuffer = new byte[cmdLength];
            cmdBuffer[0] = (byte)cmd;
            cmdBuffer[1] = (byte)operation;
            cmdBuffer[2] = (byte)channel;
            if (subFunction1.HasValue)
                cmdBuffer[3] = subFunction1.Value;
            if (subFunction2.HasValue && cmdLength >= 5)
            {
                cmdBuffer[4] = subFunction2.Value;
            }

            // The 2 covers the length byte and the header-length byte. A CAN port write with its
            // 22-byte config gives 2 + 9 + 3 + 22 = 36. The 255 limit below keeps the later cast
            // of this value to a single byte lossless.
            int totalLength = 2 + HeaderLength + cmdLength + configData.Length;

            // 最大数据包长度255B限制
            if (totalLength > 255)
                throw new ArgumentException($"数据包总长度{totalLength}超过最大限制255字节");
            // 构建最终数据包
            List<byte> packet = new List<byte>();

            // 数据包总长度
            packet.Add((byte)(totalLength));
            // 后面跟着9字节
            packet.Add(HeaderLength);
            // The header is preceded by its own length, so the receiver can skip it without
            // knowing the text.
            packet.AddRange(HeaderBytes);

            // 添加命令部分
            packet.AddRange(cmdBuffer);

            // 添加数据部分（如果有）
            if (configData.Length > 0)
            {
                packet.AddRange(configData);
            }

            // 返回构建好的数据包
            return packet.ToArray();
        }

        /// <summary>
        /// 0x7A----MODBUS从站参数设定,      设置MODBUS 485参数
        /// </summary>
        /// <returns>6 13</returns>
        public static byte[] BuildModbusTcpCommand(OperationType operation, ModbusTcpSlaveConfig config = null)
        {
            // A null config gives a null array, which BuildCommandPacket turns into an empty
            // payload, so a read sends only the command bytes. The Modbus type goes in as
            // subFunction1 on channel 0.
            byte[] configData = config?.ToBytes();
            return BuildCommandPacket(EnumCmd.Modbus, operation, 0, (byte)ModbusType.ModbusTcpSlave, null, configData);
        }


        public static byte[] BuildModbusRtuCommand(OperationType operation, ModbusRtuSlaveConfig config = null)
        {
            // Same pattern as the TCP builder, with the RTU slave type as subFunction1.
            byte[] configData = config?.ToBytes();
            return BuildCommandPacket(EnumCmd.Modbus, operation, 0, (byte)ModbusType.ModbusRtuSlave, null, configData);
        }


        public static byte[] BuildModbusAddressCommand(OperationType operation, ModbusAddressConfig config = null)
        {
            // Same pattern again, with the address type as subFunction1.
            byte[] configData = config?.ToBytes();
            return BuildCommandPacket(EnumCmd.Modbus, operation, 0, (byte)ModbusType.ModbusAddress, null, configData);
        }

        /// <summary>
        /// 0x70----CAN控制器配置,           对CANA或CANB配置，CAN控制器配置（向CANA或者CANB中写入的数据）
        /// </summary>
        /// <returns>9 7F</returns>
        public static byte[] BuildCanPortCommand(OperationType operation, int channel, CanPortConfig config = null)
        {
            byte[] configData = config?.ToBytes();
            // No sub-functions, so the command part is three bytes.
            return BuildCommandPacket(EnumCmd.CanPort, operation, channel, null, null, configData);
        }

        /// <summary>
        /// 0x73----CAN发送信息,             对CANA或CANB配置，编辑CAN总线上需要发送的数据
        /// </summary>
        /// <param name="config"></param>
        /// <param name="subFunction1">0为设置发送信息</param>
        /// <returns>9 7F</returns>
        public static byte[] BuildCanSendMsgCommand(OperationType operation, int channel, CanSendMsgConfig config,byte subFunction1)
        {
            byte[] configData = config?.ToBytes();
            // subFunction1 makes the command part four bytes, so a 20-byte send record gives 2 + 9
            // + 4 + 20 = 35 bytes. The frame's Data list is not included.
            return BuildCommandPacket(EnumCmd.CanSendMsg, operation, channel, subFunction1, null, configData);
        }

        /// <summary>
        /// 0x74----CAN接收数据包解析,       对CANA或CANB配置，编辑CAN总线上接收到指定报文的处理方式
        /// </summary>
        /// <param name="config"></param>
        /// <param name="subFunction1">0为设置接收信息</param>
        /// <returns>9 7F</returns>
        public static byte[] BuildCanRecvMsgCommand(OperationType operation, int channel, CanRecvMsgConfig config, byte subFunction1)
        {
            byte[] configData = config?.ToBytes();
            // With the six-byte receive record, the packet totals 2 + 9 + 4 + 6 = 21 bytes.
            return BuildCommandPacket(EnumCmd.CanRecvMsg, operation, channel, subFunction1, null, configData);
        }

        /// <summary>
        /// 0x75----CAN发送数据映射,         对CANA或CANB配置，设置CAN报文数据与寄存器数据映射关系
        /// </summary>
        /// <param name="config"></param>
        /// <param name="subFunction1">0为设置发送数据映射关系</param>
        /// <param name="subFunction2">0为按索引读取</param>
        /// <returns></returns>
        public static byte[] BuildCanSendMsgDataMapCommand(OperationType operation, int channel, CanDataMapConfig config, byte subFunction1, byte subFunction2)
        {
            byte[] configData = config?.ToBytes();

            // Both sub-functions are given, so the command part is five bytes. One 16-byte mapping
            // makes 2 + 9 + 5 + 16 = 32 bytes.
            return BuildCommandPacket(EnumCmd.CanSendMsgDataMap,operation,channel, subFunction1, subFunction2, configData);
        }

        /// <summary>
        /// 0x76----CAN接收数据映射,         对CANA或CANB配置，设置CAN报文数据与寄存器数据映射关系
        /// </summary>
        /// <returns>9 7F</returns>
        public static byte[] BuildCanRecvMsgDataMapCommand(OperationType operation, int channel, CanDataMapConfig config, byte subFunction1, byte subFunction2)
        {
            byte[] configData = config?.ToBytes();
            // Same layout as the send-mapping builder, under the receive-mapping command code.
            return BuildCommandPacket(EnumCmd.CanRecvMsgDataMap, operation, channel, subFunction1, subFunction2, configData);
        }

        /// <summary>
        /// 0x78----CAN状态查询,             对CANA或CANB状态查询
        /// </summary>
        /// <returns>9 7F</returns>
        public static byte[] BuildCanStatusCommand(int channel)
        {
            byte[] configData = new byte[0];
            // The literal 0 counts as a present subFunction1, so the command part is four bytes
            // and the packet is 15 bytes with no data.
            return BuildCommandPacket(EnumCmd.CanStatus, OperationType.Read, channel,0, null, configData);
        }

        /// <summary>
        /// 0x7F----保存&amp;启动&amp;停止&amp;复位(功能)  保存数据，恢复出厂默认配置，启动运行，停止运行
        /// </summary>
        /// <returns></returns>
        /// Chanel = 1 保存附带数据
        /// Chanel = 2 恢复出厂附带数据
        /// Chanel = 3 停止
        /// Chanel = 4 启动
        public static byte[] BuildSaveCommand() =>
            BuildCommandPacket(EnumCmd.SetSaveAndEnable, OperationType.Write, 1, null, null, new byte[0]);
        /// <summary>
        /// As with the save builder, the action is chosen by the channel value (2 here) with no
        /// payload, giving a 14-byte packet: 2 + 9 + 3.
        /// </summary>
        public static byte[] BuildRestoreDefaultCommand() =>
            BuildCommandPacket(EnumCmd.SetSaveAndEnable, OperationType.Write, 2, null , null, new byte[0]);

        public static byte[] BuildStopRunningCommand() =>
            BuildCommandPacket(EnumCmd.SetSaveAndEnable, OperationType.Write, 3, null, null, new byte[0]);
        public static byte[] BuildStartRunningCommand() =>
            BuildCommandPacket(EnumCmd.SetSaveAndEnable, OperationType.Write, 4, null, null, new byte[0]);
    }

    /// <summary>
    /// Value holder for a device reply. SubFunction2 is nullable, while SubFunction1 is a plain
    /// byte that defaults to 0.
    /// </summary>
    public struct CommandResponse
    {
        public EnumCmd Command { get; set; }

        public OperationType Operation { get; set; }

        public byte Channel { get; set; }
        public byte SubFunction1 { get; set; }
        public byte? SubFunction2 { get; set; }
        public byte[] Data { get; set; }
    }
}
