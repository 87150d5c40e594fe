using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace PlcConfigurationTool.Helpers
{
    /// <summary>
    /// TCP客户端（单连接）：一次只处理一个请求，应答超时则放弃
    /// </summary>
    public class TcpComm
    {
        private static readonly TcpComm _instance = new TcpComm();
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private TcpClient _client;
        private string _ip;
        private int _port;

        /// <summary>
        /// 连接与应答的超时时间（毫秒）
        /// </summary>
        public int Timeout { get; set; } = 2000;

        public static TcpComm Instance() => _instance;

        public void Configure(string ip, int port)
        {
            _ip = ip;
            _port = port;
        }

        /// <summary>
        /// 连接设备，返回是否连接成功
        /// </summary>
        public bool Start()
        {
            Stop();
            try
            {
                var client = new TcpClient();
                if (!client.ConnectAsync(_ip, _port).Wait(Timeout) || !client.Connected)
                {
                    client.Close();
                    return false;
                }
                _client = client;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Stop()
        {
            _client?.Close();
            _client = null;
        }

        /// <summary>
        /// 发送命令并返回应答；未连接、连接断开或超时时抛出异常
        /// </summary>
        public async Task<byte[]> SendCommand(byte[] command)
        {
            await _lock.WaitAsync();
            try
            {
                TcpClient client = _client;
                NetworkStream stream = GetStream();
                await stream.WriteAsync(command, 0, command.Length);
                byte[] buffer = new byte[1024];
                Task<int> read = stream.ReadAsync(buffer, 0, buffer.Length);
                // 超时或断开时关闭连接，避免迟到的应答被下一个请求读到；其间已重新连接（旧连接已关闭）时不关闭新连接
                if (await Task.WhenAny(read, Task.Delay(Timeout)) != read || await read == 0)
                {
                    if (_client == client) Stop();
                    throw new IOException("设备无应答");
                }
                int count = await read;
                byte[] reply = new byte[count];
                Array.Copy(buffer, reply, count);
                return reply;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// 只发送，不等待应答
        /// </summary>
        public async Task SendCommandWR(byte[] command)
        {
            await _lock.WaitAsync();
            try
            {
                await GetStream().WriteAsync(command, 0, command.Length);
            }
            finally
            {
                _lock.Release();
            }
        }

        private NetworkStream GetStream()
        {
            if (_client == null || !_client.Connected) throw new IOException("设备未连接");
            return _client.GetStream();
        }
    }
}
