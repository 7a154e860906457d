namespace torsaTix.Model
{
    public class SP910MinMax
    {
    }
}
