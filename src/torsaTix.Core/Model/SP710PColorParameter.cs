namespace torsaTix.Model
{
    /// <summary>SP710P colorimetry method: the SP700 method with its LED current and PGA.</summary>
    public class SP710PColorParameter : SP700ColorParameter
    {
        public ushort Current;
        public ushort PGA;
    }
}
