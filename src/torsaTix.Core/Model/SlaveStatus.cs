namespace torsaTix.Model
{
    /// <summary>
    /// Answer of an instrument to RequestSalveAddressAsync: where it is, what it runs and who it is.
    /// </summary>
    public class SlaveStatus
    {
        public byte SlaveAddress { get; set; }

        public SlaveMode SlaveMode { get; set; }

        public SystemParam SystemParam { get; set; }
    }
}
