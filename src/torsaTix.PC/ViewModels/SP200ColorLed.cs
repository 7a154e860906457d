/*
 * Maps colorimeter LED channel numbers to wavelength strings and back, and holds one LED's
 * settings as plain properties. WavelenToLedChannel calls ColorimetryLedNumToWaveLen for each
 * channel, so the switch is the only mapping to edit.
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
    public class SP200ColorLed
    {
        /// <summary>
        /// Same seven wavelengths the switch returns, in channel order 1, 2, 5, 6, 7, 8, 9.
        /// </summary>
        public static ReactiveList<string> LedList { get; set; } = new ReactiveList<string>() { "560", "570", "455", "525", "365", "630", "420"  };

        public ushort Index { get; set; }
        public ushort LedNum { get; set; }
        public string LedWave { get; set; }
        public ushort PdNum { get; set; }
        public ushort LedCurrent { get; set; }
        public ushort AdMin { get; set; }
        public ushort AdMax { get; set; }
        public ushort pd_dark { get; set; }
        public ushort pd_ad { get; set; }

        public ushort[] Rsv = new ushort[9];

        // 파장폭 변환 
        public static string ColorimetryLedNumToWaveLen(ushort num)
        {
            switch (num)
            {
                case 1: return "560";
                case 2: return "570";
                case 5: return "455";
                case 6: return "525";
                case 7: return "365";
                case 8: return "630";
                case 9: return "420";

                // Channels 0, 3 and 4, and any above 9, have no wavelength.
                default: return "";
            }
        }
        public static ushort WavelenToLedChannel(string wave)
        {
            // Scans channels 0 to 9 and returns the first match, e.g. "525" matches at i = 6.
            for (ushort i =0; i <=9 ; i++)
            {
                if (ColorimetryLedNumToWaveLen(i) == wave)
                {
                    return i;
                }
            }
            // An unknown wavelength such as "999" also yields 1, the same as "560", so a miss
            // can't be told from channel 1.
            return 1;
        }
    }


}
