/*
 * Checks the byte layout of device command packets. Each has a total length byte, a name length
 * byte and the ASCII name, then command, operation and channel bytes, optional sub-function bytes
 * and the data. It also checks the CAN command head builder and the range checks.
 */
using PlcConfigurationTool.DRADEDOR8121;
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    public class ProtocolTests
    {
        [Fact]
        public void DataMapPacketHasLengthHeaderCommandSubFunctionsAndData()
        {
            var map = new CanDataMapConfig { CanOffSet = 5, Value = 0x12345678 };
            byte[] packet = ProtocolHelper.BuildCanSendMsgDataMapCommand(OperationType.Write, 2, map, 3, 4);

            // 32 = 2 length bytes + 9 name bytes + 5 command bytes + 16 data-map bytes, and the
            // first byte holds that total.
            Assert.Equal(32, packet.Length);
            Assert.Equal(new byte[] { 32, 9 }, packet.Take(2));
            Assert.Equal("MODBUSCAN", Encoding.ASCII.GetString(packet, 2, 9));
            Assert.Equal(new byte[] { (byte)EnumCmd.CanSendMsgDataMap, 2, 2, 3, 4 }, packet.Skip(11).Take(5));
            Assert.Equal(map.ToBytes(), packet.Skip(16));
        }

        [Fact]
        public void ReadsCarryNoDataAndControlCommandsUseTheChannelByte()
        {
            // A read carries no data: 2 + 9 + 3 = 14 bytes, with command byte 2, Read as 1 and
            // channel 1.
            Assert.Equal(new byte[] { 14, 9 }.Concat(Encoding.ASCII.GetBytes("MODBUSCAN")).Concat(new byte[] { 2, 1, 1 }),
                ProtocolHelper.BuildCanPortCommand(OperationType.Read, 1));
            Assert.Equal(new byte[] { 1, 1, 0, 1 }, ProtocolHelper.BuildModbusTcpCommand(OperationType.Read).Skip(11));
            Assert.Equal(new byte[] { 7, 1, 2, 0 }, ProtocolHelper.BuildCanStatusCommand(2).Skip(11));
            // Stop and restore share command 8 and operation 2 and differ only in the byte at the
            // channel position, 3 against 2.
            Assert.Equal(new byte[] { 8, 2, 3 }, ProtocolHelper.BuildStopRunningCommand().Skip(11));
            Assert.Equal(new byte[] { 8, 2, 2 }, ProtocolHelper.BuildRestoreDefaultCommand().Skip(11));
        }

        [Fact]
        public void CanCommandHeadCarriesNameOperationAndArgumentsBehindLengthBytes()
        {
            byte[] head = Helpers.CanCommandGenerator.SetUpCommandHead(CanCommandType.CANFILTER, OperationType.Read, 1, 3);
            Assert.Equal(new byte[] { 9 }.Concat(Encoding.ASCII.GetBytes("CANFILTER")).Concat(new byte[] { 1, 1, 3 }), head);
            // InsertLengthBytes prepends the array length plus one, 13 + 1 = 14; applied again it
            // prepends 15, so it is not idempotent.
            byte[] packet = Helpers.CanCommandGenerator.InsertLengthBytes(head, true, true);
            Assert.Equal(new byte[] { 14 }.Concat(head), packet);
            Assert.Equal(new byte[] { 15 }.Concat(packet), Helpers.CanCommandGenerator.InsertLengthBytes(packet, true, true));
        }

        [Fact]
        public void ChannelOutOfRangeAndOversizedPacketAreRefused()
        {
            // 256 does not fit the channel byte.
            Assert.Throws<ArgumentException>(() => ProtocolHelper.BuildCanStatusCommand(256));
            Assert.Throws<ArgumentException>(() =>
                ProtocolHelper.BuildCommandPacket(EnumCmd.CanPort, OperationType.Write, 1, null, null, new byte[242]));
            // The length byte caps a packet at 255: 14 header bytes plus 241 data bytes fits,
            // while 242 would make 256.
            Assert.Equal(255, ProtocolHelper.BuildCommandPacket(EnumCmd.CanPort, OperationType.Write, 1, null, null, new byte[241]).Length);
        }
    }
}
