using System.Threading.Tasks;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP910OIL and the SP910EXEM (DR1300-FL): the SP910 system map, plus the 24 mm and 16 mm oil-in-water
    /// curves with their shared parameters, and the EXEM/DR1300 curve table, measurements and Garlavia PN.
    /// </summary>
    public class SP910OILModbusRtuMaster : SP910ModbusRtuMaster
    {
        public const ushort Curve24mmBase = 54000;            // SP910OIL_T_OiwPara.CurveNum curves of OiwCurveLength
        public const ushort Curve16mmBase = 54400;
        public const ushort OiwCurveLength = 35;              // name (8), set points (3), raw (12), 4 LEDs (3 each)
        public const ushort Pub24mmStart = 54800;             // 5 floats
        public const ushort Pub16mmStart = 54820;
        public const ushort ExemCurveNumRegister = 55000;
        public const ushort ExemCurveBase = 55001;            // EXEM or DR1300 curves of ExemCurveLength
        public const ushort ExemCurveLength = 30;
        public const ushort GarlaviaPNStart = 55900;
        public const int GarlaviaPNLen = 16;
        public const ushort CmdOilZero24mm = 60, CmdOilZero16mm = 61, CmdOilRead24mm = 62, CmdOilRead16mm = 63,
            CmdOilCurve24mm = 70, CmdOilCurve16mm = 71, CmdExemZero = 72, CmdExemRead = 73; // clear of the SP700 pH codes

        public SP910OILModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        // ---- oil in water (is24mm: the 24 mm cell, else the 16 mm one) ----
        public Task<SP910OIL_T_OiwCurve> GetOneCurve(bool is24mm, int index) =>
            Read((ushort)((is24mm ? Curve24mmBase : Curve16mmBase) + index * OiwCurveLength), OiwCurveLength, r => new SP910OIL_T_OiwCurve
            {
                Name = r.C(16), SetPoint = r.Us(3), Raw = r.Us(12), LEDT365 = Led(r), LEDS365 = Led(r), LEDT470 = Led(r), LEDS470 = Led(r),
            });

        public Task<bool> SetOneCurve(bool is24mm, int index, SP910OIL_T_OiwCurve c) =>
            Write((ushort)((is24mm ? Curve24mmBase : Curve16mmBase) + index * OiwCurveLength), Led(Led(Led(Led(
                new Writer().C(c.Name, 16).Us(c.SetPoint, 3).Us(c.Raw, 12), c.LEDT365), c.LEDS365), c.LEDT470), c.LEDS470));

        public Task<SP910OIL_T_PubPara> GetPubPara(bool is24mm) => Read(is24mm ? Pub24mmStart : Pub16mmStart, 10, r => new SP910OIL_T_PubPara
        {
            MaxS365 = r.F(), MaxS470 = r.F(), Absb365Switch = r.F(), Absb470Switch = r.F(), MaxAbsb365 = r.F(),
        });

        public async Task<string> SetPubPara(bool is24mm, SP910OIL_T_PubPara p) => await Write(is24mm ? Pub24mmStart : Pub16mmStart,
            new Writer().F(p.MaxS365).F(p.MaxS470).F(p.Absb365Switch).F(p.Absb470Switch).F(p.MaxAbsb365)) ? "success" : "failed";

        /// <summary>Selects the curve the next zero and measure of the cell use.</summary>
        public async Task<bool> SetCurCurveIndex(bool is24mm, ushort index) =>
            await WriteSingleRegisterAsync(SelectRegister, index) && await CommandAsync(is24mm ? CmdOilCurve24mm : CmdOilCurve16mm);

        /// <summary>Zero ADs of t365, s365, t420, s420 at the low, then the high gain.</summary>
        public Task<ushort[]> GetCurveZero(bool is24mm) => CommandResultAsync(is24mm ? CmdOilZero24mm : CmdOilZero16mm, 8);

        /// <summary>Status, ADs of t365, s365, t420, s420, then the value (float).</summary>
        public Task<ushort[]> GetCurveMeasureValue(bool is24mm) => CommandResultAsync(is24mm ? CmdOilRead24mm : CmdOilRead16mm, 7);

        private static SP910OIL_T_Led Led(Reader r) => new SP910OIL_T_Led { LedNum = r.B(), LedToPDNum = r.B(), Current = r.U() };

        private static Writer Led(Writer w, SP910OIL_T_Led led) => w.U(led.LedNum).U(led.LedToPDNum).U(led.Current);

        // ---- EXEM / DR1300 ----
        public Task<ushort[]> SP910EXEM_GetCurveNum() => ReadHoldingRegistersAsync(ExemCurveNumRegister, 1);

        public Task<SP910EXEM_Curve> SP910EXEM_GetOneCurve(int index) => Read(ExemCurve(index), 21, r => new SP910EXEM_Curve
        {
            Name = r.C(16), Slope = r.F(), Intercept = r.F(), LED = Led(r), ADZero = r.U(), ADRead = r.U(), Solution = r.F(),
            ADBlank = r.U(), ADSlope = r.U(),
        });

        public Task<bool> SP910EXEM_SetOneCurve(int index, SP910EXEM_Curve c) => Write(ExemCurve(index), Led(new Writer().C(c.Name, 16)
            .F(c.Slope).F(c.Intercept), c.LED).U(c.ADZero).U(c.ADRead).F(c.Solution).U(c.ADBlank).U(c.ADSlope));

        public Task<SP910DR1300_Curve> SP910DR1300_GetOneCurve(int index) => Read(ExemCurve(index), 27, r => new SP910DR1300_Curve
        {
            Name = r.C(16), Slope = r.F(), Intercept = r.F(), LED = Led(r), Min = r.U(), ADRead = r.U(), CalAD0 = r.U(), CalSo1 = r.F(),
            CalAD1 = r.U(), CalSo2 = r.F(), CalAD2 = r.U(), Time = r.U(), CheckDIAD = r.U(), Max = r.U(),
        });

        public Task<bool> SP910DR1300_SetOneCurve(int index, SP910DR1300_Curve c) => Write(ExemCurve(index), Led(new Writer().C(c.Name, 16)
            .F(c.Slope).F(c.Intercept), c.LED).U(c.Min).U(c.ADRead).U(c.CalAD0).F(c.CalSo1).U(c.CalAD1).F(c.CalSo2).U(c.CalAD2)
            .U(c.Time).U(c.CheckDIAD).U(c.Max));

        /// <summary>Dark and zero AD of the curve.</summary>
        public Task<ushort[]> SP910EXEM_MeasureZero(int index) => SelectResult(CmdExemZero, index, 2);

        /// <summary>Dark and sample AD of the curve.</summary>
        public Task<ushort[]> SP910EXEM_MeasureRead(int index) => SelectResult(CmdExemRead, index, 2);

        public int SP910EXEM_GetGarlaviaPNLen() => GarlaviaPNLen;

        public Task<char[]> SP910EXEM_GetGarlaviaPN() => Read(GarlaviaPNStart, GarlaviaPNLen / 2, r => r.C(GarlaviaPNLen));

        public Task<bool> SP910EXEM_SetGarlaviaPN(char[] pn) => Write(GarlaviaPNStart, new Writer().C(pn, GarlaviaPNLen));

        private static ushort ExemCurve(int index) => (ushort)(ExemCurveBase + index * ExemCurveLength);
    }
}
