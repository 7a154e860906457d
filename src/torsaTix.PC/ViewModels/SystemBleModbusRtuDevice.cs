/*
 * Turns a Bluetooth LE connection held by a BleCore into a Modbus RTU device, taking its name from
 * the advertised device name and retrying the slave-address request.
 */
using System;
using System.Threading.Tasks;
using torsaTix.Model;
using Windows.Devices.Enumeration;
using MvvmCross;
using MvvmCross.Plugin.File;
using MvvmCross.ViewModels;
using torsaTix.Modbus;
using torsaTix.Rn4020;

namespace torsaTix.PC.ViewModels
{
    public class SystemBleModbusRtuDevice : ModbusRtuDevice
    {
        private BleCore _bleCore;

        public SystemBleModbusRtuDevice(BleCore bleCore, Guid guid) 
            :base(new ModbusRtuSystemBleAdapter(bleCore))
        {
            _bleCore = bleCore;
            this.Guid = guid;

            this.Name = _bleCore.CurrentDeviceAdName;
        }

        public override string Name { get; }
        /// <summary>
        /// Never assigned in the constructor, so it stays null.
        /// </summary>
        public override string Address { get; }
        public override Guid Guid { get; }

        public async override Task<SlaveStatus> RequestSalveAddressAsync(ModbusRtuMaster master)
        {
            int retryCount = 0;

            // Makes up to three attempts and waits one second after each null reply, the last one
            // included, so a silent device returns null after about three seconds plus request
            // time.
            while (retryCount < 3)
            {
                var slaveStatus = await master.RequestSalveAddressAsync();
                if (slaveStatus == null)
                {
                    retryCount++;
                    await Task.Delay(1000);
                    continue;
                }

                return slaveStatus;
            }

            return null;
        }
    }
}
