/*
 * Writes an SP710's parameters into a new Excel workbook through Office interop, and maps
 * colorimetry methods into the color records the parameter files use. The local Block writes a
 * title row and then one name/value row per item in columns 1 and 2, advancing a shared row
 * counter, so blocks follow one another without gaps. After all blocks are written, the columns
 * are fitted and the sheet is saved. The workbook is then closed and Excel quit whether or not the
 * save succeeded, and the result reports the save.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Excel;
using Modbus.Utility;
using torsaTix.Core;
using torsaTix.Model;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>Saves the SP710 parameters to PN_SN_MAC_Parameter.xlsx: one titled block of name/value rows per module.</summary>
        public bool ExcelSP710ParaSave(CsvSP710Para one)
        {
            // The path is kept in NativePathName and built from the product id, serial number and
            // MAC, beside the program.
            NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx");
            // Starts a hidden Excel instance, so Excel must be installed on the PC.
            var app = new Application { Visible = false };
            var mMissValue = System.Reflection.Missing.Value;
            var workbooks = app.Workbooks;
            // Passing Missing.Value creates a workbook from the default template.
            var workbook = workbooks.Add(mMissValue);
            Worksheet sheet = workbook.ActiveSheet;
            // Excel rows are 1-based. This counter is shared by every Block call.
            int row = 1;
            // For example, the system block with 10 items writes its title on row 1 and its items
            // on rows 2 to 11, so the PTSA title lands on row 12.
            void Block(string title, params (string Name, object Value)[] items)
            {
                app.Cells[row, 1] = title;
                // Only the title cell is coloured, which marks where each block begins.
                sheet.Range[sheet.Cells[row, 1], sheet.Cells[row, 1]].Cells.Interior.Color = Color.OragneYellow;
                row++;
                foreach (var (name, value) in items)
                {
                    app.Cells[row, 1] = name;
                    // Convert.ToString turns a null value into an empty string, so missing values
                    // leave the cell blank.
                    app.Cells[row, 2] = Convert.ToString(value);
                    row++;
                }
            }
            var p = one.Ptsa;
            var c = one.Cond;
            var t = one.Temp;
            var f = one.Flcn;
            var m = one.pHModule;
            Block("system", ("PN", one.PN), ("SN", one.SN), ("Mac", one.MAC), ("DevName", one.SysDeviceName), ("time", one.time),
                ("HardV", one.SysHardVersion), ("SoftV", one.SysSoftVersion), ("ScrTime", one.ScreenOffTime + "S"),
                ("PowTime", one.PowerOffTime + "S"), ("Flcn", one.FlcnEnable));
            Block("PTSA", ("Name", p.SName), ("Ratio", p.Ratio), ("f1", p.f1), ("t1", p.t1), ("t2", p.t2), ("Solution", p.Solution),
                ("CalResult", p.CalResult), ("CalInfo", p.PtsaCalInfo), ("MinRange", p.MinRange), ("MaxRange", p.MaxRange),
                ("ColorThreshold", p.ColorThreshold), ("TurbThreshold", p.TurbThreshold), ("S365SwitchGate", p.S365SwitchGate),
                ("cT365", p.cT365), ("cS365", p.cS365), ("cT420", p.cT420), ("cS420", p.cS420), ("t365Di", p.t365Di),
                ("s365Di", p.s365Di), ("t420Di", p.t420Di), ("s420Di", p.s420Di), ("t365d", p.t365d), ("s365d", p.s365d),
                ("t420d", p.t420d), ("s420d", p.s420d));
            Block("Conductivity", ("Rg0", c.Rg[0]), ("Rg1", c.Rg[1]), ("Rg2", c.Rg[2]), ("Rg3", c.Rg[3]), ("RX0", c.SampleRX[0]),
                ("RX1", c.SampleRX[1]), ("RX2", c.SampleRX[2]), ("RX3", c.SampleRX[3]), ("TempCp", c.TempCp), ("CondK", c.CondK),
                ("Intercept", c.Intercept), ("PowFactor", c.PowFactor), ("Rmeasure", c.Rmeasure), ("Form", c.Form),
                ("TdsFactor", c.TdsFactor), ("Solution", c.CondSolution), ("UserDefine", c.UserDefineCond));
            Block("Temperature", ("TempK", t.TempK), ("TempB", t.TempB), ("TempRx", t.TempRx), ("R0", t.R0), ("RtdA", t.RtdA),
                ("Unit", t.Unit), ("Factor", t.Factor));
            // Array values are joined with spaces into a single cell, so each name still takes one
            // row.
            Block("Fluorescein", ("Name", f.SName), ("Ratio", f.Ratio), ("Slope", string.Join(" ", f.Slope)), ("Offset", string.Join(" ", f.Offset)),
                ("cS470", string.Join(" ", f.cS470)), ("s470Di", string.Join(" ", f.s470Di)), ("ChangeLimit", string.Join(" ", f.ChangeLimit)));
            Block("pH/ORP", ("Serial", one.pH.SSerail), ("BondMac", one.pH.SBondMac), ("StableLimit", one.pH.StableLimitmV),
                ("ModulePN", one.pHModuleSys.ProductNumber), ("ModuleSN", one.pHModuleSys.SSerial), ("ModuleHardV", one.pHModuleSys.SHardVersion),
                ("ModuleSoftV", one.pHModuleSys.SSoftVersion), ("Battery", one.pHModuleBattery), ("pHGainAcid", m.pHGainAcid),
                ("pHInterceptAcid", m.pHInterceptAcid), ("pHGainBase", m.pHGainBase), ("pHInterceptBase", m.pHInterceptBase),
                ("orpSlope", m.orpSlope), ("orpSolution", m.orpSolution), ("pH4", m.pH4CalibVoltage), ("pH7", m.pH7CalibVoltage),
                ("pH10", m.pH10CalibVoltage), ("TempR0", m.TempR0), ("TempRtda", m.TempRtda), ("RunTime", m.RunTime));
            // This writes up to ColorNum blocks but never more than Color holds, and none when
            // Color is null. For example, ColorNum 5 with 3 entries writes Color 1 to Color 3.
            for (int i = 0; i < one.ColorNum && one.Color != null && i < one.Color.Length; i++)
            {
                var k = one.Color[i];
                Block("Color " + (i + 1), ("Name", k.SName), ("AdChannel", k.AdChannel), ("Slope", k.Slope), ("Intercept", k.Intercept),
                    ("DefSlope", k.DefSlope), ("DefIntercept", k.DefIntercept), ("Max", k.Max), ("UnitId", k.UnitId));
            }
            // Here row is one past the last row written, so the range covers every written cell in
            // both columns.
            sheet.Range[sheet.Cells[1, 1], sheet.Cells[row, 2]].EntireColumn.AutoFit();
            bool bSavedWasSuccess = true;
            try
            {
                // With alerts off, Excel does not prompt when the file already exists.
                app.DisplayAlerts = false;
                sheet.SaveAs(NativePathName, mMissValue, mMissValue, mMissValue,
                    mMissValue, mMissValue, XlSaveAsAccessMode.xlNoChange, mMissValue, mMissValue, mMissValue);
            }
            catch
            {
                bSavedWasSuccess = false;
            }
            // Closing with false discards changes instead of prompting to save them again.
            workbook.Close(false, mMissValue, mMissValue);
            workbooks.Close();
            app.Quit();
            return bSavedWasSuccess;
        }

        /// <summary>The first count SP600/SP505 colorimetry methods as the SP710 parameter files write them.</summary>
        protected static SP700ColorParameter[] CsvColors(SP600ColorMethod[] methods, int count)
        {
            // The methods array must hold at least count entries.
            var colors = new SP700ColorParameter[count];
            for (int i = 0; i < count; i++)
            {
                var m = methods[i];
                // Name is kept as its char array, and SName holds the same name converted to a
                // string.
                colors[i] = new SP700ColorParameter
                {
                    MethodId = m.MethodId, Name = m.Name, SName = ModbusUtility.ConvertCharToString(m.Name), AdChannel = m.AdChannel, Time = m.Time,
                    ZeroValue = m.ZeroValue, SampleValue = m.SampleValue, Max = m.Max, Slope = m.Slope, Intercept = m.Intercept,
                    DefSlope = m.DefSlope, DefIntercept = m.DefIntercept, Absb = m.Absb, UnitId = m.UnitId,
                };
            }
            return colors;
        }
    }
}
