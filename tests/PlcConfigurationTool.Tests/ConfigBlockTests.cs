/*
 * Checks the byte layouts of the configuration and status block classes. Each block written with
 * ToBytes must have its length from sizes and read back through SetValue into a fresh instance
 * that writes the same bytes, and a buffer one byte short must be refused. Other tests pin the
 * byte order of chosen fields, what an unparsable address text does, and how a bus status word is
 * turned into text. The sizes and Readers arrays are matched by index with the writers and copies
 * arrays of the round-trip test, so all four must keep the same class order.
 */
using PlcConfigurationTool.DRADEDOR8121;
using System;
using System.Linq;
using Xunit;

namespace PlcConfigurationTool.Tests
{
    public class ConfigBlockTests
    {
        /// <summary>
        /// Expected length in bytes of each block, in the order CanPortConfig, CanSendMsgConfig,
        /// CanRecvMsgConfig, CanDataMapConfig, ModbusTcpSlaveConfig, ModbusRtuSlaveConfig,
        /// ModbusAddressConfig, CanStatusConfig, NetworkInfo; a block added here needs an entry at
        /// the same index in Readers and in the round-trip arrays.
        /// </summary>
        private static readonly int[] sizes = { 22, 20, 6, 16, 20, 12, 16, 28, 12 };

        /// <summary>
        /// Each entry parses a buffer into a new instance and returns whether SetValue accepted it;
        /// only ShortBufferIsRefused uses these.
        /// </summary>
        private static readonly Func<byte[], bool>[] Readers =
        {
            b => new CanPortConfig().SetValue(b), b => new CanSendMsgConfig().SetValue(b), b => new CanRecvMsgConfig().SetValue(b),
            b => new CanDataMapConfig().SetValue(b), b => new ModbusTcpSlaveConfig().SetValue(b), b => new ModbusRtuSlaveConfig().SetValue(b),
            b => new ModbusAddressConfig().SetValue(b), b => new CanStatusConfig().SetValue(b), b => new NetworkInfo().SetValue(b),
        };

        [Fact]
        public void EveryBlockRoundTripsThroughItsBytes()
        {
            // Most fields get distinctive, wide values (a 29-bit CanID, a 32-bit Value, offset
            // 63), so a field that ToBytes or SetValue drops, truncates or puts in the wrong place
            // shows up as a byte mismatch.
            var port = new CanPortConfig { Enable = 1, Fd = 1, Brs = 1, CanBaute = 500000, CanDataBaute = 2000000, CanMode = 1, ModbusCanSendMsgTotal = 2, ModbusCanRecvMsgTotal = 3 };
            var send = new CanSendMsgConfig { CanID = 0x1ABCDEF, IDE = 1, FD = 1, CanLen = 12, TrigerCanID = 0x123, TrigerMode = 4, TrigerCanType = 1, CycleTimes = 50, InhibitTimes = 7, DataIndex = 2 };
            var recv = new CanRecvMsgConfig { CanID = 0x7FF, CanType = 1, DataIndex = 3 };
            var map = new CanDataMapConfig { CanLen = 2, CanOffSet = 63, Value = 0xDEADBEEF, Mode = 0, ValueSrc = 1, RegType = 4, BigMode = 2, ModbusAddr = 40001, ModbusSlaveID = 9 };
            var tcp = new ModbusTcpSlaveConfig { Enable = 1, IPString = "10.0.0.7", MaskString = "255.255.0.0", Port = 5020, WatchDogTime = 9 };
            var rtu = new ModbusRtuSlaveConfig { Enable = 1, Baudrate = 9600, Parity = 2, DataBit = 7, StopBit = 2, ModbusId = 5 };
            var address = new ModbusAddressConfig { HoldingRegSize = 1, InputRegSize = 2, CoilsSize = 3, DiscreteSize = 4, StartAddr_HoldingRegister = 5, StartAddr_InputRegister = 6, StartAddr_Coils = 7, StartAddr_DiscreteInputs = 8 };
            var status = new CanStatusConfig { ReceiveCounter = 1, TransmitCounter = 2, BusStatus = 3, ErrorCounters = 4, BusRate = 5, FaultFramRate = 6, BusOffCounter = 7, TransmitFaultCounter = 8 };
            var network = new NetworkInfo { IPAddress = 0x0A000001, SubnetMask = 0xFFFFFF00, DefaultGateway = 0x0A0000FE };

            Func<byte[]>[] writers = { port.ToBytes, send.ToBytes, recv.ToBytes, map.ToBytes, tcp.ToBytes, rtu.ToBytes, address.ToBytes, status.ToBytes, network.ToBytes };
            object[] copies = { new CanPortConfig(), new CanSendMsgConfig(), new CanRecvMsgConfig(), new CanDataMapConfig(), new ModbusTcpSlaveConfig(), new ModbusRtuSlaveConfig(), new ModbusAddressConfig(), new CanStatusConfig(), new NetworkInfo() };
            for (int i = 0; i < writers.Length; i++)
            {
                byte[] bytes = writers[i]();
                Assert.Equal(sizes[i], bytes.Length);
                // The copies share no shown common type, so dynamic resolves SetValue and ToBytes
                // at run time; a block missing either member fails only when this loop reaches it.
                dynamic copy = copies[i];
                Assert.True(copy.SetValue(bytes));
                // Comparing the rewritten bytes with the originals checks that SetValue and
                // ToBytes agree on the whole layout without comparing field by field.
                Assert.Equal(bytes, (byte[])copy.ToBytes());
            }
        }

