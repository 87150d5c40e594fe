// Stand-in for the gateway device (not the real firmware): a small TCP server on 127.0.0.1 that keeps
// what it is sent and answers the configuration tool's packets from that state, so the windows can be
// run and tested where no device is present.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceStub
{
    public class Device
    {
        private readonly object _lock = new object();
        private TcpListener _listener;
        private TcpClient _client;
        private SerialPort _serial;
        private Thread _serialThread;
        private Dictionary<string, byte[]> _blocks;
        private Dictionary<string, byte[]> _canBlocks = new Dictionary<string, byte[]>();
        private byte[] _network = { 127, 0, 0, 1, 255, 0, 0, 0, 127, 0, 0, 1 };
        private readonly Dictionary<int, uint> _statusQueries = new Dictionary<int, uint>();

        /// <summary>
        /// 应答失败（末字节不是0x0A）的控制命令：1保存 2恢复默认 3停止 4启动，0为无
        /// </summary>
        public int RefusedControl { get; set; }

        /// <summary>
        /// 应答失败（状态0x1A）且不保存的232/418写入命令名，如"CANROUTER"；null为无
        /// </summary>
        public string RefusedCommand { get; set; }

        public Device()
        {
            RestoreDefaults();
        }

        /// <summary>
        /// 在127.0.0.1上监听，一次服务一个客户端；返回实际端口
        /// </summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// 在串口（如socat建立的伪终端一端）上应答；请求前有两个长度字节
        /// </summary>
        public void StartSerial(string path)
        {
            _serial = new SerialPort(path, 115200) { ReadTimeout = 100 };
            _serial.Open();
            _serialThread = new Thread(() => Serve(_serial.BaseStream, 1)) { IsBackground = true };
            _serialThread.Start();
        }

        /// <summary>
        /// 停止；串口的读线程退出后才返回，不会读到之后打开的串口
        /// </summary>
        public void Stop()
        {
            _listener?.Stop();
            _client?.Close();
            _serial?.Close();
            _serialThread?.Join();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    using (_client = _listener.AcceptTcpClient())
                    {
                        Serve(_client.GetStream(), 0);
                    }
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
            }
        }

        // 每个请求以总长度字节开头；串口请求多一个外层长度字节（skip为1）
        private void Serve(Stream stream, int skip)
        {
            try
            {
                byte[] first = new byte[1];
                while (Read(stream, first, 0, 1) > 0 && first[0] > 0)
                {
                    byte[] request = new byte[first[0]];
                    request[0] = first[0];
                    for (int read = 1; read < request.Length;)
                    {
                        int n = Read(stream, request, read, request.Length - read);
                        if (n == 0) return;
                        read += n;
                    }
                    Console.WriteLine("Rx " + BitConverter.ToString(request));
                    byte[] reply = Handle(request.Skip(skip).ToArray());
                    // 复位：断开连接，设备重新等待连接
                    if (reply == null) return;
                    Console.WriteLine("Tx " + BitConverter.ToString(reply));
                    stream.Write(reply, 0, reply.Length);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException || ex is TimeoutException)
            {
            }
        }

        // 串口的读超时只为关闭时能退出：超时后串口仍打开就继续等
        private int Read(Stream stream, byte[] buffer, int offset, int count)
        {
            while (true)
            {
                try
                {
                    return stream.Read(buffer, offset, count);
                }
                catch (TimeoutException) when (_serial != null && _serial.IsOpen)
                {
                }
            }
        }

        /// <summary>
        /// 处理一个请求，返回应答（复位命令无应答，返回null）
        /// </summary>
        public byte[] Handle(byte[] request)
        {
            lock (_lock)
            {
                string name = Encoding.ASCII.GetString(request, 2, request[1]);
                return name == "MODBUSCAN" ? HandleModbusCan(request) : HandleCanCommand(request);
            }
        }

        #region DRADEDOR-GT-8121
        // 请求: [长度][9]["MODBUSCAN"][命令][AS][通道][子功能1?][子功能2?][数据]
        // 应答: 请求的头部（状态查询不带子功能）+ [0x0A][0][数据长度(2)] + 数据；写入和控制命令只回头部 + 0x0A
        private byte[] HandleModbusCan(byte[] request)
        {
            int cmd = request[11], operation = request[12], channel = request[13];
            int subCount = cmd == 1 || cmd == 3 || cmd == 4 || cmd == 7 ? 1 : (cmd == 5 || cmd == 6 ? 2 : 0);
            byte[] head = request.Take(14 + subCount).ToArray();
            byte[] data = request.Skip(14 + subCount).ToArray();
            string key = string.Join(".", head.Skip(11).Where((b, i) => i != 1));

            if (cmd == 8)
            {
                bool success = channel != RefusedControl;
                if (success && channel == 2) RestoreDefaults();
                return Reply(head, new byte[] { (byte)(success ? 0x0A : 0x1A) });
            }
            if (cmd == 7)
            {
                return Reply(head.Take(14).ToArray(), ReadReply(Status(channel)));
            }
            if (operation == 2)
            {
                _blocks[key] = data;
                return Reply(head, new byte[] { 0x0A });
            }
            return Reply(head, ReadReply(_blocks.TryGetValue(key, out byte[] block) ? block : DefaultBlock(cmd)));
        }

        private static byte[] ReadReply(byte[] data) => new byte[] { 0x0A, 0, (byte)data.Length, (byte)(data.Length >> 8) }.Concat(data).ToArray();

        private static byte[] Reply(byte[] head, byte[] body)
        {
            byte[] reply = head.Concat(body).ToArray();
            reply[0] = (byte)reply.Length;
            return reply;
        }

        // 状态：接收/发送计数器每次查询递增，总线状态为时钟开启、无错误
        private byte[] Status(int channel)
        {
            _statusQueries.TryGetValue(channel, out uint count);
            _statusQueries[channel] = ++count;
            return Block(w =>
            {
                w.Write(count * 10); w.Write(count * 5); w.Write(0x00010000u); w.Write(0u);
                w.Write((ushort)(count % 100)); w.Write((ushort)0); w.Write(0u); w.Write(0u);
            });
        }

        // 设备缺省值（与配置类的字段缺省值一致）
        private static byte[] DefaultBlock(int cmd)
        {
            switch (cmd)
            {
                case 3: return Block(w => { w.Write(0u); w.Write(new byte[] { 0, 0, 0, 8 }); w.Write(0u); w.Write(new byte[] { 1, 0 }); w.Write((ushort)1000); w.Write((ushort)100); w.Write(new byte[4]); });
                case 4: return new byte[6];
                case 5:
                case 6: return Block(w => { w.Write((ushort)1); w.Write((ushort)0); w.Write(0u); w.Write(new byte[] { 1, 0, 3, 0, 0, 0, 1, 0 }); });
                default: return new byte[22];
            }
        }

        private void RestoreDefaults()
        {
            _blocks = new Dictionary<string, byte[]>
            {
                ["1.0.1"] = Block(w => { w.Write(0u); w.Write(new byte[] { 192, 168, 1, 30, 255, 255, 255, 0, 192, 168, 1, 1 }); w.Write((ushort)502); w.Write((ushort)2); }),
                ["1.0.2"] = Block(w => { w.Write(0u); w.Write(115200u); w.Write(new byte[] { 0, 8, 1, 1 }); }),
                ["1.0.3"] = Block(w => { for (int i = 0; i < 8; i++) w.Write((ushort)(i < 4 ? 100 : 0)); }),
            };
        }
        #endregion

        #region DRADEDOR232/418
        // 请求: [长度][名称长度][命令名][操作][参数...][数据]
        // 应答: [长度][长度][请求头][数据长度(2)][0x0A][数据]；IPADR/IPAD应答: [长度][请求头][数据][结果]
        private byte[] HandleCanCommand(byte[] request)
        {
            int nameLength = request[1];
            string name = Encoding.ASCII.GetString(request, 2, nameLength);
            int operation = request[2 + nameLength];
            int dataLength = request.Length - 3 - nameLength;
            int argCount = name == "CANPARAM" || name == "CANSTATUS" ? 1 : name == "CANFILTER" || name == "CANMAP" || name == "CANSET" ? 2 : name == "IPAD" && dataLength > 12 ? 2 : 0;
            byte[] head = request.Skip(1).Take(2 + nameLength + argCount).ToArray();
            byte[] args = head.Skip(2 + nameLength).ToArray();
            byte[] data = request.Skip(1 + head.Length).ToArray();
            string key = name + string.Concat(args.Select(a => "." + a));

            switch (name)
            {
                case "RESET":
                    return null;
                case "IPADR":
                    return Reply(request.Take(1 + head.Length).ToArray(), _network.Concat(new byte[] { 0xAA }).ToArray());
                case "IPAD":
                    // 418的IPAD带参数，数据为网络信息加"IPAD"，成功为0x0A；232为0xAA
                    _network = data.Take(12).ToArray();
                    return Reply(request.Take(1 + head.Length).ToArray(), new byte[] { (byte)(argCount > 0 ? 0x0A : 0xAA) });
                case "CANSET":
                    if (args[1] == 2) _canBlocks.Clear();
                    return CanReply(head, args.Concat(new byte[] { 0x0A }).ToArray());
                case "CANSTATUS":
                    // 写过参数的通道总线正常、空闲，否则状态未知
                    return CanReply(head, new byte[] { (byte)(_canBlocks.ContainsKey("CANPARAM." + args[0]) ? 1 : 0), 1, 0, 0, 0 });
            }
            if (operation == 2)
            {
                if (name == RefusedCommand) return CanReply(head, new byte[0], 0x1A);
                // 转发表按4个通道保存，每通道2字节；写入的通道覆盖前面的部分
                if (name == "CANROUTER") data = data.Concat(Read(key, 8).Skip(data.Length)).Take(8).ToArray();
                _canBlocks[key] = data;
                return CanReply(head, new byte[0]);
            }
            return CanReply(head, operation == 1 ? Read(key, name == "CANROUTER" ? 8 : name == "CANPARAM" ? 4 : 9) : new byte[0]);
        }

        // 保存的数据，未写过时为全零
        private byte[] Read(string key, int length) => _canBlocks.TryGetValue(key, out byte[] block) ? block : new byte[length];

        private static byte[] CanReply(byte[] head, byte[] data, byte status = 0x0A)
        {
            byte[] body = head.Concat(new byte[] { (byte)data.Length, (byte)(data.Length >> 8), status }).Concat(data).ToArray();
            return new byte[] { (byte)(body.Length + 2), (byte)(body.Length + 1) }.Concat(body).ToArray();
        }
        #endregion

        private static byte[] Block(Action<BinaryWriter> write)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                write(writer);
                return stream.ToArray();
            }
        }
    }
}
