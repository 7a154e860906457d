namespace torsaTix.Model
{
    /// <summary>
    /// Answer of an instrument to RequestSalveAddressAsync: what it runs and who it is.
    /// </summary>
    public class SlaveStatus
    {
        public SlaveMode SlaveMode { get; set; }

        public SystemParam SystemParam { get; set; }
    }
}
