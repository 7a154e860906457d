/*
 * Maps the probes' registers onto typed calls over the inherited RTU master: each getter reads a
 * fixed register span and converts it, and each setter writes one register or a span. Getters give
 * null when the transaction fails, and setters give false. Calibration takes two steps: write a
 * command code to CommandRegister, then read CalResultRegister for the outcome. Float readings
 * take two registers each, so ReadFloats asks for twice as many registers as values.
 */
using System.Threading.Tasks;
using Modbus.Utility;

namespace torsaTix.Modbus
{
    /// <summary>Master of the ST-590 and CR-200 probes: identity, poly and PTSA channels, calibrations.</summary>
    public class ProbeModbusMaster : ModbusRtuMaster
    {
        /// <summary>
        /// The identity spans follow from the gaps between starts: part number 2 registers, serial
        /// 8, hardware version 4, software version 4.
        /// </summary>
        public const ushort PNRegister = 41005;
        public const ushort SerialRegister = 41014;
        public const ushort HardVerRegister = 41022;
        public const ushort SoftVerRegister = 41026;

        // Poly channel: max value, value, current, parameters (4 LED currents, then DI and dark values), slope, solution.
        public const ushort PolyMaxValueRegister = 42000;
        /// <summary>
        /// Value and current sit two registers apart because each is one float; the max value is a
        /// single word, read as it is.
        /// </summary>
        public const ushort PolyValueRegister = 42002;
        public const ushort PolyCurrentRegister = 42004;
        /// <summary>
        /// ST590GetParas reads all 12 registers, while ST590SetParas writes only as many as the
        /// array it gets, from the same start.
        /// </summary>
        public const ushort PolyParasStart = 42010;
        public const ushort PolyParasLength = 12;
        public const ushort PolySlopeStart = 42030;
        public const ushort PolySolutionRegister = 42040;

        // PTSA channel: max value, value, current, parameters (dark then DI values), LED currents, slope (f1, k, b), solution.
        public const ushort PtsaMaxValueRegister = 43000;
        public const ushort PtsaValueRegister = 43002;
        public const ushort PtsaCurrentRegister = 43004;
        public const ushort PtsaParasStart = 43010;
        public const ushort PtsaParasLength = 8;
        public const ushort PtsaLedCurrentsStart = 43020;
        public const ushort PtsaSlopeStart = 43030;
        public const ushort PtsaSolutionRegister = 43040;

        /// <summary>
        /// Calibration commands go to CommandRegister as the codes below; CalResultRegister then
        /// holds CalSuccess or an error code.
        /// </summary>
        public const ushort CommandRegister = 44000;
        public const ushort CalResultRegister = 44001;
        public const ushort CmdPolyCalDI = 1;
        public const ushort CmdPolyCalSlope = 2;
        public const ushort CmdPtsaCalDI = 3;
        public const ushort CmdPtsaCalSlope = 4;
        public const ushort CalSuccess = 1;

        // Corrosion probes' readings: general corrosion rate, localized (pitting) rate, temperature.
        public const ushort CorrosionReadingsStart = 46000;
        public const int CorrosionReadingsCount = 3;

        public ProbeModbusMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public async Task<uint[]> ST590GetPN()
        {
            // The part number is one 32-bit value over two registers, handed back as a one-element
            // array, or null when the read fails.
            var r = await ReadHoldingRegistersAsync(PNRegister, 2);
            return r == null ? null : new[] { ModbusUtility.GetUInt32(r, 0) };
        }

        public Task<string> ST590GetSN() => ReadText(SerialRegister, 8);

        public Task<bool> ST590SetSN(string serial) => SetSerialNum(serial);

        /// <summary>
        /// ST590SetSN forwards here; the serial goes out as 8 registers at SerialRegister, the span
        /// ST590GetSN reads.
        /// </summary>
        public Task<bool> SetSerialNum(string serial) => WriteMultipleRegistersAsync(SerialRegister, Text(serial, 8));

        public Task<string> ST590GetHardVer() => ReadText(HardVerRegister, 4);

        public Task<bool> ST590SetHardVer(string version) => WriteMultipleRegistersAsync(HardVerRegister, Text(version, 4));

        public Task<string> ST590GetSoftVer() => ReadText(SoftVerRegister, 4);

        public Task<ushort[]> ST590GetMaxValue() => ReadHoldingRegistersAsync(PolyMaxValueRegister, 1);

        public Task<bool> ST590SetMaxValue(ushort value) => WriteSingleRegisterAsync(PolyMaxValueRegister, value);

        public Task<float[]> ST590GetValue() => ReadFloats(PolyValueRegister, 1);

