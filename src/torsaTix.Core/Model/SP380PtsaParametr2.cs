/*
 * Holds the minimum and maximum LED current of four channels (T365, S365, T420, S420) as eight
 * fields, followed by a 20-word reserved array.
 */
namespace torsaTix.Model
{
    /// <summary>SP380 PTSA calibration, second block: LED current limits.</summary>
    public class SP380PtsaParametr2
    {
        public ushort cT365LimitMin;
        public ushort cT365LimitMax;
        public ushort cS365LimitMin;
        public ushort cS365LimitMax;
        public ushort cT420LimitMin;
        public ushort cT420LimitMax;
        public ushort cS420LimitMin;
        public ushort cS420LimitMax;
        public ushort[] Rsv = new ushort[20];
    }
}
