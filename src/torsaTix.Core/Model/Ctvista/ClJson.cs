namespace torsaTix.Model.Ctvista
{
    /// <summary>The CL file the program saves as JSON (ClJsonExternsion.Serialize).</summary>
    public class ClJson
    {
    }
}
