/*
 * Plain data holder for one colorimetry method: its identity, up to four formula strings with
 * float coefficients, six LED and photodiode channel slots, zero and sample photodiode readings,
 * absorbances, and the slope and intercept of its calibration line. The class has no logic, so
 * every rule linking these values is kept by the code that fills and reads them.
 */
using System;
using System.IO.Ports;
using System.IO.Compression;
using MvvmCross.ViewModels;
using System.Reactive.Linq;
using MvvmCross.Plugin.Messenger;
using ReactiveUI.Legacy;
using Acr.UserDialogs;

namespace torsaTix.PC.ViewModels
{
    public class SP200ColorMethodList
    {
        /// <summary>
        /// A public field rather than a property; nothing in the class ties it to how many of the
        /// six LedNum or PdCh slots are used.
        /// </summary>
        public ushort LedChannelCount;
        public ushort Index { get; set; }
        public ushort methodId { get; set; }
        public string sName { get; set; }

        /// <summary>
        /// Form_Count is not checked against form1 to form4, and the class does not check FormIndex
        /// against any range.
        /// </summary>
        public ushort Form_Count { get; set; }
        public ushort FormIndex { get; set; }
        public string form1 { get; set; }
        public string form2 { get; set; }
        public string form3 { get; set; }
        public string form4 { get; set; }
        /// <summary>
        /// formcoefficient1 to formcoefficient4 are stored apart from form1 to form4; only the
        /// shared suffix pairs them.
        /// </summary>
        public float formcoefficient1 { get; set; }
        public float formcoefficient2 { get; set; }
        public float formcoefficient3 { get; set; }
        public float formcoefficient4 { get; set; }

        /// <summary>
        /// LedNum, PdCh, zeroPdValue, samplePdValue and absb each have six numbered slots, while
        /// timeCount has only three, so a per-channel loop cannot index timeCount the same way.
        /// </summary>
        public ushort LedNum1 { get; set; }
        public ushort LedNum2 { get; set; }
        public ushort LedNum3 { get; set; }
        public ushort LedNum4 { get; set; }
        public ushort LedNum5 { get; set; }
        public ushort LedNum6 { get; set; }
        public ushort PdCh1 { get; set; }
        public ushort PdCh2 { get; set; }
        public ushort PdCh3 { get; set; }
        public ushort PdCh4 { get; set; }
        public ushort PdCh5 { get; set; }
        public ushort PdCh6 { get; set; }
        public ushort timeCount1 { get; set; }
        public ushort timeCount2 { get; set; }
        public ushort timeCount3 { get; set; }
        public ushort zeroPdValue1 { get; set; }
        public ushort zeroPdValue2 { get; set; }
        public ushort zeroPdValue3 { get; set; }
        public ushort zeroPdValue4 { get; set; }
        public ushort zeroPdValue5 { get; set; }
        public ushort zeroPdValue6 { get; set; }

        public ushort samplePdValue1 { get; set; }
        public ushort samplePdValue2 { get; set; }
        public ushort samplePdValue3 { get; set; }
        public ushort samplePdValue4 { get; set; }
        public ushort samplePdValue5 { get; set; }
        public ushort samplePdValue6 { get; set; }


        public float max { get; set; }

        public float slope { get; set; }

        public float intercept { get; set; }

        /// <summary>
        /// defSlope and defIntercept are held beside slope and intercept; nothing here copies one
        /// pair into the other.
        /// </summary>
        public float defSlope { get; set; }
        public float defIntercept { get; set; }
        public float absb1 { get; set; }
        public float absb2 { get; set; }
        public float absb3 { get; set; }
        public float absb4 { get; set; }
        public float absb5 { get; set; }
        public float absb6 { get; set; }

        public float currentabsb { get; set; }
        public float sampleConcAbsbHigh { get; set; }
        public float sampleConcAbsbLow { get; set; }
        public float AbsbHigh { get; set; }
        public float AbsbLow { get; set; }


        public float absbresult { get; set; }
        public ushort UnitIndex { get; set; }
    }

}
