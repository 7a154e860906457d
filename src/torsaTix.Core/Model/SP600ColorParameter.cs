/*
 * Holds SP600/SP505 colorimetry settings: a minimum and maximum current for each of four LED
 * channels as separate fields, the current of each channel, the current method, the method count
 * and two reserved words.
 */
namespace torsaTix.Model
{
    /// <summary>SP600/SP505 colorimetry: LED current ranges and currents, current method, number of methods.</summary>
    public class SP600ColorParameter
    {
        public ushort CRangeT365Min;
        public ushort CRangeT365Max;
        public ushort CRangeS365Min;
        public ushort CRangeS365Max;
        public ushort CRangeT420Min;
        public ushort CRangeT420Max;
        public ushort CRangeS420Min;
        public ushort CRangeS420Max;
        public ushort cT365;
        public ushort cS365;
        public ushort cT420;
        public ushort cS420;
        public ushort CurMethodId;
        public ushort MethodNum;
        public ushort[] Rsv = new ushort[2];
    }
}