        /// <summary>
        /// Worked values: 500000 is 0x0007A120, so the baud rate at offset 8 is 20 A1 07 00, low
        /// byte first, and 0x0A000001 is written 01 00 00 0A.
        /// </summary>
        [Fact]
        public void FieldsUseTheirDocumentedByteOrder()
        {
            // 波特率小端；Modbus TCP地址大端（网络序）；NetworkInfo小端
            Assert.Equal(new byte[] { 0x20, 0xA1, 0x07, 0x00 }, new CanPortConfig { CanBaute = 500000 }.ToBytes().Skip(8).Take(4));
            // The default TCP slave address sits at offset 4 in network order, and IPString reads
            // the same four bytes back as dotted text.
            Assert.Equal(new byte[] { 192, 168, 1, 30 }, new ModbusTcpSlaveConfig().ToBytes().Skip(4).Take(4));
            Assert.Equal("192.168.1.30", new ModbusTcpSlaveConfig().IPString);
            Assert.Equal(new byte[] { 1, 0, 0, 0x0A }, new NetworkInfo { IPAddress = 0x0A000001 }.ToBytes().Take(4));
        }

        [Fact]
        public void ShortBufferIsRefused()
        {
            for (int i = 0; i < Readers.Length; i++)
            {
                // The short buffer is all zeros and the full-size one is all zeros too, so only
                // the length decides whether SetValue refuses; the content is not checked.
                Assert.False(Readers[i](new byte[sizes[i] - 1]));
                Assert.True(Readers[i](new byte[sizes[i]]));
            }
        }

        [Fact]
        public void CanGenericBlocksRoundTripAndRefuseShortBuffers()
        {
            var param = new CanParam { BaudRate = EnumBaudRate.BaudRate_250, DataBaudRate = EnumDataBaudRate.BaudRate_2000, CanFilterNum = 2, CanMapNum = 1 };
            var filter = new IdFilter { FrameFormat = 1, CanId = 0x18FF0001, Mask = 0x1FFFFF00 };
            var remap = new IdRemap { SourceId = 0x123, TargetId = 0x321 };
            var status = new BusStatusInfo { BusStatus = EnumBusStatus.ErrorPassive, ACTStatus = EnumACTStatus.Receiver, ErrorCode = EnumErrorCode.AckError, TransmitErrorCounter = 128, ReceiveErrorCounter = 7 };
            // Each enum is written as one byte, BaudRate_250 as 5 and BaudRate_2000 as 2, followed
            // by the two counts.
            Assert.Equal(new byte[] { 5, 2, 2, 1 }, param.ToBytes());
            // The frame format byte comes first, then CanId 0x18FF0001 as 01 00 FF 18 and Mask
            // 0x1FFFFF00 as 00 FF FF 1F, both low byte first.
            Assert.Equal(new byte[] { 1, 0x01, 0x00, 0xFF, 0x18, 0x00, 0xFF, 0xFF, 0x1F }, filter.ToBytes());

            Func<byte[]>[] writers = { param.ToBytes, filter.ToBytes, remap.ToBytes, status.ToBytes };
            var copies = new object[] { new CanParam(), new IdFilter(), new IdRemap(), new BusStatusInfo() };
            for (int i = 0; i < copies.Length; i++)
            {
                byte[] bytes = writers[i]();
                dynamic copy = copies[i];
                // The short buffer is cut from each block's own bytes, so these blocks need no
                // entry in the sizes table.
                Assert.False(copy.SetValue(bytes.Take(bytes.Length - 1).ToArray()));
                Assert.True(copy.SetValue(bytes));
                Assert.Equal(bytes, (byte[])copy.ToBytes());
            }
        }

        [Fact]
        public void InvalidAddressTextLeavesTheAddress()
        {
            // 256 is outside the 0..255 range of an octet, so the text is rejected and the default
            // address stays.
            var tcp = new ModbusTcpSlaveConfig { IPString = "256.1.1.1" };
            Assert.Equal("192.168.1.30", tcp.IPString);
        }

        [Fact]
        public void StatusWordWithErrorsIsDescribed()
        {
            // 位19 PXE、位18 睡眠、位16 时钟；DLEC=3 应答错误，LEC=6 CRC错误
            var status = new CanStatusConfig { BusStatus = 0x000D0306 };
            // 0x000D0306 has 0x0D in bits 16..19 (bits 16, 18 and 19 set: clock, sleep, PXE), 3 in
            // the second byte for DLEC and 6 in the low byte for LEC; the raw value is printed in
            // groups of four bits.
            string text = status.GetBusStatusDescription();
            Assert.StartsWith("通道状态(原始值:0000 0000 0000 1101 0000 0011 0000 0110)", text);
            Assert.Contains("协议异常事件(PXE):  检测到协议异常", text);
            Assert.Contains("睡眠状态(STA):  睡眠模式", text);
            Assert.Contains("CAN时钟控制状态(CCC):  时钟开启", text);
            Assert.Contains("数据阶段错误代码(DLEC):  应答错误", text);
            Assert.Contains("仲裁阶段错误代码(LEC):  CRC错误", text);
            // The brief text lists the faults in a fixed order: LEC, then DLEC, then protocol
            // exception, then sleep.
            Assert.Equal("异常状态: LEC错误: CRC错误, DLEC错误: 应答错误, 协议异常, 睡眠模式", status.GetBriefStatusDescription());
            // With only the clock bit set the status counts as normal, while an all-zero word
            // means the clock is off, so a fresh CanStatusConfig reads as abnormal.
            Assert.Equal("状态正常", new CanStatusConfig { BusStatus = 0x00010000 }.GetBriefStatusDescription());
            Assert.Equal("异常状态: 时钟关闭", new CanStatusConfig().GetBriefStatusDescription());
        }
    }
}
