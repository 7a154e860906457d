/*
 * Adds the PTSA slope and t1 writes, the PTSA shield check and the conductivity resistor
 * calibration to the SP395 factory tab, and each step appends its outcome to Message. The two
 * writes copy a calculated value into the current PTSA parameter and then write the PTSA
 * parameters. Both refuse to run until every PTSA DI reading is nonzero.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The SP395 tab's steps its commands name beyond the first commit's file.</summary>
    public partial class SP395FactoryViewModel
    {
        /// <summary>Device name written with the product number.</summary>
        public string DeviceName { get; set; }

        public async Task<bool> PtsaCalWriteSlope()
        {
            if (!this.DiMeasured())
                return false;
            // The calculated slope replaces the current one before the parameters are written.
            this.PtsaSlope = this.PtsaCalSlope;
            bool rc = await this.SetPtsaParametersNew();
            this.Message += Environment.NewLine + (rc ? "Write slope success!" : "Write slope failed!");
            return rc;
        }

        public async Task<bool> PtsaCalWriteT1()
        {
            if (!this.DiMeasured())
                return false;
            // The calculated t1 replaces the current one before the parameters are written.
            this.PtsaT1 = this.PtsaCalT1;
            bool rc = await this.SetPtsaParametersNew();
            this.Message += Environment.NewLine + (rc ? "Write t1 success!" : "Write t1 failed!");
            return rc;
        }

        /// <summary>As the calculations: nothing is written before the PTSA DI has been measured.</summary>
        private bool DiMeasured()
        {
            // IndexOf returns -1 only when no reading is zero. For example, {1200, 0, 800} finds
            // index 1 and reports an error.
            if (Array.IndexOf(this.PtsaCalDIAD, (ushort)0) < 0)
                return true;
            this.Message += Environment.NewLine + "Error! Please measure ptsa DI!";
            return false;
        }

        public async Task PtsaShieldCheck()
        {
            ushort[] rData = await this._sfcMaster.PtsaShieldCheck();
            // A null reply means no answer came in time. A first register of 0 means the check
            // passed, and any other value is shown as the error code.
            this.Message += Environment.NewLine + (rData == null ? "PTSA shield check failed! Time out!" :
                rData[0] == 0 ? "PTSA shield check passed!" : "PTSA shield check failed! Code: " + rData[0]);
        }

        public async Task ConductivityCalResistorNew()
        {
            ushort[] rData = await this._sfcMaster.CondCalResistor(this.CondRList);
            if (rData == null || rData[0] != 0)
            {
                this.Message += Environment.NewLine + "Calibrate resistor failed!";
                return;
            }
            // The resistance is a float built from two registers, with rData[2] as the high word
            // and rData[1] as the low word.
            this.Message += Environment.NewLine + "Calibrate resistor success! R = " + ModbusUtility.GetSingle(rData[2], rData[1]);
            // Rereads the conductivity parameters so the tab shows the values the calibration
            // stored.
            await this.GetCondParametersNew();
        }
    }
}
