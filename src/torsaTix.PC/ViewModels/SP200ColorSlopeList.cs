/*
 * Holds one stored slope and intercept pair, numbered by Index, as plain properties.
 */
using System;
using System.IO.Ports;
using System.IO.Compression;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Reactive.Linq;
using MvvmCross.Plugin.Messenger;
using ReactiveUI.Legacy;
using Acr.UserDialogs;

namespace torsaTix.PC.ViewModels
{
    public class SP200ColorSlopeList
    {
        public ushort Index { get; set; }
        /// <summary>
        /// Float values with no range check here.
        /// </summary>
        public float slope { get; set; }

        public float intercept { get; set; }


    }

}
