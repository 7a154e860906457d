/*
 * Holds SP200 colorimetry settings: current and last method, method count, and four units, each
 * kept both as an 8-character buffer and as an entry in sUnit.
 */
namespace torsaTix.Model
{
    /// <summary>SP200 colorimetry settings.</summary>
    public class SP200ColorPara
    {
        public ushort CurMethodId;
        public ushort LastMethodId;
        public ushort MethodNum;
        public ushort UnitIndex;
        public char[] unit0 = new char[8];
        public char[] unit1 = new char[8];
        public char[] unit2 = new char[8];
        public char[] unit3 = new char[8];
        public string[] sUnit = new string[4];
    }
}
