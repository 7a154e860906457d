/*
 * Binds an instrument to one ModbusStreamAdapter and builds the master that fits its product.
 * Subclasses supply Name, Address and Guid. CreateModbusRtuMaster picks the master class from
 * system.ProductId, sets its system parameters, slave mode and name, and stores it in
 * ModbusRtuMaster. ShareLink makes a second device object on the same adapter so that another
 * slave can have its own master. DisconnectAsyc can close that shared adapter.
 */
using System;
using System.Threading.Tasks;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// An instrument reached through one link (StreamResource), and the master made for its product.
    /// </summary>
    public abstract class ModbusRtuDevice
    {
        protected ModbusRtuDevice(ModbusStreamAdapter streamResource)
        {
            StreamResource = streamResource;
        }

        public abstract string Name { get; }

        public abstract string Address { get; }

        public abstract Guid Guid { get; }

        public ModbusStreamAdapter StreamResource { get; }

        /// <summary>Master made by CreateModbusRtuMaster.</summary>
        public ModbusRtuMaster ModbusRtuMaster { get; private set; }

        /// <summary>Another instrument on this device's link: the same StreamResource, with a master of its own.</summary>
        public ModbusRtuDevice ShareLink()
        {
            // MemberwiseClone makes a shallow copy. The clone shares the StreamResource reference
            // and starts with the original's ModbusRtuMaster. Calling CreateModbusRtuMaster on the
            // clone replaces only the clone's master.
            return (ModbusRtuDevice)MemberwiseClone();
        }

        /// <summary>
        /// The master comes in as a parameter instead of being taken from ModbusRtuMaster, so this
        /// works before CreateModbusRtuMaster has run.
        /// </summary>
        public virtual async Task<SlaveStatus> RequestSalveAddressAsync(ModbusRtuMaster master)
        {
            return await master.RequestSalveAddressAsync();
        }

        /// <summary>
        /// Makes the master of the product's family; a family whose master is not written yet gets the base master.
        /// </summary>
        public ModbusRtuMaster CreateModbusRtuMaster(byte address, SystemParam system, SlaveMode mode, string name)
        {
            ModbusRtuMaster master;
            // Cases are matched in order. An id given as a constant label above a when-guard takes
            // that earlier branch even if the guard would also match it. An id that matches no
            // case goes to default.
            switch (system.ProductId)
            {
                case ProductId.SP380:
                case ProductId.SP380P:
                case ProductId.SP710PP:
                    master = new SP380ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.SP910:
                case ProductId.SP910CT:
                case ProductId.SP910HAOSHI:
                case ProductId.SP910CREST:
                case ProductId.SP910US:
                case ProductId.SP308:
                    // Only the SP910 and SP700 branches pass the device's Address to the master as
                    // macAddress.
                    master = new SP910ModbusRtuMaster(address, StreamResource) { macAddress = Address };
                    break;
                case ProductId.BTA100:
                    master = new BTA100ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.BTAX00:
                    master = new BTAX00ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.BTA400:
                case ProductId.BTA400C:
                    master = new BTAXXXModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.MA_BLE_2:
                case ProductId.PPP4:
                case ProductId.MA_WB:
                    master = new MaBle2ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.UC50:
                    master = new UC50ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.ST590:
                case ProductId.CR200:
                case ProductId.CR300:
                case ProductId.ST500:
                case ProductId.ST510:
                    master = new ProbeModbusMaster(address, StreamResource);
                    break;
                case ProductId.PH_ORP:
                case ProductId.PH_ORP_2:
                case ProductId.PH_ORP_3:
                    master = new pH_ORP_ModbusBleMaster(address, StreamResource);
                    break;
                case ProductId.SP710P:
                case ProductId.SP200:
                case ProductId.SP210:
                case ProductId id when id.IsSP700() || id.IsSP700B():
                    master = new SP700ModbusRtuMaster(address, StreamResource) { macAddress = Address };
                    break;
                // These three ids get the same SP700 master, with macAddress set, as the branch
                // above.
                case ProductId.SP600:
                case ProductId.SP505:
                case ProductId.HM1700:
                    master = new SP700ModbusRtuMaster(address, StreamResource) { macAddress = Address };
                    break;
                case ProductId.SP395:
                case ProductId.SP395T:
                case ProductId.SP395N:
                    master = new SP395ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.SP400:
                case ProductId.SP400NCA:
                    master = new SP400ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.SP360:
                    master = new SP360ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.SP800:
                case ProductId.SP1900:
                    master = new SP800ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.SP910OIL:
                case ProductId.DR1300_FL:
                    master = new SP910OILModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId id when id.IsSp350() || id.IsSp355():
                    master = new SP350ModbusRtuMaster(address, StreamResource);
                    break;
                case ProductId.EM400:
                case ProductId.EM401:
                    master = new EM400ModbusRtuMaster(address, StreamResource);
                    break;
                // IsLevelSensor is checked last before default, so a level-sensor id that also
                // fits an earlier case gets that earlier master.
                case ProductId id when id.IsLevelSensor():
                    master = new LevelModbusBleMaster(address, StreamResource);
                    break;
                // Any other product still gets a master that offers the shared base calls:
                // registers, data log, firmware and settings.
                default:
                    master = new ModbusRtuMaster(address, StreamResource);
                    break;
            }

            // These are set after construction, the same way in every branch, so no subclass
            // constructor can read them yet.
            master.SystemParam = system;
            master.SlaveMode = mode;
            master.Name = name;
            // Each call replaces the stored master, so ModbusRtuMaster holds the last master
            // created for this object.
            ModbusRtuMaster = master;
            return master;
        }

        /// <summary>Waits delay ms, then closes the link when closeStream is set.</summary>
        public virtual async Task DisconnectAsyc(int delay, bool closeStream)
        {
            // The delay runs even when closeStream is false. Task.Delay treats -1 as an infinite
            // wait and throws on any other negative value.
            await Task.Delay(delay);
            if (closeStream)
            {
                // Closing the shared adapter also cuts off every device made from this one by
                // ShareLink.
                StreamResource.Close();
            }
        }
    }
}
