namespace torsaTix.Rn4020
{
    /// <summary>The BLE dongle's module, told by its version answer.</summary>
    public enum ModelType
    {
        RN4020,
        MC17,
    }
}
