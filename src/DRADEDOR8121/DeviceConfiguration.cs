using PlcConfigurationTool.ModePlugins;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PlcConfigurationTool.DRADEDOR8121
{
    /// <summary>
    /// 设备配置：Modbus参数和各通道配置；页面链接不参与XML序列化。
    /// 设置数据时交给其页面，设置页面时交给它当前的数据，页面编辑的就是这里的对象。
    /// </summary>
    public class DeviceConfiguration
    {
        private ModbusConfig _modbusConfig = new ModbusConfig();
        private UserControlModbusSet _modbus;

        public ModbusConfig ModbusConfig
        {
            get => _modbusConfig;
            set { _modbusConfig = value; if (_modbus != null) _modbus.ModbusConfig = value; }
        }

        public List<ChannelConfiguration> Channels { get; set; } = new List<ChannelConfiguration>();

        /// <summary>
        /// Modbus设置页面
        /// </summary>
        [XmlIgnore]
        public UserControlModbusSet Modbus
        {
            get => _modbus;
            set { _modbus = value; if (value != null) value.ModbusConfig = _modbusConfig; }
        }

        public ChannelConfiguration AddChannel(int channel)
        {
            var config = new ChannelConfiguration { CurrentChannel = channel };
            Channels.Add(config);
            return config;
        }

        public ChannelConfiguration GetChannelByNumber(int channel) => Channels.Find(c => c.CurrentChannel == channel);
    }

    /// <summary>
    /// 单个CAN通道的配置、报文、状态及其页面
    /// </summary>
    public class ChannelConfiguration
    {
        private CanPortConfig _portConfig = new CanPortConfig();
        private List<CanSendMsgConfig> _sendMsg = new List<CanSendMsgConfig>();
        private List<CanRecvMsgConfig> _recvMsg = new List<CanRecvMsgConfig>();
        private CanStatusConfig _channelStatus = new CanStatusConfig();
        private UserControlCanPortSet _port;
        private UserControlSendMessage _send;
        private UserControlReceiveMessage _receive;
        private UserCanChannelStatus _channel;

        /// <summary>
        /// 通道号（CAN1为1）
        /// </summary>
        public int CurrentChannel { get; set; }

        public CanPortConfig PortConfig
        {
            get => _portConfig;
            set { _portConfig = value; if (_port != null) _port.PortConfig = value; }
        }

        public List<CanSendMsgConfig> SendMsg
        {
            get => _sendMsg;
            set { _sendMsg = value; if (_send != null) _send.SendMsg = value; }
        }

        public List<CanRecvMsgConfig> RecvMsg
        {
            get => _recvMsg;
            set { _recvMsg = value; if (_receive != null) _receive.RecvMsg = value; }
        }

        public CanStatusConfig ChannelStatus
        {
            get => _channelStatus;
            set { _channelStatus = value; if (_channel != null) _channel.Status = value; }
        }

        [XmlIgnore]
        public UserControlCanPortSet Port
        {
            get => _port;
            set { _port = value; if (value != null) value.PortConfig = _portConfig; }
        }

        [XmlIgnore]
        public UserControlSendMessage Send
        {
            get => _send;
            set { _send = value; if (value != null) value.SendMsg = _sendMsg; }
        }

        [XmlIgnore]
        public UserControlReceiveMessage Receive
        {
            get => _receive;
            set { _receive = value; if (value != null) value.RecvMsg = _recvMsg; }
        }

        [XmlIgnore]
        public UserCanChannelStatus Channel
        {
            get => _channel;
            set { _channel = value; if (value != null) value.Status = _channelStatus; }
        }
    }
}
