/*
 * Holds a device communication configuration: Modbus link settings, CAN or CAN FD bus settings,
 * lists of transmit and receive frames whose payloads are made of BasicDataType entries, and
 * custom-send values. The classes mostly just store public fields, set through constructors or
 * assigned directly. Their ToString methods build a multi-line text dump: CommunicationSettings
 * calls ModbusSet, CanFdSet and each frame's ToString, and each frame calls ToString on its
 * BasicDataType entries, so the whole tree prints as one string. Enum fields are printed as their
 * numeric byte values, not their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static PlcConfigurationTool.DRADEDOR8121.EnumModbus;

namespace PlcConfigurationTool
{
    public class CommunicationSettings
    {
        /// <summary>
        /// Both frame lists start empty, so printing needs no frames. An empty list joins to an
        /// empty string, but its separating "\n" is still added, which leaves a blank line in the
        /// dump.
        /// </summary>
        public List<TxFrame> TxFrames = new List<TxFrame>();
        public List<RxFrame> RxFrames = new List<RxFrame>();
        /// <summary>
        /// ModbusSetting and CanFdSetting have no default value, so both must be assigned before
        /// ToString, which calls ToString on each of them directly.
        /// </summary>
        public ModbusSet ModbusSetting;
        public CanFdSet CanFdSetting;

        /// <summary>
        /// These three flat fields carry the same values that the CustomSend class bundles
        /// together, and they are printed last in ToString.
        /// </summary>
        public bool IsCustomSend;
        public uint CustomSendSlaveID;
        public uint CustomSendModbusRegisterAddress;

        public string ToString()
        {
            // Frames are joined with a single "\n", so with frames A and B the text is A's dump, a
            // newline, then B's dump.
            string txFramesStr = string.Join("\n", TxFrames.ConvertAll(d => d.ToString()));
            string rxFramesStr = string.Join("\n", RxFrames.ConvertAll(d => d.ToString()));

            // The dump order is the Modbus block, the CAN block, all Tx frames, all Rx frames,
            // then the custom-send values. The Modbus and CAN blocks already end in "\n\r", and
            // another "\n" is appended after each.
            return ModbusSetting.ToString() + "\n"
                + CanFdSetting.ToString() + "\n"
                + txFramesStr + "\n"
                + rxFramesStr + "\n"
                + string.Format("Is Custom Send: {0}\n", IsCustomSend)
                + string.Format("Custom Send Slave ID: {0}\n", CustomSendSlaveID)
                + string.Format("Custom Send Modbus Register Address: {0}\n", CustomSendModbusRegisterAddress);
        }
    }

    /// <summary>
    /// Describes one variable inside a frame payload: its position (unit, length, offset), where
    /// its value comes from, and the Modbus slave and register it maps to.
    /// </summary>
    public class BasicDataType
    {
        public string VariableName;
        public EnumUnitType OperationUnit;
        public byte OperationLength;
        public byte Offset;

        public EnumDataSource DataSource;
        public byte DataValue;

        public EnumRegisterType RegisterType; // Addressing mode for Modbus
        public EnumByteOrder Endianness;      // Endianness
        public byte SlaveId;                  // Slave ID
        public uint ModbusAddress;            // Modbus register address for request

        public BasicDataType(string variableName, EnumUnitType operationUnit, byte operationLength, byte offset, EnumDataSource dataSource, byte dataValue, EnumRegisterType register, EnumByteOrder endianness, byte slaveId, uint modbusAddress)
        {
            VariableName = variableName;
            OperationUnit = operationUnit;
            OperationLength = operationLength;
            Offset = offset;
            DataSource = dataSource;
            DataValue = dataValue;
            RegisterType = register;
            Endianness = endianness;
            SlaveId = slaveId;
            ModbusAddress = modbusAddress;
        }

        /// <summary>
        /// Leaves every field at its default: VariableName null and enums and numbers zero. A null
        /// VariableName prints as an empty name, because string concatenation treats null as empty.
        /// </summary>
        public BasicDataType() { }

        public string ToString()
        {
            // Each line is prefixed with a tab, so entries print indented under a frame's "Data:"
            // header. Every line, including the last, ends in "\n".
            return 
                "\tVariable Name: " + VariableName + "\n"
                + string.Format("\tOperation Unit: {0}\n", (byte)OperationUnit)
                + string.Format("\tOperation Length: {0}\n", OperationLength)
                + string.Format("\tOffset: {0}\n", Offset)
                + string.Format("\tData Source: {0}\n", (byte)DataSource)
                + string.Format("\tData Value: {0}\n", DataValue)
                + string.Format("\tRegister Type: {0}\n", (byte)RegisterType)
                + string.Format("\tByte Order: {0}\n", (byte)Endianness)
                + string.Format("\tSlave ID: {0}\n", SlaveId)
                + string.Format("\tModbus Address: {0}\n", ModbusAddress);
        }
    }

    /// <summary>
    /// Keeps serial parameters (baud rate, stop and parity bits, termination resistor) and network
    /// parameters (IP, port, slave number) in one object. Both groups are stored and printed
    /// whatever the mode is.
    /// </summary>
    public class ModbusSet
    {
        public EnumModbusMode ModbusMode;
        public uint BaudRate;
        /// <summary>
        /// There is no constructor parameter for DataBit. Both the initializer and the constructor
        /// set it to 8, so it only changes if it is assigned afterwards.
        /// </summary>
        public uint DataBit = 8;
        public EnumStopBit StopBit;
        public EnumParityBit ParityBit;
        public uint SlaveID;
        public byte TerminationResistor;

        public string SlaveIP;
        public uint PortNumber;
        public uint SlaveNumber;

        /// <summary>
        /// The enabled argument is stored as the TerminationResistor byte. There is no
        /// parameterless constructor, so every value must be supplied.
        /// </summary>
        public ModbusSet(EnumModbusMode mode, uint baudRate, EnumStopBit stopBit, EnumParityBit parityBit, uint slaveID
            , byte enabled, string slaveIP, uint portNumber, uint slaveNumber)
        {
            ModbusMode = mode;
            BaudRate = baudRate;
            DataBit = 8;
            StopBit = stopBit;
            ParityBit = parityBit;
            SlaveID = slaveID;
            TerminationResistor = enabled;
            SlaveIP = slaveIP;
            PortNumber = portNumber;
            SlaveNumber = slaveNumber;
        }
        public string ToString()
        {
            return string.Format("Modbus Mode: {0}\n", (byte)ModbusMode)
                + string.Format("Baud Rate: {0}\n", BaudRate)
                + string.Format("Data Bit: {0}\n", DataBit)
                + string.Format("Stop Bit: {0}\n", (byte)StopBit)
                + string.Format("Parity Bit: {0}\n", (byte)ParityBit)
                + string.Format("Slave ID: {0}\n", SlaveID)
                + string.Format("Termination Resistor: {0}\n", TerminationResistor)
                + "Slave IP: " + SlaveIP + "\n"
                + string.Format("Port Number: {0}\n", PortNumber)
                + string.Format("Slave Number: {0}\n\r", SlaveNumber);
        }
    }

    /// <summary>
    /// Mirrors ModbusSet for the CAN side. The constructor's enabled argument is stored as
    /// TerminationResistor, and the printed block also ends in "\n\r".
    /// </summary>
    public class CanFdSet
    {
        public EnumCanType CanType;
        public uint ArbOrBaudRate;
        public uint DataBaudRate;
        public EnumCanFDStandard CanFdStandard;
        public uint SendWaitTime;
        public byte TerminationResistor;

        public CanFdSet(EnumCanType canType, uint arbOrBaudRate, uint dataBaudRate, EnumCanFDStandard canFdStandard, uint sendWaitTime, byte enabled)
        {
            CanType = canType;
            ArbOrBaudRate = arbOrBaudRate;
            DataBaudRate = dataBaudRate;
            CanFdStandard = canFdStandard;
            SendWaitTime = sendWaitTime;
            TerminationResistor = enabled;
        }

        public string ToString()
        {
            return string.Format("CAN Type: {0}\n", (byte)CanType)
                + string.Format("Arbitration Baud Rate: {0}\n", ArbOrBaudRate)
                + string.Format("Data Baud Rate: {0}\n", DataBaudRate)
                + string.Format("CANFD Standard: {0}\n", (byte)CanFdStandard)
                + string.Format("Send Wait Time: {0}\n", SendWaitTime)
                + string.Format("Termination Resistor: {0}\n\r", TerminationResistor);
        }
    }

    /// <summary>
    /// Describes an outgoing frame: its identity and length, how its sending is triggered (mode,
    /// the triggering frame's ID and format, and a period), and its payload variables.
    /// </summary>
    public class TxFrame
    {
        public string MessageName;

        public uint FrameId;
        public EnumFrameFormat FrameType;
        public bool IsRemoteFrame;
        public EnumCanType CanType;
        public uint DataLength;

        public EnumTriggerMode TriggerMode;
        public uint TriggerFrameId;
        public EnumFrameFormat TriggerFrameType;
        public uint PeriodTime;

        public List<BasicDataType> Data;

        public TxFrame(string messageName, uint frameId, EnumFrameFormat frameType, bool isRemoteFrame, EnumCanType canType, uint dataLength
            , EnumTriggerMode triggerMode, uint triggerFrameId, EnumFrameFormat triggerFrameType, uint periodTime, List<BasicDataType> data)
        {
            MessageName = messageName;
            FrameId = frameId;
            FrameType = frameType;
            IsRemoteFrame = isRemoteFrame;
            CanType = canType;
            DataLength = dataLength;
            TriggerMode = triggerMode;
            TriggerFrameId = triggerFrameId;
            TriggerFrameType = triggerFrameType;
            PeriodTime = periodTime;
            Data = data;
        }

        /// <summary>
        /// This constructor leaves Data null. Data must be assigned before ToString, because
        /// ConvertAll is called on it directly.
        /// </summary>
        public TxFrame() { }

        public string ToString()
        {
            // Each BasicDataType string already ends in "\n", and joining with "\n" adds another.
            // Two entries therefore print as "...Modbus Address: 5\n\n\tVariable Name: ...", with
            // a blank line between them.
            string dataStr = string.Join("\n", Data.ConvertAll(d => d.ToString()));

            return "Tx Message Name: " + MessageName + "\n"
                + string.Format("Frame ID: {0}\n", FrameId)
                + string.Format("Frame Type: {0}\n", (byte)FrameType)
                + string.Format("Is Remote Frame: {0}\n", IsRemoteFrame)
                + string.Format("CAN Type: {0}\n", (byte)CanType)
                + string.Format("Data Length: {0}\n", DataLength)
                + string.Format("Trigger Mode: {0}\n", (byte)TriggerMode)
                + string.Format("Trigger Frame ID: {0}\n", TriggerFrameId)
                + string.Format("Trigger Frame Type: {0}\n", (byte)TriggerFrameType)
                + string.Format("Period Time: {0}\n", PeriodTime)
                + "Data:\n" + dataStr;
        }
    }

    /// <summary>
    /// Describes an incoming frame by identity and payload only. It has no trigger, period or
    /// length fields.
    /// </summary>
    public class RxFrame
    {
        public string MessageName;
        public uint FrameId;
        public EnumFrameFormat FrameType;

        public List<BasicDataType> Data;

        public RxFrame(string messageName, uint frameId, EnumFrameFormat frameType, List<BasicDataType> data)
        {
            MessageName = messageName;
            FrameId = frameId;
            FrameType = frameType;
            Data = data;
        }

        /// <summary>
        /// As with TxFrame, Data stays null here and must be set before ToString is called.
        /// </summary>
        public RxFrame() { }

        public string ToString()
        {
            string dataStr = string.Join("\n", Data.ConvertAll(d => d.ToString()));

            return "Rx Message Name: " + MessageName + "\n"
                + string.Format("Frame ID: {0}\n", FrameId)
                + string.Format("Frame Type: {0}\n", (byte)FrameType)
                + "Data:\n" + dataStr;
        }
    }

    /// <summary>
    /// Bundles the same three custom-send values that CommunicationSettings stores as separate
    /// fields. Unlike the other classes, it has no ToString of its own.
    /// </summary>
    public class CustomSend
    {
        public bool IsCustomSend;
        public uint SlaveID;
        public uint ModbusRegisterAddress;

        public CustomSend(bool isCustomSend, uint slaveID, uint modbusRegisterAddress)
        {
            IsCustomSend = isCustomSend;
            SlaveID = slaveID;
            ModbusRegisterAddress = modbusRegisterAddress;
        }
    }
}
