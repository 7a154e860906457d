/*
 * Finds Bluetooth LE devices by their advertisements, lists a chosen device's GATT
 * characteristics, and runs request/reply exchanges over a write characteristic whose replies
 * arrive as notifications. A scan reports each address at most once per StartBleDeviceWatcher
 * call. The caller must call StartMatching, then FindService, then SetOpteron before
 * WriteReadAsync can be used. WriteReadAsync and OnValueChanged share the _received buffer and its
 * lock: the notification handler fills it, and the waiting read checks it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace torsaTix.PC
{
    /// <summary>
    /// The PC's own Bluetooth LE (WinRT): finds devices by their advertisements, finds a chosen device's GATT
    /// characteristics, and speaks through a write characteristic, the replies coming as notifications.
    /// </summary>
    public sealed class BleCore : IDisposable
    {
        /// <summary>
        /// Active scanning also asks devices for scan responses, so more advertisement data reaches
        /// Received.
        /// </summary>
        private readonly BluetoothLEAdvertisementWatcher _watcher = new BluetoothLEAdvertisementWatcher { ScanningMode = BluetoothLEScanningMode.Active };
        /// <summary>
        /// Addresses already reported since the last StartBleDeviceWatcher. The lock is needed
        /// because Received can fire on several threads.
        /// </summary>
        private readonly HashSet<ulong> _found = new HashSet<ulong>();
        /// <summary>
        /// Notified bytes since the last WriteReadAsync. It is also the monitor that the reader
        /// waits on.
        /// </summary>
        private readonly List<byte> _received = new List<byte>();
        private BluetoothLEDevice _device;
        private GattCharacteristic _write;
        private GattCharacteristic _notify;

        public BleCore()
        {
            // Subscribed once here, so repeated Start/Stop cycles reuse the same handler without
            // doubling it.
            _watcher.Received += OnAdvertisementReceived;
        }

        public event Action<BluetoothLEDevice, BluetoothLEAdvertisementReceivedEventArgs> DeviceWatcherChanged;

        public event Action<GattCharacteristic> CharacteristicAdded;

        public event Action<int> CharacteristicFinish;

        public string CurrentDeviceAdName { get; set; }

        /// <summary>Time a whole reply may take, in ms.</summary>
        public int Readtimeout { get; set; } = 1000;

        /// <summary>Reports each advertising device once, for timeout ms.</summary>
        public void StartBleDeviceWatcher(int timeout)
        {
            _found.Clear();
            _watcher.Start();
            // A second start before this delay ends is still stopped when the first delay runs
            // out.
            _ = Task.Delay(timeout).ContinueWith(t => StopBleDeviceWatcher());
        }

        public void StopBleDeviceWatcher()
        {
            _watcher.Stop();
        }

        public void StartMatching(BluetoothLEDevice device)
        {
            _device = device;
        }

        /// <summary>Reports each characteristic of the device's services, then how many there were.</summary>
        public async Task FindService()
        {
            int count = 0;
            // Uncached reads the services from the device itself, not from what Windows kept.
            var services = await _device.GetGattServicesAsync(BluetoothCacheMode.Uncached);
            foreach (var service in services.Services)
            {
                var characteristics = await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached);
                foreach (var characteristic in characteristics.Characteristics)
                {
                    CharacteristicAdded?.Invoke(characteristic);
                    count++;
                }
            }

            // This fires only after every service has been enumerated, so the count is the total.
            // It is 0 when there are none.
            CharacteristicFinish?.Invoke(count);
        }

        /// <summary>Speaks through write; the replies come from notify (from write when there is no notify).</summary>
        public async Task SetOpteron(GattCharacteristic write, GattCharacteristic notify)
        {
            // The old subscription is removed first, so a repeated SetOpteron does not add each
            // reply twice.
            if (_notify != null)
            {
                _notify.ValueChanged -= OnValueChanged;
            }

            _write = write;
            _notify = notify ?? write;
            _notify.ValueChanged += OnValueChanged;
            // Turns on notifications through the client configuration descriptor. Until this
            // succeeds, OnValueChanged receives nothing.
            await _notify.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
        }

        /// <summary>Writes buffer and gives the first responseLength bytes that come within Readtimeout, or null when fewer came.</summary>
        public async Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength)
        {
            // Clearing before the write keeps leftover bytes from an earlier reply out of this
            // one.
            lock (_received)
            {
                _received.Clear();
            }

            await _write.WriteValueAsync(buffer.AsBuffer());
            return await Task.Run(() =>
            {
                // For example, with Readtimeout 1000 the wait ends 1000 ms after this point, or
                // sooner once responseLength bytes are buffered.
                long deadline = Environment.TickCount64 + Readtimeout;
                lock (_received)
                {
                    // A notification may carry only part of a reply. Each PulseAll therefore wakes
                    // the loop to recheck the count until enough bytes arrive or the deadline
                    // passes.
                    while (_received.Count < responseLength && deadline > Environment.TickCount64)
                    {
                        // Wait releases the lock, which lets OnValueChanged append while this
                        // thread sleeps.
                        Monitor.Wait(_received, (int)(deadline - Environment.TickCount64));
                    }

                    // Surplus bytes are dropped. For example, 10 bytes received with
                    // responseLength 8 returns the first 8.
                    return _received.Count >= responseLength ? _received.GetRange(0, responseLength).ToArray() : null;
                }
            });
        }

        /// <summary>The connected device's address as XX:XX:XX:XX:XX:XX.</summary>
        public string GetCurrentDeviceMacAddr()
        {
            // The 48-bit address sits in a ulong. Reversing the bytes puts the most significant
            // byte first, and skipping 2 bytes drops the unused top bytes. For example,
            // 0x0000AABBCCDDEEFF becomes "AA:BB:CC:DD:EE:FF".
            byte[] address = BitConverter.GetBytes(_device.BluetoothAddress);
            Array.Reverse(address);
            return BitConverter.ToString(address, 2, 6).Replace('-', ':');
        }

        public void Dispose()
        {
            _watcher.Stop();
            if (_notify != null)
            {
                _notify.ValueChanged -= OnValueChanged;
            }

            _device?.Dispose();
        }

        private async void OnAdvertisementReceived(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            lock (_found)
            {
                // Add returns false for an address seen before, so each device is reported only
                // once per scan.
                if (!_found.Add(args.BluetoothAddress))
                {
                    return;
                }
            }

            // When this returns null, the address stays in _found, so that device is not retried
            // until the next scan starts.
            var device = await BluetoothLEDevice.FromBluetoothAddressAsync(args.BluetoothAddress);
            if (device != null)
            {
                DeviceWatcherChanged?.Invoke(device, args);
            }
        }

        private void OnValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            lock (_received)
            {
                _received.AddRange(args.CharacteristicValue.ToArray());
                // Wakes any WriteReadAsync that is waiting, so it can recheck the byte count.
                Monitor.PulseAll(_received);
            }
        }
    }
}
