/*
 * Keeps the connected instruments in a ConcurrentDictionary keyed by their link's Guid, so entries
 * can be added and read from different threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using torsaTix.Modbus;

namespace torsaTix.Core.Services
{
    /// <summary>The program's IBleDeviceService.</summary>
    public class BleDeviceService : IBleDeviceService
    {
        public IDictionary<Guid, ModbusRtuDevice> BleModbuses { get; } = new ConcurrentDictionary<Guid, ModbusRtuDevice>();
    }
}
