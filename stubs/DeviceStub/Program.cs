// Stand-in gateway device: starts the Device server on 127.0.0.1 (port 23043, or --port N) and runs
// until it is stopped.
using System;
using System.Threading;

namespace DeviceStub
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int index = Array.IndexOf(args, "--port");
            int port = index >= 0 ? int.Parse(args[index + 1]) : 23043;
            port = new Device().Start(port);
            Console.WriteLine($"设备替身已在 127.0.0.1:{port} 上监听");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
