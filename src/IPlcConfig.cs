using System.Collections.Generic;

namespace PlcConfigurationTool
{

    /// <summary>
    /// Description data for one device; DevIP and DevSerialPort are string values, and ClockSpeed
    /// holds the CAN baud rate as a raw uint rather than an EnumBaudRate.
    /// </summary>
    public interface IDeviceConfig
    {
        // 设备型号
        string DeviceModel { get; set; }

        // 硬件版本
        string HardwareVersion { get; set; }

        // 设备序列号
        string DeviceSerialNumber { get; set; }

        // 固件名称
        string FirmwareName { get; set; }

        // 固件版本
        string FirmwareVersion { get; set; }

        // 通道数
        uint ChannelCount { get; set; }

        // 设备IP (IP连接方式, 2个值组合起来是完整的IP)
        string DevIP { get; set; }

        // 设备端口（IP连接方式, 2个值组合起来是完整的IP）
        string DevSerialPort { get; set; }

        // 设备CAN线的波特率
        uint ClockSpeed { get; set; }

        // 设备工作模式 (路由/编程)
        EnumDeviceWorkMode DevWorkMode { get; set; }
    }


    /// <summary>
    /// Contract for one configuration model; GetConfiguration returns values keyed by name as
    /// untyped objects, so callers must cast each value.
    /// </summary>
    public interface IPlcConfig
    {

        /// <summary>
        /// 恢复缺省配置
        /// </summary>
        void LoadDefaultSettings();
        /// <summary>
        /// 验证配置
        /// </summary>
        /// <returns>是否验证通过</returns>
        bool ValidateConfiguration();

        /// <summary>
        /// 获取所有配置
        /// </summary>
        Dictionary<string, object> GetConfiguration();

        /// <summary>
        /// 获取配置模型名称
        /// </summary>
        string ModelName { get; }

    }


}
