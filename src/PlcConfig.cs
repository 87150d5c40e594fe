namespace PlcConfigurationTool
{
    using System;
    using System.Xml.XPath;
    using System.Windows.Forms;

    /// <summary>
    /// 网络信息结构
    /// </summary>
    public class NetworkInfo
    {
        /// <summary>
        /// IP地址
        /// </summary>
        public uint IPAddress = 0;

        /// <summary>
        /// 子网掩码
        /// </summary>
        public uint SubnetMask = 0;

        /// <summary>
        /// 默认网关
        /// </summary>
        public uint DefaultGateway = 0;

        /// <summary>
        /// 数据打包
        /// </summary>
        /// <returns>打包数据</returns>
        public byte[] ToBytes()
        {
            // Fixed 12-byte layout: address at bytes 0-3, mask at 4-7, gateway at 8-11. Each value
            // is written little-endian, so 0x0A000001 is stored as 01 00 00 0A.
            byte[] data = new byte[12];
            int index = 0;
            // Each write advances index by 4, so the three calls must stay in this order to keep
            // the layout that SetValue reads back.
            Tools.WriteUInt32(this.IPAddress, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(this.SubnetMask, data, ref index, EnumByteOrder.LitEndian);
            Tools.WriteUInt32(this.DefaultGateway, data, ref index, EnumByteOrder.LitEndian);
            return data;
        }

        /// <summary>
        /// 解压数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>结果</returns>
        public bool SetValue(byte[] data)
        {
            // Returns false and leaves all three fields unchanged when fewer than 12 bytes are
            // given. Bytes past the 12th are ignored.
            if (data == null || data.Length < 12)
            {
                return false;
            }

            int index = 0;
            // The reads mirror the order and little-endian byte order used by ToBytes, so a packed
            // array round-trips to the same values.
            this.IPAddress = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
            this.SubnetMask = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
            this.DefaultGateway = Tools.ReadUInt32(data, ref index, EnumByteOrder.LitEndian);
            return true;
        }

        /// <summary>
        /// 格式化字符串
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            // The values print as raw decimal integers, not in dotted form, so 0x0A000001 shows as
            // 167772161.
            return $"IP地址: {this.IPAddress}\n" +
                $"子网掩码: {this.SubnetMask}\n" +
                $"默认网关: {this.DefaultGateway}";
        }
    }

    /// <summary>
    /// Plc的型号
    /// </summary>
    public class PlcModelInfo
    {
        ///<summary>
        /// 名称
        /// </summary>
        public string Model;

        /// <summary>
        /// 类型
        /// </summary>
        public Type FormType;

        /// <summary>
        /// 设备工作模式
        /// </summary>
        public EnumDeviceWorkMode DevWorkMode;

        /// <summary>
        /// 通道数量
        /// </summary>
        public uint ChannelCount = 1;

        /// <summary>
        /// 时钟速度默认系统时钟 0为无效
        /// </summary>
        public uint ClockSpeed = 0;

        /// <summary>
        /// 默认构造
        /// </summary>
        public PlcModelInfo()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model">型号</param>
        /// <param name="formType">窗体类型</param>
        /// <param name="channelCount">通道数量</param>
        /// <param name="clockspeed">时钟速度默认系统时钟 0为无效</param>
        /// <param name="deviceWorkMode">设备工作模式</param>
        public PlcModelInfo(string model, Type formType, uint channelCount, uint clockspeed, EnumDeviceWorkMode deviceWorkMode)
        {
            // The values are stored as given and not checked, so a clock speed of 0 keeps its
            // meaning of an invalid value.
            this.Model = model;
            this.FormType = formType;
            this.ChannelCount = channelCount;
            this.ClockSpeed = clockspeed;
            this.DevWorkMode = deviceWorkMode;
        }
    }

    /// <summary>
    ///  设备信息
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string Serial = "GC99887701";

        /// <summary>
        /// 型号
        /// </summary>
        public string Model = "DRADEDOR";

        /// <summary>
        /// 硬件版本
        /// </summary>
        public string Hardware = "HW2.1";

        /// <summary>
        /// 固件名
        /// </summary>
        public string FirmwareName = "CAN总线控制器固件";

        /// <summary>
        /// 固件版本
        /// </summary>
        public string Firmware = "v3.2.1";
    }
}
