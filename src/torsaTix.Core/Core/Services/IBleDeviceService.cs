using System;
using System.Collections.Generic;
using torsaTix.Modbus;

namespace torsaTix.Core.Services
{
    /// <summary>The connected instruments, by the Guid of their link.</summary>
    public interface IBleDeviceService
    {
        IDictionary<Guid, ModbusRtuDevice> BleModbuses { get; }
    }
}
