// Stand-in gateway device: starts the Device server on 127.0.0.1 (port 23043, or --port N), or with
// --serial PATH answers on a serial port instead, and runs until it is stopped.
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
            int serial = Array.IndexOf(args, "--serial");
            var device = new Device();
            if (serial >= 0)
            {
                device.StartSerial(args[serial + 1]);
                Console.WriteLine($"设备替身已在串口 {args[serial + 1]} 上应答");
            }
            else
            {
                port = device.Start(port);
                Console.WriteLine($"设备替身已在 127.0.0.1:{port} 上监听");
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
