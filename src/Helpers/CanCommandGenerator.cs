using System;
using System.Collections.Generic;
using System.Text;

namespace PlcConfigurationTool.Helpers
{
    /// <summary>
    /// DRADEDOR232/246/418的命令：[名称长度][命令名ASCII][操作][参数...]，再加长度字节
    /// </summary>
    public static class CanCommandGenerator
    {
        public static byte[] SetUpCommandHead(CanCommandType type, OperationType operation, params byte[] args)
        {
            byte[] name = Encoding.ASCII.GetBytes(type.ToString());
            var head = new List<byte> { (byte)name.Length };
            head.AddRange(name);
            head.Add((byte)operation);
            head.AddRange(args);
            return head.ToArray();
        }

        /// <summary>
        /// 加一个长度字节：includeSelf为真时长度包含该字节本身，atStart为真时放在数据前，否则放在数据后
        /// </summary>
        public static byte[] InsertLengthBytes(byte[] data, bool includeSelf, bool atStart)
        {
            byte[] packet = new byte[data.Length + 1];
            byte length = (byte)(includeSelf ? packet.Length : data.Length);
            packet[atStart ? 0 : data.Length] = length;
            Array.Copy(data, 0, packet, atStart ? 1 : 0, data.Length);
            return packet;
        }
    }
}
