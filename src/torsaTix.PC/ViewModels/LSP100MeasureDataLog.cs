/*
 * Holds one level-sensor log entry, created empty or copied from another entry under a new index.
 */
using MvvmCross.ViewModels;
using ReactiveUI;
using System;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// 레벨센서 측정로그 정보
    /// </summary>
    public class LSP100MeasureDataLog
    {

        public uint Index { get; set; }
        public String Time { get; set; }
        public float Level { get; set; }
        public float Battery { get; set; }

        /// <summary>
        /// Level and battery start at -1.0f with a zeroed time text until real values are set.
        /// </summary>
        public LSP100MeasureDataLog(uint index)
        {
            Index = (UInt16)index;
            Time = "0000.00.00";
            Level = -1.0f;
            Battery = -1.0f;
        }

        /// <summary>
        /// Keeps the given index rather than the source entry's, and a null log throws.
        /// </summary>
        public LSP100MeasureDataLog(uint index, LSP100MeasureDataLog log) : this(index)
        {
            Index = index;
            Time = log.Time;
            Level = log.Level;
            Battery = log.Battery;
        }


    }
}
