using System.Collections.Generic;

namespace torsaTix.Model
{
    /// <summary>Names of the instrument's log files, in the instrument's order.</summary>
    public class DatalogFileNames
    {
        public List<string> FileNames = new List<string>();
    }
}
