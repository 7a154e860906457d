/*
 * A plain mutable record of one colour method's settings: three times, zero and sample readings,
 * and a slope and intercept beside a default pair; it holds no logic and checks nothing that is
 * set.
 */
namespace torsaTix.PC.ViewModels
{
    public class Sp700ColorMethod
    {
        public int Index
        { get; set; }

        public string Name 
        { get; set; }
        
        public string AdChannel
        { get; set; }

        /// <summary>
        /// Like the other ushort members, this holds only 0 to 65535.
        /// </summary>
        public ushort TimeSec1
        { get; set; }

        public ushort TimeSec2
        { get; set; }
        
        public ushort TimeSec3
        { get; set; }

        public ushort ZeroValue
        { get; set; }
        public ushort SampleValue
        { get; set; }
        public float Max
        { get; set; }
        
        public float Slope
        { get; set; }
        
        public float Intercept
        { get; set; }
        
        public float DefSlope
        { get; set; }
        
        public float DefIntercept
        { get; set; }
        
        public float Absb
        { get; set; }

        public ushort UnitId
        { get; set; }
    }
}
