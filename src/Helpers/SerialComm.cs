using System;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace PlcConfigurationTool.Helpers
{
    /// <summary>
    /// 串口通信（单连接）：一次只处理一个请求，应答以总长度字节开头，超时则放弃
    /// </summary>
    public class SerialComm
    {
        private static readonly SerialComm _instance = new SerialComm();
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private SerialPort _port;
        private string _portName;

        /// <summary>
        /// 应答超时时间（毫秒）
        /// </summary>
        public int Timeout { get; set; } = 2000;

        public static SerialComm Instance() => _instance;

        public void Configure(string portName)
        {
            _portName = portName;
        }

        /// <summary>
        /// 打开串口；串口不存在或无法打开时抛出异常
        /// </summary>
        public void Start()
        {
            Stop();
            var port = new SerialPort(_portName, 115200) { ReadTimeout = Timeout, WriteTimeout = Timeout };
            port.Open();
            _port = port;
        }

        public void Stop()
        {
            _port?.Close();
            _port = null;
        }

        /// <summary>
        /// 发送命令并返回应答；未打开或超时时抛出异常
        /// </summary>
        public async Task<byte[]> SendCommand(byte[] command)
        {
            await _lock.WaitAsync();
            try
            {
                SerialPort port = _port ?? throw new IOException("串口未打开");
                return await Task.Run(() =>
                {
                    port.DiscardInBuffer();
                    port.Write(command, 0, command.Length);
                    byte[] reply = new byte[port.ReadByte()];
                    reply[0] = (byte)reply.Length;
                    for (int read = 1; read < reply.Length;)
                    {
                        read += port.Read(reply, read, reply.Length - read);
                    }
                    return reply;
                });
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}
