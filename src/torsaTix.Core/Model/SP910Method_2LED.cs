namespace torsaTix.Model
{
    public class SP910Method_2LED
    {
    }
}