        public Task<float[]> ST590GetCurrentmA() => ReadFloats(PolyCurrentRegister, 1);

        public Task<ushort[]> ST590GetParas() => ReadHoldingRegistersAsync(PolyParasStart, PolyParasLength);

        /// <summary>Writes the four LED currents that open the poly parameters.</summary>
        public Task<bool> ST590SetParas(ushort[] currents) => WriteMultipleRegistersAsync(PolyParasStart, currents);

        public Task<float[]> ST590GetSlopeParas() => ReadFloats(PolySlopeStart, 4);

        /// <summary>
        /// The slope is read back as four floats over eight registers from the same start.
        /// </summary>
        public Task<bool> ST590SetSlopeParas(float[] values) => WriteMultipleRegistersAsync(PolySlopeStart, Float(values));

        public Task<bool> ST590SetCalSolution(ushort solution) => WriteSingleRegisterAsync(PolySolutionRegister, solution);

        /// <summary>
        /// Starts a DI calibration of the poly channel; its outcome is read afterwards with
        /// ST590GetCalResult.
        /// </summary>
        public Task<bool> ST590CalibrateDI() => WriteSingleRegisterAsync(CommandRegister, CmdPolyCalDI);

        public Task<bool> ST590CalibrateSlope() => WriteSingleRegisterAsync(CommandRegister, CmdPolyCalSlope);

        /// <summary>"success", or what went wrong with the last calibration.</summary>
        public async Task<string> ST590GetCalResult()
        {
            var r = await ReadHoldingRegistersAsync(CalResultRegister, 1);
            // A read of 1 gives "success", a read of 3 gives "Calibration failed, code 3", and a
            // failed read gives the read-failure text, so callers must compare strings.
            return r == null ? "Read calibration result failed!" : r[0] == CalSuccess ? "success" : "Calibration failed, code " + r[0];
        }

        public Task<ushort[]> ST590PTSAGetMaxValue() => ReadHoldingRegistersAsync(PtsaMaxValueRegister, 1);

        public Task<bool> ST590PTSASetMaxValue(ushort value) => WriteSingleRegisterAsync(PtsaMaxValueRegister, value);

        public Task<float[]> ST590PTSAGetValue() => ReadFloats(PtsaValueRegister, 1);

        public Task<float[]> ST590PTSAGetmACurrent() => ReadFloats(PtsaCurrentRegister, 1);

        public Task<ushort[]> ST590PTSAGetParas() => ReadHoldingRegistersAsync(PtsaParasStart, PtsaParasLength);

        /// <summary>
        /// The PTSA LED currents take four registers from PtsaLedCurrentsStart, after the channel's
        /// 8 parameter registers.
        /// </summary>
        public Task<ushort[]> ST590PTSAGetLedCurrents() => ReadHoldingRegistersAsync(PtsaLedCurrentsStart, 4);

        public Task<bool> ST590PTSASetLedCurrents(ushort[] currents) => WriteMultipleRegistersAsync(PtsaLedCurrentsStart, currents);

        /// <summary>
        /// Three floats over six registers, one for each of the slope's three terms.
        /// </summary>
        public Task<float[]> ST590PTSAGetSlopeParas() => ReadFloats(PtsaSlopeStart, 3);

        public Task<bool> ST590PTSASetSlopeParas(float[] values) => WriteMultipleRegistersAsync(PtsaSlopeStart, Float(values));

        public Task<bool> ST590PTSASetCalSolution(ushort solution) => WriteSingleRegisterAsync(PtsaSolutionRegister, solution);

        public Task<bool> ST590PtsaCalDI() => WriteSingleRegisterAsync(CommandRegister, CmdPtsaCalDI);

        public Task<bool> ST590PtsaCalSlope() => WriteSingleRegisterAsync(CommandRegister, CmdPtsaCalSlope);

        public Task<float[]> ReadCorrosionReadings() => ReadFloats(CorrosionReadingsStart, CorrosionReadingsCount);

        private async Task<string> ReadText(ushort start, ushort count)
        {
            var r = await ReadHoldingRegistersAsync(start, count);
            // A failed read gives null; otherwise the count registers are turned into one string
            // by ModbusUtility.GetString.
            return r == null ? null : ModbusUtility.GetString(r, 0, count);
        }

        private async Task<float[]> ReadFloats(ushort start, int count)
        {
            // Example: count 3 reads 6 registers and takes the values from offsets 0, 2 and 4; any
            // failure gives null rather than a partial array.
            var r = await ReadHoldingRegistersAsync(start, (ushort)(2 * count));
            if (r == null)
            {
                return null;
            }
            var values = new float[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = F(r, 2 * i);
            }
            return values;
        }
    }
}
