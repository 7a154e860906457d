namespace torsaTix.Model
{
    /// <summary>SP710 PTSA calibration, second block.</summary>
    public class SP710PtsaParameter2
    {
        public float[] gainIndexV = new float[8];
        public float[] originScmp = new float[8];
    }
}
