/*
 * Numbered command and Modbus selector codes for the Dradedor 8121 device, both starting at 1.
 */
namespace PlcConfigurationTool.DRADEDOR8121
{
    public enum EnumCmd
    {
        Modbus = 1,
        CanPort =2,
        CanSendMsg=3,
        CanRecvMsg=4,
        CanSendMsgDataMap=5,
        CanRecvMsgDataMap=6,
        CanStatus=7,
        SetSaveAndEnable=8,
    }
    public enum ModbusType
    {
        ModbusTcpSlave = 1,    //modbustcp
        ModbusRtuSlave = 2,    //modbusrtu
        ModbusAddress = 3      //设备地址
    }

    /// <summary>
    /// A parameterless notification for when register limits change.
    /// </summary>
    public delegate void EventRegisterLimitsChanged();
}
